// A stand-in for the Unity engine: the scene's objects, their components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private readonly int id = ++nextId;

        public int GetInstanceID() => id;

        /// <summary>
        /// Only null gives false here; Unity's operator also gives false for a destroyed object.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Inactive objects are searched too; Unity's FindObjectOfType&lt;T&gt;() skips them.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects)
            {
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.Send(behaviour, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : Object
        {
            foreach (Component c in components)
            {
                if (c is T found) return found;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag string is accepted and an unknown one gives null; Unity throws for a tag not
            // defined in the project.
            return Engine.objects.Find(go => go.active && go.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Object => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>() where T : Object
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }
    }

    /// <summary>Positions are kept as an offset from the parent; only the Y angle is used by the game.</summary>
    public class Transform : Component
    {
        private Vector3 localPosition;
        private Transform parentTransform;

        public Vector3 eulerAngles;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform = value;
                position = world;
            }
        }

        /// <summary>
        /// Only the Y angle is used; Unity's forward follows the whole rotation.
        /// </summary>
        public Vector3 forward
        {
            get
            {
                double y = eulerAngles.y * Math.PI / 180;
                return new Vector3((float)Math.Sin(y), 0, (float)Math.Cos(y));
            }
        }

        public Vector3 up => new Vector3(0, 1, 0);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            // Runs to the first yield at once; the frame resumes it after the next frame's Updates.
            if (routine.MoveNext()) Engine.coroutines.Add(routine);
        }

        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.Remove(routine);
    }
}
