// Stand-in for UnityEngine.Camera (Unity is not here): an orthographic camera over the 1080 x 1920 screen.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static Camera screenCamera;

        public float orthographicSize = 960;

        /// <summary>The live enabled camera tagged "MainCamera"; without one, the screen's own camera at the world
        /// origin, orthographic size 960, so a world unit is a screen pixel and world (0, 0) is the screen's
        /// centre.</summary>
        public static Camera main =>
            Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Camera>()).FirstOrDefault(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera")
            ?? ScreenCamera;

        private static Camera ScreenCamera
        {
            get
            {
                if (screenCamera == null)
                {
                    using (Engine.BuildingAssets())
                    {
                        screenCamera = new GameObject("Main Camera").AddComponent<Camera>();
                    }
                    screenCamera.transform.position = new Vector3(0, 0, -10);
                }
                return screenCamera;
            }
        }

        private Vector2 Extent => new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize);

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x * 2 - 1) * Extent.x, p.y + (v.y * 2 - 1) * Extent.y, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3(((w.x - p.x) / Extent.x + 1) / 2 * Screen.width, ((w.y - p.y) / Extent.y + 1) / 2 * Screen.height, w.z - p.z);
        }
    }
}
