// A stand-in for the Unity engine, written for src/PlayButton_Coroutine.cs: the objects of a scene,
// with only the members that the script and the example call. Each object keeps one position and
// no offsets through its parents: every parent that the script uses sits at the origin, unturned
// and unscaled, where both forms of SetParent leave the position as it is.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class Header : Attribute
    {
        public Header(string header)
        {
        }
    }

    public class Object
    {
        /// <summary>A copy of original with its children and components, at that position and rotation.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>Takes a GameObject out of its parent's children; null is passed over.</summary>
        public static void Destroy(Object obj)
        {
            (obj as GameObject)?.transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>Calls this component's method of that name, public or not, as the engine calls Start, Update and the UI's events.</summary>
        public void SendMessage(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                ?? throw new MissingMethodException("SendMessage " + methodName + " has no receiver!");
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal virtual Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        readonly string name;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public Transform transform { get; private set; }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Adds a new component; a Transform such as a RectTransform takes the place of the object's transform.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            if (component is Transform replacement)
            {
                transform = replacement;
            }
            else
            {
                components.Add(component);
            }
            return component;
        }

        internal GameObject Copy()
        {
            var copy = new GameObject(name);
            copy.transform = (Transform)transform.CopyTo(copy);
            foreach (Component component in components)
            {
                copy.components.Add(component.CopyTo(copy));
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Copy().transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Transform : Component
    {
        List<Transform> children = new List<Transform>();

        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        /// <summary>The rotation as angles in 0..360, read back with x in -90..90.</summary>
        public Vector3 localEulerAngles
        {
            get => rotation.EulerAngles();
            set => rotation = Quaternion.Euler(value);
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (Transform)base.CopyTo(owner);
            copy.parent = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Camera : MonoBehaviour
    {
        public float orthographicSize = 5;
    }

    public class Material
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (Renderer)base.CopyTo(owner);
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = new Color(1, 1, 1);
    }
}
