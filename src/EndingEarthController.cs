/*
 * Each frame during ending game mode, copies the rotation of the native map roll matrix onto this
 * transform.
 */
using UnityEngine;
/// <summary>
/// 星座エンディングのアースを回転させるスクリプト
/// </summary>
public class EndingEarthController : MonoBehaviour 
{
	/// <summary>
	/// グローバルワーク
	/// </summary>
	private GlobalWork gWork = null;

	/// <summary>
	/// 開始処理
	/// </summary>
	private void Start() 
	{
		// シングルトン取得
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update() 
	{
		// Outside ending mode the rotation is left untouched.
		if(gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_ENDING)
		{
			Matrix4x4 mat = Matrix4x4.identity;
			// Only the 3x3 rotation part is filled; the rest stays identity.
			SimulationNativeMethods.GetMapRollMatrix(out mat.m00,out mat.m01,out mat.m02,out mat.m10,out mat.m11,out mat.m12,out mat.m20,out mat.m21,out mat.m22);
			transform.rotation = MatrixHelper.ExtractRotationFromMatrix(mat);
		}
	}
}
