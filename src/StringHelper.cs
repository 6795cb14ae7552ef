/*
 * Formats game values as display text: a time in seconds becomes minutes, seconds and hundredths,
 * and a size counted in millimetres is split by GetDiplayKatariSizeUnit into a dictionary keyed
 * "m", "cm" and "mm". Three formatters join those parts, with or without Unity rich-text size
 * tags, and each expects all three keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class StringHelper : MonoBehaviour
{
    /// <summary>
    /// Captured once when the class is first used; ConvertSizeToString reads its own parameter of
    /// the same name instead.
    /// </summary>
    static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

	/// <summary>
	/// time（secで来るものを分、秒、ミリ秒に変換
	/// </summary>
	/// <returns>The to string.</returns>
	/// <param name="time">Time.</param>
	public static string ConvertTimeToString(float time, bool showMilliseconds = true) {
		// Time is in seconds. Trace for 65.5: minutes = 1, leaving 5.5; seconds = 5 gives "05";
		// 0.5 * 100 = 50 gives "50"; the result is "1:05.50".
		string str = string.Empty;

        if (time == 0)
        {
            str = "--:--.--";
        }
        else
        {

            string strminutes = "00", strseconds = "00", strmilliseconds = "00";
            int minutes = 0, seconds = 0, milliseconds = 0;

            // Below 60 seconds the minutes text stays "00"; from 60 up it is written unpadded,
            // e.g. "1" rather than "01".
            if (time >= 60)
            {
                minutes = (Mathf.FloorToInt(time) / 60);
                time -= minutes * 60;
                strminutes = minutes.ToString();
            }

            // 6000 seconds or more (over 99 minutes) shows a fixed maximum.
            if (minutes > 99)
            {
                str = "99:99.99";
            }
            else
            {
                seconds = Mathf.FloorToInt(time);
                time -= seconds;
                strseconds = ((seconds == 0) ? "00" : (seconds >= 10) ? seconds.ToString() : "0" + seconds);

                // The third field holds hundredths of a second: the remaining fraction times 100,
                // floored.
                milliseconds = Mathf.FloorToInt(time * 100);
                // The "##" format prints zero as an empty string, so zero is matched first to keep
                // "00"; single digits get a leading zero.
                strmilliseconds = ((milliseconds == 0) ? "00" : (milliseconds >= 10) ? milliseconds.ToString("##") : "0" + milliseconds.ToString("##"));
                if (showMilliseconds)
                {
                    str = strminutes + ":" + strseconds + "." + strmilliseconds;
                }
                else
                {
                    str = strminutes + ":" + strseconds;
                }
            }
            
        }

		return str;
	}

	//----------------------------------------------------------------------
	//! @brief		サイズをString化
	//! @param		Unity単位
	//! @return     String
	//----------------------------------------------------------------------
	public static string ConvertSizeToString(Dictionary<string, int> dic, GlobalWork gWork = null) {
		string str = string.Empty;
		string sizeFontSize = "90";

		// A null argument keeps size 90 for the leading number; during the listed missions it
		// drops to 70.
		if (gWork != null) {
			if (System.Array.IndexOf (new int[]{
				(int)MyGame.InGameScenario.eMISSION_ID.SORT_STAR,
				(int)MyGame.InGameScenario.eMISSION_ID.SORT_MOON,
				(int)MyGame.InGameScenario.eMISSION_ID.SORT_SUN,
				(int)MyGame.InGameScenario.eMISSION_ID.SORT_MOON2,
				(int)MyGame.InGameScenario.eMISSION_ID.LACE_SLOW,
				(int)MyGame.InGameScenario.eMISSION_ID.LACE_FAST
			}, (int)gWork.playMission) != -1) {
				sizeFontSize = "70";
            }
        }

        // Metres appear only when nonzero, and the enlarged size goes on whichever number leads. A
        // missing key throws KeyNotFoundException.
        if (dic["m"] > 0)
        {
            str += string.Format("<size=40><size=" + sizeFontSize + ">{0}</size>m<size=70>{1}</size>cm<size=50>{2}</size>mm</size>", dic["m"], dic["cm"], dic["mm"]);
        }
        else
        {
            str += string.Format("<size=40><size=" + sizeFontSize + ">{0}</size>cm<size=70>{1}</size>mm</size>", dic["cm"], dic["mm"]);
        }
        return str;
    }

    /// <summary>
    /// Same split without tags, e.g. {m=1, cm=23, mm=4} gives "1m23cm4mm".
    /// </summary>
    public static string ConvertSizeToStringNoSize(Dictionary<string, int> dic)
    {
        string str = string.Empty;

        if (dic["m"] > 0)
        {
            str += string.Format("{0}m{1}cm{2}mm", dic["m"], dic["cm"], dic["mm"]);
        }
        else
        {
            str += string.Format("{0}cm{1}mm", dic["cm"], dic["mm"]);
        }
        return str;
    }

    /// <summary>
    /// Numbers keep the surrounding size; only the unit letters are wrapped in quoted size tags
    /// using fontSize.
    /// </summary>
    public static string ConvertSizeToStringResult(Dictionary<string, int> dic, string fontSize)
    {
        string str = string.Empty;

        if (dic["m"] > 0)
        {
            str += string.Format("{0}<size=\"" + fontSize + "\">m</size>{1}<size=\"" + fontSize + "\">cm</size>{2}<size=\"" + fontSize + "\">mm</size>", dic["m"], dic["cm"], dic["mm"]);
        }
        else
        {
            str += string.Format("{0}<size=\"" + fontSize + "\">cm</size>{1}<size=\"" + fontSize + "\">mm</size>", dic["cm"], dic["mm"]);
        }
        return str;
    }

    //----------------------------------------------------------------------
    //! @brief		サイズを桁で返却
    //! @param		size
    //! @return     m/cm/mm ごとの値
    //----------------------------------------------------------------------
    public static Dictionary<string, int> GetDiplayKatariSizeUnit(int size)
    {
        // size counts millimetres. Trace for 1234: meter = 1, centimeter = 234 / 10 = 23,
        // millimeter = 4. A negative size gives negative parts, since C# remainders keep the
        // dividend's sign.
        int meter = size / 1000;
        int centimeter = (size % 1000) / 10;
        int millimeter = size % 10;

        Dictionary<string, int> ary_size = new Dictionary<string, int>()
        {
            { "m", meter },
            { "cm", centimeter },
            { "mm", millimeter },
        };

        return ary_size;
    }
}
