/*
 * Persistent music player: the first instance survives scene loads, and later copies destroy their
 * whole GameObject, so the first one keeps playing. In any scene, M toggles the audio source and
 * PageUp or PageDown changes the volume by 0.05 per press.
 */
using UnityEngine;

namespace RENDAREL.Controller
{
    public class MusicController : MonoBehaviour
    {
        public AudioSource audioSource;

        public static MusicController Instance { get; private set; }

        void Awake()
        {
            if (Instance != null)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                DontDestroyOnLoad(gameObject);
                Instance = this;
            }
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.M))
            {
                audioSource.enabled = !audioSource.enabled;
            }

            if (Input.GetKeyDown(KeyCode.PageUp))
            {
                audioSource.volume += 0.05f;
            }

            if (Input.GetKeyDown(KeyCode.PageDown))
            {
                audioSource.volume -= 0.05f;
            }
        }
    }
}
