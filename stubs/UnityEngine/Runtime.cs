// Stand-in for the Unity engine's services that the game calls: time, input, application,
// player prefs, resources, logging, maths and the plain asset types.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
        public static int frameCount;
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        /// <summary>True in the frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return EngineHost.KeysDown.Contains(key);
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static bool isLoadingLevel { get; internal set; }

        public static NetworkReachability internetReachability
        {
            get { return EngineHost.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>The level is loaded at the start of the next frame.</summary>
        public static void LoadLevel(int index)
        {
            Scene.LevelToLoad = index;
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // This stub only logs and sets a flag for the host, unlike a Unity player, which
            // closes the application.
            EngineHost.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // This stub only logs the URL, unlike Unity, which hands it to the system to open.
            Debug.Log("OpenURL " + url);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the life of the process, unlike Unity, which
        /// saves them to disk.
        /// </summary>
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue)
        {
            return _values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            _values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            _values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            _values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            _values.Remove(key);
        }
    }

    public static class Resources
    {
        /// <summary>A registered prefab, else a blank placeholder named after the path.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (EngineHost.Prefabs.TryGetValue(path, out GameObject prefab))
            {
                return prefab;
            }
            if (systemTypeInstance == typeof(GameObject))
            {
                return EngineHost.NewPrefab(path);
            }
            // A missing resource gives a blank object named after its path, unlike Unity, which
            // returns null.
            Object placeholder = (Object)Activator.CreateInstance(systemTypeInstance);
            placeholder.name = path;
            return placeholder;
        }

        public static Object Load(string path)
        {
            // This stub loads the path as a GameObject, unlike Unity, whose one-argument Load
            // returns any Object type.
            return Load(path, typeof(GameObject));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Output.WriteLine(EngineHost.PlayerNumber + "> " + message);
        }

        public static void LogError(object message)
        {
            Log("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Log("Exception: " + exception);
        }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static float Round(float f)
        {
            return (float)Math.Round(f, MidpointRounding.ToEven);
        }

        public static float Clamp01(float value)
        {
            return value < 0 ? 0 : value > 1 ? 1 : value;
        }
    }

    public static class Random
    {
        static readonly System.Random _random = new System.Random();

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max)
        {
            return _random.Next(min, max);
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.ToString(); }
        }
    }

    public class WWW
    {
        /// <summary>Escapes a string for a URL with spaces as "+".</summary>
        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }
    }

    public struct Vector3
    {
        public float x, y, z;
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity
        {
            get { return new Quaternion { w = 1 }; }
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1, 1, 1); }
        }
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;

        /// <summary>The stand-in records the triggers it was given; nothing is animated.</summary>
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }
}
