/*
 * Renders one item model into a render texture by placing a camera around it. SetTargetTexture
 * configures the camera and leaves it disabled. SetMono then places the model on layer 10 +
 * setLayerNo and derives the camera position, target, clip planes and offsets from MonoCamera.Data
 * or a MonoRadius entry, and re-enables the camera. While the camera is enabled, Update rebuilds
 * the pose each frame from the stored base, direction and distance, scaled by
 * orthographicSizeRatio. Only for one special item does Update also build a billboard.
 */
using UnityEngine;
using System;
using Rewired;

public class MonoOnlyCamera : MonoBehaviour {

	[SerializeField]
	public Camera	_camera;
	[SerializeField]
	bool _canUpdate;
	[SerializeField]
	float _radius;
	[SerializeField]
	float _fvMinMax;
	[SerializeField]
	Vector3 _scale;
	[SerializeField]
	Vector3 _childPosition;
	GameObject _go_targetMono;
	GameObject _go_child;
	Vector3 camPos;
	Vector3 camTarget;
	float orthographicSize;
	public float orthographicSizeRatio;
	GameObject objBillboard;
	GameObject jungleBoard;
	Material matJungle;
	GameObject objJungleParent;
	float camMagnitude;
	Vector3 vecForward;
	Vector3 posBase;
	Vector3 posAddPos;
	int objLayerNo;
	int layerNo;

	private RenderTexture m_DepthBuffer;

	void Awake(){
		orthographicSizeRatio = 1.0f;
		objBillboard = null;
		jungleBoard = null;
	}
	// Update is called once per frame
	void Update () {
		if (_camera.enabled == false) {
			return;
		}
		// With orthographicSizeRatio at 1 this reproduces the pose SetMono computed. Larger values
		// push the camera farther back along the same line.
		_camera.transform.position = posBase + vecForward * camMagnitude * orthographicSizeRatio;
		_camera.transform.LookAt (camTarget);
		_camera.transform.position += posAddPos;
		// This matches the layer SetMono assigns to the model, so each instance sees only its own
		// model.
		_camera.cullingMask = (1 << (10 + layerNo));
		// jungleBoard is only non-null after SetMono ran for the listIndex 1716 case with a board
		// supplied. The billboard is created once and then reused.
		if (jungleBoard) {
			if (!objBillboard) {
				objBillboard = Instantiate (jungleBoard) as GameObject;
				objBillboard.transform.GetChild (0).gameObject.layer = objLayerNo;
				objBillboard.transform.GetChild (0).localScale = new Vector3 (5f, 5f, 5f);
				// The true flag includes inactive children, so hidden parts are matched too.
				SkinnedMeshRenderer[] smList = objJungleParent.GetComponentsInChildren<SkinnedMeshRenderer> (true);
				foreach(SkinnedMeshRenderer sm in smList){
					if (sm != null) {
						if (sm.gameObject.name.IndexOf ("head_tawara_m") != -1 || sm.gameObject.name.IndexOf ("body01_m") != -1 || sm.gameObject.name.IndexOf ("hand_m") != -1) {
							sm.material = new Material (matJungle);
						}
						if (sm.gameObject.name.Equals ("OUJI23_m")) {
							objBillboard.transform.SetParent (sm.gameObject.transform, false);
						}
					}
				}
			}
			// Runs every frame so the billboard keeps facing the camera.
			objBillboard.transform.LookAt (_camera.transform.position);
		}
	}

    /// <summary>
    /// テクスチャを設定する
    /// </summary>
    /// <param name="rt"></param>
    public void SetTargetTexture(RenderTexture rt)
    {
        // Update overwrites this mask with the model's layer once the camera is enabled.
        _camera.cullingMask = 1 << 1;
        _camera.clearFlags = CameraClearFlags.SolidColor;
        _camera.backgroundColor = new UnityEngine.Color32(0, 0, 0, 0);
        _camera.fieldOfView = 15.0f;
        _camera.depth = 0;
        _camera.renderingPath = RenderingPath.UsePlayerSettings;
        _camera.useOcclusionCulling = false;
        _camera.allowHDR = false;
        _camera.allowMSAA = false;
        _camera.allowDynamicResolution = false;
        // The camera stays off until SetMono enables it. Update returns early until then.
        _camera.enabled = false;
        _camera.targetTexture = rt;
    }



