/*
 * Drives one category slot in the selection grid. It holds the slot's category id, name, image and
 * animator, and offers two coroutines: one plays a shrink animation and one plays a grow
 * animation, each waiting until its clip finishes. Awake freezes the animator until one of them
 * runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CategorySelectable : ISelectable
{
	private void Awake()
	{
		this.animator.speed = 0f;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public IEnumerator StartSmallAnime()
	{
		this.animator.Play("colle_point_small", 0, 0f);
		// The speed is set only here, so the grow clip that follows also plays at this speed.
		this.animator.speed = 4f;
		// Waiting one frame lets the state info report the clip just started rather than the
		// previous one.
		yield return null;
		while (this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
		{
			yield return null;
		}
		yield break;
	}

	public IEnumerator StartBigAnime()
	{
		this.animator.Play("colle_point_big", 0, 0f);
		yield return null;
		while (this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
		{
			yield return null;
		}
		yield break;
	}

	public string categoryId;

	public string CategoryName;

	public Image _image_category;

	public Animator animator;
}
