using UnityEngine;

/// <summary>
/// パーティクルの寿命 (destroys its object once its particles have played out)
/// </summary>
public class ParticleLifetime : MonoBehaviour
{
	private ParticleSystem ps;

	void Start()
	{
		ps = GetComponentInChildren<ParticleSystem>();
	}

	void Update()
	{
		if (ps == null || !ps.IsAlive(true))
		{
			Destroy(gameObject);
		}
	}
}
