/*
 * Singleton facade that passes each custom-event and level call unchanged to the mInterface object
 * held by the Extend.MonoSingleton base, so the platform subclass in use decides what happens.
 * init only sets the inherited mTag to "Tj".
 */
using System.Collections.Generic;

namespace Obdatec
{
    public class TjManager : Extend.MonoSingleton<TjManager, TjBase>, Extend.SingletonInterface<TjManager>
    {
        public void init()
        {
            this.mTag = "Tj";
        }

        public void TJCustomEvent(string eventId)
        {
            mInterface.TJCustomEvent(eventId);
        }

        public void TJCustomEvent(string eventId, string label)
        {
            mInterface.TJCustomEvent(eventId, label);
        }

        /// <summary>
        /// On TjAndroid this dictionary becomes a Java HashMap, and a null dictionary reaches the
        /// bridge as null.
        /// </summary>
        public void TJCustomEvent(string eventId, Dictionary<string, string> attributes)
        {
            mInterface.TJCustomEvent(eventId, attributes);
        }

        public void StartLevel(string level)
        {
            mInterface.StartLevel(level);
        }

        public void FinishLevel(string level, string score)
        {
            mInterface.FinishLevel(level, score);
        }

        public void FailLevel(string level, string score)
        {
            mInterface.FailLevel(level, score);
        }
    }
}
