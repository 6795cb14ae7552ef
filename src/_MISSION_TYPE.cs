/// <summary>
/// ミッションの種類 (MsgSys.mYm_GameGetCurrentMissionType). This game has no card collecting
/// mission, so every mission is NORMAL.
/// </summary>
public enum _MISSION_TYPE
{
	_MISSION_TYPE_NORMAL,
	_MISSION_TYPE_COLLECT_CARD,
}
