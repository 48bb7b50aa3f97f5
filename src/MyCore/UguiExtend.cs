/*
 * Gives a UGUI panel lazy lookups of its child components, name-keyed maps of its texts and
 * images, show and hide through a CanvasGroup, and DOTween fades. Awake must run before most
 * members are used, because it creates the CanvasGroup and the child cache that SetActive,
 * NormalAlpha, the tweens and GetChild rely on. The finders cache their first match, and helper
 * components are added on first access. The name maps are built once, so children added later are
 * not in them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
namespace MyCore
{
    /// <summary>
    /// UGUI扩展方法
    /// </summary>
    public class UguiExtend : MonoExtend
    {
        private RectTransform m_RectTrans;

        private CanvasGroup m_canvasGroup;
        private MyDrag m_myDrag;
        public MyDrag MyDrag
        {
            get
            {
                // On first access a MyDrag is added and wired: drag start calls SetActive(false,
                // false), which keeps the alpha but blocks clicks and raycasts, and drag end calls
                // SetActive(true, true), which restores NormalAlpha.
                if (m_myDrag == null)
                {
                    m_myDrag = this.gameObject.AddComponent<MyDrag>();
                    m_myDrag.OnBeginDrag.AddListener((dragData) =>
                    {
                        SetActive(false, false);
                    });
                    m_myDrag.OnEndDrag.AddListener((dragData) =>
                    {
                        SetActive(true, true);
                    });
                }
                return m_myDrag;
            }
        }
        /// <summary>
        /// This is the alpha the panel returns to when shown; Awake takes it from an existing
        /// CanvasGroup, and otherwise it stays 1.
        /// </summary>
        private float m_normalAlpha = 1;
        private MyHorLayout m_MyHorLayout;
        public UnityEngine.UI.Text Text
        {
            get
            {
                if (m_text == null)
                {
                    // Finds the first Text on this object or its active children; a null result is
                    // searched again on the next access.
                    m_text = this.GetComponentInChildren<UnityEngine.UI.Text>();
                }
                return m_text;
            }
        }
        public Image Image
        {
            get
            {
                if (m_Image == null)
                {
                    m_Image = this.GetComponentInChildren<Image>();
                }
                return m_Image;
            }
        }
        public Slider Slider
        {
            get
            {
                if (m_Slider == null)
                {
                    m_Slider = this.GetComponentInChildren<Slider>();
                }
                return m_Slider;
            }
        }
        private UnityEngine.UI.Text m_text;
        private TextMeshProUGUI m_TextMPU;
        private UnityEngine.UI.Image m_Image;
        private UnityEngine.UI.RawImage m_RawImage;
        private UnityEngine.UI.Slider m_Slider;
        private ScrollRect m_ScrollRect;
        private MyRectFitterGroup m_MyRectFitterGroup;

        private Dictionary<string, UnityEngine.UI.Text> m_dicText;
        public Dictionary<string, UnityEngine.UI.Text> DicText
        {
            get
            {
                if (m_dicText == null)
                {
                    // Keys are GameObject names, so when two children share a name, the one found
                    // later wins.
                    var txts = this.GetComponentsInChildren<UnityEngine.UI.Text>();
                    m_dicText = new Dictionary<string, UnityEngine.UI.Text>();
                    foreach (var item in txts)
                    {
                        m_dicText[item.gameObject.name] = item;
                    }
                }
                return m_dicText;
            }
        }

        public float NormalAlpha
        {
            get { return m_normalAlpha; }
            set
            {
                // This also writes the CanvasGroup, so it needs Awake to have run.
                m_normalAlpha = value;
                m_canvasGroup.alpha = value;
            }
        }

        private Dictionary<string, UnityEngine.UI.Image> m_dicImage;
        public Dictionary<string, UnityEngine.UI.Image> DicImage
        {
            get
            {
                if (m_dicImage == null)
                {
                    var imgs = this.GetComponentsInChildren<UnityEngine.UI.Image>();
                    m_dicImage = new Dictionary<string, UnityEngine.UI.Image>();
                    foreach (var item in imgs)
                    {
                        m_dicImage[item.gameObject.name] = item;
                    }
                }
                return m_dicImage;
            }
            // Assigning replaces the map, and assigning null makes the next read rebuild it from
            // the children.
            set { m_dicImage = value; }
        }
        public RectTransform RectTrans
        {
            get
            {
                if (m_RectTrans == null)
                {
                    m_RectTrans = GetComponent<RectTransform>();
                }
                return m_RectTrans;
            }
        }
        public MyHorLayout MyHorLayout
        {
            get
            {
                if (m_MyHorLayout == null)
                {
                    // Adds a MyHorLayout component on first access rather than looking for an
                    // existing one.
                    m_MyHorLayout = this.gameObject.AddComponent<MyHorLayout>();
                }
                return m_MyHorLayout;
            }
        }
        public Tweener TweenerAlpha
        {
            get
            {
                // Null until the first SetDoAlpha call, and afterwards holds the latest fade.
                return m_TweenerAlpha;
            }
        }
        public Tweener m_TweenerSlider;

        public ScrollRect ScrollRect
        {
            get
            {
                if (m_ScrollRect == null)
                {
                    m_ScrollRect = GetComponentInChildren<ScrollRect>();
                }
                return m_ScrollRect;
            }
        }

        public MyRectFitterGroup MyRectFitterGroup
        {
            get
            {
                if (m_MyRectFitterGroup == null)
                {
                    m_MyRectFitterGroup = this.gameObject.AddComponent<MyRectFitterGroup>();
                }
                return m_MyRectFitterGroup;
            }
        }
        /// <summary>
        /// 在Awake的最后调用
        /// </summary>
        protected virtual void OnAwake()
        {

        }
        protected void Awake()
        {
            m_DicChild = new Dictionary<string, UguiExtend>();
            // An existing CanvasGroup keeps its alpha as the normal alpha, while a newly added one
            // starts at alpha 1.
            m_canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
            if (m_canvasGroup == null)
            {
                m_canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
            }
            else
            {
                m_normalAlpha = m_canvasGroup.alpha;
            }
            // Subclass setup runs last, once the CanvasGroup and the child cache exist.
            OnAwake();
        }
        public CanvasGroup CanvasGroup
        {
            get { return m_canvasGroup; }
        }

        private Dictionary<string, TextMeshProUGUI> m_DicTextMPU;
        public Dictionary<string, TextMeshProUGUI> DicTextMP
        {
            get
            {
                if (m_DicTextMPU == null)
                {
                    // Uses the same name keying as DicText, over the TextMeshProUGUI children.
                    var txts = this.GetComponentsInChildren<TextMeshProUGUI>();
                    m_DicTextMPU = new Dictionary<string, TextMeshProUGUI>();
                    foreach (var item in txts)
                    {
                        m_DicTextMPU[item.gameObject.name] = item;
                    }
                }
                return m_DicTextMPU;
            }
        }
        public TextMeshProUGUI TextMPU
        {
            get
            {
                if (m_TextMPU == null)
                {
                    m_TextMPU = this.GetComponentInChildren<TextMeshProUGUI>();
                }
                return m_TextMPU;
            }
        }
        public RawImage RawImage
        {
            get
            {
                if (m_RawImage == null)
                {
                    m_RawImage = this.GetComponentInChildren<RawImage>();
                }
                return m_RawImage;
            }
        }
        Tweener m_TweenerAlpha;
        /// <summary>
        /// 设置一个渐变
        /// </summary>
        /// <param name="endValue">目标透明度</param>
        /// <param name="aTime">变换的时间</param>
        public void SetDoAlpha(float endValue = 0, float aTime = 1)
        {
            // Killing the previous fade keeps two tweens from writing the alpha at once.
            if (m_TweenerAlpha != null)
            {
                m_TweenerAlpha.Kill();
            }
            // The fade always starts from NormalAlpha, not from the current alpha. For example, on
            // a hidden panel at alpha 0, SetDoAlpha(0.5f, 2) snaps to a NormalAlpha of 1 when it
            // plays, then fades to 0.5 over two seconds.
            m_TweenerAlpha = DOTween.To((x) =>
            {
                m_canvasGroup.alpha = x;
            }, m_normalAlpha, endValue, aTime).OnPlay(ResetAlpha);
            // Auto-kill is off, so the tweener stays valid after it completes; OnDestroy kills it.
            m_TweenerAlpha.SetAutoKill(false);
        }
        public void SetDoSlider(float endValue = 0, float aTime = 1)
        {
            // Without a child Slider, nothing happens.
            if (this.Slider == null)
            {
                return;
            }
            if (m_TweenerSlider != null)
            {
                m_TweenerSlider.Kill();
            }
            // Unlike the fade, this tween starts from the slider's current value.
            m_TweenerSlider = DOTween.To((x) =>
            {
                // Writes the cached m_Slider, which the Slider check above has filled.
                m_Slider.value = x;
            }, m_Slider.value, endValue, aTime);
            m_TweenerSlider.SetAutoKill(false);
        }
        /// <summary>
        /// The fade and slider tweens are not auto-killed, so they are killed with the panel.
        /// </summary>
        protected void OnDestroy()
        {
            if (m_TweenerAlpha != null)
            {
                m_TweenerAlpha.Kill();
            }
            if (m_TweenerSlider != null)
            {
                m_TweenerSlider.Kill();
            }
        }
        /// <summary>
        /// 当Alpha动画开始播放时重设Alpha
        /// </summary>
        void ResetAlpha()
        {
            // Runs when the fade starts playing, so a panel left at another alpha jumps to
            // NormalAlpha first.
            m_canvasGroup.alpha = m_normalAlpha;
        }
        public string GetText(string key)
        {
            // A missing key makes the dictionary throw, which falls through to the legacy Text map
            // and then to an empty string.
            try
            {
                return DicTextMP[key].text;
            }
            catch
            {
                try
                {
                    return DicText[key].text;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
        public void ChangeText(string text)
        {
            // TextMeshPro text takes priority; the legacy Text is written only when no
            // TextMeshProUGUI child is found.
            if (TextMPU != null)
            {
                TextMPU.text = text;
                return;
            }
            if (Text != null)
            {
                Text.text = text;
            }
        }
        public void ChangeText(string key, String text)
        {
            // Only the part after the last slash is used as the name. For Panel/Title, num is 5
            // and Substring(6, 5) gives Title.
            int num = key.LastIndexOf("/");
            if (num != -1)
            {
                key = key.Substring(num + 1, key.Length - num - 1);
            }
            // TryGetValue leaves txt null for a missing name, so the legacy Text map is tried
            // next.
            TextMeshProUGUI txt = null;
            DicTextMP.TryGetValue(key, out txt);
            if (txt != null)
            {
                txt.text = text;
                // Rebuilding at once lets layouts that size to this text update in the same frame.
                LayoutRebuilder.ForceRebuildLayoutImmediate(txt.rectTransform);

                return;
            }
            UnityEngine.UI.Text txt2 = null;
            DicText.TryGetValue(key, out txt2);
            // An unknown name changes nothing.
            if (txt2 != null)
            {
                txt2.text = text;
                LayoutRebuilder.ForceRebuildLayoutImmediate(txt2.rectTransform);
            }
        }
        public void TextAdd(string key, String add)
        {
            int num = key.LastIndexOf("/");
            if (num != -1)
            {
                key = key.Substring(num + 1, key.Length - num - 1);
            }
            TextMeshProUGUI txt = null;
            DicTextMP.TryGetValue(key, out txt);
            if (txt != null)
            {
                // Appends rather than replaces, using the same name lookup and fallback as
                // ChangeText.
                txt.text += add;
                LayoutRebuilder.ForceRebuildLayoutImmediate(txt.rectTransform);
                return;
            }
            UnityEngine.UI.Text txt2 = null;
            DicText.TryGetValue(key, out txt2);
            if (txt2 != null)
            {
                txt2.text += add;
                LayoutRebuilder.ForceRebuildLayoutImmediate(txt2.rectTransform);
            }
        }
        public void ChangeImage(string key, Sprite sprite)
        {
            UnityEngine.UI.Image img = null;
            DicImage.TryGetValue(key, out img);
            // Only exact name matches in DicImage are changed; no path stripping is done here.
            if (img != null)
            {
                img.sprite = sprite;
            }
        }
        Dictionary<string, UguiExtend> m_DicChild;
        public UguiExtend GetChild(string name)
        {
            return GetChild<UguiExtend>(name);
        }
        public T GetChild<T>(string name) where T : UguiExtend
        {
            UguiExtend ui = null;
            // Children are cached by name, so repeated calls return the same component.
            m_DicChild.TryGetValue(name, out ui);
            if (ui == null)
            {
                ui = GameTool.AddComponent<T>(this.transform, name);
                // Null results are not cached, so a later call tries again.
                if (ui != null)
                {
                    m_DicChild[name] = ui;
                }
            }
            // If the cached component is not a T, the result is null.
            return ui as T;
        }

        /// <summary>
        /// 设置是否激活，当为false时，透明，不能点击
        /// </summary>
        /// <param name="active"></param>
        public void SetActive(bool active, bool changeAlpha = true)
        {
            // Showing restores NormalAlpha and hiding sets alpha to 0, each only when changeAlpha
            // is true; interactivity and raycast blocking follow active either way.
            if (active)
            {
                if (changeAlpha)
                {
                    m_canvasGroup.alpha = NormalAlpha;
                }
                m_canvasGroup.interactable = true;
                m_canvasGroup.blocksRaycasts = true;
            }
            else
            {
                if (changeAlpha)
                {
                    m_canvasGroup.alpha = 0;
                }
                // Hidden panels neither take input nor block clicks from reaching what lies
                // beneath them.
                m_canvasGroup.interactable = false;
                m_canvasGroup.blocksRaycasts = false;
            }
        }
        public void UpdateLayout()
        {
            // The rebuild runs as a coroutine, so it needs this component enabled on an active
            // object.
            StartCoroutine(GameTool.UpdateLayout(this.RectTrans));
        }
    }
}
