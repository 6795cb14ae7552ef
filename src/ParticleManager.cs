using UnityEngine;

/// <summary>
/// パーティクル管理 (plays the simulation's visual effects)
/// An effect is a copy of its prefab (effectPrefabs[vfxID]) at the given place and facing, scaled,
/// and attached to the player's katamari when attachID is set; it goes away once it has played.
/// </summary>
public class ParticleManager : MonoBehaviour
{
	public GameObject[] effectPrefabs;
	public GameObject monoTrailObject;

	public void PlayVisualFX(int vfxID, float posX, float posY, float posZ, float dirX, float dirY, float dirZ, float scale, int attachID, int playerID)
	{
		if (effectPrefabs == null || vfxID < 0 || vfxID >= effectPrefabs.Length || effectPrefabs[vfxID] == null)
		{
			return;
		}
		Vector3 dir = new Vector3(dirX, dirY, dirZ);
		GameObject effect = Instantiate(effectPrefabs[vfxID], new Vector3(posX, posY, posZ), dir == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(dir));
		effect.transform.localScale *= scale;
		Player player = SingletonMonoBehaviour<GlobalWork>.Instance.player[playerID];
		if (attachID != 0 && player != null)
		{
			effect.transform.SetParent(player.KatamariTransform, true);
		}
		effect.AddComponent<ParticleLifetime>();
	}
}
