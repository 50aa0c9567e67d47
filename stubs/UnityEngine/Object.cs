// Stand-in for the Unity engine (not Unity itself): its object model, just the members the game's scripts call,
// with Unity's meaning, so the scripts run headless on .NET. EngineHost.cs drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        // An object of a scene EngineHost.Reset forgot counts as destroyed.
        internal virtual bool destroyed { get { return false; } }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        // Unity's null: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool none = ReferenceEquals(a, null) || a.destroyed;
            return none == (ReferenceEquals(b, null) || b.destroyed) && (none || ReferenceEquals(a, b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Equals compares references only, so a destroyed object does not equal null here, unlike
        /// Unity, whose Equals follows the same destroyed-is-null rule as ==.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Clones a GameObject with its children and components; references inside the copied tree point at the copies.
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            if (copy.activeInHierarchy)
                copy.Activate(true);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            // The root copy keeps the source's name, unlike Unity, which appends "(Clone)" to the
            // instantiated root.
            var copy = new GameObject(source.name);
            copy._active = source._active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localPosition = source.transform.localPosition;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (Component comp in source._components)
            {
                if (comp is Transform)
                    continue;
                var made = (Component)Activator.CreateInstance(comp.GetType(), true);
                copy.Attach(made);
                map[comp] = made;
            }
            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        // Values, strings and engine objects are copied (objects of the copied tree remapped); lists and events stay the copy's own.
        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private non-serialized fields are copied too, while arrays, lists and other
                    // reference fields keep what the copy's constructor gave them, unlike Unity,
                    // which copies only serialized fields, arrays and lists included.
                    object value = field.GetValue(from);
                    if (value is Object && map.ContainsKey(value))
                        field.SetValue(to, map[value]);
                    else if (value is Object || field.FieldType.IsValueType || field.FieldType == typeof(string))
                        field.SetValue(to, value);
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        // Every live object, for the host's frames and its text screen.
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> _components = new List<Component>();
        internal bool _active = true;
        internal bool _destroyed;
        private readonly Transform _transform;

        public GameObject() : this("GameObject")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform, unlike Unity, where a plain new GameObject gets a
            // Transform.
            _transform = new RectTransform();
            Attach(_transform);
            All.Add(this);
        }

        public Transform transform { get { return _transform; } }

        public GameObject gameObject { get { return this; } }

        internal override bool destroyed { get { return _destroyed; } }

        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get { return _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_active == value)
                return;
            bool before = activeInHierarchy;
            _active = value;
            if (before != activeInHierarchy)
                Activate(value);
        }

        // Awake (first time) and OnEnable on activation, OnDisable and the end of coroutines on deactivation, children after parents.
        internal void Activate(bool on)
        {
            foreach (Component comp in _components.ToArray())
            {
                var behaviour = comp as MonoBehaviour;
                if (behaviour == null)
                    continue;
                if (on)
                    behaviour.Wake();
                else
                    behaviour.Sleep();
            }
            foreach (Transform child in _transform)
            {
                if (child.gameObject._active)
                    child.gameObject.Activate(on);
            }
        }

        internal void Attach(Component comp)
        {
            comp.gameObject = this;
            _components.Add(comp);
        }

        /// <summary>
        /// Unlike Unity, which returns null for a missing component, a concrete component type that
        /// is not found is added (fields filled by SceneDefaults) and returned.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (Component comp in _components)
            {
                if (comp is T)
                    return (T)(object)comp;
            }
            // Scene default: an object asked for a component it lacks gets one, as the scene would have held it.
            if (typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
                return (T)(object)AddComponent(typeof(T));
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var comp = (Component)Activator.CreateInstance(type, true);
            Attach(comp);
            // Unity leaves a new component's public reference fields null; this stub fills them
            // with blank objects.
            SceneDefaults.Fill(comp);
            var behaviour = comp as MonoBehaviour;
            if (behaviour != null && activeInHierarchy)
                behaviour.Wake();
            return comp;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        internal override bool destroyed { get { return gameObject._destroyed; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                var behaviour = this as MonoBehaviour;
                if (behaviour != null && gameObject.activeInHierarchy && behaviour._awoken)
                    behaviour.Call(value ? "OnEnable" : "OnDisable");
                _enabled = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        internal void Wake()
        {
            if (!_awoken)
            {
                _awoken = true;
                Call("Awake");
            }
            if (enabled)
                Call("OnEnable");
        }

        internal void Sleep()
        {
            if (_awoken && enabled)
                Call("OnDisable");
            _coroutines.Clear();
        }

        internal void Call(string method)
        {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (info != null)
                {
                    try
                    {
                        // A Start declared as IEnumerator is invoked, but the returned routine is
                        // dropped and its body never runs, unlike Unity, which runs it as a
                        // coroutine.
                        info.Invoke(this, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
                }
            }
        }

        // Runs the routine at once up to its first yield, then once a frame from EngineHost.Step.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(routine);
            _coroutines.Add(coroutine);
            if (!coroutine.Advance())
                _coroutines.Remove(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            _coroutines.Remove(coroutine);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly IEnumerator _routine;
        private float _resume;

        internal Coroutine(IEnumerator routine)
        {
            _routine = routine;
        }

        // Steps the routine once its wait is over; false when it has ended.
        internal bool Advance()
        {
            if (Time._now < _resume)
                return true;
            if (!_routine.MoveNext())
                return false;
            // Anything yielded other than WaitForSeconds, a Coroutine included, resumes on the
            // next frame, unlike Unity, which waits for a yielded Coroutine to finish.
            var wait = _routine.Current as WaitForSeconds;
            _resume = wait == null ? 0 : Time._now + wait.Seconds;
            return true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localPosition;

        public Transform parent { get { return _parent; } }

        public int childCount { get { return _children.Count; } }

        /// <summary>
        /// Local position and scale are kept, unlike Unity's one-argument SetParent, which keeps
        /// the world position.
        /// </summary>
        public void SetParent(Transform parent)
        {
            bool before = gameObject.activeInHierarchy;
            if (_parent != null)
                _parent._children.Remove(this);
            _parent = parent;
            if (parent != null)
                parent._children.Add(this);
            if (before != gameObject.activeInHierarchy)
                gameObject.Activate(!before);
        }

        // Scene default: children a scene would have laid out are made blank when first asked for.
        public Transform GetChild(int index)
        {
            // Unity throws for an index out of range; this creates blank children "Item0",
            // "Item1"… up to the index.
            while (index >= _children.Count)
                new GameObject("Item" + _children.Count).transform.SetParent(this);
            return _children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    // Scene defaults: the public fields a scene would fill are given blank objects when a component is added.
    internal static class SceneDefaults
    {
        private static readonly List<Component> _filling = new List<Component>();

        internal static void Fill(Component comp)
        {
            _filling.Add(comp);
            foreach (FieldInfo field in comp.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = field.FieldType;
                if (field.GetValue(comp) != null)
                    continue;
                if (type.IsArray)
                {
                    field.SetValue(comp, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    // A component already being filled up the chain is the one a scene would point back to.
                    Component outer = _filling.Find(c => type.IsInstanceOfType(c));
                    if (outer != null)
                    {
                        field.SetValue(comp, outer);
                        continue;
                    }
                    var child = new GameObject(field.Name);
                    child.transform.SetParent(comp.transform);
                    if (type == typeof(GameObject))
                        field.SetValue(comp, child);
                    else
                        field.SetValue(comp, typeof(Transform).IsAssignableFrom(type) ? child.transform : child.AddComponent(type));
                }
            }
            _filling.Remove(comp);
        }
    }
}
