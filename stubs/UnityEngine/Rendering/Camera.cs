// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.

namespace UnityEngine
{
    /// <summary>A camera; nothing is drawn, it only marks a point of view.</summary>
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.FindAll<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }
    }

    /// <summary>A light's settings; nothing is lit.</summary>
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public Color color { get; set; } = Color.white;
    }
}
