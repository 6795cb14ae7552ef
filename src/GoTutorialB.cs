/*
 * Stops the BGM and plays a movie; if it ends early, a skip sound plays. It then waits for the
 * end, sets the tutorial flag and loads the "Select" scene additively. After that it sets the
 * first mission, starts the lecture there, makes Select the active scene and unloads its own
 * scene. The order matters: SelectManager can only be found once Select has loaded, and Select is
 * made active before this scene unloads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 1回目のチュートリアルムービー表示後の遷移先
/// </summary>
public class GoTutorialB : MonoBehaviour
{
    GlobalWork gWork;
    [SerializeField] string movieName = string.Empty;
    [SerializeField] private UIMoviePlayer _uiMoviePlayer;
    [SerializeField] private GameObject rectImage;
    [SerializeField] private RawImage movieImage;

    IEnumerator Start()
    {
        gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        // An empty name is only logged; playback is still attempted.
        if (string.IsNullOrEmpty(movieName))
        {
            Debug.LogError("movie name empty!!!");
        }

        // BGMを止める
        SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM, 0f, false);

        // The image stays hidden until the player is initialised and playing.
        movieImage.enabled = false;
        
        yield return StartCoroutine(_uiMoviePlayer.Init());
  
        _uiMoviePlayer.gameObject.SetActive(true);
        // The movie's volume follows the stored BGM volume.
        _uiMoviePlayer.PlayMove(movieName, SingletonMonoBehaviour<GlobalWork>.Instance.bgmVolume);
        movieImage.enabled = true;
        // If IsEnd reports true while the movie is still playing, this counts as a skip.
        while (_uiMoviePlayer.PlayingMovie())
        {
            // スキップ
            if (_uiMoviePlayer.IsEnd())
            {
                SingletonMonoBehaviour<SoundController>.Instance.Play(
                    SoundController.eChannel.SE,
                    SoundData.eClipGroup.CommonBank,
                    1,
                    false,
                    1f,
                    0,
                    1,
                    0);
                break;
            }
            yield return null;
        }

        // This also covers playback that stopped without the skip branch: the code still waits
        // until IsEnd is true.
        while (!_uiMoviePlayer.IsEnd())
        {
            yield return null;
        }

        gWork.siTutorial.GoTutorialB = true;

        yield return SceneManager.LoadSceneAsync("Select", LoadSceneMode.Additive);

        var sceneSelect = SceneManager.GetSceneByName("Select");
        // The extra frame lets the freshly loaded scene's objects start before they are looked up.
        yield return null;
        gWork.playMission = DefineEnum.GAMEINFO_MIS.MAS1;
        // playMission must be set first so the matching mission data is loaded.
        gWork.LoadMissionData();
        SelectManager select = GameObject.Find("Select").GetComponent<SelectManager>();
        select.gTj_InitLecture();
        SceneManager.SetActiveScene(sceneSelect);
        
        GameObject debugMenu = GameObject.Find("DebugMenuCamera");
        if (debugMenu != null)
        {
            debugMenu.SetActive(false);
        }
        SceneManager.UnloadSceneAsync("GoTutorialB");
        yield return null;
        
    }
}
