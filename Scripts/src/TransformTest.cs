/*
 * Test-scene handler that reads a square length from a pinch slider and shows it. It then converts
 * a fixed WGS84 sample point to the UTM33_N system and logs both points.
 */
using UnityEngine;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using dll_1;

/// <summary>
/// For developing purpose: Used in test scene to
/// trigger first steps of spatial anchor calibration
/// </summary>
public class TransformTest : MonoBehaviour
{
    public PinchSlider sliderSquareLength;
    public TextMeshPro calibrationText;

    public void StartCalibration()
    {
        int squareLength = (1 + Mathf.RoundToInt(10 * (sliderSquareLength.SliderValue)));
        Debug.Log("Slider Value: " + squareLength + "m");
        // The label shows the raw slider value between 0 and 1, while the log above shows the
        // length in metres, for example 0.5 against 6m.
        calibrationText.SetText("Slider Value: " + (sliderSquareLength.SliderValue).ToString(), true);

        // coordinate transformation
        Debug.Log("Using DLL1 and ProjNet4Geo to transform point!");
        
        Point2D tempWgs84 = new Point2D(16.36853359, 48.192867244, CrsString.WGS84);
        Debug.Log("tempWgs84: " + tempWgs84);
        
        Point2D tempUTM = RealToRealCoordinateTransformer.Transform2DPointWGSOrUTM(CrsString.WGS84, CrsString.UTM33_N, tempWgs84);
        
        Debug.Log("tempUTM: " + tempUTM);
    }
}
