// A stand-in for the Unity engine: the small components, input, time and logging the game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeFieldAttribute : Attribute
    {
    }

    /// <summary>The host's side sets the axes and the buttons pressed this frame; the frame clears the buttons.</summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool anyKeyDown => buttonsDown.Count > 0;
    }

    /// <summary>A trigger: an axis-aligned box of this size centred on its object.</summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Rigidbody : Component
    {
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class Material : Object
    {
        private readonly Dictionary<int, Vector3> vectors = new Dictionary<int, Vector3>();

        public void SetVector(int nameID, Vector3 value) => vectors[nameID] = value;
        public Vector3 GetVector(int nameID) => vectors.TryGetValue(nameID, out Vector3 value) ? value : default;
    }

    public static class Shader
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = new Color(1, 1, 1, 1);
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Drops the loaded scene's objects, contacts and coroutines and makes the name the active scene.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            Engine.contacts.Clear();
            Engine.activeScene = sceneName;
        }
    }
}
