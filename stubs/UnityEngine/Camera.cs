// Stand-in for the Unity engine's Camera: holds its settings and maps points for an orthographic
// camera at its transform; Camera.main is the first enabled camera on an active GameObject tagged
// "MainCamera", in scene order.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    foreach (Camera c in go.GetComponents<Camera>())
                    {
                        if (c.enabled)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        float pixelWidth
        {
            get { return Screen.width * rect.width; }
        }

        float pixelHeight
        {
            get { return Screen.height * rect.height; }
        }

        /// <summary>
        /// Unlike Unity, where a script may also set aspect, here it is read-only: the viewport's
        /// pixel width over its pixel height.
        /// </summary>
        public float aspect
        {
            get { return pixelWidth / pixelHeight; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float vx = 0.5f + local.x / (2f * orthographicSize * aspect);
            float vy = 0.5f + local.y / (2f * orthographicSize);
            return new Vector3(rect.x * Screen.width + vx * pixelWidth, rect.y * Screen.height + vy * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float vx = (position.x - rect.x * Screen.width) / pixelWidth;
            float vy = (position.y - rect.y * Screen.height) / pixelHeight;
            Vector3 local = new Vector3((vx - 0.5f) * 2f * orthographicSize * aspect, (vy - 0.5f) * 2f * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
