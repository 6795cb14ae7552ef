using UnityEngine;

/// <summary>
/// UVスクロール (scrolls the main texture of the renderer sideways)
/// </summary>
public class UVScroller : MonoBehaviour
{
	public void Scroll(float speed)
	{
		Renderer r = GetComponent<Renderer>();
		if (r == null || r.material == null)
		{
			return;
		}
		Vector2 offset = r.material.mainTextureOffset;
		offset.x = Mathf.Repeat(offset.x + speed * Time.deltaTime, 1f);
		r.material.mainTextureOffset = offset;
	}
}
