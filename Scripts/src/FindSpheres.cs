/*
 * Points this object's DirectionalIndicator at a tagged target. It prefers an active object tagged
 * "landmark_column" and otherwise falls back to one tagged "calibration_sphere". If neither is
 * found, it only logs the result and leaves the indicator's target unchanged.
 */
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using UnityEngine;

public class FindSpheres : MonoBehaviour
{
    public void indicateCalibrationSphere()
    {
        GameObject targetSphere = GameObject.FindWithTag("landmark_column");
        if (targetSphere != null)
        {
            gameObject.GetComponent<DirectionalIndicator>().DirectionalTarget = targetSphere.transform;
            return;
        }
        Debug.Log("No GeoOject to indicate");

        targetSphere = GameObject.FindWithTag("calibration_sphere");
        if (targetSphere != null)
        {
            gameObject.GetComponent<DirectionalIndicator>().DirectionalTarget = targetSphere.transform;
            return;
        }
        Debug.Log("No sphere to indicate");
    }
}
