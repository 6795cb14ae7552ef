/// <summary>
/// モノのグループ表
/// Placeholder: the game's table data is not here, as its art isn't. The shape is what the code
/// reads: six values a mono (MonoGroupTable[i * 6 + n]), and one crown size for each of the monos
/// 1695 to 1717 (OujiSize[i - 1695]). Its rows agree with Resources/mononame.json: every mono is in
/// the spot OT_LOC_032 (entry 0 its group 1, entry 1 its number less 32: src/MonoScene.cs:738-754),
/// mono i has the size i % 13 (entry 2, A to M) and the category i % 255 (entry 3, OT_CTG_001 on).
/// </summary>
public static class MonoGroup
{
	public static int[] MonoGroupTable = new int[(Define.MONO_IDX_MAX + 1) * 6];

	public static float[] OujiSize = new float[1717 - 1695 + 1];

	static MonoGroup()
	{
		for (int i = 0; i <= Define.MONO_IDX_MAX; i++)
		{
			MonoGroupTable[i * 6] = 1;
			MonoGroupTable[i * 6 + 2] = i % 13;
			MonoGroupTable[i * 6 + 3] = i % Define.CATEGORY_IDX_MAX;
		}
	}
}
