/*
 * Runs a user experiment over nine landmarks in shuffled order. Next hides everything through
 * GeoObjectsManager, shows the landmark at currentIndex in the current color, and then advances
 * the index. Under conditions 1 and 3 it also dims the landmark by its distance from the main
 * camera, and under conditions 2 and 3 it shows the buildings tied to that landmark. Return and
 * ChangeLandmarkColor redraw a landmark by lowering currentIndex and calling Next again.
 * CloseExperiment resets the index and color, reshuffles, and destroys the objects.
 */
using System.Linq;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;
using System;

public class ExperimentManager : MonoBehaviour
{

    public GameObject vizualizationManager;

    public TextMeshPro dialogWithUserText;

    public TextMeshPro textMPLmId;
    public TextMeshPro textMPCondition;

    public Interactable swithShowBuildings;
    public InteractableToggleCollection conditionSelectorInteractable;

    
    /// <summary>
    /// After Next shows a landmark, this points one past it; Return and ChangeLandmarkColor depend
    /// on that offset.
    /// </summary>
    private int currentIndex;

    /// <summary>
    /// IDs passed to GeoObjectsManager.GetLandmark; the order is reshuffled in Start and
    /// CloseExperiment.
    /// </summary>
    private string[] landmarkOrder = new string[]{"1", "2", "3", "4", "5", "6", "7", "8", "9"};

    private Color[] colors = new Color[]
    {
        Color.white,
        Color.magenta,
    };

    /// <summary>
    /// Starts at 1, so landmarks begin magenta until ChangeLandmarkColor moves to white.
    /// </summary>
    private int colorIndex = 1;

    System.Random rdm = new System.Random();
    
    // Start is called before the first frame update
    void Start()
    {
        landmarkOrder = ShuffleArray(landmarkOrder);
        colorIndex = 1;
    }

    public void LoadExperiment()
    {
    }

    public void Next()
    {
        // Once all nine landmarks have been shown, only the label changes to "#" and currentIndex
        // stays at the end.
        if (currentIndex < landmarkOrder.Length)
        {
            var condition = conditionSelectorInteractable.CurrentIndex;

            var currentLmID = landmarkOrder[currentIndex];
            // Shows the 1-based position and the ID, e.g. "3.7" when the third landmark shown has
            // ID 7.
            textMPLmId.text = (currentIndex + 1).ToString() + "." + currentLmID;

            vizualizationManager.GetComponent<GeoObjectsManager>().HideAll();

            // matches id of landmark with buildings
            GameObject landmark = vizualizationManager.GetComponent<GeoObjectsManager>().GetLandmark(currentLmID);
            Renderer rend = landmark.GetComponent<Renderer>();
            
            float distanceToLandmark = Vector3.Distance(Camera.main.transform.position, landmark.transform.position);
            Debug.Log("Distance to landmark: " + distanceToLandmark);
            
            Color landmarkColor = colors[colorIndex];
            if (condition == 1 || condition == 3)
            {
                float maxVBrightness = 1f;
                float minVBrightness = 0.5f;
                float maxDist = 400;
                float minDist = 100;
                // Maps distance 100 to 1 and 400 to 0 linearly, with no clamping; at 250 it gives
                // 0.5.
                float argDist = (maxDist - distanceToLandmark) / (maxDist - minDist);
                float alpha = 2;
                // Squaring and scaling into [0.5, 1] turns 250 into 0.25 * 0.5 + 0.5 = 0.625, so
                // nearer landmarks stay brighter.
                float newV = (float) Math.Pow(argDist, alpha) * (maxVBrightness - minVBrightness) + minVBrightness;

                float convertedH, convertedS, convertedV;
                // Only V is replaced; hue and saturation are kept, so white (saturation 0) only
                // turns grey.
                Color.RGBToHSV(landmarkColor, out convertedH, out convertedS, out convertedV);

                landmarkColor = Color.HSVToRGB(convertedH, convertedS, newV);

                Debug.Log("new V: " + newV);

            }
            // Renderer.material gives this renderer its own material instance, so the color change
            // affects only this landmark.
            rend.material.SetColor("_Color", landmarkColor);
            landmark.SetActive(true);
            // Landmark 6 turns on four buildings; the other cases each turn on one.
            if (condition == 2 || condition == 3)
            {
                switch (currentLmID) 
                { 
                        case "1":
                            // Church of St. Frances of Assisi on Senovazne namesti 1377/12, Praha 1
                            vizualizationManager.GetComponent<GeoObjectsManager>().GetBuilding("007781").SetActive(true);
                            break;
                        case "2":
                            // Dejvicka teplarna
                            vizualizationManager.GetComponent<GeoObjectsManager>().GetBuilding("096043").SetActive(true);
                            break;
                        case "3":
                            // lodzie import-export
                            vizualizationManager.GetComponent<GeoObjectsManager>().GetBuilding("006920").SetActive(true);
                            break;
                        case "4":
                            // Bubny Shopping center
                            vizualizationManager.GetComponent<GeoObjectsManager>().GetBuilding("096043").SetActive(true);
                            break;
                        case "5":
                            // housing complex with lodzie patra ano koleje ne
                            vizualizationManager.GetComponent<GeoObjectsManager>().GetBuilding("006940").SetActive(true);
                            break;
                        case "6":
                            // Sportovni hala Parukarska , housing team
                            // two big patra ne koleje ne a pod koleji ne
                            vizualizationManager.GetComponent<GeoObjectsManager>().GetBuilding("106771").SetActive(true);
                            vizualizationManager.GetComponent<GeoObjectsManager>().GetBuilding("006933").SetActive(true);
                            vizualizationManager.GetComponent<GeoObjectsManager>().GetBuilding("006908").SetActive(true);
                            vizualizationManager.GetComponent<GeoObjectsManager>().GetBuilding("006950").SetActive(true);
                            break;
                        case "7":
                            // Ruzinova vila
                            vizualizationManager.GetComponent<GeoObjectsManager>().GetBuilding("106830").SetActive(true);
                            break;
                        case "8":
                            // Zlichovske koleje
                            vizualizationManager.GetComponent<GeoObjectsManager>().GetBuilding("006973").SetActive(true);
                            break;
                        case "9":
                            // Nova radnice
                            vizualizationManager.GetComponent<GeoObjectsManager>().GetBuilding("007780").SetActive(true);
                            break;
                        default:
                            break;
                }
            }
            // Advancing after display leaves the index one past the landmark now shown.
            currentIndex++;
            return;
        }

        textMPLmId.text = "#";
    }

