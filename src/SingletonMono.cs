using UnityEngine;

/// <summary>
/// Lazy singleton for components. I finds the live instance in the loaded scenes, or makes a new
/// object carrying T that survives scene loads. A destroyed instance compares equal to null, so it
/// is looked up again.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T I
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    _instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return _instance;
        }
    }
}
