/*
 * Stores game progress for three slots as fixed-size binary files in a folder per Steam account,
 * plus a separate system data file. Save writes GlobalWork field by field with BinaryWriter and
 * pads each photo to a fixed block. It then stores a CRC32 of the slot bytes in the system data
 * and writes the slot file. Load reads the file back in exactly the same field order into a
 * SaveData that Init has allocated, and SetSaveData copies that into GlobalWork and applies the
 * volumes. All file access builds the same path from the Steam account ID.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using Steamworks;
using MyGame;

// セーブデータを管理するクラス.
public class SaveManager2
{
    /// <summary>
    /// A value type, so Load and SetSaveData take it by ref. Its arrays are still shared by
    /// reference when it is copied. Init must run before Load, because Load fills the existing
    /// arrays and sizes its char reads by their current lengths.
    /// </summary>
    public struct SaveData
    {
        public int saveSlotIndex;
        public int u32MoonMaxSize;
        public int u32KataMaxSize;
        public SI_MISSION[] siMission;
        public SI_GAME siGame;
        public bool[] isVibration;
        public int[] s32MoveType;
        public bool isStereo;
        public float bgmVolume;
        public float seVolume;
        public char[] saveYMD;
        public char[] saveTime;
        public int u8Sw1stMakikomi;
        public int u8Sw1stKuzure;
        public int u8Sw1stMvMonoSuccess;
        public int u8Sw1stMvMonoFailure;
        public int u8Sw1stRest;
        public int u8Sw1stWater;
        public int u8Sw1stPhoto;

        /// <summary>
        /// Allocates 44 missions, two-entry vibration and move-type arrays, and 10- and 5-char date
        /// and time buffers whose lengths Load reads back. Volumes start at 1.0, and saveSlotIndex
        /// stays -1 until Load sets it.
        /// </summary>
        public void Init()
        {
            saveSlotIndex = -1;

            siMission = new SI_MISSION[44];
            for (int i = 0; i < siMission.Length; i++)
            {
                siMission[i] = new SI_MISSION();
            }
            siGame = new SI_GAME();
            isVibration = new bool[2];

            s32MoveType = new int[2];

            saveYMD = new char[10];
            saveTime = new char[5];

            bgmVolume = 1.0f;
            seVolume = 1.0f;
        }

        /// <summary>
        /// Starts from a fresh Init, then sets every entry of the item, catch, name-catch and ouji
        /// arrays, plus u8GetAllItem and firstOujiStar, to 1.
        /// </summary>
        public void PModInit()
        {
            Init();

            for (int i = 0; i < siGame.u8SwItem.Length; ++i)
            {
                siGame.u8SwItem[i] = 1;
            }

            for (int i = 0; i < siGame.u8SwMonoCatch.Length; ++i)
            {
                siGame.u8SwMonoCatch[i] = 1;
            }

            for (int i = 0; i < siGame.u8SwNameMonoCatch.Length; ++i)
            {
                siGame.u8SwNameMonoCatch[i] = 1;
            }

            for (int i = 0; i < siGame.oujiArray.Length; ++i)
            {
                siGame.oujiArray[i] = 1;
            }

            siGame.u8GetAllItem = 1;
            siGame.firstOujiStar = 1;
        }
    };

    /// <summary>
    /// Concatenating a Slot to a string calls its ToString, so Slot.TWO names the file
    /// Save/saveDataTWO. MAX equals 3, the number of real slots.
    /// </summary>
    public enum Slot
    {
        // スロット１～３.
        ONE,
        TWO,
        THREE,

        MAX,
    };

    private static string saveSlotName = "Save/saveData";
    private static string saveSystemName = "Save/systemData";

    /// <summary>
    /// Decides whether SwitchSave and SwitchLoad pass bytes through Crypt; while it is false, files
    /// hold the raw BinaryWriter output, and both sides must agree for the bytes to parse.
    /// </summary>
    private static bool isCrypt = false;     // 暗号化するか.

    /// <summary>
    /// These two must stay declared above SAVE_DATA_SIZE, because static initialisers run in
    /// textual order and would otherwise still read 0. Their product, 524,288, is the block each
    /// photo is padded to. SAVE_DATA_SIZE is 16 such blocks: 524,288 × (1 + 3 + 12) = 8,388,608
    /// bytes.
    /// </summary>
    public static readonly int IMAGE_BASE_SIZE = 1024;      // 基準サイズ
    public static readonly int IMAGE_RATE_SIZE = 512;       // 減らす比率

    // セーブデータの総サイズをバイト単位で取得.
    public static readonly long SAVE_DATA_SIZE =
        IMAGE_BASE_SIZE * IMAGE_RATE_SIZE +                 // saveSlotIndex（1024*1024 * 4Byte / 512倍）
        IMAGE_BASE_SIZE * IMAGE_RATE_SIZE * 3 +             // 1024*1024 * 3 * 4Byte / 512
        IMAGE_BASE_SIZE * IMAGE_RATE_SIZE * 12;             // 1024*1024 * 12 * 4Byte / 512

    /// <summary>
    /// システムデータを保存.
    /// </summary>
    /// <param name="r_systemData">システムデータ</param>
    public static void SystemSave(ref SystemSaveData r_systemData)
    {
        SwitchSave(saveSystemName, r_systemData.GetBytes());
    }

    /// <summary>
    /// システムデータを読み込む.
    /// </summary>
    /// <param name="r_systemData">システムデータ</param>
    public static bool SystemLoad(ref SystemSaveData r_systemData)
    {
        byte[] saveData = null;
        // Fails if the file is missing or SetBytes rejects its contents, and returns true only
        // when both steps succeed.
        if (SwitchLoad(saveSystemName, out saveData) == false) return false;
        if(r_systemData.SetBytes(saveData) == false) return false;

        return true;
    }

    //  SaveDataから必要な情報を設定
    public static void SetSaveData(ref SaveData r_saveData, GlobalWork gWork)
    {
        gWork.saveSlotIndex = r_saveData.saveSlotIndex;

        gWork.u32MoonMaxSize = r_saveData.u32MoonMaxSize;
        gWork.u32KataMaxSize = r_saveData.u32KataMaxSize;

        // Arrays such as siMission, moveType, isVibration and saveYMD are assigned by reference,
        // so gWork and r_saveData share them afterwards.
        gWork.siMission = r_saveData.siMission;
        gWork.siGame    = r_saveData.siGame;

        // Message.h の IsVibration の取得と合わせる.
        gWork.moveType = r_saveData.s32MoveType;
        gWork.isVibration = r_saveData.isVibration;
        gWork.isStereo = r_saveData.isStereo;
        gWork.bgmVolume = r_saveData.bgmVolume;
        gWork.seVolume = r_saveData.seVolume;

        gWork.saveYMD = r_saveData.saveYMD;
        gWork.saveTime = r_saveData.saveTime;

        // These four tutorial flags and u8Sw1stWater are set to 0 instead of being taken from the
        // save, although Save writes them; only u8Sw1stRest and u8Sw1stPhoto are restored.
        gWork.u8Sw1stMakikomi = 0;
        gWork.u8Sw1stKuzure = 0;
        gWork.u8Sw1stMvMonoSuccess = 0;
        gWork.u8Sw1stMvMonoFailure = 0;
        gWork.u8Sw1stWater = 0;

        gWork.u8Sw1stRest = r_saveData.u8Sw1stRest;
        gWork.u8Sw1stPhoto = r_saveData.u8Sw1stPhoto;

        //  ボリューム調整
        var soundCtrl = SingletonMonoBehaviour<SoundController>.Instance;
        // Loading a slot therefore changes the BGM and SE mixer levels at once.
        soundCtrl.SetVolume(SoundController.eAudioMixerGroup.BGM, gWork.bgmVolume);
        soundCtrl.SetVolume(SoundController.eAudioMixerGroup.SE, gWork.seVolume);
    }

    public static void SwitchInit()
    {
    }

    /// <summary>
    /// When the last '.' is anywhere but index 0, including when there is none and LastIndexOf
    /// gives -1, the text after the final '/' is treated as the file name and only the folder
    /// before it is created. For a slot path ending in Save/saveDataONE, that is the Save folder,
    /// with any missing parents. Otherwise the whole path is treated as a folder.
    /// </summary>
    private static void CheckDirectory(string path)
    {
        //フルパスからフォルダのパスを取得（ファイル名を除去）
        if (path.LastIndexOf('.') != 0)
        {
            string dirPath = path.Substring(0, path.LastIndexOf('/'));
            //ディレクトリがなければ作る
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
        }
        else
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }

    private static bool SwitchSave(string fileName, byte[] data)
    {
        CSteamID steamID = SteamUser.GetSteamID();
        // The folder is persistentDataPath with /LocalLow/ swapped for /Local/, then
        // Saved/SaveGames and the Steam account ID. The same expression appears in ExistFileInner,
        // GetFileSize and SwitchLoad, so moving the saves means changing all four.
        string fullpath = Application.persistentDataPath.Replace("/LocalLow/", "/Local/") + "/Saved/SaveGames/" + steamID.GetAccountID().m_AccountID + "/" + fileName;
        // セーブデータフォルダのチェックと作成
        CheckDirectory(fullpath);

        //　暗号化しない場合.
        if (isCrypt == false)
        {
            // FileMode.Create overwrites and truncates any existing file, and Write(byte[]) adds
            // no length prefix, so the file holds exactly the given bytes.
            using (FileStream fs = new FileStream(fullpath, FileMode.Create))
            using (BinaryWriter writer = new BinaryWriter (fs))
            {
                //　ファイルを保存
                writer.Write(data);
            }
        }
        // 暗号化する場合.
        else 
        {
            byte[] data_e = Crypt.Encrypt(data);
            using (FileStream fs = new FileStream(fullpath, FileMode.Create))
            using (BinaryWriter writer = new BinaryWriter(fs))
            {
                //　ファイルを保存
                writer.Write(data_e);
            }
        }
        // Always true; I/O errors surface as exceptions instead.
        return true;
    }

    public static bool ExistFile(SaveManager2.Slot slot)
    {
        return ExistFileInner(saveSlotName + slot);
    }

    public static bool ExistSystemData()
    {
        return ExistFileInner(saveSystemName);
    }

    /// <summary>
    /// Checks existence only, without reading the file or checking its size.
    /// </summary>
    private static bool ExistFileInner(string fileName)
    {
        CSteamID steamID = SteamUser.GetSteamID();
        string fullpath = Application.persistentDataPath.Replace("/LocalLow/", "/Local/") + "/Saved/SaveGames/" + steamID.GetAccountID().m_AccountID + "/" + fileName;
        if (File.Exists(fullpath))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ファイルサイズを確認.
    /// </summary>
    /// <param name="slot">スロット</param>
    /// <returns>正常:true, 異常:false</returns>
	public static bool FileSizeCheck(SaveManager2.Slot slot)
    {
        // ファイルサイズを確認.
        long size = GetFileSize(saveSlotName + slot);

        // A missing file gives size 0 from GetFileSize and fails here; only a file of exactly
        // 8,388,608 bytes, the padded length Save writes, passes.
        if (size != SAVE_DATA_SIZE) return false;

        return true;
    }

    /// <summary>
    /// ファイルサイズを取得.
    /// </summary>
    /// <param name="fileName">ファイル名</param>
    /// <returns>処理に成功:ファイルサイズ, 失敗:0</returns>
    private static long GetFileSize(string fileName)
    {
        CSteamID steamID = SteamUser.GetSteamID();
        string fullpath = Application.persistentDataPath.Replace("/LocalLow/", "/Local/") + "/Saved/SaveGames/" + steamID.GetAccountID().m_AccountID + "/" + fileName;
        if (File.Exists(fullpath) == false) return 0;
        FileInfo fi = new FileInfo(fullpath);

        return fi.Length;           // あと「CreationTime（生成時間）」などを見ることが出来る
    }

    private static bool SwitchLoad(string fileName, out byte[] data, long sizeCheck = 0L)
    {
        CSteamID steamID = SteamUser.GetSteamID();
        string fullpath = Application.persistentDataPath.Replace("/LocalLow/", "/Local/") + "/Saved/SaveGames/" + steamID.GetAccountID().m_AccountID + "/" + fileName;

        // An out parameter must be assigned on every path, including the early false return for a
        // missing file.
        data = null;
        byte[] temp = null;

        //　存在しない場合はfalseを返す
        if (!File.Exists(fullpath))
        {
            return false;
        }

        // Either way the whole file is read into an array of its length; when encrypted, data
        // receives Crypt.Decrypt's output instead of the raw bytes.
        if (isCrypt)
        {
            using (FileStream fs = new FileStream(fullpath, FileMode.Open))
            {
                temp = new byte[fs.Length];
                fs.Read(temp, 0, temp.Length);
            }
            data = Crypt.Decrypt(temp);
        }
        else
        {
            using (FileStream fs = new FileStream(fullpath, FileMode.Open))
            {
                data = new byte[fs.Length];
                fs.Read(data, 0, data.Length);
            }
        }
        return true;
    }

    /// <summary>
    /// Changes gWork before writing: canLoadSaveData becomes 0 in emptyMode and 1 otherwise, and
    /// saveSlotIndex, saveYMD and saveTime are updated. Load rejects a stored canLoadSaveData other
    /// than 1, so a slot saved in emptyMode cannot be loaded.
    /// </summary>
    public static void Save(GlobalWork gWork, SaveManager2.Slot slot, bool emptyMode = false)
    {
        if (emptyMode)
        {
            gWork.siGame.canLoadSaveData = 0;
        }
        else
        {
            gWork.siGame.canLoadSaveData = 1;
        }

        // saveSlotIndex is kept in gWork only and is not written to the file; Load takes it from
        // its slot argument.
        gWork.saveSlotIndex = (int)slot;

        byte[] bytes;
        using (var memoryStream = new MemoryStream((int)SAVE_DATA_SIZE))
        {
            BinaryWriter bin = new BinaryWriter(memoryStream);

            // The file has no tags or length prefixes, so every field must be written in the same
            // order and type that Load reads it. Ints take 4 bytes, bools 1 and floats 4.
            bin.Write(gWork.u32MoonMaxSize);
            bin.Write(gWork.u32KataMaxSize);
            foreach (var miss in gWork.siMission)
            {
                bin.Write(miss.u16CatchCount_B);
                bin.Write(miss.u16ClearCount);
                bin.Write(miss.u16ConstellationDenominator);
                foreach (var ranking in miss.u32CatchRanking)
                {
                    bin.Write(ranking);
                }
                bin.Write(miss.u32ClearCatchCount);
                bin.Write(miss.u32ClearSize);
                bin.Write(miss.u32ClearTime);
                bin.Write(miss.u32FallenStarTime);
                foreach (var rank in miss.u8CatchRankCategory)
                {
                    bin.Write(rank);
                }
                foreach (var name in miss.u8CatchRankName)
                {
                    bin.Write(name);
                }
                bin.Write(miss.u8FallenStarCount);
                bin.Write(miss.u8FallenStarName);
                bin.Write(miss.u8FallenStarType);
                bin.Write(miss.u8Name_A);
                bin.Write(miss.u8Rating);
                bin.Write(miss.u8Shine);
                bin.Write(miss.u8Size_A);
                bin.Write(miss.u8SwAppear);
                bin.Write(miss.u8SwClear);
                bin.Write(miss.u8SwPresent);
            }
            SI_GAME siGame = gWork.siGame;

            bin.Write(siGame.s16LastAccessStarNo);
            bin.Write(siGame.s8EndingMovieNo);
            bin.Write(siGame.u16StarDustCount);
            bin.Write(siGame.u32CatchPersonCount);
            bin.Write(siGame.u32EndingCount);
            bin.Write(siGame.u32KataMaxSize);
            bin.Write(siGame.u32MoonMaxSize);
            bin.Write(siGame.u8EquipItem);
            bin.Write(siGame.u8GetAllItem);
            foreach(var item in siGame.u8ItemList)
            {
                bin.Write(item);
            }
            bin.Write(siGame.u8SwAllClear);
            bin.Write(siGame.u8SwAppearNewConstellation);
            bin.Write(siGame.u8SwAppearNewPresent);
            bin.Write(siGame.u8SwAppearNewPrince);
            foreach (var swItem in siGame.u8SwItem)
            {
                bin.Write(swItem);
            }
            foreach (var swMono in siGame.u8SwMonoCatch)
            {
                bin.Write(swMono);
            }
            foreach (var swMov in siGame.u8SwMovie)
            {
                bin.Write(swMov);
            }
            foreach (var swMem in siGame.u8SwNameMonoCatch)
            {
                bin.Write(swMem);
            }
            bin.Write(siGame.u8SwVisitToMemory);
            bin.Write(siGame.firstOujiStar);
            bin.Write(siGame.explainedEternal);
            for (int i = 0; i < siGame.newPhoto.Length; i++)
            {
                byte[] tmpb = siGame.newPhoto[i];
                // Copying into a zero-filled 524,288-byte block makes every photo take the same
                // span, and shorter photos are padded. A photo longer than the block makes
                // Array.Copy throw.
                byte[] tmpc = new byte[IMAGE_BASE_SIZE * IMAGE_RATE_SIZE];
                Array.Copy(tmpb, tmpc, tmpb.Length);
                bin.Write(tmpc);
            }
            foreach (var p in siGame.newPhotoSize)
            {
                bin.Write(p);
            }
            for (int i = 0; i < siGame.newPhotoDate.Length; i++)
            {
                // Write(char[]) stores no count, so Load reads each date back by the length of the
                // matching existing array.
                bin.Write(siGame.newPhotoDate[i]);
            }
            for (int i = 0; i < siGame.memoryPhoto.Length; i++)
            {
                byte[] tmpb = siGame.memoryPhoto[i];
                byte[] tmpc = new byte[IMAGE_BASE_SIZE * IMAGE_RATE_SIZE];
                Array.Copy(tmpb, tmpc, tmpb.Length);
                bin.Write(tmpc);
            }
            foreach (var p in siGame.memoryPhotoSize)
            {
                bin.Write(p);
            }
            for (int i = 0; i < siGame.memoryPhotoDate.Length; i++)
            {
                bin.Write(siGame.memoryPhotoDate[i]);
            }
            foreach (var p in siGame.oujiArray)
            {
                bin.Write(p);
            }
            // This holds the value set at the top of this method, so it reflects emptyMode.
            bin.Write(siGame.canLoadSaveData);
            bin.Write(siGame.trialVersion);
            foreach (var p in gWork.isVibration)
            {
                bin.Write(p);
            }
            bin.Write(gWork.isStereo);
            bin.Write(gWork.bgmVolume);
            bin.Write(gWork.seVolume);

            foreach (var p in gWork.moveType)
            {
                bin.Write(p);
            }

            //現在時刻を取得し日付データに変換
            gWork.saveYMD = DateTime.Now.ToString("yyyy/MM/dd").ToCharArray();
            // With one-character separators, yyyy/MM/dd and HH:mm give 10 and 5 characters, the
            // counts Init allocates and Load reads back.
            foreach (var p in gWork.saveYMD)
            {
                bin.Write(p);
            }
            //現在時刻を取得し時刻データに変換
            gWork.saveTime = DateTime.Now.ToString("HH:mm").ToCharArray();
            foreach (var p in gWork.saveTime)
            {
                bin.Write(p);
            }


            //チュートリアルメッセージ
            bin.Write(gWork.u8Sw1stMakikomi);
            bin.Write(gWork.u8Sw1stKuzure);
            bin.Write(gWork.u8Sw1stMvMonoSuccess);
            bin.Write(gWork.u8Sw1stMvMonoFailure);
            //InGameへの追加
            bin.Write(gWork.u8Sw1stRest);
            bin.Write(gWork.u8Sw1stWater);
            bin.Write(gWork.u8Sw1stPhoto);

            // GetBuffer returns the stream's whole underlying array, not just the written bytes.
            // While the data fits the initial capacity, the result is exactly SAVE_DATA_SIZE bytes
            // with zeros after the last field, and FileSizeCheck relies on that length.
            bytes = memoryStream.GetBuffer();
        }

        // CRC32
        SystemSaveData g_systemData = new SystemSaveData();
        // The existing system data is loaded and updated rather than replaced; if the load fails,
        // the result is ignored and the new SystemSaveData is used as is.
        SystemLoad(ref g_systemData);
        uint crc = MyUtility.Crc32(bytes, 0, bytes.Length);
        // The CRC covers the full padded buffer, and the key is 1-based: Slot.ONE, value 0, gives
        // crcSlot1. The system data is written before the slot file.
        g_systemData.SetData("crcSlot" + ((int)slot + 1), crc.ToString());
        SystemSave(ref g_systemData);

        SwitchSave(saveSlotName + slot, bytes);
    }

    //　Saveデータ読み込み
    //指定したスロットのバイナリデータを取得する
    public static bool LoadBytes(out byte[] saveData, SaveManager2.Slot slot)
    {
        return SwitchLoad(saveSlotName + slot, out saveData);
    }

    //　Saveデータ読み込み
    public static bool Load(ref SaveManager2.SaveData saveData, SaveManager2.Slot slot)
    {
        // Set from the argument, not the file, and set even when the load then fails.
        saveData.saveSlotIndex = (int)slot;

        // ファイル読み込み＆バイナリ展開
        byte[] load = null;       // ロードしたファイルをバイトの配列で保持.
        //　存在しない場合はfalseを返す
        if (SwitchLoad(saveSlotName + slot, out load, SAVE_DATA_SIZE) == false) return false;
        // Reading walks the buffer in the order Save wrote it, so a field added, removed or
        // retyped on one side shifts everything after it. A file shorter than that layout makes
        // BinaryReader throw EndOfStreamException.
        using (var memoryStream = new MemoryStream(load))
        {
            BinaryReader reader = new BinaryReader(memoryStream);

            saveData.u32MoonMaxSize = reader.ReadInt32();
            saveData.u32KataMaxSize = reader.ReadInt32();
            // Assigning through miss inside foreach compiles only because SI_MISSION is a
            // reference type, so these writes land in the objects held by saveData.siMission.
            foreach (var miss in saveData.siMission)
            {
                miss.u16CatchCount_B = reader.ReadInt32();
                miss.u16ClearCount = reader.ReadInt32();
                miss.u16ConstellationDenominator = reader.ReadInt32();
                for (var i = 0; i < miss.u32CatchRanking.Length; ++i)
                {
                    miss.u32CatchRanking[i] = reader.ReadInt32();
                }
                miss.u32ClearCatchCount = reader.ReadInt32();
                miss.u32ClearSize = reader.ReadInt32();
                miss.u32ClearTime = reader.ReadInt32();
                miss.u32FallenStarTime = reader.ReadInt32();
                for (var i = 0; i < miss.u8CatchRankCategory.Length; ++i)
                {
                    miss.u8CatchRankCategory[i] = reader.ReadInt32();
                }
                for (var i = 0; i < miss.u8CatchRankName.Length; ++i)
                {
                    miss.u8CatchRankName[i] = reader.ReadInt32();
                }
                miss.u8FallenStarCount = reader.ReadInt32();
                miss.u8FallenStarName = reader.ReadInt32();
                miss.u8FallenStarType = reader.ReadInt32();
                miss.u8Name_A = reader.ReadInt32();
                miss.u8Rating = reader.ReadInt32();
                miss.u8Shine = reader.ReadInt32();
                miss.u8Size_A = reader.ReadInt32();
                miss.u8SwAppear = reader.ReadInt32();
                miss.u8SwClear = reader.ReadInt32();
                miss.u8SwPresent = reader.ReadInt32();
                //ミッション写真表示有無をセーブデータに保存していないのでロード時に強制的に1にする
                miss.u8SwPresent = 1;
            }
            SI_GAME siGame = saveData.siGame;

            siGame.s16LastAccessStarNo = reader.ReadInt32();
            siGame.s8EndingMovieNo = reader.ReadInt32();
            siGame.u16StarDustCount = reader.ReadInt32();
            siGame.u32CatchPersonCount = reader.ReadInt32();
            siGame.u32EndingCount = reader.ReadInt32();
            siGame.u32KataMaxSize = reader.ReadInt32();
            siGame.u32MoonMaxSize = reader.ReadInt32();
            siGame.u8EquipItem = reader.ReadInt32();
            siGame.u8GetAllItem = reader.ReadInt32();
            for (var i = 0; i < siGame.u8ItemList.Length; ++i)
            {
                siGame.u8ItemList[i] = reader.ReadInt32();
            }
            siGame.u8SwAllClear = reader.ReadInt32();
            siGame.u8SwAppearNewConstellation = reader.ReadInt32();
            siGame.u8SwAppearNewPresent = reader.ReadInt32();
            siGame.u8SwAppearNewPrince = reader.ReadInt32();

            for (var i = 0; i < siGame.u8SwItem.Length; ++i)
            {
                siGame.u8SwItem[i] = reader.ReadInt32();
            }
            for (var i = 0; i < siGame.u8SwMonoCatch.Length; ++i)
            {
                siGame.u8SwMonoCatch[i] = reader.ReadInt32();
            }
            for (var i = 0; i < siGame.u8SwMovie.Length; ++i)
            {
                siGame.u8SwMovie[i] = reader.ReadInt32();
            }
            for (var i = 0; i < siGame.u8SwNameMonoCatch.Length; ++i)
            {
                siGame.u8SwNameMonoCatch[i] = reader.ReadInt32();
            }
            siGame.u8SwVisitToMemory = reader.ReadInt32();
            siGame.firstOujiStar = reader.ReadInt32();
            siGame.explainedEternal = reader.ReadInt32();
            for (var i = 0; i < siGame.newPhoto.Length; ++i)
            {
                // ReadBytes uses the existing array's length, so each photo array must already be
                // the 524,288-byte size Save pads to, or every later field is misread.
                siGame.newPhoto[i] = reader.ReadBytes(siGame.newPhoto[i].Length);
            }
            for (var i = 0; i < siGame.newPhotoSize.Length; ++i)
            {
                siGame.newPhotoSize[i] = reader.ReadInt32();
            }
            for (var i = 0; i < siGame.newPhotoDate.Length; ++i)
            {
                siGame.newPhotoDate[i] = reader.ReadChars(siGame.newPhotoDate[i].Length);
            }
            for (var i = 0; i < siGame.memoryPhoto.Length; ++i)
            {
                siGame.memoryPhoto[i] = reader.ReadBytes(siGame.memoryPhoto[i].Length);
            }
            for (var i = 0; i < siGame.memoryPhoto.Length; ++i)
            {
                siGame.memoryPhotoSize[i] = reader.ReadInt32();
            }
            for (var i = 0; i < siGame.memoryPhotoDate.Length; ++i)
            {
                siGame.memoryPhotoDate[i] = reader.ReadChars(siGame.memoryPhotoDate[i].Length);
            }
            for (var i = 0; i < siGame.oujiArray.Length; ++i)
            {
                siGame.oujiArray[i] = reader.ReadInt32();
            }
            siGame.canLoadSaveData = reader.ReadInt32();
            siGame.trialVersion = reader.ReadInt32();
            for (var i = 0; i < saveData.isVibration.Length; ++i)
            {
                // Booleans are single bytes and the volumes are 4-byte floats, matching the
                // Write(bool) and Write(float) calls in Save.
                saveData.isVibration[i] = reader.ReadBoolean();
            }
            saveData.isStereo = reader.ReadBoolean();
            saveData.bgmVolume = reader.ReadSingle();
            saveData.seVolume = reader.ReadSingle();
            for (var i = 0; i < saveData.s32MoveType.Length; ++i)
            {
                saveData.s32MoveType[i] = reader.ReadInt32();
            }
            // The reads take 10 and 5 characters because Init sized these buffers so, and they
            // replace the buffers with new arrays.
            saveData.saveYMD = reader.ReadChars(saveData.saveYMD.Length);
            saveData.saveTime = reader.ReadChars(saveData.saveTime.Length);

            saveData.u8Sw1stMakikomi = reader.ReadInt32();
            saveData.u8Sw1stKuzure = reader.ReadInt32();
            saveData.u8Sw1stMvMonoSuccess = reader.ReadInt32();
            saveData.u8Sw1stMvMonoFailure = reader.ReadInt32();
            //InGameへの追加
            saveData.u8Sw1stRest = reader.ReadInt32();
            saveData.u8Sw1stWater = reader.ReadInt32();
            saveData.u8Sw1stPhoto = reader.ReadInt32();
        }

        // saveData is already fully overwritten when this check runs, so a false result here still
        // leaves it changed.
        if (saveData.siGame.canLoadSaveData != 1) return false;

        return true;
    }
}
