/// <summary>
/// 王子の視点
/// </summary>
public class OujiViewControl
{
	/// <summary>
	/// Values of GlobalWork.oujiViewMode: 2 is the camera (photo) view, as HUDManager and PauseMenu
	/// test it.
	/// </summary>
	public enum OUIJI_VIEW_TYPE
	{
		NORMAL = 0,
		CAMERA = 2,
	}
}
