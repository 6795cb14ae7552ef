/// <summary>
/// Stores one group's settings as four public fields, all assigned together by the single
/// constructor without checks.
/// </summary>
public class GenerateMonoGroupData
{
    public int s8MonoSpecialActNo;
    public int u8MonoExActTypeNo;
    public string MonoNameIdx; 
    public int MonoNum; 

    public GenerateMonoGroupData(int actNo, int typeNo, string idx, int num)
    {
        s8MonoSpecialActNo = actNo;
        u8MonoExActTypeNo = typeNo;
        MonoNameIdx = idx;
        MonoNum = num;
	}
}
