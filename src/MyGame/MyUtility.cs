/*
 * Static helpers: a table-driven CRC-32 over a byte range, and easing curves that map elapsed time
 * to a value between start_value and start_value + diff_value. The CRC table is static and built
 * on first use by whichever CRC method runs first. For the easing methods, time runs from 0 to
 * tween. Most types return start_value at time 0 and start_value + diff_value at time == tween.
 * The Exponential forms come within diff_value / 1024 of those ends.
 */
using UnityEngine;

namespace MyGame
{
	/// <summary>
	/// ユーティリティクラス
	/// </summary>
	public class MyUtility
	{
		private MyUtility() { }//非公開コンストラクタ

		static readonly uint CRC32_POLY = 0xEDB88320u;

		/// <summary>
		/// One entry per byte value, filled by MakeCrcTable; crcInit records that the table is
		/// ready.
		/// </summary>
		static uint[] crcTable = new uint[256];

		static bool crcInit = false;

		static void MakeCrcTable()
		{
			// For each byte value, eight shift steps XOR in the polynomial whenever the low bit is
			// set, the LSB-first table form of CRC-32.
			for (uint i = 0; i < 256; i++)
			{
				uint value = i;

				for (int j = 8; j != 0; j--)
				{
					value = ((value & 1) == 0) ? (value >> 1) : ((value >> 1) ^ CRC32_POLY);
				}
				crcTable[i] = value;
			}
			crcInit = true;
		}

		/// <summary>
		/// 32bit CRC
		/// </summary>
		/// <param name="p">誤り検出を行うデータ</param>
		/// <param name="offset">開始位置</param>
		/// <param name="length">長さ</param>
		/// <returns></returns>
		public static uint Crc32(byte[] p, int offset, int length)
		{
			if (!crcInit)
			{
				MakeCrcTable();
			}

			// Starts from all ones and applies a final XOR with all ones, so with length 0 the
			// loop is skipped and the result is 0. offset + length must stay within p.
			uint crc = 0xFFFFFFFF;
			for (uint i = 0; i < length; i++)
			{
				// Each byte is XORed into the low 8 bits of the running value, which select the
				// table entry folded into the shifted remainder.
				crc = ((crc >> 8) & 0x00FFFFFF) ^ crcTable[(crc ^ p[offset + i]) & 0xFF];
			}
			return crc ^ 0xFFFFFFFF;
		}

		/// <summary>
		/// CRCチェックを行う
		/// true ならOK
		/// </summary>
		/// <param name="data"></param>
		/// <param name="offset"></param>
		/// <param name="length"></param>
		/// <param name="checksum"></param>
		/// <returns></returns>
		public static bool CheckCRC32(byte[] data, int offset, int length, uint checksum)
		{
			if (!crcInit)
			{
				MakeCrcTable();
			}

			// Recomputes the CRC over the same range and requires an exact match with the stored
			// checksum.
			var crc = Crc32(data, offset, length);
			if (crc == checksum)
			{
				return true;
			}
			return false;
		}

		public enum EasingType
		{
			Linear,			//線形
			Quadratic,		//2乗
			Cubic,			//3乗
			Quartic,		//4乗
			Quintic,		//5乗
			Sinusoidal,		//三角関数
			Exponential,	//指数関数
			Circular,		//円
		}

		/// <summary>
		/// Easing in float値版 
		/// </summary>
		public static float EasingInF(EasingType type, float time, float start_value, float diff_value, float tween)
		{
			// tween must be non-zero, and an unlisted type returns 0. For Quadratic, time 1 with
			// tween 2, start 0 and diff 10 gives t = 0.5 and a result of 2.5.
			float ease = 0;
			switch (type)
			{
				case EasingType.Linear:
					ease = diff_value * time / tween + start_value;
					break;

				case EasingType.Quadratic:
					time /= tween;
					ease = diff_value * time * time + start_value;
					break;

				case EasingType.Cubic:
					time /= tween;
					ease = diff_value * time * time * time + start_value;
					break;

				case EasingType.Quartic:
					time /= tween;
					ease = diff_value * time * time * time * time + start_value;
					break;

				case EasingType.Quintic:
					time /= tween;
					ease = diff_value * time * time * time * time * time + start_value;
					break;

				case EasingType.Sinusoidal:
					ease = -diff_value * Mathf.Cos(time / tween * (Mathf.PI * 0.5f)) + diff_value + start_value;
					break;

				case EasingType.Exponential:
					// At time 0 this gives start_value + diff_value / 1024 rather than exactly
					// start_value.
					ease = (diff_value * Mathf.Pow(2.0f, 10.0f * (time / tween - 1.0f))) + start_value;
					break;

				case EasingType.Circular:
					time /= tween;
					ease = -diff_value * (Mathf.Sqrt(1 - time * time) - 1.0f) + start_value;
					break;
			}
			return ease;
		}

