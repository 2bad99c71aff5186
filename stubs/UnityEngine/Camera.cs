using System;

namespace UnityEngine
{
    /// <summary>
    /// A camera: its settings as plain state. Nothing is rendered, so screen and world points are the
    /// same: WorldToScreenPoint hands the point back as it is, and ScreenPointToRay starts at the
    /// screen point and looks along +z.
    /// </summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        /// <summary>
        /// The first enabled camera on an active object, or null when there is none.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>();
                if (cameras == null)
                {
                    return null;
                }
                foreach (Camera camera in cameras)
                {
                    if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A ray from the screen point (z dropped) straight along +z.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, 0f), Vector3.forward);
        }

        /// <summary>
        /// The point as it is: with no projection, world and screen points are the same.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }
}
