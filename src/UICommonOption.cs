/// <summary>
/// オプション画面の共通定義
/// </summary>
public static class UICommonOption
{
	/// <summary>
	/// Common bank indices (0 cancel, 1 decide, 2 cursor); a switch toggles with the cursor sound.
	/// </summary>
	public enum eSE
	{
		cancel = 0,
		decide = 1,
		on_temp1 = 2,
	}
}
