// Stand-in for the Unity engine's objects, which cannot run here: one scene of GameObjects and
// their components, with only the members that the game, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Every GameObject in the one scene; loaded assets are not in it.
        /// </summary>
        internal static readonly List<GameObject> _scene = new List<GameObject>();

        internal bool _destroyed;

        public string name;

        /// <summary>
        /// False for null and for a destroyed object, as the scripts' `if (_cube)` expects.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj._destroyed;
        }

        /// <summary>
        /// Copies a GameObject with its components, script fields included, and its children into
        /// the scene.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = ((GameObject)original).Copy();
            copy.transform.position = position;
            return copy;
        }

        /// <summary>
        /// Acts at once: a GameObject leaves the scene with its components and children. Null is
        /// ignored.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            obj._destroyed = true;
            if (obj is GameObject gameObject)
            {
                _scene.Remove(gameObject);
                foreach (Component component in gameObject._components)
                {
                    component._destroyed = true;
                }
                foreach (Transform child in gameObject.transform._children)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return _scene.SelectMany(gameObject => gameObject._components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();

        public string tag;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            AddComponent<Transform>();
            if (inScene) _scene.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            _components.Add(component);
            return component;
        }

        /// <summary>
        /// Calls the named method, private too, on each script of this object, as the engine calls
        /// Start, Update and OnMouseUp.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour script in _components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(script, null);
            }
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name + "(Clone)") { tag = tag };
            copy.transform.localScale = transform.localScale;
            foreach (Component component in _components.Skip(1))
            {
                Component copied = component.Copy();
                copied.gameObject = copy;
                copy._components.Add(copied);
            }
            foreach (Transform child in transform._children)
            {
                child.gameObject.Copy().transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        internal void SetParent(Transform parent)
        {
            parent._children.Add(this);
        }
    }

    public sealed class Camera : Component
    {
        public float fieldOfView = 60;

        /// <summary>
        /// The camera whose object is tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.gameObject.tag == "MainCamera"); }
        }
    }

    public class Renderer : Component
    {
        private Material _material;
        private bool _ownMaterial;

        /// <summary>
        /// Read after a shared material was assigned, it gives this renderer its own copy.
        /// </summary>
        public Material material
        {
            get
            {
                if (_material && !_ownMaterial)
                {
                    _material = new Material(_material);
                    _ownMaterial = true;
                }
                return _material;
            }
            set
            {
                _material = value;
                _ownMaterial = false;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color;
    }

    public sealed class Material : Object
    {
        public Color color;

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public sealed class Sprite : Object
    {
    }
}
