// Stand-in for the Android side of the sign-in and billing SDK behind AndroidPlugin: the activity
// that AndroidJavaClass("com.unity3d.player.UnityPlayer") gives answers each call the way the Java
// side does, by a message to the named game object on the next frame. Payment always answers
// unpaid ("0"); only a test's own call may set PayResult otherwise.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>What ucSdkPay answers: "0", unpaid.</summary>
        public static string PayResult = "0";
        /// <summary>The calls the activity has taken, for the log.</summary>
        public static readonly List<string> Calls = new List<string>();
        static int sessions;

        public AndroidJavaObject(string className, params object[] args) { }

        static void Answer(object target, string method, string value)
        {
            string name = target == null ? "" : target.ToString();
            EngineLoop.Post(() =>
            {
                GameObject go = GameObject.Find(name);
                if (go == null) Debug.LogWarning("[sdk] no game object " + name + " for " + method);
                else go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
            });
        }

        public void Call(string methodName, params object[] args)
        {
            Calls.Add(methodName);
            Debug.Log("[sdk] " + methodName + "(" + string.Join(", ", args) + ")");
            object target = args.Length > 0 ? args[0] : null;
            switch (methodName)
            {
                case "InitSdk": Answer(target, "InitCallBack", "ok"); break;
                case "ucSdkLogin": Answer(target, "LoginCallBack", "sid" + (++sessions).ToString("D6")); break;
                case "ucSdkLogout": Answer(target, "LoginOutCallBack", "ok"); break;
                case "ucSdkExit": Answer(target, "SdkExit", "0"); break;
                case "ucSdkPay": Answer(target, "PayOver", PayResult); break;
            }
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("Activity");
            return default(T);
        }
    }
}
