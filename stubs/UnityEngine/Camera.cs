// Engine stand-in: cameras and the screen. Renders nothing; converts points between world,
// viewport and screen from the camera's transform, projection and the screen size.
using System;

namespace UnityEngine
{
    /// <summary>The screen; its size is set by the host (portrait 1080x1920 by default).</summary>
    public static class Screen
    {
        internal const int DefaultWidth = 1080, DefaultHeight = 1920;
        static int screenWidth = DefaultWidth, screenHeight = DefaultHeight;

        public static int width { get { return screenWidth; } }
        public static int height { get { return screenHeight; } }

        internal static void SetSize(int w, int h)
        {
            screenWidth = w;
            screenHeight = h;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in EngineHost.FindObjects(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        public float fieldOfView { get; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; } = 5f;
        public float depth { get; set; }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        float Aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        /// <summary>Half the view's height at the given distance in front of the camera.</summary>
        float HalfHeight(float distance)
        {
            if (orthographic) return orthographicSize;
            return distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
        }

        /// <summary>x and y 0..1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (Math.Abs(h) < 1E-12f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (2f * h * Aspect), 0.5f + local.y / (2f * h), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * Aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }
    }
}
