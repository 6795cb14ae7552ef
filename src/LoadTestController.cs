/*
 * Debug load test driven by pad 0. R1 spawns a copy of prefabModel under objRoot at a random local
 * position within one unit of the root on each axis, and L1 removes the newest copy. L2 and R2
 * hide and show the stage object, and the label shows frames per second with the object count.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

using MyGame;

// 負荷テスト用クラス
// 基本的にデバッグで使う
public class LoadTestController : MonoBehaviour
{
	// FPSを表示するTextへの参照
	[SerializeField] public Text fpsLabel;
	[SerializeField] private GameObject objRoot;
	[SerializeField] private GameObject objStage;
	[SerializeField] private GameObject prefabModel;

	// 計測用
	private float frameCount;
	private float fpsNextTime;

	private InputController input;

	private GlobalWork gWork;

	private int objNum;

	private int controllerNo = 0;

	void Start()
	{
		fpsNextTime = Time.time + 1;
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		input = SingletonMonoBehaviour<InputController>.Instance;
		objNum = 0;
		objStage.SetActive(false);
	}

	void Update()
	{
		if (input.Pad(controllerNo).IsPush(InputStatus.KeyMap.L1) && objNum != 0)
		{
			// Copies are named by spawn order, so the name objNum - 1 finds the newest; with 3
			// copies, "2" is removed.
			GameObject obj = objRoot.transform.Find(string.Empty + (objNum - 1)).gameObject;
			UnityEngine.Object.Destroy(obj);
			--objNum;
		}
		if (input.Pad(controllerNo).IsPush(InputStatus.KeyMap.R1))
		{
			GameObject obj = GameObject.Instantiate(prefabModel);
			obj.transform.SetParent(objRoot.transform, false);
			obj.transform.localPosition = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
			obj.name = string.Empty + objNum;
			++objNum;
		}

		if (input.Pad(controllerNo).IsDown(InputStatus.KeyMap.L2))
		{
			objStage.SetActive(false);
		}

		if (input.Pad(controllerNo).IsDown(InputStatus.KeyMap.R2))
		{
			objStage.SetActive(true);
		}

		// 秒間フレームレート
		frameCount++;
		// Advancing by one second instead of resetting from Time.time keeps reports on
		// whole-second marks, so the frame count reads as FPS, rounded by the format.
		if (Time.time >= fpsNextTime)
		{
			// もし既に1秒経っていたら
			if (fpsLabel != null)
			{
				// fpsとオブジェクト数を文字列に変換。
				fpsLabel.text = string.Format(
					"FPS:{0:0.} OBJ:{1}"
					, frameCount
					, objNum);
			}
			// 0クリア
			frameCount = 0;
			// nextTimeの初期化
			fpsNextTime++;
		}
	}
}
