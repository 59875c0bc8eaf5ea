// Stand-in for the Unity engine (UnityEngine.dll): Camera (orthographic projection only). Not Unity's code.
namespace UnityEngine
{
    // Always orthographic. Screen origin is bottom-left; the view is 2*orthographicSize high and
    // Screen.width/Screen.height times that wide, centred on the camera, looking along its forward.
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // The first enabled camera, in creation order, on an active live object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.Active<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        float HalfHeight { get { return orthographicSize; } }
        float HalfWidth { get { return orthographicSize * Screen.width / System.Math.Max(1, Screen.height); } }

        // z of the screen point is the distance along the camera's forward.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float ox = (position.x / System.Math.Max(1, Screen.width) * 2f - 1f) * HalfWidth;
            float oy = (position.y / System.Math.Max(1, Screen.height) * 2f - 1f) * HalfHeight;
            return transform.position + transform.rotation * new Vector3(ox, oy, position.z);
        }

        // Inverse of ScreenToWorldPoint; z is the distance along the camera's forward.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Vector3 d = position - transform.position;
            float lx = Vector3.Dot(d, r * new Vector3(1f, 0f, 0f));
            float ly = Vector3.Dot(d, r * new Vector3(0f, 1f, 0f));
            float lz = Vector3.Dot(d, r * new Vector3(0f, 0f, 1f));
            return new Vector3((lx / HalfWidth + 1f) * 0.5f * Screen.width,
                               (ly / HalfHeight + 1f) * 0.5f * Screen.height, lz);
        }

        // Orthographic: starts on the camera plane under the point and runs along the camera's forward.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)),
                           transform.rotation * new Vector3(0f, 0f, 1f));
        }

        internal Vector3 Forward { get { return transform.rotation * new Vector3(0f, 0f, 1f); } }
    }
}