    public void Return()
    {
        Debug.Log("Next index " + currentIndex);
        // Stepping back two and calling Next shows the previous landmark; e.g. with the third
        // shown (index 3), the index drops to 1, Next shows the second and leaves it at 2. At
        // index 1 there is no previous landmark, so nothing happens.
        if (currentIndex > 1)
        {
            currentIndex--;
            currentIndex--;
            Debug.Log("Current index " + currentIndex);
            Next();
        }
    }
    
    public void CloseExperiment()
    {
        currentIndex = 0;
        colorIndex = 1;

        textMPLmId.text = "0.0";

        landmarkOrder = ShuffleArray(landmarkOrder);

        vizualizationManager.GetComponent<GeoObjectsManager>().DestroyAll();
    }


    public void ChangeLandmarkColor()
    {
        colorIndex++;
        // With two colors this alternates 1, 0, 1, ...
        colorIndex %= colors.Length;

        // change to next color, redrawing the landmark on screen if there is one
        if (currentIndex > 0)
        {
            // Stepping back one and calling Next redraws the current landmark in the new color and
            // restores the index.
            currentIndex--;
            Next();
        }
    }

    public void ChangeConditionText()
    {
        var condition = conditionSelectorInteractable.CurrentIndex;
        // Toggle indices 0 to 3 map to labels A to D; any other index shows "X".
        switch(condition)
        {
            case 0:
                textMPCondition.text = "A";
                break;
            case 1:
                textMPCondition.text = "B";
                break;
            case 2:
                textMPCondition.text = "C";
                break;
            case 3:
                textMPCondition.text = "D";
                break;
            default:
                textMPCondition.text = "X";
                break;
        }
    }

    private static T[] ShuffleArray<T>(T[] array)
    {
        System.Random random = new System.Random();
        // Sorts by random keys, drawing a new Random on each call.
        return array.OrderBy(x => random.Next()).ToArray();
    }

}
