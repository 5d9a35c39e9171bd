// Stand-in for the engine's SerializeField attribute: marks a private field that the engine saves and Instantiate copies.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
