/*
 * Holds the clip banks assigned in the inspector and hands clips to SoundController by bank and
 * index. Awake puts every non-null bank clip into one dictionary, keyed by the clip's hash code,
 * so a clip listed in several banks is stored once. It also preloads audio data for the clips that
 * were not first added from the bgm bank. GetClip reads most banks through that dictionary, but it
 * loads BGM by name through AssetBundleSimulator and unloads the BGM clip it loaded before.
 * GetClipID returns the string IDs kept for each bank, and OnDisable unloads the audio data of
 * everything cached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using MyGame;

///<summary>
/// サウンドデータ＠C#
///</summary>
public class SoundData : MonoBehaviour {


    public enum eClipGroup
    {
        CommonBank = 0,
        EtcBank,
        GameBank,
        GameOverBank,
        MultiPlayer,
        BGM,
        SELECT,
    }

    /// <summary>
    /// Common bank indices: 0 cancel, 1 decide, 2 cursor. MUSIC_022_OPING_03 is a BGM bank track;
    /// the bank's data is not here, so it takes the index after the BGM_M tracks.
    /// </summary>
    public enum eClip
    {
        SE_008_CANCEL = 0,
        SE_001_DICISION = 1,
        SE_002_SELECT = 2,
        MUSIC_022_OPING_03 = DefineEnum.BGM_M.BGM_M_MAX + 2,
    }

    /// <summary>
    /// Common bank indices (0 cancel, 1 decide, 2 cursor).
    /// </summary>
    public enum CommonID
    {
        Cancel = 0,
        Select = 1,
        /// <summary>
        /// Shares the value 1 with Select, so both names point to the same common-bank clip.
        /// </summary>
        Submit = 1,
        Colsor = 2,
    }

    /// <summary>
    /// SELECT bank indices.
    /// </summary>
    public enum ClipKey
    {
        SELECT_DEFAULT = 0,
    }

    public AudioClip[] commonBank;
    public AudioClip[] etcBank;
    public AudioClip[] gameBank;
    public AudioClip[] gameOverBank;
    public AudioClip[] multiPlayer;
    public AudioClip[] bgm;
    public AudioClip[] select;
    public string[] bgmName;

    public List<VibrationData> vibrationDataList = new List<VibrationData>();
    /// <summary>
    /// Key is AudioClip.GetHashCode; GetClip finds bank entries here with the same key.
    /// </summary>
    private Dictionary<int, AudioClip> clips = new Dictionary<int, AudioClip>();
    /// <summary>
    /// The only BGM clip loaded through AssetBundleSimulator that is kept at a time; GetClip
    /// unloads it before loading the next one.
    /// </summary>
    private AudioClip clipBGM = null;

    [SerializeField]
    [Tooltip("CRIで使用")]
    private string[] commonBankID;
    [SerializeField]
    [Tooltip("CRIで使用")]
    private string[] etcBankID;
    [SerializeField]
    [Tooltip("CRIで使用")]
    private string[] gameBankID;
    [SerializeField]
    [Tooltip("CRIで使用")]
    private string[] gameOverBankID;
    [SerializeField]
    [Tooltip("CRIで使用")]
    private string[] multiPlayerID;
    [SerializeField]
    [Tooltip("CRIで使用")]
    private string[] bgmID;

    ///<summary>
    /// 停止
    ///
    /// オブジェクト無効になると呼ばれます。
    /// シーンの切り替えで、OnDisableは切り替わり後に呼ばれるので注意。
    ///</summary>
    void OnDisable()
    {
        // AudioClip解放
        foreach(KeyValuePair<int, AudioClip> pair in this.clips)
        {
            // Unloads cached clips whose data was never loaded as well, including those from the
            // bgm bank.
            pair.Value.UnloadAudioData();
        }

        if (this.clipBGM != null)
        {
            this.clipBGM.UnloadAudioData();
        }
    }

    ///<summary>
    /// AudioClip-List化
    ///</summary>
    void Awake()
    {
        // 常駐データリスト化
        for (int loop = 0; loop < commonBank.Length; loop++)
        {
            if (commonBank[loop] != null)
            {
                // The ContainsKey check skips clips already added from an earlier bank, so Add
                // never throws on a repeat.
                if (clips.ContainsKey(commonBank[loop].GetHashCode()) == false)
                {
                    clips.Add(commonBank[loop].GetHashCode(), commonBank[loop]);
                }
            }
        }

        // シーンデータリスト化
        for (int loop = 0; loop < etcBank.Length; loop++)
        {
            if (etcBank[loop] != null)
            {
                if (clips.ContainsKey(etcBank[loop].GetHashCode()) == false)
                {
                    clips.Add(etcBank[loop].GetHashCode(), etcBank[loop]);
                }
            }
        }

        // ゲームシーンデータリスト化
        for (int loop = 0; loop < gameBank.Length; loop++)
        {
            if (gameBank[loop] != null)
            {
                if (clips.ContainsKey(gameBank[loop].GetHashCode()) == false)
                {
                    clips.Add(gameBank[loop].GetHashCode(), gameBank[loop]);
                }
            }
        }

        // ゲームSeデータリスト化
        for (int loop = 0; loop < gameOverBank.Length; loop++)
        {
            if (gameOverBank[loop] != null)
            {
                if (clips.ContainsKey(gameOverBank[loop].GetHashCode()) == false)
                {
                    clips.Add(gameOverBank[loop].GetHashCode(), gameOverBank[loop]);
                }
            }
        }

        // マルチプレイデータリスト化
        if (multiPlayer != null)
        {
            for (int loop = 0; loop < multiPlayer.Length; loop++)
            {
                // Unlike the banks above, this bank is checked for null before its loop.
                if (multiPlayer[loop] != null && clips.ContainsKey(multiPlayer[loop].GetHashCode()) == false)
                {
                    clips.Add(multiPlayer[loop].GetHashCode(), multiPlayer[loop]);
                }
            }
        }

        // BGMシーンデータリスト化
        Dictionary<int, AudioClip> commonClip = new Dictionary<int, AudioClip>();

        for (int loop = 0; loop < bgm.Length; loop++)
        {
            if (bgm[loop] != null)
            {
                if (clips.ContainsKey(bgm[loop].GetHashCode()) == false)
                {
                    clips.Add(bgm[loop].GetHashCode(), bgm[loop]);

                    // Only bgm clips not already added from an earlier bank are recorded here, so
                    // a clip that also sits in another bank is preloaded with that bank.
                    commonClip.Add(bgm[loop].GetHashCode(), bgm[loop]);
                }
            }
        }

        for (int loop = 0; loop < select.Length; loop++)
        {
            if (select[loop] != null)
            {
                if (clips.ContainsKey(select[loop].GetHashCode()) == false)
                {
                    clips.Add(select[loop].GetHashCode(), select[loop]);
                }
            }
        }

        // 汎用データはあらかじめLoadしておく
        foreach (KeyValuePair<int, AudioClip> pair in this.clips)
        {
            // BGMはBGMのクリップと共用なのでリソースロードしない
            if (commonClip.ContainsKey(pair.Key) == false)
            {
                // Loads the audio data now so these clips play without loading on first use.
                pair.Value.LoadAudioData();
            }
        }
        this.clipBGM = null;
    }
    ///<summary>
    /// AudioClip取得
    ///</summary>
    /// <param name="group">使用するクリップのグループを指定します</param>
    /// <param name="index">クリップインデックス</param>
    public AudioClip GetClip(eClipGroup group, int index)
    {
        switch (group)
        {
            case eClipGroup.CommonBank:
                // Returns null when the bank is null, its Length is not above index, or the slot
                // is empty; for example, index 3 on a 3-clip bank gives null.
                if (this.commonBank != null && this.commonBank.Length > index && commonBank[index] != null)
                {
                    return this.clips[this.commonBank[index].GetHashCode()];
                }
                break;
            case eClipGroup.EtcBank:
                if (this.etcBank != null && this.etcBank.Length > index && etcBank[index] != null)
                {
                    return this.clips[this.etcBank[index].GetHashCode()];
                }
                break;
            case eClipGroup.GameBank:
                if (this.gameBank != null && this.gameBank.Length > index && gameBank[index] != null)
                {
                    return this.clips[this.gameBank[index].GetHashCode()];
                }
                break;
            case eClipGroup.GameOverBank:
                if (this.gameOverBank != null && this.gameOverBank.Length > index && gameOverBank[index] != null)
                {
                    return this.clips[this.gameOverBank[index].GetHashCode()];
                }
                break;
            case eClipGroup.MultiPlayer:
                if (this.multiPlayer != null && this.multiPlayer.Length > index && multiPlayer[index] != null)
                {
                    return this.clips[this.multiPlayer[index].GetHashCode()];
                }
                break;
            case eClipGroup.BGM:
                if (this.clipBGM != null)
                {
                    // Releases the previous BGM clip's audio data before it is replaced.
                    clipBGM.UnloadAudioData();
                }
                string cripath = string.Format("{0}", bgmName[index]);
                // bgmName[index] is passed as both arguments of LoadAsset; the bgm array and the
                // dictionary are not used on this path.
                clipBGM = AssetBundleSimulator.Instance.LoadAsset<UnityEngine.AudioClip>(cripath, cripath);
                return clipBGM;
            case eClipGroup.SELECT:
                if (this.select != null && this.select.Length > index && select[index] != null)
                {
                    return this.clips[this.select[index].GetHashCode()];
                }
                break;
        }

        return null;
    }
    ///<summary>
    /// CRI用のAWB ID を取得
    ///</summary>
    /// <param name="group">使用するクリップのグループを指定します</param>
    /// <param name="index">アセットバンク名を取得するクリップインデックスを指定します</param>
    public string GetClipID(eClipGroup group, int index)
    {
        // Same checks as GetClip but on the ID arrays; SELECT has no ID array and falls through to
        // null.
        switch (group)
        {
            case eClipGroup.CommonBank:
                if (this.commonBankID != null && this.commonBankID.Length > index && commonBankID[index] != null)
                {
                    return this.commonBankID[index];
                }
                break;
            case eClipGroup.EtcBank:
                if (this.etcBankID != null && this.etcBankID.Length > index && etcBankID[index] != null)
                {
                    return this.etcBankID[index];
                }
                break;
            case eClipGroup.GameBank:
                if (this.gameBankID != null && this.gameBankID.Length > index && gameBankID[index] != null)
                {
                    return this.gameBankID[index];
                }
                break;
            case eClipGroup.GameOverBank:
                if (this.gameOverBankID != null && this.gameOverBankID.Length > index && gameOverBankID[index] != null)
                {
                    return this.gameOverBankID[index];
                }
                break;
            case eClipGroup.MultiPlayer:
                if (this.multiPlayerID != null && this.multiPlayerID.Length > index && multiPlayerID[index] != null)
                {
                    return this.multiPlayerID[index];
                }
                break;
            case eClipGroup.BGM:
                if (this.bgmID != null && this.bgmID.Length > index && bgmID[index] != null)
                {
                    return this.bgmID[index];
                }
                break;
        }

        return null;
    }
}
