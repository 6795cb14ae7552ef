/*
 * Keeps touch-style pointer state in five slots and answers gesture queries from it, though Update
 * fills only slot 0, from the left mouse button. Each frame Update clears the one-frame flags and
 * stores the clamped mouse position with a moved flag. It then records press, held and release
 * points plus the held time. SingleTap, Slide and Flick divide pixel distances by the screen size
 * captured in Start. Their flags hold only for the frame Update set them, so callers must read
 * them in that frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyGame
{
/// <summary>
/// タッチとマウスの入力取得
/// </summary>
	public class InputTouch : MonoBehaviour
	{
		/// <summary>
		/// Per-slot record: isDown and isUp are true for one frame, isPush for every held frame,
		/// and time sums unscaled seconds while held. The point array is indexed by StatusIndex.
		/// </summary>
		class TouchStatus
		{
			public Vector2[] point;	//タッチされた位置
			public float time;							//タッチ時間
			public bool isDown;
			public bool isPush;
			public bool isUp;

			public bool isOverGameObject;	//ゲームオブジェクト上でタッチされたか？

			public int fingerId;		//指ID
			public bool active;		//ゲーム用フラグ ( touch管理には関与しない)

			public float DistanceX { get { return Mathf.Abs(point[(int)StatusIndex.DOWN].x - point[(int)StatusIndex.UP].x); } }
			public float DistanceY { get { return Mathf.Abs(point[(int)StatusIndex.DOWN].y - point[(int)StatusIndex.UP].y); } }

			public TouchStatus()
			{
				point = new Vector2[(int)StatusIndex.MAX];
				active = false;
				Clear();
			}

			public void Clear()
			{
				for (int i = 0; i < point.Length; i++)
				{
					point[i] = Vector2.zero;
				}
				time = 0.0f;
				isDown = false;
				isPush = false;
				isUp = false;
				active = false;
				isOverGameObject = false;
			}
			public void FlagClear()
			{
				isDown = false;
				isPush = false;
				isUp = false;
			}
		}

		/// <summary>
		/// 各ステータスの配列要素番号
		/// </summary>
		enum StatusIndex
		{
			DOWN = 0,
			MOVE = 1,
			UP = 2,
			MAX = 3,
		};

		public enum eSlideDirection
		{
			Horizontal,
			Vertical,
		}

		public enum eFlickDirection
		{
			Up,         //上方向
			Down,       //下方向
			Left,       //左方向
			Right,      //右方向
		}

		/// <summary>
		/// There are five slots, so every index argument must be 0 to 4.
		/// </summary>
		const int INPUT_MAX = 5;
		TouchStatus[] touchStatus = new TouchStatus[INPUT_MAX];

		/// <summary>
		/// IDを取得する
		/// </summary>
		public int ID { get; set; }

		/// <summary>
		/// アーキテクチャ名を取得する
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Captured in Start and used as the divisor in every gesture check, so those checks need
		/// Start to have run. A later resolution change is not picked up.
		/// </summary>
		private Vector2 screenSize = Vector2.zero;

		private Vector3 mousePositionOld = Vector2.zero;
		private bool isMouseMove;
		private Vector3 mousePosition = Vector2.zero;
		public bool IsMouseMove { get { return isMouseMove; } }

		public Vector2 MousePosition { get { return mousePosition; } }

		private void Awake()
		{
			// Slots are built in Awake so other components can query them from their own Start
			// without meeting null entries.
			Initialize();
		}

		private void Start()
		{
			screenSize = new Vector2(0.0f, 0.0f);
			//プラットフォーム環境のスクリーンサイズ取得
			if (screenSize.x == 0.0f)
			{
				screenSize.x = Screen.width;
				screenSize.y = Screen.height;
			}
		}

		private void OnDestroy()
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialize()
		{
			for (int i = 0; i < touchStatus.Length; i++)
			{
				touchStatus[i] = new TouchStatus();
				touchStatus[i].Clear();
			}
		}

		/// <summary>
		/// 指の位置を取得
		/// [in] 	idx	要素番号
		/// </summary>
		public Vector2 TouchPosition(int index)
		{
			Vector2 point = touchStatus[index].point[(int)StatusIndex.MOVE];
			return point;
		}

		/// <summary>
		/// タッチ押下位置取得
		/// [in] index	要素番号
		/// </summary>
		public Vector2 TouchDownPosition(int index)
		{
			Vector2 point = touchStatus[index].point[(int)StatusIndex.DOWN];
			return point;
		}
		/// <summary>
		/// タッチリリース位置取得
		/// [in] index	要素番号
		/// </summary>
		public Vector2 TouchUpPosition(int index)
		{
			Vector2 point = touchStatus[index].point[(int)StatusIndex.UP];
			return point;
		}

		/// <summary>
		/// タッチ押下した？
		/// [in] index	要素番号
		/// </summary>
		public bool IsTouchDown(int index)
		{
			bool isDown = touchStatus[index].isDown;
			return isDown;
		}
		/// <summary>
		/// タッチ押下中？
		/// [in] index	要素番号
		/// </summary>
		public bool IsTouchPush(int index)
		{
			bool IsPush = touchStatus[index].isPush;
			return IsPush;
		}
		/// <summary>
		/// タッチ離れた？
		/// [in] index	要素番号
		/// </summary>
		public bool IsTouchUp(int index)
		{
			bool IsUp = touchStatus[index].isUp;
			return IsUp;
		}

		/// <summary>
		/// ゲームオブジェクト上でタッチされたか？
		/// [in] index	要素番号
		/// </summary>
		public bool IsOverGameObject(int index)
		{
			bool isOver = touchStatus[index].isOverGameObject;
			return isOver;
		}

		/// <summary>
		/// マウスポジションを指定幅で取得する
		/// 戻り値 > Vector3
		/// </summary>
		public Vector3 GetMousePositionScal(float width,float height,bool center = false)
		{
			// With center true the origin moves to the screen centre before scaling by width /
			// Screen.width and height / Screen.height. On 1920x1080 with width 960 and height 540,
			// a mouse at (1920, 1080) becomes (960, 540) and then (480, 270).
			Vector3 pos = mousePosition;
			if(center)
			{
				pos.x -= Screen.width * 0.5f;
				pos.y -= Screen.height * 0.5f;
			}
			//対象の大きさの倍率
			pos.x *= width/ Screen.width;
			pos.y *= height/ Screen.height;
			return pos;
		}

		//更新
		private void Update()
		{

			// Flags are reset first, so isDown and isUp last exactly one frame.
			for (int i = 0; i < touchStatus.Length; i++)
			{
				touchStatus[i].FlagClear();
			}
			isMouseMove = false;

			mousePosition = Input.mousePosition;
			mousePosition.x = Mathf.Clamp(mousePosition.x, 0, Screen.width);
			mousePosition.y = Mathf.Clamp(mousePosition.y, 0, Screen.height);
		
			//マウスのXとYの移動量を計算
			var mousePos = Input.mousePosition;
			Vector2 mouseMove = new Vector2();
			mouseMove.x = mousePos.x - mousePositionOld.x;
			mouseMove.y = Input.mousePosition.y - mousePositionOld.y;

			//マウスが動いたらisMouseMoveフラグをONにする
			if ( mouseMove != Vector2.zero
				&& ( mousePosition.x > 0 && mousePosition.x < Screen.width )
				&& ( mousePosition.y > 0 && mousePosition.y < Screen.height )
			)
			{
				// Reached only when the mouse moved and the clamped position lies strictly inside
				// the screen, so a pointer on the edge never sets the flag.
				isMouseMove = true; 
			}

			//マウス左ボタン押下
			if (Input.GetMouseButtonDown(0))
			{
				// A press records the start point, restarts the held time and notes whether the
				// pointer is over a UI element. With no EventSystem that flag is false.
				touchStatus[0].point[(int)StatusIndex.DOWN] = Input.mousePosition;
				touchStatus[0].time = 0.0f;
				touchStatus[0].isDown = true;

				//ゲームオブジェクト上でタッチされたかを取得 
				if ( EventSystem.current	!= null )
				{
					touchStatus[0].isOverGameObject = EventSystem.current.IsPointerOverGameObject();
				}
				else
				{
					touchStatus[0].isOverGameObject = false;
				}

			}
			//マウス左ボタン押下中
			if (Input.GetMouseButton(0))
			{
				touchStatus[0].point[(int)StatusIndex.MOVE] = Input.mousePosition;
				touchStatus[0].isPush = true;
				touchStatus[0].time += Time.unscaledDeltaTime;
			}
			//マウス左ボタンが放された
			if (Input.GetMouseButtonUp(0))
			{
				touchStatus[0].point[(int)StatusIndex.UP] = Input.mousePosition;
				touchStatus[0].isUp = true;
			}

			mousePositionOld = Input.mousePosition;
		}

		//==================================================
		//指の動きを判定するための処理	
		//==================================================
		const float FLICK_LENGTH = 0.3f;
		const float FLICK_TIME = 0.8f;
		const float SINGLETAP_LENGTH = 0.1f;
		const float SINGLETAP_TIME = 1.0f;

		/// <summary>
		/// シングルタップ
		/// [in] 	index	要素番号
		/// </summary>
		public bool SingleTap(int index)
		{
			//UPじゃなければダメ
			if (!touchStatus[index].isUp)
			{
				return false;
			}

			//シングルタップ時間をこえている場合もダメ
			if (touchStatus[index].time > SINGLETAP_TIME)
			{
				return false;
			}

			//移動距離が長すぎる場合もダメ
			float distX = touchStatus[index].DistanceX / screenSize.x;
			float distY = touchStatus[index].DistanceY / screenSize.y;

			if (distX > SINGLETAP_LENGTH || distY > SINGLETAP_LENGTH)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 指の長さを取得
		/// [in] 	index	要素番号
		/// [in] 	方向
		/// </summary>
		public float Slide(int index, eSlideDirection direction)
		{
			//PUSH中しか取得できない
			if (!touchStatus[index].isPush)
			{
				return 0.0f;
			}

			// Works only while held: MOVE minus DOWN as a fraction of the screen, clamped to
			// -1..1. On a 1920-wide screen, a press at x 480 and a current x of 1440 give 0.75 -
			// 0.25 = 0.5. Positive means right or up, since mouse coordinates grow upward.
			float distance = 0;
			if (direction == eSlideDirection.Horizontal)
			{
				float start = (touchStatus[index].point[(int)StatusIndex.DOWN].x / screenSize.x);
				distance = (touchStatus[index].point[(int)StatusIndex.MOVE].x / screenSize.x) - start;
			}
			else
			{
				float start = (touchStatus[index].point[(int)StatusIndex.DOWN].y / screenSize.y);
				distance = (touchStatus[index].point[(int)StatusIndex.MOVE].y / screenSize.y) - start;
			}
			return Mathf.Clamp(distance, -1, 1);
		}

		/// <summary>
		/// 指をはじいた判定
		/// [in] 	index	要素番号
		/// [in] 	方向
		/// </summary>
		public bool Flick(int index, eFlickDirection direction)
		{
			//UPじゃなければダメ・はじき時間より長押しだったらダメ
			if (!touchStatus[index].isUp || touchStatus[index].time > FLICK_TIME)
			{
				return false;
			}

			float diffx = 0;
			float diffy = 0;

			float start;
			// Compares MOVE with DOWN, not UP, and the dominant axis decides, with horizontal
			// winning a tie. With dx 0.35 and dy 0.1, Right is true and Up is false; dy alone must
			// exceed 0.3 for Up.
			start = (touchStatus[index].point[(int)StatusIndex.DOWN].x / screenSize.x);
			diffx = (touchStatus[index].point[(int)StatusIndex.MOVE].x / screenSize.x) - start;

			start = (touchStatus[index].point[(int)StatusIndex.DOWN].y / screenSize.y);
			diffy = (touchStatus[index].point[(int)StatusIndex.MOVE].y / screenSize.y) - start;

			float absx = Mathf.Abs(diffx);
			float absy = Mathf.Abs(diffy);

			bool isFlick = false;
			switch (direction)
			{
				//上にはじいた場合
				case eFlickDirection.Up:
					if (absx < absy)
					{
						if (diffy > FLICK_LENGTH)
						{
							isFlick = true;
						}
					}
					break;

				//下にはじいた場合
				case eFlickDirection.Down:
					if (absx < absy)
					{
						if (diffy < -FLICK_LENGTH)
						{
							isFlick = true;
						}
					}
					break;

				//左にはじいた場合
				case eFlickDirection.Left:
					if (absx >= absy)
					{
						if (diffx < -FLICK_LENGTH)
						{
							isFlick = true;
						}
					}
					break;

				//右にはじいた場合
				case eFlickDirection.Right:
					if (absx >= absy)
					{
						if (diffx > FLICK_LENGTH)
						{
							isFlick = true;
						}
					}
					break;

				default:
					isFlick = false;
					break;
			}

			return isFlick;
		}
	}
}
