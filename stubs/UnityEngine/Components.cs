// Stands in for the Unity engine: cameras, sprites, animation, sound, particles, 2D physics and
// saved preferences. Sound and particles print a line in place of the speaker and the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;

        /// <summary>
        /// This returns the first enabled camera regardless of tag, unlike Unity, where Camera.main
        /// requires the MainCamera tag.
        /// </summary>
        public static Camera main => Engine.Find<Camera>().FirstOrDefault(camera => camera.enabled);
    }

    public class Sprite : Object
    {
        public Bounds bounds;

        // A blank placeholder of the given size in world units.
        public Sprite(float width, float height)
        {
            bounds.size = new Vector3(width, height, 0);
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public int sortingOrder;
    }

    public class AnimationClip : Object
    {
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public class Animator : Behaviour
    {
        public string state;
        // The method that each clip's end event calls on this GameObject's scripts, by clip name.
        public Dictionary<string, string> clipEndEvents = new Dictionary<string, string>();
        private int playFrame = -1;

        public void Play(string stateName)
        {
            state = stateName;
            playFrame = Time.frameCount;
        }

        /// <summary>
        /// The layerIndex argument is ignored in this stub, unlike Unity, which reads the given
        /// layer. The single clip is named after the state.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state } } };

        internal void EndClip()
        {
            if (playFrame < 0 || playFrame == Time.frameCount)
            {
                return;
            }
            playFrame = -1;
            if (clipEndEvents.TryGetValue(state, out string method))
            {
                foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    script.Send(method);
                }
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        private float level = 1;

        public AudioClip clip;
        public float pitch = 1;
        public bool loop;
        public bool playOnAwake;
        public float spatialBlend;

        public bool isPlaying { get; private set; }

        public float volume
        {
            get => level;
            set => level = Math.Clamp(value, 0f, 1f);
        }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"[sound] {clip.name} volume {volume:0.00} pitch {pitch:0.00}");
        }

        public void Stop() => isPlaying = false;

        internal override void OnEnabled()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        internal override void OnDisabled() => Stop();
    }

    public class ParticleSystem : Component
    {
        public void Emit(int count) => Console.WriteLine($"[particles] {count} at {transform.position}");
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public static class Physics2D
    {
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            // Only CircleCollider2D is tested here, with its radius unscaled, unlike Unity, which
            // tests every Collider2D shape.
            return Engine.Find<CircleCollider2D>().FirstOrDefault(collider => collider.enabled
                && (layerMask & 1 << collider.gameObject.layer) != 0
                && ((Vector2)collider.transform.position - point).sqrMagnitude <= (radius + collider.radius) * (radius + collider.radius));
        }
    }

    public static class PlayerPrefs
    {
        private static readonly string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PlayerPrefs.txt");

        private static readonly Dictionary<string, float> floats = File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => float.Parse(pair[1], CultureInfo.InvariantCulture))
            : new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue) => floats.TryGetValue(key, out float value) ? value : defaultValue;

        public static void SetFloat(string key, float value) => floats[key] = value;

        public static void Save() => File.WriteAllLines(path, floats.Select(pair => pair.Key + "=" + pair.Value.ToString(CultureInfo.InvariantCulture)));
    }
}
