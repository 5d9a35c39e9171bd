// Stand-in for the mixed-reality toolkit's diagnostics system: only whether the profiler is shown.
namespace Microsoft.MixedReality.Toolkit.CoreServices
{
    public static class DiagnosticsSystem
    {
        public static bool ShowProfiler { get; set; }
    }

    // Stand-in for the toolkit's spatial-awareness system: whether the device's spatial mesh is shown, a console line when set.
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
