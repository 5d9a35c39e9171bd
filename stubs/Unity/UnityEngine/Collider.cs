// Stand-in for the engine's Collider and SphereCollider: the shapes Engine.Step tests for trigger overlaps.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_IsTrigger;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private Vector3 m_Center = Vector3.zero;

        /// <summary>Radius in local units; the world radius is scaled by the largest absolute component of lossyScale.</summary>
        public float radius { get => m_Radius; set => m_Radius = value; }
        public Vector3 center { get => m_Center; set => m_Center = value; }

        internal Vector3 WorldCenter => transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, m_Center);

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * System.Math.Max(Mathf.Abs(s.x), System.Math.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }
}
