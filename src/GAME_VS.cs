/// <summary>
/// Holds match result values as public fields with no methods; only the two-slot win-count array is
/// allocated, and the other fields start at zero.
/// </summary>
public class GAME_VS
{
    public int u8WinsPlayer;		// 08    勝ちプレイヤー　0:プレイヤー１ 1:プレイヤー２　打ち切り時は使用しません	
                                    // 09
    public int u16WinsCount; 	    // 10    勝ちポイント数	
    public int u16PlayCount; 	    // 12    プレイした数（プレイヤー１＋プレイヤー２）必要ないかも　2016_12_13
    public int[] u16TotalWinCount = new int[2];	// 16    プレイヤー１勝ち数、プレイヤー２勝ち数（打ち切り時の為に保存で、打数スワップは値を反対にして保存する）4バイト
    public int u8CatchPlayer;	    // 20    要らないかも　2016_12_13

    public int s16CatchTime;	    // 24    要らないかも　2016_12_13
    public float f32AddVolume;	    // 28    要らない　2016_12_13
     
}
