using System;
using UnityEngine;

namespace Extend
{
    /// <summary>
    /// Singleton on its own game object; init sets mTag, which picks the platform class
    /// "Obdatec." + mTag + "Android" on Android and "Obdatec." + mTag + "Ios" elsewhere.
    /// </summary>
    public class MonoSingleton<T, TInterface> : MonoBehaviour
        where T : MonoSingleton<T, TInterface>, SingletonInterface<T>
        where TInterface : class
    {
        private static T instance;

        protected string mTag;
        protected TInterface mInterface;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    instance.init();
                    string platform = Application.platform == RuntimePlatform.Android ? "Android" : "Ios";
                    Type type = Type.GetType("Obdatec." + instance.mTag + platform);
                    if (type != null)
                    {
                        instance.mInterface = (TInterface)Activator.CreateInstance(type);
                    }
                }
                return instance;
            }
        }
    }
}
