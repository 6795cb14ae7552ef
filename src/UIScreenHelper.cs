/*
 * Static helpers that compare the display with fixed aspect ratios and widths, and turn a
 * horizontal field of view into a vertical one for another screen size.
 */
using UnityEngine;

public class UIScreenHelper
{
	public enum ASPECT
	{
		_16_9,
		_16_10,
		_4_3,
		_21_9
	}

	public enum SIZE
	{
		_3840_2160 = 3840,
		_2560_1440 = 2560,
		_1920_1080 = 1920,
		_1600_900 = 1600,
		_1280_720 = 1280,
		_960_540 = 960,
	}

	public static bool IsSameAspectFullScreen( ASPECT aspect, Camera camera = null )
	{
		if (!Screen.fullScreen)
			return false;

		float w = 16f;
		float h = 9f;
		if (aspect == ASPECT._16_10)
		{
			w = 16f;
			h = 10f;
		}
		if (aspect == ASPECT._4_3)
		{
			w = 4f;
			h = 3f;
		}
		if (aspect == ASPECT._21_9)
		{
			w = 21f;
			h = 9f;
		}

		float fixAspect = w / h;
		float screenAspect = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;
		// Exact float equality: 1920x1080 matches 16:9 because both divisions round the same
		// ratio, but 1366x768 does not.
		return fixAspect == screenAspect;
	}

	public static bool IsSameScreen( SIZE size )
	{
		if(Screen.fullScreen)
		{
			Resolution res = Screen.currentResolution;
			return res.width == (int)size;
		}
		else
		{
			return Screen.width == (int)size;
		}
	}

	public static float GetFovY( float orgW, float orgH, float orgFovx, float scrW, float scrH)
	{
		// fx is the focal length in pixels. For example, 1920x1080 at 60° with a 1024x768 screen
		// takes the else branch, scales the height to 1440 and returns about 46.8°.
		float fx = orgW / Mathf.Tan( orgFovx * Mathf.Deg2Rad * 0.5f ) * 0.5f;
		float scale_w = orgW / scrW;
		float scale_h = orgH / scrH;
		if( scale_w < scale_h )
		{
			//	高くシュリンク
			scrW *= scale_h;
			scrH = orgH;
		} else {
			//	横広くシュリンク
			scrH *= scale_w;
			scrW = orgW;
		}
		float f = 2.0f * Mathf.Atan(scrH / (2.0f * fx)) * Mathf.Rad2Deg;
		return f;
	}
}
