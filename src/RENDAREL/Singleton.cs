/*
 * Keeps one instance of T for the whole run. The first Awake stores it and keeps its GameObject
 * across scene loads; any later copy destroys its own GameObject.
 */
using UnityEngine;

namespace RENDAREL
{
    public class Singleton<T> : MonoBehaviour
    {
        public static T Instance { get; private set; }

        void Awake()
        {
            if (Instance != null)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                Instance = GetComponent<T>();
                DontDestroyOnLoad(gameObject);
            }
        }
    }
}