		/// <summary>
		/// Easingoutイージング Float値 
		/// </summary>
		public static float EasingOutF(EasingType type, float time, float start_value, float diff_value, float tween)
		{
			// Mirror of EasingInF: the same Quadratic input gives 10 * 0.5 * 1.5 = 7.5, fast at
			// first and flattening toward the end value.
			float ease = 0;
			switch (type)
			{
				case EasingType.Linear:
					ease = diff_value * time / tween + start_value;
					break;

				case EasingType.Quadratic:
					time /= tween;
					ease = -diff_value * time * (time - 2) + start_value;
					break;

				case EasingType.Cubic:
					time /= tween;
					// Shifting to t - 1 puts the flat part of the curve at the end, where t - 1
					// reaches 0.
					time--;
					ease = diff_value * (time * time * time + 1) + start_value;
					break;

				case EasingType.Quartic:
					time /= tween;
					time--;
					ease = -diff_value * (time * time * time * time - 1) + start_value;
					break;

				case EasingType.Quintic:
					time /= tween;
					time--;
					ease = diff_value * (time * time * time * time * time + 1) + start_value;
					break;

				case EasingType.Sinusoidal:
					ease = diff_value * Mathf.Sin(time / tween * (Mathf.PI * 0.5f)) + start_value;
					break;

				case EasingType.Exponential:
					ease = diff_value * (-Mathf.Pow(2.0f, -10.0f * time / tween) + 1.0f) + start_value;
					break;

				case EasingType.Circular:
					time /= tween;
					time--;
					ease = diff_value * Mathf.Sqrt(1.0f - time * time) + start_value;
					break;
			}
			return ease;
		}

		/// <summary>
		/// EasingInOut イージング Float値 
		/// </summary>
		public static float EasingInOutF(EasingType type, float time, float start_value, float diff_value, float tween)
		{
			// time is measured in half-durations. Below 1, the first half eases in up to half of
			// diff_value. The second half is shifted back and eases out. For Cubic with tween 4,
			// start 0 and diff 10, time 1 gives 0.625 and time 3 gives 9.375.
			float ease = 0;
			switch (type)
			{
				case EasingType.Linear:
					ease = diff_value * time / tween + start_value;
					break;

				case EasingType.Quadratic:
					time /= (tween * 0.5f);
					if (time < 1.0f)
					{
						return diff_value * 0.5f * time * time + start_value;
					}

					time--;
					ease = -diff_value * 0.5f * (time * (time - 2) - 1) + start_value;
					break;

				case EasingType.Cubic:
					time /= (tween * 0.5f);
					if (time < 1.0f)
					{
						return diff_value * 0.5f * time * time * time + start_value;
					}

					time -= 2f;
					ease = diff_value * 0.5f * (time * time * time + 2) + start_value;
					break;

				case EasingType.Quartic:
					time /= (tween * 0.5f);
					if (time < 1.0f)
					{
						return diff_value * 0.5f * time * time * time * time + start_value;
					}

					time -= 2;
					ease = -diff_value * 0.5f * (time * time * time * time - 2) + start_value;
					break;

				case EasingType.Quintic:
					time /= (tween * 0.5f);
					if (time < 1.0f)
					{
						return diff_value * 0.5f * time * time * time * time * time + start_value;
					}

					time -= 2;
					ease = diff_value * 0.5f * (time * time * time * time * time + 2) + start_value;
					break;

				case EasingType.Sinusoidal:
					// Covers the whole duration in one cosine half-wave, so it needs no split into
					// halves.
					ease = -diff_value * 0.5f * (Mathf.Cos(Mathf.PI * time / tween) - 1) + start_value;
					break;

				case EasingType.Exponential:
					time /= (tween * 0.5f);
					if (time < 1.0f)
					{
						return diff_value * 0.5f * Mathf.Pow(2.0f, 10.0f * (time - 1.0f)) + start_value;
					}

					time--;
					ease = diff_value * 0.5f * (-Mathf.Pow(2.0f, -10.0f * time) + 2.0f) + start_value;
					break;

				case EasingType.Circular:
					time /= (tween * 0.5f);
					if (time < 1.0f)
					{
						return -diff_value * 0.5f * (Mathf.Sqrt(1.0f - time * time) - 1.0f) + start_value;
					}

					time -= 2f;
					ease = diff_value * 0.5f * (Mathf.Sqrt(1.0f - time * time) + 1.0f) + start_value;
					break;
			}
			return ease;
		}
	}
}
