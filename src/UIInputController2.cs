using MyGame;

/// <summary>
/// 画面ごとの決定・キャンセル入力 (pad only: the mouse buttons do not count)
/// </summary>
public class UIInputController2 : UIInputController
{
	public UIInputController2(InputController input) : base(input)
	{
	}

	public override void Update()
	{
		select = input.IsSelectDown(0, false);
		cancel = input.IsChancelDown(0, false);
	}
}
