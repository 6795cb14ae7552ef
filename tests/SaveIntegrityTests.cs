using MyGame;
using Xunit;

namespace Game.Tests
{
    public class SaveIntegrityTests
    {
        // Title2Manager compares MyUtility.Crc32 of each save slot with the CRC stored for it.
        [Fact]
        public void Crc32_MatchesTheStandardCheckValue_AndCatchesAChangedByte()
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes("xx123456789");
            Assert.Equal(0xCBF43926u, MyUtility.Crc32(data, 2, 9));
            Assert.True(MyUtility.CheckCRC32(data, 2, 9, 0xCBF43926u));
            data[5] ^= 1;
            Assert.False(MyUtility.CheckCRC32(data, 2, 9, 0xCBF43926u));
        }
    }
}
