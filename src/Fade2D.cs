using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Image オブジェクトにアタッチすると、指定速度で色を変更できます.
/// </summary>
public class Fade2D : MonoBehaviour
{
	[SerializeField]
	private Image _image;

	/// <summary>
	/// 変化速度.
	/// </summary>
	public float speed = 1f;

	/// <summary>
	/// 開始色.
	/// </summary>
	public Color startColor;

	/// <summary>
	/// 終了色.
	/// </summary>
	public Color endColor;

	private float _totalTime;

	private void Awake()
	{
		Reset();
	}

	private void Update()
	{
		// _totalTime is the lerp factor and reaches 1 after 1/speed seconds (speed 0.5 gives 2 s).
		// Color.Lerp clamps the factor, so the image then holds endColor.
		_totalTime += speed * Time.deltaTime;
		Color color = new Color(255f, 255f, 255f);
		color = Color.Lerp(startColor, endColor, _totalTime);
		_image.color = color;
	}

	/// <summary>
	/// 完了状態か.
	/// </summary>
	/// <returns> true : 完了</returns>
	public bool IsEnd()
	{
		return endColor.Equals(_image.color);
	}

	/// <summary>
	/// 状態初期化.
	/// </summary>
	public void Reset()
	{
		_image.color = startColor;
		_totalTime = 0f;
	}

	/// <summary>
	/// 経過時間.
	/// </summary>
	public float GetTime()
	{
		return _totalTime;
	}
}
