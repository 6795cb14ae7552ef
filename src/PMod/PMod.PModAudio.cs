/*
 * Picks background music and plays sound effects through the game's SoundController singleton.
 * Music choices come from an index in which non-negative values are enum values, -2 asks for a
 * random gameplay track, and other negatives mean none. The random choice keeps the last track in
 * static state and leaves it out of the next draw. Sound effects are looked up from a SOUND value
 * to a clip group and index before playing on the SE channel.
 */
using MyGame;
using System.Linq;


namespace PMod
{
    static class PModAudio
    {
        /// <summary>
        /// Candidate pool for random music; the draw in RandomGameplayBgm only picks from these 15
        /// entries.
        /// </summary>
        public static readonly DefineEnum.BGM_M[] gameplayBgms = new DefineEnum.BGM_M[]
        {
            DefineEnum.BGM_M.BGM_M_BGM1,
            DefineEnum.BGM_M.BGM_M_BGM2,
            DefineEnum.BGM_M.BGM_M_BGM3,
            DefineEnum.BGM_M.BGM_M_BGM4,
            DefineEnum.BGM_M.BGM_M_BGM5,
            DefineEnum.BGM_M.BGM_M_BGM6,
            DefineEnum.BGM_M.BGM_M_BGM7,
            DefineEnum.BGM_M.BGM_M_BGM8,
            DefineEnum.BGM_M.BGM_M_BGM9,
            DefineEnum.BGM_M.BGM_M_BGM10,
            DefineEnum.BGM_M.BGM_M_TUTORIAL2,
            DefineEnum.BGM_M.BGM_M_TUTORIAL3,
            DefineEnum.BGM_M.BGM_M_VIEWING,
            DefineEnum.BGM_M.BGM_M_STAFFROL,
            DefineEnum.BGM_M.BGM_M_SELECT
        };

        // 前回プレイされた BGM。連続再生を防ぎたい。
        private static DefineEnum.BGM_M lastBgmPlayed = DefineEnum.BGM_M.BGM_M_ATTRACT;

        // BGM インデックスを曲にして返す or null を返す。
        // -2であれば gameplayBgms の曲をランダムで再生する。それ以外の負の値ならnullを返す。
        public static DefineEnum.BGM_M? BgmIndexToSong(int bgm)
        {
            if (bgm >= 0)
            {
                // Casts the index straight to the enum without checking it is defined, e.g. 3
                // becomes the BGM_M whose underlying value is 3.
                return (DefineEnum.BGM_M)bgm;
            }
            else
            {
                switch (bgm)
                {
                    case -2:
                        return RandomGameplayBgm();
                    default:
                        // Any other negative, e.g. -1, means no song.
                        return null;
                }
            }
        }

        /// <summary>
        /// lastBgmPlayed starts as BGM_M_ATTRACT, which is not in the pool, so the first call draws
        /// from all 15 tracks and later calls from the 14 that remain after removing the last pick.
        /// </summary>
        public static DefineEnum.BGM_M RandomGameplayBgm()
        {
            // 毎回ランダムに曲を再生するが、連続再生をさせたくない。そのため、リストを毎回リフレッシュしている。
            lastBgmPlayed = PModUtil.Sample(gameplayBgms.Where(bgm => bgm != lastBgmPlayed).ToArray());
            return lastBgmPlayed;
        }

        // 効果音（SE）を鳴らす。
        // true: そのサウンドが再生できた; false: サウンドが再生できなかった
        public static bool PlaySFX(SOUND sound, float volume = 1.0f, float pitch = 1.0f)
        {
            // Every switch branch, default included, assigns both variables, so a new case must
            // set both or the call below will not compile.
            SoundData.eClipGroup soundEffectClipGroup;
            int soundEffectIndex;

            // SOUND の効果音を鳴らすサウンドを各定数に入れる。
            // SE に使われるサウンド ClipGroup
            //  - SoundData.eClipGroup.CommonBank
            //  - SoundData.eClipGroup.GameBank
            //  - SoundData.eClipGroup.SELECT
            switch (sound)
            {
                case SOUND.GAME_BONK_A:
                    soundEffectClipGroup = SoundData.eClipGroup.GameBank;
                    soundEffectIndex = 16;
                    break;
                case SOUND.GAME_BONK_B:
                    soundEffectClipGroup = SoundData.eClipGroup.GameBank;
                    soundEffectIndex = 17;
                    break;
                case SOUND.GAME_BONK_C:
                    soundEffectClipGroup = SoundData.eClipGroup.GameBank;
                    soundEffectIndex = 18;
                    break;
                case SOUND.GAME_BONK_D:
                    soundEffectClipGroup = SoundData.eClipGroup.GameBank;
                    soundEffectIndex = 19;
                    break;
                case SOUND.GAME_BONK_E:
                    soundEffectClipGroup = SoundData.eClipGroup.GameBank;
                    soundEffectIndex = 20;
                    break;
                case SOUND.GAME_BONK_RANDOM:
                    soundEffectClipGroup = SoundData.eClipGroup.GameBank;
                    // Picks one of the five bonk clips, the same indices used by GAME_BONK_A to
                    // GAME_BONK_E.
                    soundEffectIndex = PModUtil.Sample(new[] { 16, 17, 18, 19, 20 });
                    break;
                case SOUND.GAME_BRAKE:
                    soundEffectClipGroup = SoundData.eClipGroup.GameBank;
                    soundEffectIndex = 28;
                    break;
                case SOUND.SELECT_MISSION_HOVER:
                    soundEffectClipGroup = SoundData.eClipGroup.SELECT;
                    soundEffectIndex = 11;
                    break;
                case SOUND.COMMON_ACK_NEUTRAL:
                    soundEffectClipGroup = SoundData.eClipGroup.CommonBank;
                    soundEffectIndex = 1;
                    break;
                case SOUND.COMMON_ACK_NEGATIVE:
                    soundEffectClipGroup = SoundData.eClipGroup.CommonBank;
                    soundEffectIndex = 0;
                    break;
                // Unlisted SOUND values fall back to the GAME_BONK_A clip rather than playing
                // nothing.
                default:
                    soundEffectClipGroup = SoundData.eClipGroup.GameBank;
                    soundEffectIndex = 16;
                    break;
            }

            // Volume and pitch are passed through unchanged, and whatever Play returns becomes the
            // result of PlaySFX.
            return SingletonMonoBehaviour<SoundController>.Instance.Play(
                SoundController.eChannel.SE,
                soundEffectClipGroup,
                soundEffectIndex,
                false,
                pitch,
                0f,
                volume,
                0x0UL
            );
        }
    }
}
