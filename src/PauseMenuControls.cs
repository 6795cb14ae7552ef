/*
 * Handlers for pause-menu buttons. The resolution buttons switch to a fixed full-screen size. Quit
 * and Restart load another scene and set Time.timeScale back to 1, since the time scale carries
 * over between scenes. The save and language buttons only log a message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



/// <summary>
/// 一時停止メニュー操作
/// </summary>
public class PauseMenuControls : MonoBehaviour
{

    #region 保存ボタン

    //保存ボタン
    public void B_Save()
    {
        print("Do saving stuff");
    }
    #endregion

    #region 解像度・多言語ボタン

    //解像度を１２８０Ｘ８００で合わせる
    public void B_WXGA()
    {
        Screen.SetResolution(1280, 800, true);
    }

    //解像度１９２０Ｘ１０８０で合わせる
    public void  B_FullHD()
    {
        Screen.SetResolution(1920, 1080, true);
    }
    //解像度を３８４０Ｘ２１６０で合わせる
    public void B_4K()
    {
        Screen.SetResolution(3840, 2160, true);
    }

    //英語で合わせる

    public void B_English()
    {
        print("Make it English");
    }
    //日本語で合わせる

    public void B_Japanese()
    {
        print("Make it Japanese");
    }
    #endregion

    /// <summary>
    /// クイットボタン
    /// </summary>
    public void B_Quit()
    {
        SceneManager.LoadScene("UI_Main");
        // LoadScene finishes loading in the next frame, so setting the time scale after the call
        // still takes effect before the new scene runs.
        Time.timeScale = 1f;
        
    }


    /// <summary>
    /// リスタートボタン
    /// </summary>
    public void B_Restart()
    {
        SceneManager.LoadScene("UI_LoadingScreen");
        Time.timeScale = 1f;
    }



}
