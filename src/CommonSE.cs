/// <summary>
/// 共通SE (common bank indices: 0 cancel, 1 decide, 2 cursor)
/// </summary>
public enum CommonSE
{
	SUCCESS = 1,
	CURSOL_TOGGLE = 2,
}
