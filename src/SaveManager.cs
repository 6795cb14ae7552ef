/*
 * Keeps a three-slot save in memory and mirrors it to one encrypted JSON file through FileManager.
 * Awake runs only on the surviving singleton instance: if the file is present, it decodes the
 * UTF-8 text, decrypts it and parses it. Save copies slotData into a slot and writes the whole set
 * back by the reverse path. Load only copies a slot from memory into slotData, so it sees saved
 * data only after Awake has run.
 */
using System;
using System.Text;
using UnityEngine;

//ゲーム内でのデータを保存する場所が複数あった場合にここで一つに集約し管理する
public class SaveManager : SingletonMonoBehaviour<SaveManager>
{
    //SaveDataはここに追加してProfileData同様クラスを適応
    private string fileName = "savedata.sav";
    private SaveData saveData = new SaveData();

    [Serializable]
    public class SaveData
    {
        public int Version = 1;
        /// <summary>
        /// Slot is a struct, so the three elements exist as soon as the array does, and Init runs
        /// on each element in place, titling every slot "new".
        /// </summary>
        public Slot[] data = new Slot[3];
        public SaveData()
        {
            for(int i = 0; i < data.Length; i++)
            {
                data[i].Init();
            }
        }
    }

    // セーブデータ　例
    [Serializable]
    public struct Slot
    {
        public string title;
        public int katamariSize;
        public void Init()
        {
            this.title = "new";
        }
        
    }

    public Slot slotData = new Slot();

    /// <summary>
    /// slotNo must be 0 to 2, and the whole SaveData is serialised and written, not just this slot.
    /// </summary>
    public bool Save(int slotNo)
    {
        DebugScreenLog.Add("----0");
        var success = false;
        //ここに各データを代入
        saveData.data[slotNo] = slotData;

        DebugScreenLog.Add("----1");
        //SaveDataのクラスをjson変換する

        String jsonStr = JsonUtility.ToJson(saveData);
        Debug.Log("SAVE :" + jsonStr);

        DebugScreenLog.Add(jsonStr);

        DebugScreenLog.Add("----2");
        var encryptStr = Crypt.Encrypt(jsonStr);
        var bytearr = Encoding.GetEncoding("utf-8").GetBytes(encryptStr);
        success = FileManager.Instance.Write(FileManager.PersistentPath, fileName, bytearr);

        return success;
    }


    public bool Load(int slotNo)
    {
        slotData = saveData.data[slotNo];
        var success = false;

        return success;
    }


    void Awake()
    {
        if (this != SaveManager.Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        // 保存されているプロファイルデータを読み込みます。
        slotData.Init();

        byte[] bytes = null;
        bytes = FileManager.Instance.Read(FileManager.PersistentPath, fileName);
        if (bytes != null)
        {
            string loadStr = Encoding.UTF8.GetString(bytes);
            string decryptStr = Crypt.Decrypt(loadStr);

            Debug.Log("LOAD :" + decryptStr);

            DebugScreenLog.Add(decryptStr);

            saveData = JsonUtility.FromJson<SaveData>(decryptStr);
        }
    }

    void OnDestroy()
    {
    }
}
