// Stand-in for the Unity engine's UI (UnityEngine.UI), event system (UnityEngine.EventSystems) and
// audio mixer (UnityEngine.Audio) as plain data holders, plus the namespaces the scripts only
// import (UnityEngine.Networking, UnityEngine.Purchasing).
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
        public Font font;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Slider : Selectable { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable()
        {
            current = this;
        }

        /// <summary>No UI raycasts are made: no pointer is ever over a UI object.</summary>
        public bool IsPointerOverGameObject(int pointerId) => false;
    }

    public class PointerEventData { }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        /// <summary>The snapshot the mixer last transitioned to.</summary>
        public static AudioMixerSnapshot current { get; private set; }

        public void TransitionTo(float timeToReach) => current = this;
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}

namespace UnityEngine.Purchasing
{
    public class UnityPurchasing { }
}
