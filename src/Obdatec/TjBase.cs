/*
 * Empty hooks for custom events and for a level's start, finish and failure, with level and score
 * passed as strings. A subclass overrides the ones it needs.
 */
using System.Collections.Generic;

namespace Obdatec
{
    /// <summary>
    /// 统计基类: every member is a virtual that does nothing.
    /// </summary>
    public abstract class TjBase
    {
        public virtual void init()
        {
        }

        public virtual void TJCustomEvent(string eventId)
        {
        }

        public virtual void TJCustomEvent(string eventId, string label)
        {
        }

        /// <summary>
        /// The base ignores the dictionary, so a null attributes argument does nothing here.
        /// </summary>
        public virtual void TJCustomEvent(string eventId, Dictionary<string, string> attributes)
        {
        }

        public virtual void StartLevel(string level)
        {
        }

        public virtual void FinishLevel(string level, string score)
        {
        }

        public virtual void FailLevel(string level, string score)
        {
        }
    }
}
