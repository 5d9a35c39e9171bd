// Stand-in for the engine's Component, Behaviour and MonoBehaviour: parts attached to a GameObject; scripts derive from MonoBehaviour.
using System.Collections;

namespace UnityEngine
{
    /// <summary>A component made with new (not AddComponent) has no GameObject and is not in the scene.</summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject?.transform;

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal override string GetName() => gameObject is null ? base.GetName() : gameObject.name;

        internal override void SetName(string value)
        {
            if (gameObject is null)
                base.SetName(value);
            else
                gameObject.name = value;
        }
    }

    public class Behaviour : Component
    {
    }

    /// <summary>Base of scripts; the engine finds Awake, Start, Update and OnTrigger* by name, whatever their visibility.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield; the rest runs in later frame steps.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (gameObject is null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }
    }
}
