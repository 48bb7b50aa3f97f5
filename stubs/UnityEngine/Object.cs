// Stand-in for the Unity engine (UnityEngine): objects, components and their lifecycle, run by
// Engine (Engine.cs). Only the members the game calls; no renderer, physics or scene files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        public virtual string name { get; set; }

        // Unity's "destroyed objects test as false".
        public static implicit operator bool(Object o) => o != null && !o.m_Destroyed;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var go = original as GameObject ?? (original as Component).gameObject;
            var copy = go.Clone(parent, go.name + "(Clone)");
            copy.AwakeAll();
            if (original is GameObject) return copy as T;
            return copy.GetComponent(original.GetType()) as T;
        }

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        /// <summary>
        /// This does nothing in this stub, unlike Unity, which keeps the object across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// Components on inactive objects and disabled components can be returned here, whereas
        /// Unity's FindObjectOfType skips inactive objects.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var b in Engine.s_Components)
                if (b is T t && !b.m_Destroyed && !b.gameObject.m_IsAsset) return t;
            return null;
        }

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_IsAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            Attach(new RectTransform());
            if (!asset) Engine.s_Objects.Add(this);
        }

        public Transform transform => (Transform)m_Components[0];
        public bool activeInHierarchy => m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes. Unity would also call OnEnable or OnDisable, and Awake on first
        /// activation.
        /// </summary>
        public void SetActive(bool value) => m_Active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            // Awake runs at once even when the object is inactive, whereas Unity waits until the
            // object is first activated.
            if (!m_IsAsset) Engine.Awake(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (!m_IsAsset) Engine.s_Components.Add(c);
            c.OnAttach();
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.m_Active) return;
            foreach (var c in go.m_Components)
                if (c is T t) list.Add(t);
            foreach (var child in go.transform.m_Children.ToList())
                Collect(child.gameObject, list, includeInactive);
        }

        internal GameObject Clone(Transform parent, string cloneName)
        {
            var copy = new GameObject(cloneName, false) { m_Active = m_Active };
            var rt = (RectTransform)copy.transform;
            ((RectTransform)transform).CopyTo(rt);
            foreach (var c in m_Components.Skip(1))
            {
                // MemberwiseClone copies every field as it is, so references the copy holds to
                // objects inside the original hierarchy still point at the originals. Unity points
                // such references at the matching copies.
                var cc = c.CloneComponent();
                copy.m_Components.Add(cc);
                cc.m_GameObject = copy;
                Engine.s_Components.Add(cc);
            }
            foreach (var child in transform.m_Children)
                child.gameObject.Clone(copy.transform, child.gameObject.name);
            if (parent != null) rt.SetParent(parent, false);
            return copy;
        }

        internal void AwakeAll()
        {
            foreach (var c in m_Components.ToList()) Engine.Awake(c);
            foreach (var child in transform.m_Children.ToList()) child.gameObject.AwakeAll();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }

        internal virtual void OnAttach() { }
        internal virtual Component CloneComponent() => (Component)MemberwiseClone();

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.m_Stopped = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Stopped;
        internal int m_ResumeFrame;
        internal float m_ResumeTime;
    }

    public sealed class WaitForSeconds
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 eulerAngles { get; set; }

        public Vector3 position
        {
            // The world position is only the sum of the local positions on the way up. Parent
            // scale and rotation are ignored here, unlike in Unity.
            get => m_Parent == null ? localPosition : m_Parent.position + localPosition;
            set => localPosition = m_Parent == null ? value : value - m_Parent.position;
        }

        public Transform parent { get => m_Parent; set => SetParent(value); }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            m_Parent?.m_Children.Remove(this);
            m_Parent = newParent;
            newParent?.m_Children.Add(this);
            if (worldPositionStays) position = world;
        }

        /// <summary>A path of direct children, as Unity: "A/B/C".</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.m_Children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public int GetSiblingIndex() => m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            var list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void Translate(Vector3 translation) => position += translation;

        public IEnumerator GetEnumerator() => m_Children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }

        /// <summary>Fixed size, or the parent's size where the anchors stretch.</summary>
        public Rect rect
        {
            get
            {
                var p = m_Parent is RectTransform pr ? pr.rect : new Rect(0, 0, 0, 0);
                // The x and y of the returned rect are always 0 here, whereas Unity gives the
                // lower-left corner relative to the pivot.
                float w = anchorMin.x != anchorMax.x ? p.width * (anchorMax.x - anchorMin.x) + offsetMax.x - offsetMin.x : sizeDelta.x;
                float h = anchorMin.y != anchorMax.y ? p.height * (anchorMax.y - anchorMin.y) + offsetMax.y - offsetMin.y : sizeDelta.y;
                return new Rect(0, 0, w, h);
            }
        }

        internal void CopyTo(RectTransform t)
        {
            t.localPosition = localPosition; t.localScale = localScale; t.eulerAngles = eulerAngles;
            t.anchorMin = anchorMin; t.anchorMax = anchorMax; t.sizeDelta = sizeDelta;
            t.offsetMin = offsetMin; t.offsetMax = offsetMax;
        }
    }
}
