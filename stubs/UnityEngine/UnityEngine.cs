// A plain stand-in for the Unity engine, not the engine: only what the editor's code calls. There is
// no layout, rendering or input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Unlike Unity, which defers destruction to the end of the frame and also destroys
        /// components, this stub acts at once and only on a GameObject. It unparents the object and
        /// removes its behaviours and its children from the frame loop. A Component argument does
        /// nothing.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.Children.ToList().ForEach(child => Destroy(child.gameObject));
                MonoBehaviour.Live.RemoveAll(gameObject.Components.Contains);
                gameObject.transform.SetParent(null);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every GameObject here gets a RectTransform, whereas Unity gives a new GameObject a
            // plain Transform. Casts of transform to RectTransform succeed here on objects that
            // would lack one in Unity.
            transform = AddComponent<RectTransform>();
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Components.Add(component);
            (component as MonoBehaviour)?.OnAdded();
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.Children.Remove(this);
            parent = newParent;
            newParent?.Children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (var name in path.Split('/'))
            {
                found = found?.Children.FirstOrDefault(child => child.gameObject.name == name);
            }
            return found;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();

        private bool _started;

        /// <summary>
        /// One engine frame: Start once, then Update, on each live component whose GameObject is active
        /// </summary>
        public static void RunFrame()
        {
            foreach (var behaviour in Live.ToArray().Where(b => !b._started && b.gameObject.activeSelf))
            {
                behaviour._started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in Live.ToArray().Where(b => b.gameObject.activeSelf))
            {
                behaviour.Call("Update");
            }
        }

        internal void OnAdded()
        {
            Live.Add(this);
            Call("Awake");
        }

        private void Call(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    }

    public class Texture2D : Object
    {
    }

    public static class Resources
    {
        /// <summary>
        /// The asset of that name in the Resources folder beside the program; its pixels are not read
        /// </summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            return File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new T { name = path } : null;
        }
    }

    public static class Debug
    {
        public static event Action<string> logMessageReceived;

        public static void LogWarning(string message)
        {
            Console.Error.WriteLine(message);
            logMessageReceived?.Invoke(message);
        }
    }

    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0) => _listeners.ToList().ForEach(listener => listener(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Toggle : MonoBehaviour
    {
        public Image targetGraphic;
        public Image graphic;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();
        private bool _isOn;

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn != value)
                {
                    _isOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
