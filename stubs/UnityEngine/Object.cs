// Stands in for the Unity engine: objects, components, the order in which the engine calls
// scripts, and the frame loop that a host (the start, or a test) drives one call a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, parent, map);
            foreach (Component clone in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (Type type = clone.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(clone);
                        if (value is Object[] array)
                        {
                            array = (Object[])array.Clone();
                            for (int i = 0; i < array.Length; i++)
                            {
                                array[i] = array[i] is Object o && map.TryGetValue(o, out Object mapped) ? mapped : array[i];
                            }
                            field.SetValue(clone, array);
                        }
                        else if (value is Object obj && map.TryGetValue(obj, out Object mapped))
                        {
                            field.SetValue(clone, mapped);
                        }
                    }
                }
            }
            // The original stands for a prefab asset, so its copy comes out active and awake.
            copy.active = false;
            // Even an inactive source gives an active copy here, unlike Unity, where a clone keeps
            // the source's active state.
            copy.SetActive(true);
            return (T)map[original];
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, active = source.active };
            go.transform.position = source.transform.position;
            go.transform.localScale = source.transform.localScale;
            go.transform.parent = parent;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)component.MemberwiseClone();
                if (clone is Behaviour behaviour)
                {
                    behaviour.awake = false;
                }
                if (clone is MonoBehaviour script)
                {
                    script.started = false;
                }
                go.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                Copy(child.gameObject, go.transform, map);
            }
            return go;
        }

        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        /// <summary>
        /// Neither this method nor DestroyNow sends OnDisable or OnDestroy, unlike Unity, which
        /// sends both to each script being destroyed.
        /// </summary>
        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go)
            {
                go.DestroyNow();
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        /// <summary>
        /// A Component argument fails this cast, unlike Unity, which keeps that component's
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;

        public int layer;

        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.all.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            // Deactivating an object sends no OnDisable here, unlike Unity, which sends it to the
            // object's enabled scripts.
            if (value && !Engine.building && activeInHierarchy)
            {
                WakeTree();
            }
        }

        internal void Wake()
        {
            foreach (Component component in components.ToList())
            {
                Engine.Wake(component);
            }
        }

        private void WakeTree()
        {
            Wake();
            foreach (Transform child in transform.children.ToList())
            {
                if (child.gameObject.active)
                {
                    child.gameObject.WakeTree();
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (!Engine.building && activeInHierarchy)
            {
                Engine.Wake(component);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal void DestroyNow()
        {
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            destroyed = true;
            transform.parent = null;
            Engine.all.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        /// <summary>
        /// Positions are world positions only, so moving a parent does not move its children,
        /// unlike Unity.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awake;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (awake && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        OnEnabled();
                    }
                    else
                    {
                        OnDisabled();
                    }
                }
            }
        }

        internal virtual void OnAwake() { }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void OnAwake() => Send("Awake");
        /// <summary>
        /// OnDisabled is not overridden, so disabling a script sends it no OnDisable, unlike Unity.
        /// </summary>
        internal override void OnEnabled() => Send("OnEnable");

        // Calls a script's message by name, private or declared on a base class, as the engine does.
        internal void Send(string message)
        {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    // The engine's player loop, driven by the host one call a frame.
    public static class Engine
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static bool building;

        /// <summary>
        /// Only Start, Update and clip-end events reach scripts here. FixedUpdate, LateUpdate and
        /// coroutines never run, unlike Unity.
        /// </summary>
        public static void Frame()
        {
            Input.NextFrame();
            Time.NextFrame();
            List<MonoBehaviour> scripts = Find<MonoBehaviour>();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                if (Runs(script))
                {
                    script.started = true;
                    script.Send("Start");
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (Runs(script))
                {
                    script.Send("Update");
                }
            }
            foreach (Rigidbody2D body in Find<Rigidbody2D>())
            {
                // Bodies move by their velocity alone, with no gravity, drag or collisions, unlike
                // Unity, where gravityScale defaults to 1.
                body.transform.position += (Vector3)body.velocity * Time.deltaTime;
            }
            foreach (Animator animator in Find<Animator>())
            {
                animator.EndClip();
            }
            foreach (Object obj in doomed.ToList())
            {
                Object.DestroyImmediate(obj);
            }
            doomed.Clear();
            SceneManager.LoadPending();
        }

        // Destroys every object, kept ones too, so that a host can start over.
        public static void Reset()
        {
            foreach (GameObject go in all.ToList())
            {
                go.DestroyNow();
            }
            doomed.Clear();
            Input.Hold(new KeyCode[0]);
        }

        private static bool Runs(MonoBehaviour script) => !script.destroyed && script.awake && script.enabled && script.gameObject.activeInHierarchy;

        internal static List<T> Find<T>() => all.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();

        internal static void Wake(Component component)
        {
            if (component is Behaviour behaviour && !behaviour.destroyed)
            {
                if (!behaviour.awake)
                {
                    behaviour.awake = true;
                    behaviour.OnAwake();
                }
                if (behaviour.enabled && !behaviour.destroyed)
                {
                    behaviour.OnEnabled();
                }
            }
        }

        internal static void Build(Action build)
        {
            int first = all.Count;
            building = true;
            build();
            building = false;
            foreach (GameObject go in all.Skip(first).ToList())
            {
                if (go.activeInHierarchy)
                {
                    go.Wake();
                }
            }
        }
    }
}
