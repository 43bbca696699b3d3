// A stand-in for the Unity engine: the host's side, the loaded scene and the frame that runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string activeScene = "";
        internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
        internal static readonly List<(Collider, Collider)> contacts = new List<(Collider, Collider)>();

        /// <summary>One frame: Start for new components, the trigger messages, Update, then the coroutines.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<IEnumerator> waiting = coroutines.ToList();
            // Components on inactive objects still get Start, Update and trigger messages here;
            // Unity sends none to objects that are not active.
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Contacts();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Send(behaviour, "Update");
            }
            foreach (IEnumerator routine in waiting.Where(coroutines.Contains))
            {
                try
                {
                    if (!routine.MoveNext()) coroutines.Remove(routine);
                }
                catch (Exception e)
                {
                    coroutines.Remove(routine);
                    Console.Error.WriteLine(e);
                }
            }
            Input.buttonsDown.Clear();
        }

        /// <summary>Calls the most derived declaration of a message, private ones included, as Unity does.</summary>
        public static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, flags);
                if (method == null) continue;
                try
                {
                    method.Invoke(behaviour, args);
                }
                catch (TargetInvocationException e)
                {
                    Console.Error.WriteLine(e.InnerException);
                }
                return;
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>Each collider on an object with a Rigidbody against every collider not under that object.</summary>
        private static void Contacts()
        {
            // Every collider acts as a trigger and all are boxes; Unity sends trigger messages
            // only when one collider of the pair has isTrigger set.
            List<Collider> colliders = objects.SelectMany(go => go.components.OfType<Collider>()).ToList();
            var now = new List<(Collider, Collider)>();
            // When both colliders have a Rigidbody the pair is added twice, so each side gets each
            // message twice per frame; Unity sends it once.
            foreach (Collider a in colliders.Where(c => c.GetComponent<Rigidbody>() != null))
            {
                foreach (Collider b in colliders.Where(c => !IsUnder(c.transform, a.transform) && Overlap(a, c)))
                {
                    now.Add((a, b));
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                string message = contacts.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                Trigger(a, b, message);
            }
            foreach ((Collider a, Collider b) in contacts.Except(now).ToList())
            {
                Trigger(a, b, "OnTriggerExit");
            }
            contacts.Clear();
            contacts.AddRange(now);
        }

        private static void Trigger(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, message, b);
            foreach (MonoBehaviour behaviour in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, message, a);
        }

        private static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
            {
                if (t == root) return true;
            }
            return false;
        }

        private static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            return Math.Abs(d.x) * 2 < a.size.x + b.size.x
                && Math.Abs(d.y) * 2 < a.size.y + b.size.y
                && Math.Abs(d.z) * 2 < a.size.z + b.size.z;
        }
    }
}
