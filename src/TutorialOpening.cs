/*
 * Runs the tutorial opening. It stops the BGM, prepares the movie player and plays the opening
 * movie, using the "_en" variant outside Japanese. In Japanese it also fades an artist caption in
 * and out. Once the movie ends and preloading finishes, it loads the tutorial mission data and the
 * single-player game, then unloads the TutorialOpening scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DefineEnum;

public class TutorialOpening : MonoBehaviour {

	private GlobalWork gWork;


	[SerializeField]
	private UIMoviePlayer _uiMoviePlayer;

	[SerializeField]
	private string movieName = string.Empty;
	
	[SerializeField]
	private GameObject	rectImage;

	[SerializeField]
	private Text		textArtist;

	[SerializeField]
	private GameObject	objLoading;

	// Use this for initialization

	IEnumerator Start() {
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		gWork.isVibration[0] = true;
		gWork.isVibration[1] = true;

		textArtist.gameObject.SetActive(false);

		var message = gWork.objMessage.GetComponent<MsgSys>();
		var king = gWork.objMessage.GetComponent<King>();
		king.gYm_KingAllKill();

		objLoading.SetActive(false);
		SingletonMonoBehaviour<GlobalManager>.Instance.gYm_FadeStop();

		// 動画開始	
		if( string.IsNullOrEmpty( movieName ) ) {
			Debug.LogError( "movie name empty!!!" );
		}

		// BGMを止める
		SingletonMonoBehaviour<SoundController>.Instance.Stop(SoundController.eChannel.BGM, 0.0f, false);
		// The player must finish Init before it is shown and PlayMove is called.
		yield return StartCoroutine( _uiMoviePlayer.Init() );

		_uiMoviePlayer.gameObject.SetActive(true);
		if (gWork.language != LANGUAGE.JAPANESE) {
			// The suffix is appended to the serialized field itself, so the changed name persists
			// for the life of this component.
			movieName = movieName + "_en";
		}
		
		_uiMoviePlayer.PlayMove(movieName, SingletonMonoBehaviour<GlobalWork>.Instance.bgmVolume);

		Coroutine cor = null;
		if (gWork.language == LANGUAGE.JAPANESE) {
			cor = StartCoroutine(ShowTextArtist());
		}

		while( _uiMoviePlayer.PlayingMovie() ) {

			// If the player reports its end while still playing, the caption coroutine is stopped
			// early and the text is hidden.
			if (_uiMoviePlayer.IsEnd() && cor != null) {
				StopCoroutine(cor);
				cor = null;
				textArtist.gameObject.SetActive(false);
			}
			yield return null; 
		}

		// Playback can stop before IsEnd is true, so this waits for the preload to finish.
		while( !_uiMoviePlayer.IsEnd() ) {
			yield return null;			// プリロードが終わるまで待機
		}

		objLoading.SetActive(true);
		// Yields one frame so the loading indicator can render before the heavy loading starts.
		yield return null;

		// 統括データのロード
		gWork.playMission = GAMEINFO_MIS.TUTORIAL;
		gWork.LoadMissionData();

		// エリアをロード
		gWork.playArea	= 0;

		// ゲーム毎の初期化
		GlobalManager gm = SingletonMonoBehaviour<GlobalManager>.Instance;
		gm.gYm_Game2dInit();
		
		yield return StartCoroutine(gm.LoadSinglePlayerGame(true));

		//      ステージのアンロード
		yield return SceneManager.UnloadSceneAsync("TutorialOpening");

	}

	/// <summary>
	/// Timing: waits 0.3 s, fades in over about 1 s, then holds for up to 30 × 0.1 = 3 s. It hides
	/// the text at once if the movie stops during that hold. Otherwise it fades out at 0.6 alpha
	/// per second, which takes about 1.7 s from full alpha.
	/// </summary>
	IEnumerator ShowTextArtist() {
				
		yield return new WaitForSeconds(0.3f);

		textArtist.gameObject.SetActive(true);

		float addAlpha = 0;
		while (addAlpha < 1.0f) {
			textArtist.canvasRenderer.SetAlpha(addAlpha);

			addAlpha += Time.deltaTime;

			yield return null;
		}
		textArtist.canvasRenderer.SetAlpha(1.0f);

		for (int i = 0; i < 30; i++) {
			yield return new WaitForSeconds(0.1f);
			if (!_uiMoviePlayer.PlayingMovie())
			{
				textArtist.gameObject.SetActive(false);
				yield break;
			}
		}
		float alpha = textArtist.canvasRenderer.GetAlpha();
		while (alpha > 0.0f) {
			yield return null;
			alpha -= 0.6f * Time.deltaTime;
			textArtist.canvasRenderer.SetAlpha(alpha);
		}
		textArtist.gameObject.SetActive(false);

	}
}
