// Stand-in for TextMesh Pro's dropdown control: only the selected index.
using UnityEngine;

namespace TMPro
{
    public class TMP_Dropdown : MonoBehaviour
    {
        [SerializeField] private int m_Value;

        /// <summary>Index of the selected option.</summary>
        public int value { get => m_Value; set => m_Value = value; }
    }
}
