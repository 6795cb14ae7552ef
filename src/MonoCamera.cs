/// <summary>
/// モノ表示カメラの表
/// Blank placeholder: the game's table data is not here, as its art isn't. The shape is what the
/// code reads: eight values a mono (camera x, y, z, on flag, target x, y, z, spare; in hundredths).
/// </summary>
public static class MonoCamera
{
	public static int[] Data = new int[(Define.MONO_IDX_MAX + 1) * 8];
}
