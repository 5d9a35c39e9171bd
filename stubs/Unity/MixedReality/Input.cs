// Stand-in for the mixed-reality toolkit's input namespace, which the scripts only import: one empty type.
namespace Microsoft.MixedReality.Toolkit.Input
{
    internal static class ImportedNamespace
    {
    }
}
