/*
 * Holds text rows keyed by TEXT_ID, each with a list of strings indexed by a language number, and
 * hands them to callers. Reads first ask the PModStrings singleton for an override and fall back
 * to the row's own list, while other methods edit a row in place or collect rows whose ID starts
 * with a given prefix into ID and text pairs.
 */
using UnityEngine;
using System.Collections.Generic;
using PMod;

public class Entity_king_text : ScriptableObject
{
    [System.Serializable]
    public class Param {
        public string TEXT_ID;
        public string AUDIO_FILENAME;
        public string SPEAKER;

        public List<string>	TEXT_DATA;
    }

    public List<Param> list = new List<Param>();

    private Dictionary<string, Param> indexlist = new Dictionary<string, Param>();

    private void OnEnable()
    {
        foreach (Param p in list)
        {
            // Dictionary.Add throws if two rows share a TEXT_ID, so IDs in list must be unique.
            indexlist.Add(p.TEXT_ID, p);
        }
    }
    
    // MOmodからテキストを取り出し、なければ従来どおりCVSデータから取る
    private static PModStrings modStrings = SingletonMonoBehaviour<PModStrings>.Instance;

    /// <summary>
    /// With no override, an unknown id throws KeyNotFoundException, and local must be a valid index
    /// into that row's TEXT_DATA.
    /// </summary>
    public string GetLocaliseText(string id, int local)
    {
        if (modStrings.HasStringId(id))
            return modStrings.GetString(id, local);
        else
            return indexlist[id].TEXT_DATA[local];
    }

    // 翻訳ツールから呼ぶ関数　指定したidのlocal言語テキストをvalueの値に設定変更させる。
    private List<string> transList;
    public void SetLocaliseText(string id, int local, string value)
    {
        // Changes only the stored row, so a PModStrings override for the same id still takes
        // precedence in GetLocaliseText.
        indexlist[id].TEXT_DATA[local] = value;
    }

    public class CommonContent {
        public string textID;
        public string content;
    }
    public List<CommonContent> GetSortedPersonName(GlobalWork gWork)
    {
        List<CommonContent> listContent = new List<CommonContent>();
        foreach (Param p in list)
        {
            // Keeps IDs that start with OT_PRS_ but drops any that contain OT_PRS_001 anywhere in
            // them; text is read straight from TEXT_DATA, so PModStrings overrides are not used
            // here.
            if (p.TEXT_ID.IndexOf("OT_PRS_") == 0 && p.TEXT_ID.IndexOf("OT_PRS_001") == -1){
                CommonContent o = new CommonContent();
                o.textID = p.TEXT_ID;
                o.content = p.TEXT_DATA[(int)gWork.language];
                listContent.Add(o);
            }
        }
        
        // Sorting is by the displayed text in the current language, not by ID.
        listContent.Sort(delegate (CommonContent a, CommonContent b) {
            return string.Compare(a.content, b.content);
        });
        
        return listContent;
    }

    public List<CommonContent> GetGroupTextIDs(string GroupTextID, GlobalWork gWork)
    {
        List<CommonContent> listContent = new List<CommonContent>();
        foreach (Param p in list)
        {
            // Prefix match only: a GroupTextID of A_ matches A_01 but not B_A_01; results keep
            // list order and, like above, bypass PModStrings overrides.
            if (p.TEXT_ID.IndexOf(GroupTextID) == 0)
            {
                CommonContent o = new CommonContent();
                o.textID = p.TEXT_ID;
                o.content = p.TEXT_DATA[(int)gWork.language];
                listContent.Add(o);
            }
        }
        return listContent;
    }
}
