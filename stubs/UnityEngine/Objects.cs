// Stand-in for the Unity engine's object model: objects, game objects, components, behaviours and
// their life cycle. Only what the game calls; it runs inside the console host, not in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        internal bool _keep;

        public virtual string name { get; set; }

        static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b))
            {
                return !Alive(a) && !Alive(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate(Object original)
        {
            if (original is Component component)
            {
                GameObject copy = (GameObject)Instantiate(component.gameObject);
                return copy.GetComponent(component.GetType());
            }
            return ((GameObject)original).Clone(null);
        }

        /// <summary>Destroyed at the end of the frame, as Unity does.</summary>
        public static void Destroy(Object obj)
        {
            if (Alive(obj))
            {
                Scene.PendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!Alive(obj))
            {
                return;
            }
            if (obj is Component component)
            {
                component.gameObject.RemoveComponent(component);
                return;
            }
            ((GameObject)obj).DestroyNow();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Marks the root of the hierarchy, so a child keeps its whole tree across loads; Unity
            // only accepts root objects and logs a warning for a child.
            go.transform.Root.gameObject._keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return Scene.FindAll(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Scene.FindAll(type).ToArray();
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !Alive(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> _components = new List<Component>();
        bool _activeSelf = true;
        internal bool _inScene;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            tag = "Untagged";
            _components.Add(new Transform { gameObject = this });
            if (inScene)
            {
                _inScene = true;
                Scene.Objects.Add(this);
            }
        }

        public string tag { get; set; }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool Live
        {
            get { return _inScene && !_destroyed && activeInHierarchy; }
        }

        internal IEnumerable<Component> Components
        {
            get { return _components; }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
            {
                return;
            }
            List<GameObject> tree = transform.Tree().ToList();
            List<bool> before = tree.Select(go => go.activeInHierarchy).ToList();
            _activeSelf = value;
            for (int i = 0; i < tree.Count; i++)
            {
                if (before[i] != tree[i].activeInHierarchy)
                {
                    tree[i].ActiveChanged(!before[i]);
                }
            }
        }

        internal void ActiveChanged(bool nowActive)
        {
            if (!_inScene || _destroyed || Scene.Building)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in _components.OfType<MonoBehaviour>().ToList())
            {
                if (nowActive)
                {
                    behaviour.Activate();
                }
                else
                {
                    behaviour.Deactivate();
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour behaviour && Live && !Scene.Building)
            {
                behaviour.Activate();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(type.IsInstanceOfType);
        }

        /// <summary>Calls the method on every running behaviour of this object that has it.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The options argument is ignored: with RequireReceiver Unity logs an error when no
            // behaviour has the method, while this stub stays silent.
            foreach (MonoBehaviour behaviour in _components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.Running)
                {
                    behaviour.Call(methodName, value);
                }
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null here, unlike Unity, which throws; inactive
            // objects are skipped, as in Unity.
            return Scene.Objects.FirstOrDefault(go => go.Live && go.tag == tag);
        }

        internal GameObject Clone(Transform parent)
        {
            // Every object in the copied tree gets the (Clone) suffix and starts active, unlike
            // Unity, which suffixes only the root and keeps each object's active state; the
            // Transform is skipped below, so the copy starts at zero position and identity
            // rotation rather than the original's.
            GameObject copy = new GameObject(name + "(Clone)", false) { tag = tag, _activeSelf = true };
            copy.transform.parent = parent;
            foreach (Component component in _components.Skip(1))
            {
                Component clone = component.Copy();
                clone.gameObject = copy;
                copy._components.Add(clone);
            }
            foreach (Transform child in transform.Children.ToList())
            {
                child.gameObject.Clone(copy.transform);
            }
            if (parent == null)
            {
                Scene.Enter(copy);
            }
            return copy;
        }

        internal void RemoveComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviour.Deactivate();
                behaviour.Call("OnDestroy");
            }
            component._destroyed = true;
            _components.Remove(component);
        }

        internal void DestroyNow()
        {
            foreach (GameObject go in transform.Tree().Reverse().ToList())
            {
                if (go._destroyed)
                {
                    continue;
                }
                bool wasLive = go.Live;
                foreach (MonoBehaviour behaviour in go._components.OfType<MonoBehaviour>().ToList())
                {
                    if (wasLive)
                    {
                        behaviour.Deactivate();
                    }
                    if (behaviour._awoken)
                    {
                        behaviour.Call("OnDestroy");
                    }
                    behaviour._destroyed = true;
                }
                go._destroyed = true;
                Scene.Objects.Remove(go);
            }
            transform.parent = null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        Transform _parent;
        readonly List<Transform> _children = new List<Transform>();

        /// <summary>
        /// Plain fields with no local coordinates: moving a parent does not move its children,
        /// unlike Unity, where the world position follows the parent chain.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null)
                {
                    _parent._children.Remove(this);
                }
                _parent = value;
                if (value != null)
                {
                    value._children.Add(this);
                }
            }
        }

        internal IEnumerable<Transform> Children
        {
            get { return _children; }
        }

        internal Transform Root
        {
            get { return _parent == null ? this : _parent.Root; }
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return gameObject;
            foreach (Transform child in _children.ToList())
            {
                foreach (GameObject go in child.Tree())
                {
                    yield return go;
                }
            }
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (this is MonoBehaviour behaviour && gameObject.Live && behaviour._awoken)
                {
                    if (value)
                    {
                        behaviour.Call("OnEnable");
                    }
                    else
                    {
                        // Disabling the behaviour also clears its coroutines here; in Unity only
                        // deactivating the game object or destroying it stops them, and a disabled
                        // behaviour's coroutines go on.
                        behaviour.Deactivate();
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        internal bool _awoken, _started, _onEnableCalled;
        internal List<Coroutine> _coroutines = new List<Coroutine>();

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy._awoken = copy._started = copy._onEnableCalled = false;
            copy._coroutines = new List<Coroutine>();
            return copy;
        }

        internal static MethodInfo Find(Type type, string method)
        {
            lock (_methods)
            {
                if (!_methods.TryGetValue((type, method), out MethodInfo info))
                {
                    for (Type t = type; t != null && info == null; t = t.BaseType)
                    {
                        info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(m => m.Name == method);
                    }
                    _methods[(type, method)] = info;
                }
                return info;
            }
        }

        /// <summary>Calls a message method by name, if the behaviour has one; an exception is logged, as Unity does.</summary>
        internal object Call(string method, params object[] args)
        {
            MethodInfo info = Find(GetType(), method);
            if (info == null)
            {
                return null;
            }
            try
            {
                return info.Invoke(this, info.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal void Activate()
        {
            if (!_awoken)
            {
                _awoken = true;
                Call("Awake");
            }
            if (enabled && gameObject.Live && !_onEnableCalled)
            {
                _onEnableCalled = true;
                Call("OnEnable");
            }
        }

        internal void Deactivate()
        {
            _coroutines.Clear();
            if (_onEnableCalled)
            {
                _onEnableCalled = false;
                Call("OnDisable");
            }
        }

        internal bool Running
        {
            get { return !_destroyed && enabled && gameObject.Live && _awoken; }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // No check that the object is active: Unity refuses to start a coroutine on an
            // inactive game object and logs an error.
            Coroutine coroutine = new Coroutine { Routine = routine, Owner = this };
            _coroutines.Add(coroutine);
            coroutine.MoveNext();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            _coroutines.RemoveAll(c => ReferenceEquals(c.Routine, routine));
        }

        public void StopAllCoroutines()
        {
            _coroutines.Clear();
        }
    }

    public class Coroutine
    {
        internal IEnumerator Routine;
        internal MonoBehaviour Owner;
        internal object Waiting;
        internal int Frame;

        internal bool Ready(bool endOfFrame)
        {
            if (Waiting is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || Frame == Time.frameCount)
            {
                return false;
            }
            // Any other yielded value, a Coroutine included, waits just one frame; Unity waits
            // until a yielded Coroutine has finished.
            return !(Waiting is WaitForSeconds wait) || Time.time >= wait.Until;
        }

        internal void MoveNext()
        {
            bool more;
            Frame = Time.frameCount;
            try
            {
                more = Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Owner._coroutines.Remove(this);
                return;
            }
            Waiting = Routine.Current;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Until;

        public WaitForSeconds(float seconds)
        {
            // The wait ends at a time fixed when the instruction is built, so a reused instance
            // ends at once; Unity counts from each yield.
            Until = Time.time + seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    /// <summary>Unity 4's attribute that marks the methods PUN may call remotely.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RPC : Attribute
    {
    }
}
