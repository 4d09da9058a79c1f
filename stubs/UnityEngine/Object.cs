// A stand-in for the Unity engine: the object model (Object, Component, Behaviour, MonoBehaviour,
// ScriptableObject), coroutine yields and the attributes the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of every engine object. A destroyed object equals null and converts to false.</summary>
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }
        internal virtual bool Alive => !destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || !o.Alive;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null)) Host.toDestroy.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var g in Host.scene)
                if (g.activeInHierarchy)
                    foreach (var c in g.components) if (c is T t) return t;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, default, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, position, rotation, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, null, default, parent);

        /// <summary>Deep copy of the hierarchy; references into it point at the copy; the copy joins the scene.</summary>
        static T Clone<T>(T original, Vector3? position, Quaternion rotation, Transform parent) where T : Object
        {
            var src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            var copy = CopyTree(src, map, made);
            // Copies every instance field, including private and non-serialized ones, whereas
            // Unity's Instantiate copies only serialized fields and leaves the rest at their
            // initial values. MonoBehaviour's own fields are skipped, so a copy's awoken and
            // started start false.
            foreach (var kv in map)
                if (kv.Key is Component c)
                    for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                        if (t != typeof(MonoBehaviour)) CopyFields(t, c, kv.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            else copy.transform.localPosition = src.transform.position;
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            Host.Join(made);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var g = new GameObject(src.name, false) { tag = src.tag, activeSelf = src.activeSelf };
            map[src] = g;
            made.Add(g);
            foreach (var c in src.components)
            {
                if (c is Transform) { map[c] = g.transform; continue; }
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var k in src.kids)
            {
                var kc = CopyTree(k, map, made);
                kc.parentObj = g;
                g.kids.Add(kc);
            }
            return g;
        }

        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static void CopyFields(Type t, object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in t.GetFields(Fields)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var r = (Array)a.Clone();
                    for (int i = 0; i < r.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                    return r;
                case IList l when v.GetType().IsGenericType:
                    var n = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) n.Add(CopyValue(x, map));
                    return n;
                case Delegate d:
                    return d.Target is Object target && map.TryGetValue(target, out var nt) ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d;
            }
            var type = v.GetType();
            // Like Unity, this deep-copies a Serializable class. Other objects, such as a
            // dictionary, keep the same reference in the copy, whereas Unity does not copy them at
            // all.
            if (!type.IsClass || !type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly) return v;
            var copy = Activator.CreateInstance(type, true);
            for (var t = type; t != typeof(object); t = t.BaseType) CopyFields(t, v, copy, map);
            return copy;
        }
    }

    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal override bool Alive => !destroyed && gameObject != null;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    /// <summary>A component that can be switched off.</summary>
    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>Base of the game's scripts: gets messages by reflection and runs coroutines.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }
    }

    /// <summary>A data asset (Resources.Load reads it from JSON).</summary>
    public class ScriptableObject : Object { }

    /// <summary>A running coroutine.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int kind;          // 0 next frame, 1 end of frame, 2 game time, 3 another coroutine
        internal int readyFrame;
        internal double until;
        internal Coroutine waitFor;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    /// <summary>
    /// The type argument is dropped, so nothing adds the required component. Unity adds it along
    /// with the component carrying this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}
