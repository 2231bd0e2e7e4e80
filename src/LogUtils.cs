/*
 * Static logging helpers: LogError and LogWarning pass their message to Log, tagged with the
 * matching Unity LogType.
 */
using UnityEngine;
using System.Net.Sockets;

public class LogUtils
{
    public static void Log(string str, LogType _type = LogType.Log)
    {
    }

    public static void LogError(string str)
    {
        Log(str, LogType.Error);
    }

    public static void LogWarning(string str)
    {
        Log(str, LogType.Warning);
    }
}
