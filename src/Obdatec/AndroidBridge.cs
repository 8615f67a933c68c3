/*
 * Keeps one bridge, created on the first Instance access. Its constructor takes UnityPlayer's
 * currentActivity through the Java bridge, and both CallFun overloads forward a method name and
 * its arguments to that activity.
 */
using UnityEngine;

namespace Obdatec
{
    /// <summary>
    /// 安卓桥接: calls the named method of the current Android activity.
    /// </summary>
    public class AndroidBridge
    {
        private static AndroidBridge instance;

        /// <summary>
        /// Fetched once in the constructor and reused for every call.
        /// </summary>
        private AndroidJavaObject activity;

        public static AndroidBridge Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AndroidBridge();
                }
                return instance;
            }
        }

        private AndroidBridge()
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        public void CallFun(string funName, params object[] args)
        {
            activity.Call(funName, args);
        }

        /// <summary>
        /// The generic overload returns the Java method's result as T.
        /// </summary>
        public T CallFun<T>(string funName, params object[] args)
        {
            return activity.Call<T>(funName, args);
        }
    }
}
