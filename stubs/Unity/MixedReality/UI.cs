// Stand-in for the mixed-reality toolkit's UI controls (Interactable, InteractableToggleCollection, PinchSlider): their values only.
using UnityEngine;

namespace Microsoft.MixedReality.Toolkit.UI
{
    public class Interactable : MonoBehaviour
    {
        [SerializeField] private bool isEnabled = true;
        [SerializeField] private bool isToggled;

        public bool IsEnabled { get => isEnabled; set => isEnabled = value; }

        public bool IsToggled { get => isToggled; set => isToggled = value; }
    }

    public class InteractableToggleCollection : MonoBehaviour
    {
        [SerializeField] private int currentIndex;

        /// <summary>Index of the selected toggle.</summary>
        public int CurrentIndex { get => currentIndex; set => currentIndex = value; }
    }

    public class PinchSlider : MonoBehaviour
    {
        [SerializeField] private float sliderValue = 0.5f;

        /// <summary>Slider position in 0..1.</summary>
        public float SliderValue { get => sliderValue; set => sliderValue = value; }
    }
}
