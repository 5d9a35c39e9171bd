// Stand-in for the engine's Camera: no rendering, only the lookup of the main camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The Camera of the first active-in-hierarchy object tagged "MainCamera" that has one; null when none.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.scene)
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera camera = go.GetComponent<Camera>();
                        if (!(camera is null))
                            return camera;
                    }
                }
                return null;
            }
        }
    }
}
