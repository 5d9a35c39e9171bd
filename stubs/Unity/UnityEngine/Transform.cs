// Stand-in for the engine's Transform: position, rotation and scale, local and in the world, and the parent/child hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] private Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        /// <summary>World position: parent.position + parent.rotation * Scale(parent.lossyScale, localPosition).</summary>
        public Vector3 position
        {
            get
            {
                if (parentTransform is null)
                    return m_LocalPosition;
                return parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, m_LocalPosition);
            }
            set
            {
                if (parentTransform is null)
                    m_LocalPosition = value;
                else
                    m_LocalPosition = Divide(Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), parentTransform.lossyScale);
            }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation; }
            set { m_LocalRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        /// <summary>Product of the local scales up the parent chain.</summary>
        public Vector3 lossyScale => parentTransform is null ? m_LocalScale : Vector3.Scale(parentTransform.lossyScale, m_LocalScale);

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public int childCount => children.Count;

        /// <summary>
        /// An index outside the children throws the list's ArgumentOutOfRangeException in this
        /// stub; Unity throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        /// <summary>With worldPositionStays the world position, rotation and scale are kept; otherwise the local values are.</summary>
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            for (Transform t = parent; !(t is null); t = t.parentTransform)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make " + name + " a child of itself or of one of its children.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = worldRotation;
                position = worldPosition;
                m_LocalScale = parent is null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
        }

        /// <summary>A direct child with that name, active or not; null when none.</summary>
        public Transform Find(string name)
        {
            // Only direct children whose whole name matches are found here. Unity's Transform.Find
            // also accepts a path such as "a/b" and walks down the hierarchy.
            foreach (Transform child in children)
            {
                if (child.name == name)
                    return child;
            }
            return null;
        }

        /// <summary>Moves along the object's own axes: position += rotation * translation.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        private static Vector3 Divide(Vector3 v, Vector3 scale)
        {
            return new Vector3(scale.x == 0f ? 0f : v.x / scale.x, scale.y == 0f ? 0f : v.y / scale.y, scale.z == 0f ? 0f : v.z / scale.z);
        }
    }
}
