/*
 * Raises two events while the Button's object is held. OnLongPress fires once after
 * intervalActionLongPress seconds, and OnContinuityPress fires every intervalActionContinuityPress
 * seconds. OnPointerDown schedules both deadlines, Update fires them while pressed, and
 * OnPointerUp stops them. Timing uses Time.realtimeSinceStartup, so time scale does not affect it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyGame
{
	/// <summary>
	/// 長押し検知するボタン
	/// </summary>
	[RequireComponent(typeof(Button)), DisallowMultipleComponent]
	public class UguiButtonLongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{

		/// <summary>
		/// 長押しイベントを呼び出す時間(秒)
		/// </summary>
		[SerializeField, Tooltip("長押しイベントを呼び出す時間(秒)")]
		public float intervalActionLongPress = 1;

		/// <summary>
		/// 押しっぱなしイベントを呼び出す間隔(秒)
		/// </summary>
		[SerializeField, Tooltip("押しっぱなしイベントを呼び出す間隔(秒)")]
		public float intervalActionContinuityPress = 0.5f;

		UnityEvent onLongPress = new UnityEvent();
		UnityEvent onContinuityPress = new UnityEvent();

		/// <summary>
		/// 長押しイベント
		/// </summary>
		public UnityEvent OnLongPress { get { return onLongPress; } }

		/// <summary>
		/// 押しっぱなしイベント
		/// </summary>
		public UnityEvent OnContinuityPress { get { return onContinuityPress; } }

		/// <summary>
		/// 長押し検知時間
		/// </summary>
		public float LongPressTime { get { return intervalActionLongPress; } }

		/// <summary>
		/// 押しっぱなし検知間隔
		/// </summary>
		public float ContinuityPressTime { get { return intervalActionContinuityPress; } }

		/// <summary>
		/// 次に長押しイベントを呼び出す時間
		/// </summary>
		private float nextTime;
		
		/// <summary>
		/// 次に押しっぱなしイベントを呼び出す時間
		/// </summary>
		private float pressTime;

		/// <summary>
		/// 押されているか
		/// </summary>
		bool pressed;

		/// <summary>
		/// 既に長押し検知しているか
		/// </summary>
		bool longPressed;

		/// <summary>
		/// 更新
		/// </summary>
		private void Update()
		{
			if (pressed)
			{
				// Fires strictly after the deadline and at most once per press, since longPressed
				// stays set until the next pointer down.
				if (longPressed == false && nextTime < Time.realtimeSinceStartup)
				{
					onLongPress.Invoke();
					longPressed = true;
				}

				if (pressTime <= Time.realtimeSinceStartup)
				{
					onContinuityPress.Invoke();
					float real = Time.realtimeSinceStartup;
					// Schedules from the missed deadline rather than from now: pressTime 10.0, now
					// 10.03 and interval 0.5 give 10.5. At most one event fires per frame even if
					// several intervals passed.
					pressTime = real + intervalActionContinuityPress - (real - pressTime);
				}
			}
		}

		/// <summary>
		/// ポインター押下
		/// </summary>
		public void OnPointerDown(PointerEventData _eventData)
		{
			pressed = true;
			longPressed = false;
			nextTime = Time.realtimeSinceStartup + intervalActionLongPress;
			// The first repeat comes one interval after the press, not on the press itself.
			pressTime = Time.realtimeSinceStartup + intervalActionContinuityPress;
		}

		/// <summary>
		/// ポインターから指を離した
		/// </summary>
		public void OnPointerUp(PointerEventData _eventData)
		{
			pressed = false;
			longPressed = false;
		}
	}
}
