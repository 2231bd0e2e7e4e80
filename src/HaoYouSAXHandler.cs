/*
 * Converts a server result list into FriendInfo records. It skips the first four entries and
 * splits each later entry on ',' rather than ';'.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HaoYouSAXHandler 
{
    public HaoYouSAXHandler()
    {
    }
    public static List<FriendInfo> GetResult(List<string> result)
    {
        List<FriendInfo> list = new List<FriendInfo>();
        for (int i = 4; i < result.Count; i++)
        {
            FriendInfo info = new FriendInfo();
            string[] details = result[i].Split(',');
            info.FromGroupID = details[0];
            info.GroupName = details[1];
            info.Menpai = details[2];
            info.Level = details[3];
            // Two fields are formatted for display: field 4 "4" becomes "4/6", and fields 6 and 7
            // "120" and "300" become "120/300". Each row needs ten fields.
            info.ShangZhenGen = details[4] + "/6";
            info.Xiuwei = Utils.getgrowStageStr(details[5]);
            info.Exp = details[6] + "/" + details[7];
            info.VipLevel = details[8];
            info.Type = details[9];

            list.Add(info);
        }
        return list;
    }
   
}
