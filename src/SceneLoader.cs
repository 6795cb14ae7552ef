/*
 * Awake caches the GlobalWork and GlobalManager singletons, initialises AssetBundleSimulator,
 * turns on movie skipping, and loads mission data with area 0, forcing mission MAS1 first when
 * isDisableGameMain is set. Start then runs the single-player load coroutine only when that flag
 * is clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    [SerializeField] bool isDisableGameMain;

    private bool isInitLoading;

	private GlobalWork gWork;
    private GlobalManager gMan;

    private void Awake()
    {
        isInitLoading = false;
        gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
        AssetBundleSimulator.Instance.Init();
		EndingController.skipMovieMode = true;
		if (isDisableGameMain)
        {
            gWork.playMission = DefineEnum.GAMEINFO_MIS.MAS1;
        }
        gWork.LoadMissionData();
        gWork.playArea = 0;
        isInitLoading = false;
    }

    private IEnumerator Start ()
    {
        // Awake leaves isInitLoading false, so this guard passes on the first Start.
        if (!isInitLoading)
        {
            isInitLoading = true;
            if (!isDisableGameMain)
            {
                yield return StartCoroutine(gMan.LoadSinglePlayerGame(false));
            }
        }
    }
}
