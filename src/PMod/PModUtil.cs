using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using PMod.Save;

namespace PMod
{
    /// <summary>
    /// Small helpers shared by the mod.
    /// </summary>
    public static class PModUtil
    {
        private static readonly System.Random random = new System.Random();
        private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        /// <summary>
        /// The missions in play order (the enum has MAS4 before MAS3).
        /// </summary>
        private static readonly DefineEnum.GAMEINFO_MIS[] missionOrder = {
            DefineEnum.GAMEINFO_MIS.MAS1, DefineEnum.GAMEINFO_MIS.MAS2, DefineEnum.GAMEINFO_MIS.MAS3, DefineEnum.GAMEINFO_MIS.MAS4,
            DefineEnum.GAMEINFO_MIS.MAS5, DefineEnum.GAMEINFO_MIS.MAS6, DefineEnum.GAMEINFO_MIS.MAS7, DefineEnum.GAMEINFO_MIS.MAS8,
            DefineEnum.GAMEINFO_MIS.MAS9, DefineEnum.GAMEINFO_MIS.MTM,
        };

        /// <summary>
        /// The eternal version of each mission that has one (the missions whose runs unlock them in Route).
        /// </summary>
        private static readonly Dictionary<DefineEnum.GAMEINFO_MIS, DefineEnum.GAMEINFO_MIS> eternalVersions = new Dictionary<DefineEnum.GAMEINFO_MIS, DefineEnum.GAMEINFO_MIS> {
            { DefineEnum.GAMEINFO_MIS.MAS4, DefineEnum.GAMEINFO_MIS.ETERNAL1 },
            { DefineEnum.GAMEINFO_MIS.MAS8, DefineEnum.GAMEINFO_MIS.ETERNAL2 },
            { DefineEnum.GAMEINFO_MIS.MTM, DefineEnum.GAMEINFO_MIS.ETERNAL3 },
        };

        public static bool IsEternal(DefineEnum.GAMEINFO_MIS mission)
        {
            return eternalVersions.ContainsValue(mission);
        }

        public static bool HasEternalVersion(DefineEnum.GAMEINFO_MIS mission)
        {
            return eternalVersions.ContainsKey(mission);
        }

        /// <summary>
        /// Null when the mission has no eternal version.
        /// </summary>
        public static DefineEnum.GAMEINFO_MIS? EternalVersion(DefineEnum.GAMEINFO_MIS mission)
        {
            DefineEnum.GAMEINFO_MIS eternal;
            return eternalVersions.TryGetValue(mission, out eternal) ? eternal : (DefineEnum.GAMEINFO_MIS?)null;
        }

        /// <summary>
        /// A sort key that puts the missions in play order: the first ten by that order, then the
        /// others by their number.
        /// </summary>
        public static int SaneMissionIndex(DefineEnum.GAMEINFO_MIS mission)
        {
            int i = Array.IndexOf(missionOrder, mission);
            return i >= 0 ? i : missionOrder.Length + (int)mission;
        }

        /// <summary>
        /// The bear's picture for an URSA object, -1 when it is not one of the bears.
        /// </summary>
        public static int GetTexOogumaIndex(int monoNameIdx)
        {
            return gWork.bearTypes.IndexOf(monoNameIdx);
        }

        /// <summary>
        /// The cow's picture for a TAURUS object, -1 when it is not one of the cows.
        /// </summary>
        public static int GetTexOusiIndex(int monoNameIdx)
        {
            return gWork.cowTypes.IndexOf(monoNameIdx);
        }

        public static int GetMonoNameIndex(Entity_mononame.Param monoName)
        {
            return gWork.monoName.list.IndexOf(monoName);
        }

        public static int ControlIndexToNameIndex(int monoControlIndex)
        {
            return gWork.listProp[monoControlIndex].u16MonoNameIdx;
        }

        /// <summary>
        /// Orders missing values last: a value comes before null.
        /// </summary>
        public static int CompareNullableInts(int? a, int? b)
        {
            if (a.HasValue && b.HasValue) return a.Value.CompareTo(b.Value);
            if (a.HasValue) return -1;
            return b.HasValue ? 1 : 0;
        }

        /// <summary>
        /// Null when either value is missing.
        /// </summary>
        public static int? AddNullableInts(int? a, int? b)
        {
            return a.HasValue && b.HasValue ? a.Value + b.Value : (int?)null;
        }

        public static int CircularNextIndex<T>(IList<T> list, T current)
        {
            return (list.IndexOf(current) + 1) % list.Count;
        }

        public static T Sample<T>(IList<T> items)
        {
            return items[random.Next(items.Count)];
        }

        public static COUSIN_TAG RandomCousin()
        {
            return (COUSIN_TAG)random.Next((int)COUSIN_TAG.PRINCE, (int)COUSIN_TAG.RANDOM);
        }

        public static KATAMARI_MODEL_TAG RandomKatamariModel()
        {
            return (KATAMARI_MODEL_TAG)random.Next((int)KATAMARI_MODEL_TAG.DEFAULT, (int)KATAMARI_MODEL_TAG.RANDOM);
        }

        /// <summary>
        /// Shows on the cousin's present stand the presents that are equipped (children pre_01,
        /// pre_02, ... for presents 0, 1, ...).
        /// </summary>
        public static void AttachPresentsToCousin(GameObject cousin, GameObject presentStand)
        {
            foreach (Transform present in presentStand.transform)
            {
                int number;
                if (present.name.StartsWith("pre_") && int.TryParse(present.name.Substring(4), out number))
                {
                    present.gameObject.SetActive(PresentsSave.Instance.IsPresentEquipped(number - 1));
                }
            }
        }

        public static string RemoveIllegalFileNameChars(string fileName)
        {
            var illegal = Path.GetInvalidFileNameChars().Concat(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }).ToArray();
            return new string(fileName.Where(c => !illegal.Contains(c)).ToArray());
        }

        public static string EncodeBytesToString(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        public static byte[] DecodeStringToBytes(string value)
        {
            return Convert.FromBase64String(value);
        }
    }
}
