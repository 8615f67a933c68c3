/*
 * Forwards each custom-event and level call to AndroidBridge.Instance.CallFun, passing a fixed
 * method name and the string arguments unchanged. When attributes come as a dictionary, they are
 * first copied into a Java HashMap. init does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obdatec
{
    /// <summary>
    /// 安卓统计实现类
    /// </summary>
    class TjAndroid : TjBase
    {
        public override void init()
        {
        }

        public override void TJCustomEvent(string eventId)
        {
            AndroidBridge.Instance.CallFun("tJCustomEvent", eventId);
        }

        public override void TJCustomEvent(string eventId, string label)
        {
            AndroidBridge.Instance.CallFun("tJCustomEvent", eventId, label);
        }

        public override void TJCustomEvent(string eventId, Dictionary<string, string> attributes)
        {
            AndroidBridge.Instance.CallFun("tJCustomEvent", eventId, DicToMap(attributes));
        }

        /// <summary>
        /// Returns null when not running on Android or when the dictionary is null, so the bridge
        /// then receives null as the attribute argument; otherwise {"a":"1"} becomes a HashMap
        /// holding key a with value 1.
        /// </summary>
        private AndroidJavaObject DicToMap(Dictionary<string,string> dictionary)
        {
            // AndroidJavaObject needs the Android Java runtime, so this check has to come before
            // the HashMap is created.
            if (Application.platform != RuntimePlatform.Android)
            {
                return null;
            }
            if (dictionary == null)
            {
                return null;
            }
            var map = new AndroidJavaObject("java.util.HashMap");
            foreach (KeyValuePair<string,string> pair in dictionary)
            {
                // put returns the previous value for the key, read here as a string and discarded;
                // keys from a Dictionary are already unique.
                map.Call<string>("put", pair.Key, pair.Value);
            }
            return map;
        }

        public override void StartLevel(string level)
        {
            AndroidBridge.Instance.CallFun("startLevel", level);
        }

        public override void FinishLevel(string level, string score)
        {
            AndroidBridge.Instance.CallFun("finishLevel", level, score);
        }

        public override void FailLevel(string level, string score)
        {
            AndroidBridge.Instance.CallFun("failLevel", level, score);
        }
    }
}
