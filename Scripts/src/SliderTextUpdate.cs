using UnityEngine;
using TMPro;
using Microsoft.MixedReality.Toolkit.UI;

/// <summary>
/// Updating a text label for every user input
/// </summary>
public class SliderTextUpdate : MonoBehaviour
{
    TextMeshPro sliderValueText;

    void Start()
    {
        sliderValueText = GetComponent<TextMeshPro>();
    }

    // Update the Value of the PinchSlider-UI-Element
    public void textUpdate(PinchSlider slider)
    {
        // Maps slider value 0..1 to 1..11 m, the same side length StartCalibration uses; 0.5 gives
        // 1 + 5 = 6m.
        sliderValueText.text = (1 + Mathf.RoundToInt(10 * slider.SliderValue)).ToString() + "m";
    }

    // Update Light Strenght
    public void textUpdateBuildingsLights(PinchSlider slider)
    {
        // 0..1 shown as 0..100%, e.g. 0.25 gives 25%.
        sliderValueText.text = Mathf.RoundToInt(100 * slider.SliderValue).ToString() + "%";
    }
}
