// Stand-in for the mixed-reality toolkit's DirectionalIndicator solver: only the target it points at.
using UnityEngine;

namespace Microsoft.MixedReality.Toolkit.Utilities.Solvers
{
    public class DirectionalIndicator : MonoBehaviour
    {
        [SerializeField] private Transform directionalTarget;

        public Transform DirectionalTarget { get => directionalTarget; set => directionalTarget = value; }
    }
}
