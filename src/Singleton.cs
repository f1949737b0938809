using UnityEngine;

/// <summary>
/// The live T in the scene, else a new GameObject with a T, kept across level loads.
/// </summary>
public class Singleton<T> where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindOrCreate();
            }
            return _instance;
        }
    }

    private static T FindOrCreate()
    {
        T instance = Object.FindObjectOfType<T>();
        if (instance == null)
        {
            GameObject singleton = new GameObject(typeof(T).Name);
            instance = singleton.AddComponent<T>();
            Object.DontDestroyOnLoad(singleton);
        }
        return instance;
    }
}
