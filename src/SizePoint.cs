/*
 * One selectable size entry on the size scene: it holds the texts and counts that SizeScene fills
 * in and switches between three looks. The locked look shows the sprout image and turns off the
 * collider; the selected and unselected looks show the tree, white or tinted with the scene's
 * colour, and report the change to SizeScene. ScaleAnime grows the tree by 0.5 per second of frame
 * time on each call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// サイズポイント
/// </summary>
public class SizePoint : IPoint {
	[SerializeField] private Image _image_tree;
	[SerializeField] private Image _image_futaba;  // フタバスイカ画像
	[SerializeField] private SizeScene _sizeScene;  // シーンクラス
	[SerializeField] private BoxCollider2D _collider;  // コライダー

	public string sizeName;  // 名前
	public string monoCount;  // 盆栽の数
	public string monoRate;  // 種類の達成度
	public string sizeID;  // サイズID
	public int nowCount;  // 見つけた数
	public int rateParcent;  // 達成度のパーセント

	void Start() {

	}

	void Update() {

	}

	public override void CanNotSelect() {
		_image_futaba.enabled = true;
		_image_tree.enabled = false;
		_collider.enabled = false;
	}

	public override void Select() {
		_image_futaba.enabled = false;
		_image_tree.enabled = true;
		_image_tree.color = Color.white;
		_sizeScene.SetSizePoint(this);
	}

	public override void NotSelect() {
		_image_futaba.enabled = false;
		_image_tree.enabled = true;
		_image_tree.color = _sizeScene.getColorNotSelect();
		_sizeScene.SetNotSelectSizePoint(this);
	}

	public void ScaleAnime() {
		Vector3 s = _image_tree.rectTransform.localScale;
		s.x += 0.5f * Time.deltaTime;
		s.y += 0.5f * Time.deltaTime;
		_image_tree.rectTransform.localScale = s;
	}
}
