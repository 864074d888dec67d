// Stand-in for the Unity engine's Camera: a top-down orthographic view only (plain engine stand-in, not Unity's code).
namespace UnityEngine
{
    // The view looks straight down -Y from the camera's position: +X is the screen's right, +Z the
    // screen's top, screen origin bottom-left, orthographicSize = half the screen height in world
    // units (so the aspect is Screen.width / Screen.height). The camera's rotation is ignored.
    public class Camera : Behaviour
    {
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;
        [field: SerializeField] public int eventMask { get; set; } = -1;

        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.gameObject.activeInHierarchy)
                        return camera;
                return null;
            }
        }

        private float PixelsPerUnit => Screen.height / (2f * orthographicSize);

        // z of the result = distance below the camera along the view direction.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - c.x) * PixelsPerUnit,
                Screen.height / 2f + (position.z - c.z) * PixelsPerUnit, c.y - position.y);
        }

        // The ray starts at the camera's height and points down -Y.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 c = transform.position;
            var origin = new Vector3(c.x + (position.x - Screen.width / 2f) / PixelsPerUnit, c.y,
                c.z + (position.y - Screen.height / 2f) / PixelsPerUnit);
            return new Ray(origin, Vector3.down);
        }
    }
}
