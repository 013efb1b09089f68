// Stand-in for UnityEngine.Camera (Unity engine, not available here): a perspective projection over the Screen size.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>
        /// Aspect always follows the Screen size and has no setter, unlike Unity, where it follows
        /// the camera's pixel rect and can be set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

        Vector3 CameraSpace(Vector3 screen, float depth)
        {
            float nx = 2f * screen.x / Screen.width - 1f, ny = 2f * screen.y / Screen.height - 1f;
            return new Vector3(nx * TanHalf * aspect * depth, ny * TanHalf * depth, depth);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var dir = transform.rotation * CameraSpace(position, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * CameraSpace(position, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(local.z) < 1e-6f) return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z);
            float nx = local.x / (local.z * TanHalf * aspect), ny = local.y / (local.z * TanHalf);
            return new Vector3((nx + 1f) * Screen.width / 2f, (ny + 1f) * Screen.height / 2f, local.z);
        }
    }
}