	public void SetMono(GlobalWork gWork,GlobalManager gMan,GameObject go,string monoID,int setLayerNo
	                    ,bool isSecret = false,GameObject parentJungleBoard = null,Material parentJumgleMaterial = null){
		layerNo = setLayerNo;
		float radiusWk = 0.0f;
		camPos = Vector3.zero;
		camTarget = Vector3.zero;
		float niceSize = 1.0f;
		if (objBillboard != null) {
			GameObject.DestroyImmediate (objBillboard);
			objBillboard = null;
		}
		jungleBoard = null;
		objJungleParent = null;
		// Takes the first entry whose MONO_ID starts with monoID, so the match is by prefix.
		int listIndex = gWork.monoName.list.FindIndex ((one) => {
			return one.MONO_ID.StartsWith (monoID);
		});
		//カメラ位置等を取得
		int realIndex = gMan.gYm_MonoGetTrueNameIndex(listIndex);
		// MonoCamera.Data holds 8 values per item: position x, y and radius, an enable flag,
		// target x, y and z.
		int monoCameraIndex = realIndex * 8;

		if (isSecret == false && MonoCamera.Data [monoCameraIndex + 3] == Define.ON) {
			//カメラ位置
			radiusWk = MonoCamera.Data [monoCameraIndex + 2] * 0.01f;
			camPos = new Vector3 (MonoCamera.Data [monoCameraIndex] * -0.01f,MonoCamera.Data [monoCameraIndex + 1] * -0.01f, -radiusWk);
			camPos *= 0.6f;
			//注視点
			camTarget = new Vector3 (MonoCamera.Data [monoCameraIndex + 4] * -0.01f,MonoCamera.Data [monoCameraIndex + 5] * -0.01f, MonoCamera.Data [monoCameraIndex + 6] * -0.01f);
		} else {
			//条件 カメラ位置テーブルに記載がない場合はMonoRadiusのテーブルから取得
			MonoRadius.Param radiusParam = null;
			if (isSecret) {
				radiusParam = new MonoRadius.Param ();
				radiusParam.radius = 20.0f;
				radiusParam.fvMinMax = -18.0f;
			} else {
				radiusParam = gWork.monoRadius.GetParam (monoID);
			}
			// Worked example for the secret case: radius 20 and fvMinMax -18 give minLimit -9 and
			// radiusWk 3.8. That yields camPos (0, 1.09, 3.8) and camTarget (0, 0.09, 0). If no
			// entry matches, both stay at zero.
			if (radiusParam != null) {
				//注視点
				float minLimit = radiusParam.fvMinMax * 0.5f;
				//注視点距離
				radiusWk = radiusParam.radius * 19.0f * 0.01f;
				//カメラ位置
				camPos = new Vector3 (0,-(minLimit - (radiusParam.radius * 5.0f)) * 0.01f,radiusWk);
				camTarget = new Vector3 (0,-minLimit * 0.01f,0);
				_radius = radiusParam.radius;
				_fvMinMax = radiusParam.fvMinMax;
			}
		}
		float boardScale = 1.0f;
		bool isOujiSp = false;
		posAddPos = Vector3.zero;
		_go_targetMono = go;
		if (isSecret == false) {
			//王子一族条件
			if (listIndex >= 1695 && listIndex <= 1717) {
				isOujiSp = true;
				boardScale = MonoGroup.OujiSize [listIndex - 1695];
				if (listIndex == 1716 && parentJungleBoard) {
					jungleBoard = parentJungleBoard;
					matJungle = parentJumgleMaterial;
					objJungleParent = go;
					objLayerNo = 10 + layerNo;
				}
			}

			Entity_mononame.Param mononamePara = gWork.monoName.GetParam (listIndex);
			if (mononamePara.NICE_SETTING [0] != 0) {
				niceSize = mononamePara.NICE_SETTING [0];
			}
			if (_go_targetMono.transform.childCount > 0) {
				_go_child = _go_targetMono.transform.GetChild (0).gameObject;
				
				_childPosition = _go_targetMono.transform.GetChild (0).localPosition;

				if (isOujiSp) {
					orthographicSize = boardScale * 0.5f * 1.2f * 2;
				} else {
					orthographicSize = new Vector3 (0, camPos.y, -radiusWk).magnitude * 0.8f * 0.5f * 0.8f;

				}
				posAddPos = new Vector3 (mononamePara.NICE_SETTING [1], mononamePara.NICE_SETTING [2], mononamePara.NICE_SETTING [3]);
				if (isOujiSp) {
					posAddPos *= 2.0f;
				}
			}
			//Z軸が逆なので対応
			if (listIndex == 1710) {
				camPos.z = -camPos.z;
				camTarget.z = -camTarget.z;
			}
		}
		float far = 0;
		if (isOujiSp == false) {
			// For the secret example, the distance is about 3.93, so far is about 157 and near
			// about 0.31.
			far = (camPos - camTarget).magnitude * 80.0f * 0.5f;
		} else {
	        far = (camPos - camTarget).magnitude * 1000.0f * 4.0f;
		}
		_camera.farClipPlane = far;
		// Near is always far / 500, which keeps the depth range ratio fixed.
		_camera.nearClipPlane = far / 500;

        if (isOujiSp){
			camPos *= 224.0f;
			camTarget *= 224.0f;
		}
		else
        {
			// The positions are scaled after the clip planes are set. In the secret example
			// boardScale is 1, so camPos becomes (0, 4.36, 15.2).
			camPos *= boardScale * 2.0f * 2.0f;
			camTarget *= boardScale * 2.0f * 2.0f;
		}
		_camera.transform.localPosition = camPos;
		_camera.transform.LookAt (camTarget);
		camMagnitude = (camPos - camTarget).magnitude;
		Vector3 cameraPos = _camera.transform.localPosition;
		_camera.transform.localPosition = new Vector3 (cameraPos.x,cameraPos.y,cameraPos.z);
		go.transform.localPosition = Vector3.zero;
		Define.SetLayer (go, 10 + layerNo,true);

		// This multiplies the model's current scale, so calling SetMono again on the same object
		// compounds it.
		_go_targetMono.transform.localScale *= niceSize;

		// Points from the target back toward the camera. Update moves the camera along this line.
		vecForward = -_camera.transform.forward;
		// Stored so Update can reproduce this placement: posBase + vecForward * camMagnitude equals
		// the current position.
		posBase = _camera.transform.position - vecForward * camMagnitude;
		_camera.enabled = true;
	}
}
