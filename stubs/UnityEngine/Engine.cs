// Stand-in for the Unity engine's player loop, its pointer/keyboard input and its renderer:
// runs frames in game time, sends pointer events through the EventSystems handlers, and prints
// what shows as text. Driven by stubs/Player and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> s_Objects = new List<GameObject>();
        internal static List<Component> s_Components = new List<Component>();
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<Object> s_Destroy = new List<Object>();
        static Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }
        /// <summary>
        /// Each frame lasts a fixed 1/targetFrameRate seconds of game time, or 1/30 when no rate is
        /// set, so time moves in steps and not by the wall clock as it does in Unity.
        /// </summary>
        internal static float FrameSeconds => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);

        /// <summary>Where saves go, and the dice: set before the game's first line runs.</summary>
        public static void Init(string persistentDataPath, int? seed)
        {
            Application.persistentDataPath = persistentDataPath;
            if (seed.HasValue) Random.InitState(seed.Value);
        }

        // The most-derived declaration of a message method, private ones included.
        static MethodInfo Find(Type type, string method)
        {
            if (s_Methods.TryGetValue((type, method), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            return s_Methods[(type, method)] = m;
        }

        static void Call(Component c, string method)
        {
            try { Find(c.GetType(), method)?.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour) Call(c, "Awake");
        }

        static bool Live(MonoBehaviour b) => !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, then destruction (OnDestroy).</summary>
        public static void Frame()
        {
            FrameCount++;
            Time.time += Time.deltaTime;
            var behaviours = s_Components.OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours)
                if (!b.m_Started && Live(b)) { b.m_Started = true; Call(b, "Start"); }
            foreach (var b in behaviours)
                if (b.m_Started && Live(b)) Call(b, "Update");
            foreach (var co in s_Coroutines.ToList())
                if (co.m_ResumeFrame <= FrameCount && co.m_ResumeTime <= Time.time) Step(co);
            foreach (var b in behaviours)
                if (b.m_Started && Live(b)) Call(b, "LateUpdate");
            foreach (var o in s_Destroy) Remove(o);
            s_Destroy.Clear();
            Input.s_Down.Clear();
        }

        /// <summary>Frames for that much game time (at least one).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameSeconds));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                if (co.m_Stopped || co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy || co.m_Stack.Count == 0)
                {
                    s_Coroutines.Remove(co);
                    return;
                }
                bool more;
                try { more = co.m_Stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogError(e); co.m_Stopped = true; continue; }
                if (!more) { co.m_Stack.Pop(); continue; }
                var y = co.m_Stack.Peek().Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_ResumeFrame = FrameCount + 1;
                co.m_ResumeTime = y is WaitForSeconds w ? Time.time + w.m_Seconds : 0;
                return;
            }
        }

        internal static void Destroy(Object o) => s_Destroy.Add(o);

        static void Remove(Object o)
        {
            if (o is GameObject go)
            {
                foreach (var child in go.transform.m_Children.ToList()) Remove(child.gameObject);
                go.transform.SetParent(null, false);
                foreach (var c in go.m_Components) { if (c is MonoBehaviour) Call(c, "OnDestroy"); c.m_Destroyed = true; s_Components.Remove(c); }
                s_Objects.Remove(go);
            }
            else if (o is Component c) { s_Components.Remove(c); c.gameObject.m_Components.Remove(c); }
            o.m_Destroyed = true;
        }

        // ---- input: pointer and keyboard ----

        /// <summary>Key down for one frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.s_Down.Add(key);
            Frame();
        }

        /// <summary>
        /// Only objects active in hierarchy, under CanvasGroups that all block raycasts (and not
        /// shrunk to nothing), take input.
        /// </summary>
        public static bool TakesInput(GameObject go)
        {
            // This check needs no Graphic or raycast target. Any active object with a nonzero
            // scale counts, unless a CanvasGroup above it turns off blocksRaycasts. Unity's
            // raycaster only hits graphics under the pointer.
            if (go == null || !go.activeInHierarchy || Alpha(go) < 0) return false;
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var g in t.gameObject.m_Components.OfType<CanvasGroup>())
                    if (!g.blocksRaycasts) return false;
            return true;
        }

        // The object hit or, failing that, its nearest ancestor with a handler of that kind.
        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.gameObject.m_Components.Any(c => c is T)) return t.gameObject;
            return null;
        }

        static void Send<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call)
        {
            var target = go == null ? null : Handler<T>(go);
            if (target == null) return;
            foreach (var h in target.m_Components.OfType<T>().ToList())
            {
                try { call(h, data); }
                catch (Exception e) { Debug.LogError(e); }
            }
        }

        static PointerEventData Press(GameObject go)
        {
            var data = new PointerEventData { position = Camera.main.WorldToScreenPoint(go.transform.position) };
            data.pointerPress = Handler<IPointerDownHandler>(go) ?? Handler<IPointerClickHandler>(go);
            Send<IPointerEnterHandler>(go, data, (h, d) => h.OnPointerEnter(d));
            Send<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
            return data;
        }

        static void Release(GameObject go, PointerEventData data, bool click)
        {
            Send<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
            if (click) Send<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick(d));
            Send<IPointerExitHandler>(go, data, (h, d) => h.OnPointerExit(d));
        }

        public static bool Click(GameObject go) => Hold(go, 0);

        /// <summary>Press, hold for that much game time, release: down, (frames), up, click.</summary>
        public static bool Hold(GameObject go, float seconds)
        {
            if (!TakesInput(go)) return false;
            var data = Press(go);
            if (seconds > 0) Run(seconds);
            Release(go, data, true);
            Frame();
            return true;
        }

        /// <summary>Drag one object onto another: down, begin drag, drag, drop, end drag, up.</summary>
        public static bool Drag(GameObject go, GameObject target)
        {
            if (!TakesInput(go)) return false;
            var data = Press(go);
            Send<IBeginDragHandler>(go, data, (h, d) => h.OnBeginDrag(d));
            Frame();
            var to = target == null ? data.position : (Vector2)Camera.main.WorldToScreenPoint(target.transform.position);
            data.delta = to - data.position;
            data.position = to;
            Send<IDragHandler>(go, data, (h, d) => h.OnDrag(d));
            Frame();
            // The drop goes straight to the named target, not to whatever a raycast finds under
            // the pointer. No drag threshold is checked before the drag events are sent.
            if (TakesInput(target)) Send<IDropHandler>(target, data, (h, d) => h.OnDrop(d));
            Send<IEndDragHandler>(go, data, (h, d) => h.OnEndDrag(d));
            Release(go, data, false);
            Frame();
            return true;
        }

        /// <summary>Text typed into an InputField.</summary>
        public static bool Type(GameObject go, string text)
        {
            var field = go == null || !TakesInput(go) ? null : go.GetComponent<UI.InputField>();
            if (field == null) return false;
            field.text = text;
            Frame();
            return true;
        }

        // ---- finding objects by the names on their way down from a canvas ----

        static string Plain(string name) => name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name;

        static IEnumerable<GameObject> CanvasRoots() =>
            s_Objects.Where(o => o.transform.parent == null && o.m_Components.Any(c => c is Canvas)).ToList();

        /// <summary>
        /// "UIShop/BtnBack": each part names an object on the way down (its name, less "(Clone)"),
        /// parts may skip levels, "[i]" picks the i-th of like-named siblings. Objects that take
        /// input come first.
        /// </summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            var found = new List<GameObject>();
            foreach (var root in CanvasRoots()) Walk(root, new List<Transform>(), parts, found);
            return found.FirstOrDefault(o => TakesInput(o) && Alpha(o) > 0) ?? found.FirstOrDefault();
        }

        static void Walk(GameObject go, List<Transform> way, string[] parts, List<GameObject> found)
        {
            if (!go.activeInHierarchy) return;
            way.Add(go.transform);
            if (Matches(way, parts)) found.Add(go);
            foreach (var child in go.transform.m_Children.ToList()) Walk(child.gameObject, way, parts, found);
            way.RemoveAt(way.Count - 1);
        }

        static bool Matches(List<Transform> way, string[] parts)
        {
            int p = parts.Length - 1;
            if (!PartIs(way[way.Count - 1], parts[p])) return false;
            for (int i = way.Count - 2; i >= 0 && p > 0; i--)
                if (PartIs(way[i], parts[p - 1])) p--;
            return p == 0;
        }

        static bool PartIs(Transform t, string part)
        {
            int index = -1, b = part.IndexOf('[');
            if (b > 0 && part.EndsWith("]")) { index = int.Parse(part.Substring(b + 1, part.Length - b - 2)); part = part.Substring(0, b); }
            if (Plain(t.gameObject.name) != part && t.gameObject.name != part) return false;
            if (index < 0 || t.parent == null) return index <= 0;
            return t.parent.m_Children.Where(s => s.gameObject.name == t.gameObject.name).ToList().IndexOf(t) == index;
        }

        // ---- screen ----

        /// <summary>Effective alpha; -1 where a zero scale on the way leaves nothing to see.</summary>
        static float Alpha(GameObject go)
        {
            float a = 1;
            for (var t = go.transform; t != null; t = t.parent)
            {
                if (t.localScale.x == 0 || t.localScale.y == 0) return -1;
                foreach (var g in t.gameObject.m_Components.OfType<CanvasGroup>()) a *= g.alpha;
            }
            return a;
        }

        /// <summary>
        /// What shows: each object active in hierarchy with effective alpha above 0 (and a scale), with its texts,
        /// sprite, slider value; then the music playing and the clipboard.
        /// </summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var root in CanvasRoots()) Print(root, 0, sb, Plain(root.name) == "WorldCanvas");
            var music = s_Components.OfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name);
            sb.AppendLine("music: " + string.Join(", ", music));
            sb.AppendLine("clipboard: " + GUIUtility.systemCopyBuffer);
            return sb.ToString();
        }

        /// <summary>Objects of the world canvas (world space in the game) show their world x, so a row's order shows.</summary>
        static void Print(GameObject go, int depth, StringBuilder sb, bool world)
        {
            if (!go.activeInHierarchy || Alpha(go) <= 0) return;
            sb.Append(' ', depth * 2).Append(Plain(go.name));
            if (world) sb.Append(" x=").Append(go.transform.position.x.ToString("0.##"));
            foreach (var c in go.m_Components)
            {
                if (c is UI.Text t && !string.IsNullOrEmpty(t.text)) sb.Append(" \"").Append(t.text.Replace("\n", "\\n")).Append('"');
                if (c is TMPro.TextMeshProUGUI tm && !string.IsNullOrEmpty(tm.text)) sb.Append(" \"").Append(tm.text.Replace("\n", "\\n")).Append('"');
                if (c is UI.Image i && i.enabled && i.sprite != null) sb.Append(" [").Append(i.sprite.name).Append(']');
                if (c is UI.RawImage r && r.texture != null) sb.Append(" [").Append(r.texture.name).Append(']');
                if (c is UI.Slider s) sb.Append(" <").Append(s.value.ToString("0.##")).Append('>');
            }
            sb.AppendLine();
            foreach (var child in go.transform.m_Children.ToList()) Print(child.gameObject, depth + 1, sb, world);
        }
    }
}
