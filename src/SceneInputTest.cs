/*
 * Each frame it polls pads through the InputController singleton: A plays vibration data loaded
 * once in Start, Back or Start opens the controller support screen with playerMax, and
 * acceleration, pad mode and stick axes are read into locals.
 */
using UnityEngine;
using MyGame;

public class SceneInputTest : MonoBehaviour {

	private VibrationData vibrationData;

	private int playerMax = 2;
    private int controllerNo = 0;

	void Start () {
        // Resources.Load takes the path without the final extension, so the asset must be stored
        // as SampleVibData.bnvib.bytes; if it is missing, Load returns null and reading bytes
        // throws.
        var data = Resources.Load<TextAsset>("SampleVibData.bnvib").bytes;
        vibrationData = new VibrationData(data);
    }
	
	void Update () {

		// 入力を取得
		var isDecide = InputController.Instance.Pad(controllerNo).IsDown (MyGame.InputStatus.KeyMap.A);

		// Aボタンを押した際バイブレーション開始
		if (isDecide) {
			InputController.Instance.Pad (controllerNo).Vibration (vibrationData);
		}

		// StartかBackボタンが押された時CSのコントローラー設定画面を開く
		if (InputController.Instance.Pad(controllerNo).IsDown(InputStatus.KeyMap.Back) ||
			InputController.Instance.Pad(controllerNo).IsDown(InputStatus.KeyMap.Start) ) {
			InputController.Instance.ShowControllerSupport (playerMax, 1);
		}

		// 加速度取得
		var sL = InputController.Instance.Pad (0).GetSensorAcceleration (InputStatus.SensorIndex.Left);
		var sR = InputController.Instance.Pad (0).GetSensorAcceleration (InputStatus.SensorIndex.Right);

		// コントローラの状態を取得(コントローラの設定により変わる)
		var mode = InputController.Instance.Pad(controllerNo).PadMode;
        var sl = InputController.Instance.Pad(0).GetAxis(InputStatus.StickMap.StickLeft);
        var sr = InputController.Instance.Pad(0).GetAxis(InputStatus.StickMap.StickRight);
    }
}
