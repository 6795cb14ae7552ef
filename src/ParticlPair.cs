/*
 * Serializable bundle of an effect prefab, a HUD effect name and a play flag.
 */
using System;
using UnityEngine;

[Serializable]
public struct ParticlPair
{
	public GameObject VisualFXPrefab;
	public string HUDVisualFXName;
	public bool Play;
}
