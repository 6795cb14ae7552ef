/*
 * Writes a clear count of 7 for one mission into slot two through SaveManager2, reads the slot
 * back, then checks the system data that carries the slot's CRC. The order matters: the slot is
 * saved before the system data is read, so the CRC compared is the one written with that save. The
 * system file is overwritten only after every other check, because nothing can be read from it
 * afterwards.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        // A slot written by SaveManager2 reads back, its CRC stands in the system file (encrypted
        // with Crypt), and a tampered system file is refused as Title2Manager expects.
        [Fact]
        public void Slot_SavesAndLoads_WithItsCrcInTheSystemFile_AndATamperedSystemFileIsRefused()
        {
            World.Begin();
            World.Load("UI_MainMenu");
            var gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
            gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.MAS2].u16ClearCount = 7;
            SaveManager2.Save(gWork, SaveManager2.Slot.TWO);

            Assert.True(SaveManager2.FileSizeCheck(SaveManager2.Slot.TWO));
            var data = new SaveManager2.SaveData();
            data.Init();
            Assert.True(SaveManager2.Load(ref data, SaveManager2.Slot.TWO));
            Assert.Equal(7, data.siMission[(int)DefineEnum.GAMEINFO_MIS.MAS2].u16ClearCount);

            var system = new SystemSaveData();
            Assert.True(SaveManager2.SystemLoad(ref system));
            byte[] bytes;
            SaveManager2.LoadBytes(out bytes, SaveManager2.Slot.TWO);
            // The CRC covers the slot file's whole byte image and is kept as decimal text under
            // crcSlot2.
            Assert.Equal(MyGame.MyUtility.Crc32(bytes, 0, bytes.Length).ToString(), system.GetData("crcSlot2"));

            string systemFile = Directory.GetFiles(Application.persistentDataPath, "systemData*", SearchOption.AllDirectories).Single();
            // The key is missing from the file's raw text, so the system data is not stored as
            // readable text.
            Assert.DoesNotContain("crcSlot2", File.ReadAllText(systemFile));
            File.WriteAllText(systemFile, "not the system data");
            Assert.False(SaveManager2.SystemLoad(ref system));
        }
    }
}
