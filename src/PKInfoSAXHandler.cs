/*
 * Maps a battle result list into a PKInfo by fixed positions. It returns null when the list is
 * null, has fewer than ten entries, or does not start with "1".
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 胜负信息反馈对象解析类
/// </summary>
public class PKInfoSAXHandler {

	public PKInfoSAXHandler()
	{
			
	}

    public static PKInfo getPKInfo(List<string> result)
    {
        PKInfo info = null;
        // Count >= 10 covers indices up to 9, which must be present or the call throws.
        if (result!=null && result.Count>=10 && result[0].Equals("1"))
        {
            info = new PKInfo();
            info.VIG = result[2];
            info.BuffInfo = result[3];
            info.Array1 = result[4];
            info.PK1 = result[5];
            info.GetInfo = result[6];
            info.UpgradeMsg = result[7];
            info.TitleMsg = result[8];
            info.TacticsInfo = result[9];
            // foeTotalxues is optional and stays unset for a ten-entry list.
            if (result.Count > 10)
            {
                info.foeTotalxues = result[10];
            }
        }
        return info;
    }
}
