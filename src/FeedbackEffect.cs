using UnityEngine;

/// <summary>
/// 画面のフィードバック効果 (a camera effect that plays for its time, then turns itself off;
/// while it is on, the game can't be paused)
/// </summary>
public class FeedbackEffect : MonoBehaviour
{
	public float duration = 1f;

	private float remaining;

	void OnEnable()
	{
		remaining = duration;
	}

	void Update()
	{
		remaining -= Time.deltaTime;
		if (remaining <= 0f)
		{
			enabled = false;
		}
	}
}
