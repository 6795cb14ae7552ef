using MyGame;

/// <summary>
/// 画面ごとの決定・キャンセル入力
/// Update reads the decide and cancel presses of the frame; Clear drops them, so that a press
/// carried over from another screen does not count again.
/// </summary>
public class UIInputController
{
	protected InputController input;
	protected bool select;
	protected bool cancel;

	public UIInputController(InputController input)
	{
		this.input = input;
	}

	public virtual void Update()
	{
		select = input.IsSelectDown(0);
		cancel = input.IsChancelDown(0);
	}

	public bool IsSelect()
	{
		return select;
	}

	public bool IsCancel()
	{
		return cancel;
	}

	public void Clear(UnityEngine.MonoBehaviour owner)
	{
		select = false;
		cancel = false;
	}
}
