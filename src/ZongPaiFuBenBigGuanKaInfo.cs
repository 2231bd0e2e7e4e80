using UnityEngine;

/// <summary>
/// A chapter of the sect's team dungeon.
/// </summary>
public class ZongPaiFuBenBigGuanKaInfo
{
    /// <summary>
    /// Time left of the extra reward, "hh:mm:ss", from the time it ends ("yyyy-MM-dd HH:mm:ss",
    /// server time); "00:00:00" once it has ended or when there is none ("#").
    /// </summary>
    public static string GetLastEWaiJiangLiTimeMethod(string endTime)
    {
        long left = 0;
        if (endTime != null && endTime.Trim().Length > 0)
        {
            try
            {
                long end = Utils.getMiaoTime(endTime.Trim());
                if (end > 0)
                {
                    left = end - Utils.getServerTimeNow();
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }
        }
        if (left < 0)
        {
            left = 0;
        }
        int[] arrs = Utils.getEndDate(left);
        return Utils.addZero(arrs[0]) + ":" + Utils.addZero(arrs[1]) + ":" + Utils.addZero(arrs[2]);
    }
}
