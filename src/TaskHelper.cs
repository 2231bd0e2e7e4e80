using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 任务: the task table (S_Strings/GameTask), the fixed part of every daily and growth task.
/// </summary>
public class TaskHelper
{
    private static Dictionary<string, TaskInfo> m_TaskBaseInfo;

    /// <summary>
    /// 任务基础表, by ID. Each row is ID_Content_Description_NeedNum_Integral_Reward_Type_ISRC,
    /// split on '_'. Read once.
    /// </summary>
    public static Dictionary<string, TaskInfo> get_Base_TaskDics()
    {
        if (m_TaskBaseInfo == null)
        {
            Dictionary<string, TaskInfo> dics = new Dictionary<string, TaskInfo>();
            foreach (string item in ReadTxtUtils.getTxtList("GameTask"))
            {
                string[] infoArr = item.Split(new char[] { '_' });
                if (infoArr.Length < 8)
                {
                    Debug.LogError("GameTask: short row " + item);
                    continue;
                }
                TaskInfo info = new TaskInfo();
                info.ID = infoArr[0];
                info.Content = infoArr[1];
                info.Description = infoArr[2];
                info.NeedNum = infoArr[3];
                info.Integral = Utils.str2Int(infoArr[4]);
                info.Reward = infoArr[5];
                info.Type = infoArr[6];
                info.ISRC = infoArr[7];
                dics[info.ID] = info;
            }
            m_TaskBaseInfo = dics;
        }
        return m_TaskBaseInfo;
    }

    // 根据任务Id获取基础任务信息; null for an id the table lacks.
    public static TaskInfo GetTaskBaseByID(string id)
    {
        TaskInfo info = null;
        get_Base_TaskDics().TryGetValue(id, out info);
        return info;
    }
}
