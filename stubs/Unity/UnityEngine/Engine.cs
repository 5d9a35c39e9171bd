// Stand-in for the engine's player loop: the scene registry and the frame step the host calls (Awake/Start, triggers, Update, coroutines, continuations).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static Thread mainThread;
        internal static int frame;
        private static EngineSynchronizationContext context = new EngineSynchronizationContext();
        private static Dictionary<(int, int), (SphereCollider, SphereCollider)> touching = new Dictionary<(int, int), (SphereCollider, SphereCollider)>();
        private static readonly Stopwatch clock = new Stopwatch();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// One frame: installs the synchronization context on this (main) thread, sets Time.deltaTime, calls Awake then Start
        /// on new scripts, sends trigger messages, calls Update, advances coroutines and runs the continuations posted so far.
        /// </summary>
        public static void Step()
        {
            InstallContext();
            frame++;
            Time.deltaTime = clock.IsRunning ? (float)clock.Elapsed.TotalSeconds : 0f;
            clock.Restart();

            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken && IsLive(b)))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && IsLive(b)))
            {
                b.started = true;
                Send(b, "Start");
            }
            StepTriggers();
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started && IsLive(b)))
                Send(b, "Update");
            foreach (Coroutine coroutine in coroutines.ToArray().Where(c => !c.finished && frame >= c.resumeFrame))
                coroutine.Advance();
            coroutines.RemoveAll(c => c.finished);

            context.Drain();
        }

        /// <summary>Empties the scene, coroutines, trigger pairs and pending continuations, and installs a fresh synchronization context here.</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene)
            {
                go.destroyed = true;
                foreach (Component component in go.components)
                    component.destroyed = true;
            }
            scene.Clear();
            coroutines.Clear();
            touching.Clear();
            context = new EngineSynchronizationContext();
            clock.Reset();
            Time.deltaTime = 0f;
            InstallContext();
        }

        /// <summary>Steps frames about 10 ms of real time apart until that many real seconds have passed (at least one frame).</summary>
        public static void Run(float seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            Step();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                Thread.Sleep(10);
                Step();
            }
        }

        private static void InstallContext()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            mainThread = Thread.CurrentThread;
        }

        private static bool IsLive(Component c) => c != null && c.gameObject.activeInHierarchy;

        /// <summary>
        /// Sphere pairs on different active objects, at least one a trigger, overlap when the centres are closer than the sum
        /// of the radii. New pairs get OnTriggerEnter, lasting ones OnTriggerStay, separated ones OnTriggerExit; a pair with
        /// an inactive or destroyed side is forgotten.
        /// </summary>
        private static void StepTriggers()
        {
            SphereCollider[] colliders = Object.FindObjectsOfType<SphereCollider>();
            var now = new Dictionary<(int, int), (SphereCollider, SphereCollider)>();
            var calls = new List<(SphereCollider, SphereCollider, string)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    SphereCollider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger))
                        continue;
                    if (a.id > b.id)
                        (a, b) = (b, a);
                    if (Vector3.Distance(a.WorldCenter, b.WorldCenter) < a.WorldRadius + b.WorldRadius)
                    {
                        now[(a.id, b.id)] = (a, b);
                        calls.Add((a, b, touching.ContainsKey((a.id, b.id)) ? "OnTriggerStay" : "OnTriggerEnter"));
                    }
                }
            }
            foreach (KeyValuePair<(int, int), (SphereCollider a, SphereCollider b)> pair in touching)
            {
                (SphereCollider a, SphereCollider b) = pair.Value;
                if (!now.ContainsKey(pair.Key) && IsLive(a) && IsLive(b))
                    calls.Add((a, b, "OnTriggerExit"));
            }
            touching = now;
            foreach ((SphereCollider a, SphereCollider b, string message) in calls)
            {
                SendToObject(a, b, message);
                SendToObject(b, a, message);
            }
        }

        private static void SendToObject(Collider receiver, Collider other, string message)
        {
            if (!IsLive(receiver))
                return;
            foreach (MonoBehaviour b in receiver.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (IsLive(b))
                    Send(b, message, other);
            }
        }

        /// <summary>Calls the named message method, of any visibility, if the script has one; an exception is logged, not thrown.</summary>
        private static void Send(MonoBehaviour target, string message, Collider argument = null)
        {
            MethodInfo method = FindMessage(target.GetType(), message);
            if (method == null)
                return;
            try
            {
                object[] arguments = method.GetParameters().Length == 0 ? null : new object[] { argument };
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            catch (Exception e)
            {
                string text = e.ToString();
                int reflectionFrames = text.IndexOf("   at System.Reflection.", StringComparison.Ordinal);
                Debug.LogError(reflectionFrames > 0 ? text.Substring(0, reflectionFrames).TrimEnd() : text);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out MethodInfo cached))
                return cached;
            MethodInfo found = null;
            bool takesCollider = message.StartsWith("OnTrigger", StringComparison.Ordinal);
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && (takesCollider
                        ? m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(Collider))
                        : m.GetParameters().Length == 0));
            }
            messages[(type, message)] = found;
            return found;
        }
    }
}
