/*
 * Supplies the mod's localized text and the formatting helpers its screens use. A table maps
 * string IDs either to fixed per-language text or to text generated from other entries, and
 * instance lookups read it through GetString. The static helpers resolve game text through the
 * global work object's localized tables in the current or a given language. The constructor
 * subscribes to the overworld-start event, and only that handler fetches the gameplay and
 * saved-stats singletons the generated entry needs. Other static helpers convert
 * 30-frames-per-second counts to and from timer text, parse and format sizes, add color tags, and
 * map missions, categories, props, cousins, models and music to IDs or names, with prop tags built
 * lazily and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PMod;
using PMod.Gameplay;
using PMod.Save;
using PMod.Category;
using UnityEngine;

namespace PMod
{
    /// <summary>
    /// Singleton holding the instance string table; most of the conversion and naming helpers below
    /// are static and need no instance.
    /// </summary>
    public class PModStrings : SingletonMonoBehaviour<PModStrings>
    {
        /// <summary>
        /// Captured once when the type's statics initialize; every static GetLocalString call reads
        /// localKingText and language through this reference.
        /// </summary>
        private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        /// <summary>
        /// Stays null until OnOverworldStart runs; the KG_O_MSC_006 generator dereferences it, so
        /// that entry can only be resolved after the first overworld start.
        /// </summary>
        private PModGameplay gameplay = null;
        /// <summary>
        /// Set in the same step as gameplay and read by the same generator, so the same
        /// precondition applies.
        /// </summary>
        private ILStatsSave ilStats = null;

        /// <summary>
        /// Contract for table entries: given a language as the int value of DefineEnum.LANGUAGE,
        /// return the text to show.
        /// </summary>
        public interface PModString
        {
            string GetLocaliseText(int lang);
        }

        public class ConstString : PModString
        {
            /// <summary>
            /// Keyed by the int value of a language; each constructor adds distinct languages, so
            /// Add never meets a duplicate key.
            /// </summary>
            private Dictionary<int, string> translations = new Dictionary<int, string>();
            public ConstString(string en) => AddTranslation(DefineEnum.LANGUAGE.ENGLISH, en);
            public ConstString(string en, string jp)
            {
                AddTranslation(DefineEnum.LANGUAGE.ENGLISH, en);
                AddTranslation(DefineEnum.LANGUAGE.JAPANESE, jp);
            }

            /// <summary>
            /// Returns the text for the requested language, otherwise the text stored under key 1;
            /// if no entry has key 1 the indexer throws KeyNotFoundException.
            /// </summary>
            public string GetLocaliseText(int lang) => translations.TryGetValue(lang, out string value) ? value : translations[1];

            private void AddTranslation(DefineEnum.LANGUAGE lang, string str) => translations.Add((int)lang, str);
        }

        public class DynamicString : PModString
        {
            /// <summary>
            /// IDs of the entries the generator needs, resolved in this order so the generator can
            /// index them by position.
            /// </summary>
            private string[] rootIds;
            private Func<string[], string> generator;
            public DynamicString(string[] rootIds, Func<string[], string> generator)
            {
                this.generator = generator;
                this.rootIds = rootIds;
            }
            /// <summary>
            /// Each root ID is resolved through the singleton's GetString in the same language, so
            /// roots may themselves be generated entries; an unknown root ID throws from the
            /// dictionary indexer before the generator runs.
            /// </summary>
            public string GetLocaliseText( int lang) =>
                generator(rootIds.Select((id) => SingletonMonoBehaviour<PModStrings>.Instance.GetString(id, lang)).ToArray());
        }

        /// <summary>
        /// String ID to entry; filled once by the constructor and read by HasStringId and
        /// GetString.
        /// </summary>
        private Dictionary<string, PModString> STRINGS;

        /// <summary>
        /// Builds the whole table, then registers for the overworld-start event; the gameplay and
        /// stats references are not available yet at this point.
        /// </summary>
        public PModStrings()
        {
            // The ["id"] = ... initializer form uses the dictionary indexer, so a repeated ID
            // would silently replace the earlier entry instead of throwing.
            STRINGS = new Dictionary<string, PModString>
            {
                ["PMOD_001"] = new ConstString("Sum of ILs", "ベストタイムの合計"),
                ["PMOD_002"] = new ConstString("Completions", "クリア回数"),
                ["PMOD_003"] = new ConstString("Attempts", "プレイ回数"),
                ["PMOD_004"] = new ConstString("Time played", "プレイ時間"),
                ["PMOD_005"] = new ConstString("Try to beat {0}.", "目標タイム{0}。"),
                ["PMOD_006"] = new ConstString("Just try your best.", "サッサトヤレヨ。"),
                ["PMOD_007"] = new ConstString("No splits saved yet.", "区間タイムが無いよ。"),
                ["PMOD_008"] = new ConstString("This stage has no splits.", "まだデータが無いよ。"),
                ["PMOD_009"] = new ConstString("Any%"),
                ["PMOD_010"] = new ConstString("Any% (No Boost)", "ノーブースト"),
                ["PMOD_011"] = new ConstString("DQ", "ルール違反"),
                ["PMOD_012"] = new ConstString("boost"),
                ["PMOD_013"] = new ConstString("??"),
                ["PMOD_014"] = new ConstString("--"),
                ["PMOD_015"] = new ConstString("Max Size", "最大サイズ"),
                ["PMOD_016"] = new ConstString("Max Objects", "最多まきこみ"),
                ["PMOD_017"] = new ConstString("Min Object Types", "最少まきこみ"),
                ["PMOD_018"] = new ConstString("1438 (Run 1)"),
                ["PMOD_019"] = new ConstString("1438 (Run 2)"),
                ["PMOD_020"] = new ConstString("RBA (Run 1)"),
                ["PMOD_021"] = new ConstString("RBA (Run 2)"),
                ["PMOD_022"] = new ConstString("Mod Settings", "MOD設定"),
                ["PMOD_023"] = new ConstString("Timer Format", "タイマーの表示"),
                ["PMOD_024"] = new ConstString("Default", "デフォルト"),
                ["PMOD_025"] = new ConstString("0:00"),
                ["PMOD_026"] = new ConstString("0:00.0"),
                ["PMOD_027"] = new ConstString("0:00.00"),
                ["PMOD_028"] = new ConstString("Categories", "カテゴリ"),
                ["PMOD_029"] = new ConstString("All", "すべて"),
                ["PMOD_030"] = new ConstString("1438"),
                ["PMOD_031"] = new ConstString("1438 (RBA)"),
                ["PMOD_032"] = new ConstString("Misc", "その他"),
                ["PMOD_033"] = new ConstString("Run In Background", "バックグラウンドプレイ"),
                ["PMOD_034"] = new ConstString("Spawn Cousins", "イトコの出現設定"),
                ["PMOD_035"] = new ConstString("Spawn Presents", "プレゼントの出現設定"),
                ["PMOD_036"] = new ConstString("King First Messages", "王様の初めてのセリフ"),
                ["PMOD_037"] = new ConstString("In-game Splits", "区間タイムの表示"),
                ["PMOD_038"] = new ConstString("Collected objects", "巻き込んだモノ"),
                ["PMOD_039"] = new ConstString("Any% ({0})"),
                ["PMOD_040"] = new ConstString("100% ({0})"),
                ["PMOD_041"] = new ConstString("Ring", "指輪"),
                ["PMOD_042"] = new ConstString("Last attempt", "前回のタイム"),
                ["PMOD_043"] = new ConstString("Import PB", "ベストタイム\nのインポート"),
                ["PMOD_044"] = new ConstString("Confirm import", "OK"),
                ["PMOD_045"] = new ConstString("PB", "ベストタイム"),
                ["PMOD_046"] = new ConstString("Cancel import", "キャンセル"),
                ["PMOD_047"] = new ConstString("{0} collected"),
                ["PMOD_048"] = new ConstString("Cousin", "イトコ"),
                ["PMOD_049"] = new ConstString("Katamari Model", "カタマリ"),
                ["PMOD_050"] = new ConstString("Rubber Ducky"),
                ["PMOD_051"] = new ConstString("Dreamy Guitar"),
                ["PMOD_052"] = new ConstString("Splits", "区間タイム"),
                ["PMOD_053"] = new ConstString("Random", "ランダム"),
                ["PMOD_054"] = new ConstString("Best scores", "ベストスコア"),
                ["PMOD_055"] = new ConstString("Total", "合計タイム"),
                ["PMOD_056"] = new ConstString("Average", "平均タイム"),
                ["PMOD_057"] = new ConstString("Recent scores", "最近のタイム"),
                ["PMOD_058"] = new ConstString("WANDA WANDA", "WANDA WANDA"),
                ["PMOD_059"] = new ConstString("Katamari March Damacy", "塊マーチ魂"),
                ["PMOD_060"] = new ConstString("Gameplay BGM", "BGM"),
                ["PMOD_061"] = new ConstString("Endless", "エンドレス"),
                ["PMOD_062"] = new ConstString("Force Initial RNG", "乱数の固定"),
                ["PMOD_063"] = new ConstString("Rerecords", "ステートのロード数"),
                ["PMOD_064"] = new ConstString("25th Score", "一番遅いPB"),
                ["PMOD_065"] = new ConstString("Any% (Keyboard)", "Any% (キーボード)"),
                ["PMOD_066"] = new ConstString("Category"),
                ["PMOD_067"] = new ConstString("Run 1"),
                ["PMOD_068"] = new ConstString("Guided"),
                ["PMOD_069"] = new ConstString("Misc Cows/Bears"),
                ["PMOD_070"] = new ConstString("Challenges"),
                ["PMOD_071"] = new ConstString("State saved"),
                ["PMOD_072"] = new ConstString("State locked"),
                ["PMOD_073"] = new ConstString("State unlocked"),
                ["PMOD_074"] = new ConstString("Any% (Hidden)"),
                ["PMOD_075"] = new ConstString("Any% (POV)"),
                ["PMOD_076"] = new ConstString("GUN"),
                ["PMOD_077"] = new ConstString("Overworld BGM"),
                ["PMOD_078"] = new ConstString("Categories (Toggle with X)"),
                ["PMOD_079"] = new ConstString("Overall"),

                ["PMOD_TAG_001"] = new ConstString("198"),
                ["PMOD_TAG_002"] = new ConstString("980"),
                ["PMOD_TAG_003"] = new ConstString("{0} Posts"),
                ["PMOD_TAG_004"] = new ConstString("{0} Points"),
                ["PMOD_TAG_005"] = new ConstString("Bamboo"),
                ["PMOD_TAG_006"] = new ConstString("Big"),
                ["PMOD_TAG_007"] = new ConstString("Bird"),
                ["PMOD_TAG_008"] = new ConstString("Black Bag"),
                ["PMOD_TAG_009"] = new ConstString("Blue"),
                ["PMOD_TAG_010"] = new ConstString("Blue Shirt"),
                ["PMOD_TAG_011"] = new ConstString("Bottle"),
                ["PMOD_TAG_012"] = new ConstString("Brown"),
                ["PMOD_TAG_013"] = new ConstString("Brown Bag"),
                ["PMOD_TAG_014"] = new ConstString("Brown Shirt"),
                ["PMOD_TAG_015"] = new ConstString("Building"),
                ["PMOD_TAG_016"] = new ConstString("Can"),
                ["PMOD_TAG_017"] = new ConstString("Chair"),
                ["PMOD_TAG_018"] = new ConstString("Drum"),
                ["PMOD_TAG_019"] = new ConstString("Fish"),
                ["PMOD_TAG_020"] = new ConstString("Flat"),
                ["PMOD_TAG_021"] = new ConstString("Flute"),
                ["PMOD_TAG_022"] = new ConstString("Food"),
                ["PMOD_TAG_023"] = new ConstString("Green"),
                ["PMOD_TAG_024"] = new ConstString("Grey"),
                ["PMOD_TAG_025"] = new ConstString("Meat"),
                ["PMOD_TAG_026"] = new ConstString("Orange"),
                ["PMOD_TAG_028"] = new ConstString("Plant"),
                ["PMOD_TAG_029"] = new ConstString("Red"),
                ["PMOD_TAG_031"] = new ConstString("Sign"),
                ["PMOD_TAG_032"] = new ConstString("Small"),
                ["PMOD_TAG_033"] = new ConstString("Solid"),
                ["PMOD_TAG_034"] = new ConstString("Striped"),
                ["PMOD_TAG_035"] = new ConstString("Yellow"),

                ["PMOD_TAG_036"] = new ConstString("館"),
                ["PMOD_TAG_037"] = new ConstString("お"),
                ["PMOD_TAG_038"] = new ConstString("ケ"),
                ["PMOD_TAG_039"] = new ConstString("し"),
                ["PMOD_TAG_040"] = new ConstString("ち"),
                ["PMOD_TAG_041"] = new ConstString("み"),
                ["PMOD_TAG_042"] = new ConstString("中"),
                ["PMOD_TAG_043"] = new ConstString("学"),
                ["PMOD_TAG_044"] = new ConstString("旅"),
                ["PMOD_TAG_045"] = new ConstString("發"),

                ["KG_O_MSC_006"] = new DynamicString(new[] { "PMOD_005", "PMOD_006" }, (roots) =>
                {
                    // The PB shown depends on which run the gameplay singleton reports as active
                    // at the moment the text is requested.
                    RunID runId = gameplay.ActiveRunID();
                    // With a saved PB, roots[0] ("Try to beat {0}." in English) gets the PB text
                    // wrapped in "{#6}" and "{#0}" markers; without one, roots[1] is returned
                    // unchanged.
                    var str = ilStats.HasPB(runId) ? string.Format(roots[0], "{#6}" + ilStats.PBString(runId) + "{#0}") : roots[1];
                    return str;
                }),
            };
            // Registers OnOverworldStart under this type's name, passing 100 as the third
            // argument; this handler is what fills gameplay and ilStats.
            SingletonMonoBehaviour<EventBus>.Instance.On(STARTS_MOVER_EVENT.OVERWORLD_START, GetType().ToString(), 100, OnOverworldStart);
        }

        /// <summary>
        /// Fetches both singletons on the first call only; a non-null gameplay also means ilStats
        /// was set in the same step, so later calls do nothing.
        /// </summary>
        public void OnOverworldStart(StartsMover startsMover)
        {
            if (gameplay == null)
            {
                gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
                ilStats = SingletonMonoBehaviour<ILStatsSave>.Instance;
            }
        }

        /// <summary>
        /// Lets callers test an ID first, since GetString uses the indexer and throws
        /// KeyNotFoundException for unknown IDs.
        /// </summary>
        public bool HasStringId(string id) => STRINGS.ContainsKey(id);

        /// <summary>
        /// Resolves only this class's own table; IDs that exist only in the game's text go through
        /// GetLocalString instead.
        /// </summary>
        public string GetString(string id, int lang) => STRINGS[id].GetLocaliseText(lang);

        /// <summary>
        /// Looks the ID up in the global work object's localized text tables, not in STRINGS, using
        /// the language passed in.
        /// </summary>
        public static string GetLocalString(string stringID, int lang)
        {
            var str = gWork.localKingText.GetLocaliseText(stringID, lang);

            return str;
        }

        /// <summary>
        /// Same lookup, but with the language gWork holds at the moment of the call.
        /// </summary>
        public static string GetLocalString(string stringID)
        {
            var str = gWork.localKingText.GetLocaliseText(stringID, (int)gWork.language);

            return str;
        }

        /// <summary>
        /// Hundredths is the default precision, so this overload always yields two decimal places.
        /// </summary>
        public static string ConvertFramesToString(int frames)
        {
            return ConvertFramesToString(frames, TIMER_FORMAT_TAG.HUNDREDTHS);
        }

        /// <summary>
        /// Back is shown as "Select"; every other key uses its enum member name.
        /// </summary>
        public static string KeyMapToString(MyGame.InputStatus.KeyMap key)
        {
            return key == MyGame.InputStatus.KeyMap.Back ? "Select" : key.ToString();
        }

        /// <summary>
        /// Timing assumes 30 frames per second: 60 * 30 = 1800 frames per minute, and HOUR_FRAMES
        /// is 1800 * 60 = 108000.
        /// </summary>
        private const int MINUTE_FRAMES = (int)(60.0f * 30.0f);
        private const int HOUR_FRAMES = (int)(MINUTE_FRAMES * 60.0f);

        /// <summary>
        /// Splits the frames into minutes and leftover frames, converts the leftover to seconds at
        /// the chosen precision, then adds hours only past 60 minutes. Example, hundredths: 3725
        /// frames gives 2 minutes and 125 frames, 1250 / 3 = 416, so 4.16 and "2:04.16"; 110000
        /// frames gives "1:01:06.66".
        /// </summary>
        public static string ConvertFramesToString(int frames, TIMER_FORMAT_TAG format)
        {
            int minutes = frames / MINUTE_FRAMES;
            // Exact seconds as a fraction; only the SECONDS branch keeps this value, flooring it.
            double seconds = (frames % MINUTE_FRAMES) / 30.0f;
            string deci = "";
            if (format == TIMER_FORMAT_TAG.SECONDS)
            {
                seconds = Math.Floor(seconds);
                deci = "";
            }
            else if (format == TIMER_FORMAT_TAG.TENTHS)
            {
                // Integer division truncates to whole tenths: 4 frames gives 4 / 3 = 1, so 0.1,
                // and 2 frames give 0.0.
                seconds = (frames % MINUTE_FRAMES) / 3 / 10.0;
                deci = ".0";
            }
            else
            {
                deci = ".00";
                // Multiplying by 10 before dividing by 3 keeps hundredths and truncates the rest:
                // 1 frame gives 10 / 3 = 3, so 0.03.
                seconds = (frames % MINUTE_FRAMES) * 10 / 3 / 100.0;
            }
            // Seconds are zero-padded to two digits only when a minute field precedes them, so 45
            // frames show as "1.50" but 1845 frames as "1:01.50".
            string secondsFormat = (minutes > 0 ? "00" : "0") + deci;

            // Formatting follows the current culture, so the decimal separator comes from the
            // running system's settings.
            string secondsStr = seconds.ToString(secondsFormat);

            // Minutes are reduced modulo 60 only in the hours branch; below an hour the full
            // minute count is printed.
            int hours = minutes / 60;
            if (hours > 0)
            {
                minutes %= 60;
                return hours + ":" + minutes.ToString("00") + ":" + secondsStr;
            }
            if (minutes > 0)
            {
                return minutes + ":" + secondsStr;
            }
            return secondsStr;
        }

        /// <summary>
        /// Formats whole-second play time as "m:ss", or "h:mm:ss" from one hour up; fractions are
        /// dropped. Example: 3725 frames gives "2:04", and 110000 frames gives "1:01:06".
        /// </summary>
        public static string ConvertFramesToPlaytimeString(int frames)
        {
            string timeStr = "";
            bool hours = frames >= HOUR_FRAMES;
            if (hours)
            {
                int numHours = frames / HOUR_FRAMES;
                frames %= HOUR_FRAMES;
                timeStr += string.Format("{0}:", numHours);
            }
            int minutes = frames / MINUTE_FRAMES;
            int seconds = (frames % MINUTE_FRAMES) / 30;
            // Despite its name secStr holds the minutes, padded to two digits only when an hour
            // field precedes it.
            string secStr = minutes.ToString(hours ? "00" : "0");
            timeStr += secStr + ":" + seconds.ToString("00");
            return timeStr;
        }

        /// <summary>
        /// Pads ConvertFramesToString output with "00:" fields below one hour and again below one
        /// minute. Example: 900 frames give "30.00", then "00:30.00", then "00:00:30.00".
        /// </summary>
        public static string ConvertFramesToSpreadsheetString(int frames)
        {
            string str = ConvertFramesToString(frames);
            if (frames < MINUTE_FRAMES)
            {
                str = string.Format("00:{0}", str);
            }
            if (frames < HOUR_FRAMES)
            {
                str = string.Format("00:{0}", str);
            }

            return str;
        }

        /// <summary>
        /// Parses "m:ss.ff" or plain seconds back into frames. Example: "2:04.16" gives 2 minutes
        /// and 4.16 * 30 = 124.8, rounded to 125, so 3600 + 125 = 3725, matching
        /// ConvertFramesToString.
        /// </summary>
        public static int ConvertStringToFrames(string str)
        {
            int minutes = 0;
            // Only the first colon is split off, so an hour field leaves a colon in the seconds
            // part and float.Parse throws FormatException.
            if (str.Contains(":"))
            {
                var colonIndex = str.IndexOf(':');
                minutes = int.Parse(str.Substring(0, colonIndex));
                str = str.Substring(colonIndex + 1);
            }

            // Rounding rather than truncating lets truncated hundredths map back to the original
            // frame; float.Parse follows the current culture and throws on text it cannot read.
            int seconds = (int)Math.Round(float.Parse(str) * 30);

            return minutes * MINUTE_FRAMES + seconds;
        }

        /// <summary>
        /// Formats a signed difference as colored text; the magnitude uses ConvertFramesToString
        /// and the sign picks the symbol and color. Example: -45 gives "-1.50" in GREEN when
        /// gainedTime is true, LIGHT_GREEN otherwise.
        /// </summary>
        public static string ConvertFramesToDelta(int frames, bool gainedTime = true)
        {
            string sign;
            string color;
            // Math.Abs throws OverflowException for int.MinValue, so that input fails here before
            // any formatting.
            var deltaString = ConvertFramesToString(Math.Abs(frames));
            switch (Math.Sign(frames))
            {
                case -1:
                    sign = "-";
                    color = gainedTime ? Colors.GREEN : Colors.LIGHT_GREEN;
                    break;
                case 1:
                    sign = "+";
                    color = gainedTime ? Colors.LIGHT_RED : Colors.RED;
                    break;
                // Zero frames give "=" followed by the zero time, in grey.
                default:
                    sign = "=";
                    color = Colors.GREY;
                    break;
            }
            return AddColor(color, sign + deltaString);
        }

        /// <summary>
        /// Splits centimetres into metres and a remainder, dropping the zero part. Examples: 300
        /// gives "3m", 250 gives "2m50cm", 45 gives "45cm", 0 gives "0cm".
        /// </summary>
        public static string CmToString(int cm)
        {
            int m = cm / 100;
            cm %= 100;
            if (m > 0 && cm == 0)
            {
                return string.Format("{0}m", m);
            }
            if (m > 0)
            {
                return string.Format("{0}m{1}cm", m, cm);
            }
            return string.Format("{0}cm", cm);
        }

        /// <summary>
        /// Unit choice and number formatting are both delegated to StringHelper; this only chains
        /// the two calls.
        /// </summary>
        public static string MmToString(int mm)
        {
            var displaySize = StringHelper.GetDiplayKatariSizeUnit(mm);
            var str = StringHelper.ConvertSizeToStringNoSize(displaySize);

            return str;
        }

        /// <summary>
        /// Parses text like "1m5cm3mm" into centimetres, or returns null when the text is rejected.
        /// Example: 100 + 5 + 0.3 = 105.3.
        /// </summary>
        public static float? SizeStringToCm(string str)
        {
            float cm = 0;
            // Each unit is optional but must appear in m, cm, mm order with no spaces, and the
            // anchors reject any other text.
            Match m = Regex.Match(str, @"^(?:(?:(\d+)m)?(?:(\d+)cm)?(?:(\d+)mm)?)$");
            // Every group in the pattern is optional, so an empty string matches; the length check
            // is what turns it into null.
            if (str.Length == 0 || !m.Success)
            {
                return null;
            }
            string g = m.Groups[1].Value;
            if (g != "")
            {
                cm += int.Parse(g) * 100;
            }
            g = m.Groups[2].Value;
            if (g != "")
            {
                // More than two digits of centimetres is rejected rather than carried into metres.
                if (g.Length > 2)
                {
                    return null;
                }
                cm += int.Parse(g);
            }
            g = m.Groups[3].Value;
            if (g != "")
            {
                // Only a single millimetre digit is accepted, adding tenths of a centimetre.
                if (g.Length > 1)
                {
                    return null;
                }
                cm += int.Parse(g) * 0.1f;
            }
            return cm;
        }

        /// <summary>
        /// Wraps text in a Unity rich-text color tag; color is inserted as given, such as a Colors
        /// constant.
        /// </summary>
        public static string AddColor(string color, string text) => $"<color={color}>{text}</color>";

        /// <summary>
        /// Mission to text ID for its name; GetKatamariModelNameId also indexes it for models that
        /// share a mission's value.
        /// </summary>
        private static Dictionary<DefineEnum.GAMEINFO_MIS, string> levelNameStringIDs = new Dictionary<DefineEnum.GAMEINFO_MIS, string> {
            [DefineEnum.GAMEINFO_MIS.MAS1] = "UI_ERT_006",
            [DefineEnum.GAMEINFO_MIS.MAS2] = "UI_ERT_007",
            [DefineEnum.GAMEINFO_MIS.MAS3] = "UI_ERT_009",
            [DefineEnum.GAMEINFO_MIS.MAS4] = "UI_ERT_011",
            [DefineEnum.GAMEINFO_MIS.MAS5] = "UI_ERT_012",
            [DefineEnum.GAMEINFO_MIS.MAS6] = "UI_ERT_013",
            [DefineEnum.GAMEINFO_MIS.MAS7] = "UI_ERT_014",
            [DefineEnum.GAMEINFO_MIS.MAS8] = "UI_ERT_015",
            [DefineEnum.GAMEINFO_MIS.MAS9] = "UI_ERT_016",
            [DefineEnum.GAMEINFO_MIS.MTM] = "UI_ERT_017",
            [DefineEnum.GAMEINFO_MIS.CANCER] = "UI_ERT_018",
            [DefineEnum.GAMEINFO_MIS.CYGNUS] = "UI_ERT_019",
            [DefineEnum.GAMEINFO_MIS.CORONA] = "UI_ERT_020",
            [DefineEnum.GAMEINFO_MIS.PISCES] = "UI_ERT_021",
            [DefineEnum.GAMEINFO_MIS.VIRGO] = "UI_ERT_022",
            [DefineEnum.GAMEINFO_MIS.URSA] = "UI_ERT_023",
            [DefineEnum.GAMEINFO_MIS.GEMINI] = "UI_ERT_027",
            [DefineEnum.GAMEINFO_MIS.TAURUS] = "UI_ERT_028",
            [DefineEnum.GAMEINFO_MIS.NORTH_STAR] = "UI_ERT_029",
            [DefineEnum.GAMEINFO_MIS.ETERNAL1] = "UI_ERT_030",
            [DefineEnum.GAMEINFO_MIS.ETERNAL2] = "UI_ERT_031",
            [DefineEnum.GAMEINFO_MIS.ETERNAL3] = "UI_ERT_032",
            [DefineEnum.GAMEINFO_MIS.TUTORIAL] = "UI_ERT_018",
            [DefineEnum.GAMEINFO_MIS.ENDING] = "UI_ERT_002",
        };

        /// <summary>
        /// Category group to an ID in this class's STRINGS table, not in the game's text tables.
        /// </summary>
        private static Dictionary<CATEGORY_GROUP_TAG, string> CATEGORY_GROUP_STRING_IDS = new Dictionary<CATEGORY_GROUP_TAG, string> {
            [CATEGORY_GROUP_TAG.SPEED_ANYPCT] = "PMOD_009",
            [CATEGORY_GROUP_TAG.SPEED_1438] = "PMOD_030",
            [CATEGORY_GROUP_TAG.SPEED_RBA] = "PMOD_031",
            [CATEGORY_GROUP_TAG.COW_BEAR_OBJS] = "PMOD_069",
            [CATEGORY_GROUP_TAG.GUIDED] = "PMOD_068",
            [CATEGORY_GROUP_TAG.CHALLENGE] = "PMOD_070",
        };

        /// <summary>
        /// Missions without an entry give "???" instead of throwing.
        /// </summary>
        public static string GetLocalMissionName(DefineEnum.GAMEINFO_MIS mission) =>
            levelNameStringIDs.ContainsKey(mission) ? GetLocalString(levelNameStringIDs[mission]) : "???";
        /// <summary>
        /// Delegates to the category instance from CategoryHelper for its base name.
        /// </summary>
        public static string GetLocalCategoryBaseName(CATEGORY_TAG category)
        {
            AbstractCategory categoryInstance = CategoryHelper.GetCategoryInstance(category);
            return categoryInstance.GetBaseName();
        }
        public static string GetLocalCategoryName(RunID runId)
        {
            AbstractCategory categoryInstance = CategoryHelper.GetCategoryInstance(runId.category);
            // A category the helper cannot resolve shows as "???".
            if (categoryInstance == null) {
                return "???";
            }
            return categoryInstance.GetName(runId);
        }
        /// <summary>
        /// Returns the table's string ID, not localized text, and null when the group has no entry.
        /// </summary>
        public static string GetLocalCategoryGroupName(CATEGORY_GROUP_TAG categoryGroup)
        {
            CATEGORY_GROUP_STRING_IDS.TryGetValue(categoryGroup, out string value);
            return value;
        }
        /// <summary>
        /// Example output shape: "&lt;mission name&gt;: &lt;category name&gt;", each part using its
        /// own "???" fallback.
        /// </summary>
        public static string GetLocalRunIDName(RunID runId) => string.Format("{0}: {1}", GetLocalMissionName(runId.mission), GetLocalCategoryName(runId));
        /// <summary>
        /// Non-negative indices map to one-based, four-digit game IDs: 0 gives "OT_OBJ_0001", 1233
        /// gives "OT_OBJ_1234". Negative ones use the union's nameId when GetUnion yields a
        /// UnionObjectType, otherwise "PMOD_013".
        /// </summary>
        public static string GetPropNameStringID(int u16MonoNameIndex) =>
            u16MonoNameIndex >= 0
                ? string.Format("OT_OBJ_{0}", (u16MonoNameIndex + 1).ToString("0000"))
                : UnionObjectTypes.GetUnion(u16MonoNameIndex) is UnionObjectType union
                    ? union.nameId
                    : "PMOD_013";
        /// <summary>
        /// Resolves through the game's localized text tables in the current language.
        /// </summary>
        public static string GetLocalPropName(int u16MonoNameIndex) => GetLocalString(GetPropNameStringID(u16MonoNameIndex));
        /// <summary>
        /// RANDOM maps to this class's "PMOD_053"; others add 2 to the enum value and pad to three
        /// digits, so value 1 gives "OT_KNG_003".
        /// </summary>
        public static string GetCousinNameId(COUSIN_TAG cousin) =>
            cousin == COUSIN_TAG.RANDOM
                ? "PMOD_053"
                : string.Format("OT_KNG_{0:D3}", (int)cousin + 2);
        /// <summary>
        /// DEFAULT, RANDOM, MARCY and KURO are handled explicitly; any other model is cast to a
        /// mission and looked up in levelNameStringIDs, whose indexer throws KeyNotFoundException
        /// if that mission has no entry.
        /// </summary>
        public static string GetKatamariModelNameId(KATAMARI_MODEL_TAG model) =>
            model == KATAMARI_MODEL_TAG.DEFAULT
                ? "PMOD_024"
                : model == KATAMARI_MODEL_TAG.RANDOM
                    ? "PMOD_053"
                    : model == KATAMARI_MODEL_TAG.MARCY
                        ? GetCousinNameId(COUSIN_TAG.MARCY)
                        : model == KATAMARI_MODEL_TAG.KURO
                            ? GetCousinNameId(COUSIN_TAG.KURO)
                            : levelNameStringIDs[(DefineEnum.GAMEINFO_MIS)model];

        /// <summary>
        /// Prop index to tag text; stays null until the first GetLocalPropUniqueTag call builds it.
        /// </summary>
        private static Dictionary<int, string> propUniqueTags;

        /// <summary>
        /// Fills the cache with text resolved now, in the language current at build time; the cache
        /// keeps that text afterwards.
        /// </summary>
        private static void LoadPropUniqueTags()
        {
            // Several indices share one tag, and the counted tags format PMOD_TAG_003 and
            // PMOD_TAG_004 with a fixed number at build time.
            propUniqueTags = new Dictionary<int, string> {
                [957] = GetLocalString("PMOD_013"),
                [253] = GetLocalString("UI_NIC_022"),
                [255] = GetLocalString("UI_NIC_023"),
                [956] = GetLocalString("PMOD_TAG_001"),
                [955] = GetLocalString("PMOD_TAG_002"),
                [226] = string.Format(GetLocalString("PMOD_TAG_003"), 2),
                [228] = string.Format(GetLocalString("PMOD_TAG_003"), 3),
                [1168] = string.Format(GetLocalString("PMOD_TAG_004"), 4),
                [653] = string.Format(GetLocalString("PMOD_TAG_004"), 6),
                [1053] = GetLocalString("PMOD_TAG_005"),
                [827] = GetLocalString("PMOD_TAG_006"),
                [982] = GetLocalString("PMOD_TAG_006"),
                [642] = GetLocalString("PMOD_TAG_006"),
                [390] = GetLocalString("PMOD_TAG_006"),
                [1051] = GetLocalString("PMOD_TAG_007"),
                [1405] = GetLocalString("PMOD_TAG_008"),
                [757] = GetLocalString("PMOD_TAG_009"),
                [803] = GetLocalString("PMOD_TAG_009"),
                [978] = GetLocalString("PMOD_TAG_009"),
                [1305] = GetLocalString("PMOD_TAG_009"),
                [645] = GetLocalString("PMOD_TAG_009"),
                [1070] = GetLocalString("PMOD_TAG_009"),
                [1180] = GetLocalString("PMOD_TAG_009"),
                [1422] = GetLocalString("PMOD_TAG_010"),
                [1317] = GetLocalString("PMOD_TAG_011"),
                [977] = GetLocalString("PMOD_TAG_012"),
                [1266] = GetLocalString("PMOD_TAG_012"),
                [538] = GetLocalString("PMOD_TAG_013"),
                [539] = GetLocalString("PMOD_TAG_014"),
                [269] = GetLocalString("PMOD_TAG_015"),
                [1364] = GetLocalString("PMOD_TAG_015"),
                [751] = GetLocalString("PMOD_TAG_016"),
                [184] = GetLocalString("PMOD_TAG_016"),
                [29] = GetLocalString("PMOD_TAG_017"),
                [669] = GetLocalString("PMOD_TAG_018"),
                [476] = GetLocalString("PMOD_TAG_019"),
                [916] = GetLocalString("PMOD_TAG_020"),
                [331] = GetLocalString("PMOD_TAG_020"),
                [668] = GetLocalString("PMOD_TAG_021"),
                [947] = GetLocalString("PMOD_TAG_022"),
                [809] = GetLocalString("PMOD_TAG_023"),
                [758] = GetLocalString("PMOD_TAG_023"),
                [1140] = GetLocalString("PMOD_TAG_023"),
                [980] = GetLocalString("PMOD_TAG_023"),
                [794] = GetLocalString("PMOD_TAG_023"),
                [241] = GetLocalString("PMOD_TAG_023"),
                [1178] = GetLocalString("PMOD_TAG_023"),
                [633] = GetLocalString("PMOD_TAG_024"),
                [1150] = GetLocalString("PMOD_TAG_024"),
                [615] = GetLocalString("PMOD_TAG_024"),
                [710] = GetLocalString("PMOD_TAG_024"),
                [227] = GetLocalString("PMOD_TAG_024"),
                [1337] = GetLocalString("PMOD_TAG_025"),
                [284] = GetLocalString("PMOD_TAG_026"),
                [875] = GetLocalString("PMOD_TAG_028"),
                [808] = GetLocalString("PMOD_TAG_029"),
                [801] = GetLocalString("PMOD_TAG_029"),
                [55] = GetLocalString("PMOD_TAG_029"),
                [177] = GetLocalString("PMOD_TAG_029"),
                [188] = GetLocalString("PMOD_TAG_029"),
                [644] = GetLocalString("PMOD_TAG_029"),
                [1065] = GetLocalString("PMOD_TAG_029"),
                [1179] = GetLocalString("PMOD_TAG_029"),
                [701] = GetLocalString("PMOD_TAG_029"),
                [198] = GetLocalString("PMOD_TAG_029"),
                [715] = GetLocalString("PMOD_TAG_029"),
                [1310] = GetLocalString("PMOD_TAG_029"),
                [391] = GetLocalString("PMOD_TAG_032"),
                [1347] = GetLocalString("PMOD_TAG_031"),
                [641] = GetLocalString("PMOD_TAG_031"),
                [873] = GetLocalString("PMOD_TAG_032"),
                [983] = GetLocalString("PMOD_TAG_032"),
                [1260] = GetLocalString("PMOD_TAG_032"),
                [1205] = GetLocalString("PMOD_TAG_032"),
                [787] = GetLocalString("PMOD_TAG_032"),
                [1236] = GetLocalString("PMOD_TAG_033"),
                [1372] = GetLocalString("PMOD_TAG_033"),
                [1237] = GetLocalString("PMOD_TAG_034"),
                [1371] = GetLocalString("PMOD_TAG_034"),
                [842] = GetLocalString("PMOD_TAG_035"),
                [802] = GetLocalString("PMOD_TAG_035"),
                [1218] = GetLocalString("PMOD_TAG_035"),
                [979] = GetLocalString("PMOD_TAG_035"),
                [976] = GetLocalString("PMOD_TAG_035"),
                [421] = GetLocalString("PMOD_TAG_035"),
                [1398] = GetLocalString("PMOD_TAG_035"),

                [1370] = GetLocalString("PMOD_TAG_036"),
                [1368] = GetLocalString("PMOD_TAG_037"),
                [1274] = GetLocalString("PMOD_TAG_038"),
                [1367] = GetLocalString("PMOD_TAG_039"),
                [1366] = GetLocalString("PMOD_TAG_040"),
                [617] = GetLocalString("PMOD_TAG_041"),
                [1052] = GetLocalString("PMOD_TAG_042"),
                [1277] = GetLocalString("PMOD_TAG_043"),
                [1369] = GetLocalString("PMOD_TAG_044"),
                [1054] = GetLocalString("PMOD_TAG_045"),
            };
        }

        /// <summary>
        /// Builds the tag cache on first use, then returns the tag for the index or null when the
        /// index has none.
        /// </summary>
        public static string GetLocalPropUniqueTag(int u16MonoNameIndex)
        {
            if (propUniqueTags == null)
            {
                LoadPropUniqueTags();
            }

            var tag = propUniqueTags.ContainsKey(u16MonoNameIndex) ? propUniqueTags[u16MonoNameIndex] : null;

            return tag;
        }

        /// <summary>
        /// Appends the tag in brackets when one exists, such as "Name [Tag]"; without a tag the
        /// plain name is returned.
        /// </summary>
        public static string GetLocalPropUniqueName(int u16MonoNameIndex)
        {
            var propName = GetLocalPropName(u16MonoNameIndex);
            var tag = GetLocalPropUniqueTag(u16MonoNameIndex);
            var uniqueName = tag == null ? propName : string.Format("{0} [{1}]", propName, tag);

            return uniqueName;
        }

        /// <summary>
        /// Maps the index through GlobalManager.gYm_MonoGetTrueNameIndex first, then builds the
        /// unique name for the index it returns.
        /// </summary>
        public static string GetLocalPropTrueName(int u16MonoNameIndex)
        {
            var gm = SingletonMonoBehaviour<GlobalManager>.Instance;
            var trueName = GetLocalPropUniqueName(gm.gYm_MonoGetTrueNameIndex(u16MonoNameIndex));

            return trueName;
        }

        /// <summary>
        /// Public and mutable; the two extra tutorial tracks use this class's own IDs, while the
        /// rest point into the game's text.
        /// </summary>
        public static Dictionary<DefineEnum.BGM_M, string> BGM_SONG_NAME_IDS = new Dictionary<DefineEnum.BGM_M, string> {
            [DefineEnum.BGM_M.BGM_M_LOAD] = "UI_MON_022",
            [DefineEnum.BGM_M.BGM_M_KING] = "UI_MON_023",
            [DefineEnum.BGM_M.BGM_M_TUTORIAL1] = "UI_MON_024",
            [DefineEnum.BGM_M.BGM_M_SELECT] = "UI_MON_025",
            [DefineEnum.BGM_M.BGM_M_RESULT] = "UI_MON_026",
            [DefineEnum.BGM_M.BGM_M_ATTRACT] = "UI_MON_027",
            [DefineEnum.BGM_M.BGM_M_VIEWING] = "UI_MON_028",
            [DefineEnum.BGM_M.BGM_M_STAFFROL] = "UI_MON_029",
            [DefineEnum.BGM_M.BGM_M_OVER] = "UI_MON_030",
            [DefineEnum.BGM_M.BGM_M_TITLE] = "UI_MON_031",
            [DefineEnum.BGM_M.BGM_M_BGM1] = "UI_MON_032",
            [DefineEnum.BGM_M.BGM_M_BGM2] = "UI_MON_033",
            [DefineEnum.BGM_M.BGM_M_BGM3] = "UI_MON_034",
            [DefineEnum.BGM_M.BGM_M_BGM4] = "UI_MON_035",
            [DefineEnum.BGM_M.BGM_M_BGM5] = "UI_MON_036",
            [DefineEnum.BGM_M.BGM_M_BGM6] = "UI_MON_037",
            [DefineEnum.BGM_M.BGM_M_BGM7] = "UI_MON_038",
            [DefineEnum.BGM_M.BGM_M_BGM8] = "UI_MON_039",
            [DefineEnum.BGM_M.BGM_M_BGM9] = "UI_MON_040",
            [DefineEnum.BGM_M.BGM_M_BGM10] = "UI_MON_041",
            [DefineEnum.BGM_M.BGM_M_TUTORIAL2] = "PMOD_058",
            [DefineEnum.BGM_M.BGM_M_TUTORIAL3] = "PMOD_059",
        };

        /// <summary>
        /// Returns the ID only, falling back to "PMOD_013" for tracks without an entry.
        /// </summary>
        public static string GetLocalBgmSongId(DefineEnum.BGM_M bgm) =>
            BGM_SONG_NAME_IDS.ContainsKey(bgm) ? BGM_SONG_NAME_IDS[bgm] : "PMOD_013";

        /// <summary>
        /// Same mapping as GetLocalBgmSongId, but resolved to text in the current language,
        /// including the fallback.
        /// </summary>
        public static string GetLocalBgmSongName(DefineEnum.BGM_M bgm) =>
            BGM_SONG_NAME_IDS.ContainsKey(bgm) ? GetLocalString(BGM_SONG_NAME_IDS[bgm]) : GetLocalString("PMOD_013");
        /// <summary>
        /// Pads the cousin number to two digits: 3 gives "ouji03".
        /// </summary>
        public static string GetCousinAssetName(int cousin) => string.Format("ouji{0:D2}", cousin);

        /// <summary>
        /// Casts the tag to its int value and reuses the int overload's format.
        /// </summary>
        public static string GetCousinAssetName(COUSIN_TAG cousin) => GetCousinAssetName((int)cousin);

        /// <summary>
        /// Builds the same "ouji" plus two-digit name as GetCousinAssetName for the same cousin.
        /// </summary>
        public static string GetPresentChildObjectName(COUSIN_TAG cousin) => string.Format("ouji{0:D2}", (int)cousin);
    }
}
