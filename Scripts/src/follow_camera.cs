using UnityEngine;

public class follow_camera : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Copies only position, so this object stays at the camera without turning when it turns.
        gameObject.transform.position = Camera.main.transform.position;
    }
}
