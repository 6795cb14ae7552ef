/*
 * Abstract base for focusable UI items, holding an inspector-set ID, a cursor offset and the
 * neighbours to move to on up, down, left and right. It exposes these as properties, and
 * subclasses supply FocusEnter, SetFocus and ItemType.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyGame
{
	/// <summary>
	/// UI コンポーネント派生クラス
	/// </summary>
	[DisallowMultipleComponent]
	public abstract class UguiFocus : MonoBehaviour
	{
		public enum eType
		{
			None	= 0,
			Button	,
			InputField,
			Text,
			Toggle,
		}

		[SerializeField]
		public int		focusID;

		[SerializeField]
		private Vector3 cursorOffset = Vector3.zero;
		[SerializeField]
		private UguiFocus upKeyMove;
		[SerializeField]
		private UguiFocus downKeyMove;
		[SerializeField]
		private UguiFocus leftKeyMove;
		[SerializeField]
		private UguiFocus rightKeyMove;

		public int		FocusID { get { return focusID;}}

		public UguiFocus UpKeyMove
		{
			get
			{
				UguiFocus move = upKeyMove;
				return move;
			}
			set
			{
				upKeyMove = value;
			}
		}
		public UguiFocus DownKeyMove
		{
			get
			{
				UguiFocus move = downKeyMove;
				return move;
			}
			set
			{
				downKeyMove = value;
			}
		}

		public UguiFocus LeftKeyMove
		{
			get
			{
				UguiFocus move = leftKeyMove;
				return move;
			}
			set
			{
				leftKeyMove = value;
			}
		}

		public UguiFocus RightKeyMove
		{
			get
			{
				UguiFocus move = rightKeyMove;
				return move;
			}
			set
			{
				rightKeyMove = value;
			}
		}

		public Vector3 CursorOffset
		{
			get
			{
				Vector3 offset = cursorOffset;
				return offset;
			}
			set
			{
				cursorOffset = value;
			}
		}

		public Vector2 CursorPosition
		{
			get 
			{
				// Returns the world position plus the offset, narrowed to Vector2 so z is dropped.
				// Position (100, 50, 0) with offset (-20, 0, 5) gives (80, 50).
				return (transform.position + cursorOffset);
			}
		}
		public abstract void FocusEnter();
		public abstract void SetFocus();
		public abstract eType ItemType();

	}
}
