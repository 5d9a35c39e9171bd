// Stand-in for engine namespaces the scripts only import (UnityEngine.Assertions, UnityEngine.Networking): one empty type each.
namespace UnityEngine.Assertions
{
    internal static class ImportedNamespace
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class ImportedNamespace
    {
    }
}
