/*
 * Drives a star particle system whose particle cap comes from total recorded play time, then makes
 * the stars twinkle. Start sizes the system and floods it with emission. A coroutine then reads
 * all live particles every few frames. It gives a random share of them a random alpha, tints them
 * red once play time passes the threshold, and writes them back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PMod;

public class TwinkleStar : MonoBehaviour {
	
	[SerializeField, Header("瞬きする間隔の最小フレーム　例）１０だったら、１０フレームごとに瞬く")]
	[Range(0, 50)]
	private int minFrame = 3;
	
	[SerializeField, Header("瞬きする間隔の最大フレーム　例）２５だったら、２５フレームごとに瞬く")]
	[Range(0, 50)]
	private int maxFrame = 5;
	
	[SerializeField, Header("星の全体の？％が瞬く対象にする")]
	[Range(0, 100)]
	private int wholePercent = 50;
	
	[SerializeField, Header("最小のアルファ")]
	[Range(0f, 1f)]
	private float minAlpha = 0.5f;

	[SerializeField, Header("最大のアルファ")]
	[Range(0f, 1f)]
	private float maxAlpha = 1f;
	
	private ParticleSystem _particleSystem;
	private ParticleSystem.Particle[] particles;
	private GlobalWork _gWork;
	private bool _init = false;
	private bool redStars = false;
	
	// Use this for initialization
	void Start (){

		_particleSystem = GetComponent<ParticleSystem>();
		_gWork = GlobalWork.Instance;

		var main = _particleSystem.main;
		int gold = 50 * 108000;
		
		int pl = PMod.Save.XmlSaveFile.Instance.saveData.pbs.ilStats.Aggregate(0, (int acc, PMod.Stats.ILStat stat) => acc + stat.playtimeFrames);
		redStars = pl > gold;
		// Example: 216000 frames gives 10*216000/108000 = 20 particles; 60*108000 frames is past
		// the 50*108000 threshold, so (60*108000 - 50*108000)/108000 = 10 red particles.
		int playFrames = redStars ? (pl - gold) / 108000 : ((10 * pl) / 108000);
		main.maxParticles = playFrames;
		
		_particleSystem.emissionRate = 300000f;
		
		StartCoroutine(this.StartTwinkle());
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	void LateUpdate () {
	}
	
	private IEnumerator StartTwinkle()
	{
		yield return null;
		particles = new ParticleSystem.Particle[_particleSystem.main.maxParticles];

		while(true)
		{
			// Integer Random.Range excludes the maximum, so the defaults 3 and 5 wait 3 or 4
			// frames.
			var randomFrame = Random.Range(minFrame, maxFrame);
			for (var i = 0; i < randomFrame; i++)
			{
				yield return null;
			}
			
			var particleNum = _particleSystem.GetParticles(particles);
			for (var i = 0; i < particleNum; i++)
			{
				// Each pass picks a particle with a chance of (100 - wholePercent) percent.
				if (Random.Range(0, 100) < (100-wholePercent))
				{
					var color = (Color)particles[i].color;
					color.a = Random.Range(minAlpha, maxAlpha);
					if (redStars) {
						// 赤に.
						color.b = 0f;
						color.g = 0f;
					}
					particles[i].color = color;
				}
			}
			_particleSystem.SetParticles(particles, particleNum);
		}
	}
}
