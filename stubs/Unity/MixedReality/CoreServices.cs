// Stand-in for the mixed-reality toolkit's core services: the diagnostics and spatial-awareness systems.
namespace Microsoft.MixedReality.Toolkit
{
    public static class CoreServices
    {
        // The diagnostics system: only whether the profiler is shown.
        public static class DiagnosticsSystem
        {
            public static bool ShowProfiler { get; set; }
        }

        // The spatial-awareness system: whether the device's spatial mesh is shown, a console line when set.
        public static class SpatialAwarenessSystem
        {
            private static bool showMesh;

            public static bool ShowMesh
            {
                get => showMesh;
                set
                {
                    showMesh = value;
                    System.Console.Out.WriteLine(value ? "Spatial mesh shown" : "Spatial mesh hidden");
                }
            }
        }
    }
}
