using UnityEngine;

/// <summary>
/// 画面ログ (written to the log)
/// </summary>
public static class DebugScreenLog
{
	public static void Add(string text)
	{
		Debug.Log(text);
	}
}
