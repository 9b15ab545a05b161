// Stand-in for UnityEngine.Camera (Unity engine): a plain camera on the 1280x720 screen that maps screen, viewport and world points through its transform; nothing is drawn.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public int cullingMask { get; set; } = -1;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // The enabled cameras of the active scene objects.
        public static Camera[] allCameras
        {
            get
            {
                var found = new List<Camera>();
                foreach (GameObject go in Engine.AllObjects())
                    foreach (Camera c in go.GetComponents<Camera>())
                        if (c.isActiveAndEnabled) found.Add(c);
                return found.ToArray();
            }
        }

        // Half the view's height at one unit in front (perspective), or in world units (orthographic).
        float HalfHeight => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        float Aspect => (float)pixelWidth / pixelHeight;

        // The point in camera space at viewport (vx, vy), depth units in front of the camera.
        Vector3 CameraSpace(float vx, float vy, float depth)
        {
            float scale = orthographic ? HalfHeight : HalfHeight * depth;
            return new Vector3((vx * 2f - 1f) * scale * Aspect, (vy * 2f - 1f) * scale, depth);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) =>
            transform.position + transform.rotation * CameraSpace(position.x, position.y, position.z);

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float scale = orthographic ? HalfHeight : HalfHeight * p.z;
            return new Vector3((p.x / (scale * Aspect) + 1f) / 2f * pixelWidth, (p.y / scale + 1f) / 2f * pixelHeight, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float vx = position.x / pixelWidth, vy = position.y / pixelHeight;
            if (orthographic)
                return new Ray(ViewportToWorldPoint(new Vector3(vx, vy, 0f)), transform.rotation * Vector3.forward);
            return new Ray(transform.position, transform.rotation * CameraSpace(vx, vy, 1f));
        }
    }
}
