using UnityEngine;

public class FixedCalibrateSphere : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Opens the fixed-sphere collection menu; it needs an object named "UI" with a child
    /// "CollectFixedSphereMenu".
    /// </summary>
    public void CollectPoint()
    {
        Debug.Log("you clicked me");

        GameObject.Find("UI").transform.Find("CollectFixedSphereMenu").gameObject.SetActive(true);
    }
    
}
