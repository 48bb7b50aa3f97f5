// Stand-in for UGUI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events), TextMeshPro
// (TMPro) and the audio mixer (UnityEngine.Audio): only the members the game calls.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        static readonly Material s_Default = new Material();
        Material m_Material;
        public Sprite sprite { get; set; }
        public Material material { get => m_Material ?? s_Default; set => m_Material = value; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Stores any float as given. UGUI's Slider clamps value to minValue..maxValue, which is 0
        /// to 1 by default.
        /// </summary>
        public float value { get; set; }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1;
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = string.Empty;
    }

    /// <summary>
    /// The method body is empty here. UGUI's version recomputes the sizes and positions of
    /// layoutRoot's layout at once.
    /// </summary>
    public static class LayoutRebuilder
    {
        /// <summary>Sizes come from the layout rules the renderer applies; nothing to compute here.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = string.Empty;
        public float fontSize { get; set; } = 36;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        /// <summary>
        /// Always an empty array, whatever the path. Unity's AudioMixer returns the groups whose
        /// path matches subPath.
        /// </summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new AudioMixerGroup[0];
    }
}
