/*
 * On Start, turns ambient occlusion, vignette and depth of field on or off in the sibling
 * PostProcessingBehaviour's profile to match QualitySetting's flags.
 */
using UnityEngine;
using UnityEngine.PostProcessing;


/// <summary>
/// 　PPSチューニング
/// </summary>
public class PpsChange : MonoBehaviour {
    //----------------------------------------------------
    // 変数
    //----------------------------------------------------
    private PostProcessingProfile pps;

    //--------------------------------------------------------------
    //    初期化
    //--------------------------------------------------------------
	void Start () {
        // Expects a PostProcessingBehaviour with a profile on the same GameObject.
        PostProcessingBehaviour ppb = GetComponent<PostProcessingBehaviour>();
        pps = ppb.profile;
        pps.ambientOcclusion.enabled = QualitySetting.Instance.IsSsao;
        pps.vignette.enabled = QualitySetting.Instance.IsVignette;
        pps.depthOfField.enabled = QualitySetting.Instance.IsDOF;
	}
}
