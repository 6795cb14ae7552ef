/*
 * Builds a transparent-capable copy of a player's character and keeps it in step with the
 * original. On the first frame in which the player's animation controller exists, Update loads and
 * instantiates the character model as a child, gives it the player's animator controller, swaps
 * its materials for clone variants, gathers accessory objects and equips items. Later frames skip
 * this setup. Every frame it copies the original's animator state, transform, transparency and
 * accessory visibility onto the copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterCloneController : MonoBehaviour
{
	[SerializeField]
	private GameObject objOuji;				//クローン
	[SerializeField]
	public GameObject objBillboard;			//フレーム用オブジェクト
	private Player player;					//キャラの情報を取得
	private bool isSetup;
	private GameObject objClonePlayer;
	private Animator anim;
	private GlobalWork gWork;
	private GlobalManager gMan;
	private int playerNo;
	private bool isSetTransparent;
	/// <summary>
	/// Holds the renderers under this object at setup time. Renderers added to the hierarchy
	/// afterwards are not in it, so they keep their materials and get no alpha block.
	/// </summary>
	private SkinnedMeshRenderer[] smRenderers;
	public MaterialPropertyBlock mpb;

	private GameObject[] objEye;
	private GameObject[] objFace;
	private GameObject[] objMouth;
	private GameObject[] objParts;
	private GameObject[] objPresent;

	// Use this for initialization
	void Start()
	{
		// Setup waits for Update because it needs the player's animation controller, which Update
		// checks for on each frame until it exists.
		isSetup = true;
		player = objOuji.GetComponent<Player>();
		playerNo = player.playerNo;
		isSetTransparent = false;
		gWork = GlobalWork.Instance;
		gMan = GlobalManager.Instance;
		mpb = new MaterialPropertyBlock();
	}

	// Update is called once per frame
	void Update()
	{
		int checkStateID;

		if (isSetup)
		{
			if (!player.CharacterAnimController) return;

			var clonePlayerObject = AssetBundleSimulator.Instance.LoadAsset<GameObject>(player.oujiName, player.oujiName);

			objClonePlayer = Instantiate(clonePlayerObject);
			objClonePlayer.transform.SetParent(gameObject.transform, false);
			anim = objClonePlayer.GetComponent<Animator>();
			// oujiNo is used as one-based, so oujiNo 1 picks controller 0.
			anim.runtimeAnimatorController = player.animController[player.oujiNo - 1];

			//clone-portraitの素材情報を取得し、透過状態の素材に変更
			smRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
			// Each material is replaced by the dictionary entry named "Clone" plus the original
			// material's name.
			foreach (var smr in smRenderers) smr.sharedMaterial = gWork.dicPropMaterial["Clone" + smr.sharedMaterial.name];

			var tempEye = new List<GameObject>();
			var tempFace = new List<GameObject>();
			var tempMouth = new List<GameObject>();
			var tempParts = new List<GameObject>();
			var tempPresent = new List<GameObject>();
			// Inactive children are included. Objects are sorted by the name of their direct
			// parent and hidden, and each array keeps discovery order, which the index-based sync
			// at the end of Update relies on.
			var tfs = objClonePlayer.GetComponentsInChildren<Transform>(true);
			foreach (var tf in tfs)
			{
				var tfObject = tf.gameObject;
				if (tfObject.transform.parent.name.Equals("eye"))
				{
					tempEye.Add(tfObject);
					tfObject.SetActive(false);
				}
				if (tfObject.transform.parent.name.Equals("face"))
				{
					tempFace.Add(tfObject);
					tfObject.SetActive(false);
				}
				if (tfObject.transform.parent.name.Equals("mouth"))
				{
					tempMouth.Add(tfObject);
					tfObject.SetActive(false);
				}
				if (tfObject.transform.parent.name.Equals("parts"))
				{
					tempParts.Add(tfObject);
					tfObject.SetActive(false);
				}
				if (tfObject.transform.parent.name.Equals("pre_root"))
				{
					tempPresent.Add(tfObject);
					tfObject.SetActive(false);
					// pre_root itself is switched on, while its children start hidden.
					tfObject.transform.parent.gameObject.SetActive(true);
				}
			}
			objEye = tempEye.ToArray();
			objFace = tempFace.ToArray();
			objMouth = tempMouth.ToArray();
			objParts = tempParts.ToArray();
			objPresent = tempPresent.ToArray();

			int charaNo = gWork.selectCharacter[player.playerNo];
			//装飾品アイテムを着る
			gMan.OujiEquipItem(objClonePlayer);

			// 三太郎の場合はマスクの3Dオブジェクトを作成します
			if (charaNo == 23)	// 三太郎
			{
				// Selection number 23 also gets the jungle board billboard and fresh copies of the
				// player's jungle material on three named meshes.
				objBillboard = Instantiate(gWork.manGame.jungleBoard);
				objBillboard.transform.SetParent(objClonePlayer.transform, false);

				// マスクのテクスチャマテリアルを取得し　変更する ※head_tawara_m と　body01_m と hand_mに使用します
				var renderes = objClonePlayer.GetComponentsInChildren<SkinnedMeshRenderer>();

				foreach (var renderer in renderes)
				{
					if (renderer != null && (renderer.gameObject.name.Equals("head_tawara_m") || renderer.gameObject.name.Equals("body01_m") || renderer.gameObject.name.Equals("hand_m")))
					{
						renderer.material = new Material(player.matJungle);
					}
				}
			}
            // Player index PLAYER_1 selects the Player1PClone layer, and any other index selects
            // Player2PClone.
            Define.SetLayer(gameObject, LayerMask.NameToLayer(player.playerNo == Define.PLAYER_1 ? "Player1PClone" : "Player2PClone"), true);

			isSetup = false;
		}

		// Play runs only when the short name hash differs, so a running state is not restarted
		// every frame. The original's playback time is not copied.
		checkStateID = player.Anim.GetCurrentAnimatorStateInfo(0).shortNameHash;

		if (anim.GetCurrentAnimatorStateInfo(0).shortNameHash != checkStateID)
			anim.Play(checkStateID);

		// 本体と同じ動きにする
		objClonePlayer.transform.position   = player.objOuji.transform.position;
		objClonePlayer.transform.rotation   = player.objOuji.transform.rotation;
		objClonePlayer.transform.localScale = player.objOuji.transform.localScale;

		//あとはキャラクターの方で位置と向きを調整
		if (objBillboard)

		//向きはカメラを向く
		{
			// playerNo 0 uses camera 1 and playerNo 1 uses camera 0, so the board faces the other
			// player's camera.
			var pos = gWork.camGame[1 - playerNo].transform.position;
			objBillboard.transform.LookAt(pos);
		}


		///////////////////////////////////////////
		//装飾品干渉対応
		///////////////////////////////////////////
		//3Dオブジェクトの透明化
		if (gWork.player[playerNo].f32Alpha != 1.0f || isSetTransparent)
		{
			//先に全てのマテリアルをアルファ対応のシェーダーに変更しておく（対戦VSで潜る場合のみ）
			if (!isSetTransparent)
			{
				// Once any alpha other than 1.0 is seen, the transparent path stays on for the
				// rest of this object's life, even after alpha returns to 1.0.
				isSetTransparent = true;

				foreach (var smr in smRenderers)
				{
					// Each renderer gets new material copies using the transparent shader. Null
					// slots stay null.
					var materials = new Material[smr.sharedMaterials.Length];
					for (int i = 0; i < smr.sharedMaterials.Length; ++i)
					{
						if (smr.sharedMaterials[i] != null)
						{
							materials[i] = new Material(smr.sharedMaterials[i]);
							materials[i].shader = gMan.shaderOujiTransparent;
						}
					}
					smr.sharedMaterials = materials;
				}
			}

			//プレイヤー情報からアルファ値を取得し、メッシュをアルファ値で透過させる
			mpb.SetFloat("_SrcBlend", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
			// The block is refilled with the current alpha each frame and applied to every
			// renderer that still exists.
			mpb.SetFloat("_DstBlend", (float)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
			mpb.SetFloat("_AlphaRatio", gWork.player[playerNo].f32Alpha);

			foreach (var smr in smRenderers)
			{
				if (smr != null)
				{
					smr.SetPropertyBlock(mpb);
				}
			}
		}


		//本体の装飾アイテムの状態を取得し、有効/無効をアイテム毎に設定
		for (int i = 0; i < objEye.Length; ++i)
		{
			// The player's arrays are read with the clone's indices, so each must be at least as
			// long as the matching clone array. SetActive runs only when the state differs.
			bool state = gWork.player[playerNo].objEye[i].activeSelf;
			if (state != objEye[i].activeSelf)
			{
				objEye[i].SetActive(state);
			}
		}
		for (int i = 0; i < objFace.Length; ++i)
		{
			bool state = gWork.player[playerNo].objFace[i].activeSelf;
			if (state != objFace[i].activeSelf)
			{
				objFace[i].SetActive(state);
			}
		}
		for (int i = 0; i < objMouth.Length; ++i)
		{
			bool state = gWork.player[playerNo].objMouth[i].activeSelf;
			if (state != objMouth[i].activeSelf)
			{
				objMouth[i].SetActive(state);
			}
		}
		for (int i = 0; i < objParts.Length; ++i)
		{
			bool state = gWork.player[playerNo].objParts[i].activeSelf;
			if (state != objParts[i].activeSelf)
			{
				objParts[i].SetActive(state);
			}
		}
	}
}
