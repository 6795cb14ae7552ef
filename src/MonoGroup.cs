/// <summary>
/// モノのグループ表
/// Blank placeholder: the game's table data is not here, as its art isn't. The shape is what the
/// code reads: six values a mono (MonoGroupTable[i * 6 + n], [3] != 0 is shown), and one crown size
/// for each of the monos 1695 to 1717 (OujiSize[i - 1695]).
/// </summary>
public static class MonoGroup
{
	public static int[] MonoGroupTable = new int[(Define.MONO_IDX_MAX + 1) * 6];

	public static float[] OujiSize = new float[1717 - 1695 + 1];
}
