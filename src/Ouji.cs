/// <summary>
/// 王子
/// </summary>
public class Ouji
{
	/// <summary>
	/// Indices into Player.oujiState, the prince's states that the native library reports. Index 7
	/// is the tired state (OujiTired reads oujiState[7]); the surprised state comes before it.
	/// </summary>
	public enum STATE
	{
		WOW = 6,
	}
}
