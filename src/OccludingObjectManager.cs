/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class OccludingObjectManager : MonoBehaviour
{
}
