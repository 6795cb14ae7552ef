using UnityEngine;

/// <summary>
/// エンディングの横スクロール
/// Scrolls sideways for its distance, then shows where it arrives: the mushroom planet when the
/// ending is played again from itself, the prince's star after the last mission.
/// </summary>
public class XScroller : MonoBehaviour
{
	public GameObject go_kinoko;
	public GameObject go_oujiStar;
	public float speed = 1f;
	public float distance = 10f;

	private DefineEnum.GAMEINFO_MIS beforeMission;
	private float moved;

	public void SetBeforePlayMission(DefineEnum.GAMEINFO_MIS mission)
	{
		beforeMission = mission;
	}

	void Update()
	{
		if (moved >= distance)
		{
			return;
		}
		float step = Mathf.Min(speed * Time.deltaTime, distance - moved);
		transform.Translate(-step, 0f, 0f);
		moved += step;
		if (moved >= distance)
		{
			GameObject arrival = beforeMission == DefineEnum.GAMEINFO_MIS.ENDING ? go_kinoko : go_oujiStar;
			if (arrival != null)
			{
				arrival.SetActive(true);
			}
		}
	}
}
