using System;

/// <summary>
/// 数值加减: adds a change to a count or takes it away. Counts never go below zero, so taking
/// away more than there is leaves 0 (gold, silver, stamina, souls, a boss's health).
/// </summary>
public class DataUtils
{
    /// <summary>
    /// Sum (isJia) or difference of two numbers given as text, as text. Text that is not a whole
    /// number counts as 0; e.g. ("120", "30", false) gives "90" and ("20", "30", false) gives "0".
    /// </summary>
    public static string getSumOrJian(string num, string changeNum, bool isJia)
    {
        long result = isJia ? toLong(num) + toLong(changeNum) : toLong(num) - toLong(changeNum);
        if (result < 0)
        {
            result = 0;
        }
        return result.ToString();
    }

    /// <summary>
    /// Sum (isJia) or difference of two numbers; e.g. (5, 8, false) gives 0.
    /// </summary>
    public static int getSumOrJianInt(int num, int changeNum, bool isJia)
    {
        long result = isJia ? (long)num + changeNum : (long)num - changeNum;
        if (result < 0)
        {
            result = 0;
        }
        if (result > int.MaxValue)
        {
            result = int.MaxValue;
        }
        return (int)result;
    }

    private static long toLong(string str)
    {
        long value;
        if (str == null || !long.TryParse(str.Trim(), out value))
        {
            return 0;
        }
        return value;
    }
}
