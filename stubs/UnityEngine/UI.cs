// Stand-in for the Unity engine: UI controls, TextMeshPro text and the event system.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public virtual void OnSelect(BaseEventData eventData)
        {
        }
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : UnityEngine.UI.Selectable
    {
        public int value { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    /// <summary>
    /// Holds the UI selection. No UI raycasting is done, so the pointer is never over the UI.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        private void Awake()
        {
            current = this;
        }

        /// <summary>
        /// Only stores the object; Unity also sends deselect and select events to the old and new
        /// selection, so Selectable.OnSelect is never reached from here.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        public bool IsPointerOverGameObject()
        {
            return false;
        }
    }
}

namespace UnityEngine.UIElements
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.Diagnostics
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class Placeholder
    {
    }
}
