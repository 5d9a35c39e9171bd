// Stand-in for the engine's ScriptableObject: a data object that lives outside the scene.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
