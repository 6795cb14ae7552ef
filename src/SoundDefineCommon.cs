/// <summary>
/// 共通SEの定義 (common bank indices: 0 cancel, 1 decide, 2 cursor)
/// </summary>
public static class SoundDefineCommon
{
	public enum SE
	{
		DECIDE2 = 1,
		CURSOR = 2,
		CURSOR2 = 2,
	}
}
