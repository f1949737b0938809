// Stand-in for the Unity engine's player loop: the scene's objects, level loading, frames and
// coroutines, driven by the console host through EngineHost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static bool Building;
        internal static int? LevelToLoad;

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in Objects.ToList())
            {
                if (!go.Live)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component component in go.Components.Where(type.IsInstanceOfType).ToList())
                {
                    yield return component;
                }
            }
        }

        internal static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Objects.ToList().Where(go => go.Live).SelectMany(go => go.Components.OfType<MonoBehaviour>().ToList());
        }

        /// <summary>Puts a new object tree into the scene and, unless a level is being built, wakes it.</summary>
        internal static void Enter(GameObject root)
        {
            foreach (GameObject go in root.transform.Tree())
            {
                go._inScene = true;
                if (!Objects.Contains(go))
                {
                    Objects.Add(go);
                }
            }
            if (!Building)
            {
                foreach (GameObject go in root.transform.Tree().ToList())
                {
                    go.ActiveChanged(go.activeInHierarchy);
                }
            }
        }

        internal static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.Running)
                {
                    behaviour.Call(method, args);
                }
            }
        }
    }

    /// <summary>What the console host uses to run the engine stand-in: levels, frames, keys and output.</summary>
    public static class EngineHost
    {
        public static Action<int> LevelBuilder;
        public static TextWriter Output = Console.Out;
        public static int PlayerNumber = 1;
        public static bool Online = true;
        public static bool QuitRequested;
        internal static readonly HashSet<KeyCode> PendingKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        public static IEnumerable<GameObject> ActiveObjects
        {
            get { return Scene.Objects.Where(go => go.Live).ToList(); }
        }

        /// <summary>A game object kept out of the scene: not updated, not found, not destroyed by a level load.</summary>
        public static GameObject NewPrefab(string path)
        {
            GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
            Prefabs[path] = prefab;
            return prefab;
        }

        public static void PressKey(KeyCode key)
        {
            PendingKeys.Add(key);
        }

        public static void Pause(bool paused)
        {
            Scene.Broadcast("OnApplicationPause", paused);
        }

        public static void LoadLevelNow(int level)
        {
            Application.isLoadingLevel = true;
            foreach (GameObject go in Scene.Objects.Where(o => o.transform.parent == null && !o._keep).ToList())
            {
                go.DestroyNow();
            }
            Scene.Building = true;
            LevelBuilder(level);
            Scene.Building = false;
            Application.isLoadingLevel = false;
            foreach (GameObject go in Scene.Objects.ToList())
            {
                go.ActiveChanged(go.activeInHierarchy);
            }
        }

        /// <summary>One frame: a pending level load, Start, FixedUpdate, Update, coroutines, end of frame, then destroys.</summary>
        public static void Step(float deltaTime)
        {
            if (Scene.LevelToLoad.HasValue)
            {
                int level = Scene.LevelToLoad.Value;
                Scene.LevelToLoad = null;
                LoadLevelNow(level);
            }
            // deltaTime is the host's argument rather than measured real time as in Unity, so
            // tests step time exactly.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            KeysDown.Clear();
            KeysDown.UnionWith(PendingKeys);
            PendingKeys.Clear();
            foreach (MonoBehaviour behaviour in Scene.Behaviours())
            {
                if (behaviour.Running && !behaviour._started)
                {
                    behaviour._started = true;
                    if (behaviour.Call("Start") is System.Collections.IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
            // FixedUpdate runs once per Step whatever deltaTime is, unlike Unity, which runs it
            // zero or more times a frame on a fixed timestep.
            Scene.Broadcast("FixedUpdate");
            // Step broadcasts only FixedUpdate and Update; unlike Unity, it does not call
            // LateUpdate after Update.
            Scene.Broadcast("Update");
            RunCoroutines(false);
            RunCoroutines(true);
            KeysDown.Clear();
            foreach (Object obj in Scene.PendingDestroy.ToList())
            {
                Object.DestroyImmediate(obj);
            }
            Scene.PendingDestroy.Clear();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour behaviour in Scene.Behaviours())
            {
                foreach (Coroutine coroutine in behaviour._coroutines.ToList())
                {
                    if (behaviour.Running && behaviour._coroutines.Contains(coroutine) && coroutine.Ready(endOfFrame))
                    {
                        coroutine.MoveNext();
                    }
                }
            }
        }
    }
}
