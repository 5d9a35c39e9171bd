/*
 * Handles UI events in the startup scene: shows or hides scene objects, re-enables an Interactable
 * button, and switches the MRTK profiler and spatial-awareness mesh through the static
 * CoreServices accessors.
 */
using UnityEngine;
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.UI;
using static Microsoft.MixedReality.Toolkit.CoreServices;

/// <summary>
/// Contains general methods for UI-Interaction
/// in startup scene
/// </summary>
public class SceneUIHandler : MonoBehaviour
{
    // Make any GameObject disappear (active = true) or appear (active = false)
    public void ToggleObject(GameObject abstractGameObject)
    {
        // activeSelf is the object's own flag, so the toggle flips it even when a parent keeps the
        // object hidden.
        abstractGameObject.SetActive(!abstractGameObject.activeSelf);
    }

    public void ActivateObject(GameObject abstractGameObject)
    {
        abstractGameObject.SetActive(true);
    }

    public void DeactivateObject(GameObject abstractGameObject)
    {
        abstractGameObject.SetActive(false);
    }

    public void EnableComponent(GameObject abstractButtonGameObject)
    {
        abstractButtonGameObject.GetComponent<Interactable>().IsEnabled = true;
    }

    public void ToggleProfiler()
    {
        if(DiagnosticsSystem.ShowProfiler)
        {
            DiagnosticsSystem.ShowProfiler = false;
        } else
        {
            DiagnosticsSystem.ShowProfiler = true;
        }
    }

    public void ToggleSpatialMapMesh(GameObject checkBoxSpatialMeshGameObject)
    {
        // The mesh display copies the checkbox's toggled state instead of flipping it, so repeated
        // calls keep the two in step.
        bool checkBoxSpatialMeshIsToggled = checkBoxSpatialMeshGameObject.GetComponent<Interactable>().IsToggled;
        SpatialAwarenessSystem.ShowMesh = checkBoxSpatialMeshIsToggled;
    }
}
