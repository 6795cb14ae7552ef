/*
 * Keeps system settings as string pairs in one dictionary. The constructor seeds an EULA flag,
 * three empty crcSlot entries and a version_day entry. GetBytes copies the dictionary into
 * parallel key and value lists in a wrapper JsonUtility can write, converts it to JSON, passes
 * that through Crypt.Encrypt and returns UTF-8 bytes. SetBytes reverses each step and replaces the
 * whole dictionary. IsEula views the "eula" entry as a bool.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public class SystemSaveData
{
	
    public bool IsEula {
        get {
            // Indexes directly, so it throws if loaded data lacked an "eula" key; only "1" counts
            // as true.
            return saveDictionary["eula"] == "1";
        }
        set {
            saveDictionary["eula"] = value == false ? "0" : "1";
        }
    }

    Dictionary<string, string> saveDictionary = new Dictionary<string, string>();

    [Serializable]
    private class Serialization<T>
    {
        public List<T> target;

        public Serialization()
        {
        }

        public Serialization(List<T> target)
        {
            this.target = target;
        }

        public List<T> ToList()
        {
            return target;
        }
    }
    /// <summary>
    /// JsonUtility writes only the public keys and values lists; the private dictionary is rebuilt
    /// from them.
    /// </summary>
    [Serializable]
    private class Serialization<TKey, TValue> : ISerializationCallbackReceiver
    {
        public List<TKey> keys;
        public List<TValue> values;
        private Dictionary<TKey, TValue> target;

        public Serialization()
        {

        }

        public Serialization(Dictionary<TKey, TValue> target)
        {
            this.target = target;
        }

        public Dictionary<TKey, TValue> ToDictionary()
        {
            return this.target;
        }

        // Unity がシリアライズしてくれないデータ構造を解決するテクニック
        public void OnBeforeSerialize()
        {
            // Keys and Values enumerate a dictionary in matching order, so index i of each list
            // forms one pair.
            keys = new List<TKey>(target.Keys); // Dictionary -> List
            values = new List<TValue>(target.Values);
        }

        public void OnAfterDeserialize()
        {
            // Uneven lists are cut to the shorter length, and a repeated key makes Add throw.
            var count = Math.Min(keys.Count, values.Count);
            this.target = new Dictionary<TKey, TValue>(count);    // List -> Dictionary
            for (var i = 0; i < count; ++i)
            {
                this.target.Add(keys[i], values[i]);
            }
        }
    }

    /// <summary>
    /// Seeds the defaults each new instance starts with; SetBytes replaces them wholesale.
    /// </summary>
    public SystemSaveData()
    {
        saveDictionary.Clear();
        saveDictionary.Add("eula", "0");
        saveDictionary.Add("crcSlot1", "");
        saveDictionary.Add("crcSlot2", "");
        saveDictionary.Add("crcSlot3", "");
        saveDictionary.Add("version_day", "20180923_12");
    }

    /// <summary>
    /// 保存するデータを作成します
    /// </summary>
    /// <param name="key">鍵</param>
    /// <param name="value">値</param>
    public void SetData(string key, string value)
    {
        // Keyが存在する場合は上書き
        if (saveDictionary.ContainsKey(key))
            saveDictionary[key] = value;
        else
            saveDictionary.Add(key, value);
    }

    /// <summary>
    /// 指定した値を取得する
    /// </summary>
    /// <param name="key">鍵</param>
    public string GetData(string key)
    {
        // A missing key returns null rather than throwing.
        if (saveDictionary.ContainsKey(key))
            return saveDictionary[key];

        return null;
    }

   
    
    /// <summary>
    /// セーブデータの取得
    /// </summary>
    public byte[] GetBytes()
    {

        // OnBeforeSerialize fills the lists before ToJson runs.
        var sData = new Serialization<string , string >( saveDictionary );
        sData.OnBeforeSerialize();
        string json = Crypt.Encrypt(JsonUtility.ToJson(sData));

        return Encoding.UTF8.GetBytes(json);
    }

    /// <summary>
    /// 保存していたデータを反映する
    /// </summary>
    /// <param name="data">データ（バイナリ）</param>
    public bool SetBytes(byte[] data)
    {
        string json = Encoding.UTF8.GetString(data);

        Serialization<string, string> sData = null;
        try
        {
            // Only decryption and parsing errors are caught. They return false and leave the
            // current dictionary untouched.
            sData = JsonUtility.FromJson<Serialization<string, string>>(Crypt.Decrypt(json));
        }
        catch (Exception)
        {
            return false;
        }
        // Rebuilds the dictionary from the loaded lists before it replaces saveDictionary.
        sData.OnAfterDeserialize();

        this.saveDictionary = sData.ToDictionary();

        return true;
    }
}
