// Stand-in for the mixed-reality toolkit's diagnostics system: only whether the profiler is shown.
namespace Microsoft.MixedReality.Toolkit.CoreServices
{
    public static class DiagnosticsSystem
    {
        public static bool ShowProfiler { get; set; }
    }
}
