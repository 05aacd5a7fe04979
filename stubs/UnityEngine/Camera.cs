// Plain stand-in for the Unity engine (no rendering, no audio): Camera with real perspective and
// orthographic projections (nothing is drawn), and Screen, fixed at 1280 x 720.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    /// <summary>Looks along its transform's forward, with its transform's up as up.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        /// <summary>Width over height, from Screen.</summary>
        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>The first enabled camera on an active object tagged "MainCamera", in creation order.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.s_Cameras)
                {
                    if (!c.m_Destroyed && c.m_Enabled && c.m_GameObject.m_ActiveInHierarchy && c.m_GameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        private Vector3 ToView(Vector3 world)
        {
            Transform t = transform;
            return Quaternion.Inverse(t.rotation) * (world - t.position);
        }

        private Vector3 FromView(Vector3 view)
        {
            Transform t = transform;
            return t.position + t.rotation * view;
        }

        /// <summary>Half the height of the view at distance z from the camera.</summary>
        private float HalfHeight(float z)
        {
            if (orthographic)
            {
                return orthographicSize;
            }
            return (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0) * z;
        }

        /// <summary>x, y in 0..1 across the view (0,0 bottom left); z = distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = ToView(position);
            float z = v.z;
            if (!orthographic && Math.Abs(z) < 1e-7f)
            {
                z = z < 0f ? -1e-7f : 1e-7f;
            }
            float halfH = HalfHeight(z);
            float halfW = halfH * aspect;
            return new Vector3(v.x / halfW * 0.5f + 0.5f, v.y / halfH * 0.5f + 0.5f, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeight(position.z);
            float halfW = halfH * aspect;
            return FromView(new Vector3((position.x * 2f - 1f) * halfW, (position.y * 2f - 1f) * halfH, position.z));
        }

        /// <summary>Pixels from the bottom left of the 1280 x 720 screen; z = distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        /// <summary>A ray from the near plane through the viewport point (along forward when orthographic).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }
}
