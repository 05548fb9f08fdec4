// Stands in for the Unity engine's scene manager and its packages: UI, event system, 2D Pixel
// Perfect and TextMeshPro.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string pending;
        private static string active;

        // The host registers the code that builds each scene, in place of a scene file.
        public static void Register(string sceneName, Action build) => builders[sceneName] = build;

        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            active = pending;
            pending = null;
            Console.WriteLine($"[scene] {active}");
            // Unloading sends no OnDisable or OnDestroy to the destroyed root objects and their
            // children, unlike Unity.
            foreach (GameObject go in Engine.all.Where(go => go.transform.parent == null && !go.keep).ToList())
            {
                go.DestroyNow();
            }
            Engine.Build(builders[active]);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;

        public RectTransform rectTransform => GetComponent<RectTransform>();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.U2D
{
    public class PixelPerfectCamera : Behaviour
    {
        public int assetsPPU = 100;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
