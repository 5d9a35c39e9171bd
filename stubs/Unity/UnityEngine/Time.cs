// Stand-in for the engine's Time: the real duration of the last frame step.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Real seconds between the last two frame steps; 0 on the first step after Engine.Reset.</summary>
        public static float deltaTime { get; internal set; }
    }
}
