/*
 * The constructor parses task rows: every entry from index 2 on is split on ';' into six fields
 * and kept in m_GrowTaskList. GetList returns that same list instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class GrowTaskSAXHandler {
    private List<TaskInfo> m_GrowTaskList;

    public GrowTaskSAXHandler(List<string> result)
    {
        m_GrowTaskList = new List<TaskInfo>();
        for (int i = 2; i < result.Count; i++)
        {
            string[] details = result[i].Split(';');
            TaskInfo info = new TaskInfo();
            info.ID = details[0];
            info.Content = details[1];
            info.Description = details[2];
            info.Jindu = details[3];
            info.Reward = details[4];
            info.State = details[5];
            m_GrowTaskList.Add(info);
        }
    }

    public List<TaskInfo> GetList()
    {
        return m_GrowTaskList;
    }
}
