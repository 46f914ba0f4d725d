// Stand-in for UnityEngine.Camera (Unity engine, not available here): real orthographic and perspective
// projections between world, viewport and screen (Screen size, or the target texture's), Camera.main and
// allCameras from the live cameras, and Render() sending OnPreRender/OnPostRender to the camera's object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public sealed class Camera : Behaviour
    {
        private float m_Aspect;
        private bool m_AspectSet;

        public static Camera current { get; private set; }

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float depth { get; set; }

        public int cullingMask { get; set; } = -1;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public RenderTexture targetTexture { get; set; }

        public float aspect
        {
            get
            {
                if (m_AspectSet)
                {
                    return m_Aspect;
                }
                Rect pixels = pixelRect;
                return pixels.height > 0f ? pixels.width / pixels.height : 1f;
            }
            set
            {
                m_Aspect = value;
                m_AspectSet = true;
            }
        }

        public Rect pixelRect
        {
            get
            {
                float targetWidth = targetTexture != null ? targetTexture.width : Screen.width;
                float targetHeight = targetTexture != null ? targetTexture.height : Screen.height;
                float xMin = Clamp01(rect.x);
                float yMin = Clamp01(rect.y);
                float xMax = Clamp01(rect.x + rect.width);
                float yMax = Clamp01(rect.y + rect.height);
                return new Rect(xMin * targetWidth, yMin * targetHeight, Math.Max(0f, xMax - xMin) * targetWidth, Math.Max(0f, yMax - yMin) * targetHeight);
            }
        }

        public int pixelWidth
        {
            get { return (int)pixelRect.width; }
        }

        public int pixelHeight
        {
            get { return (int)pixelRect.height; }
        }

        public static Camera main
        {
            get
            {
                foreach (Camera camera in LiveCameras())
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> cameras = LiveCameras();
                cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
                return cameras.ToArray();
            }
        }

        public static int allCamerasCount
        {
            get { return LiveCameras().Count; }
        }

        /// <summary>
        /// Nothing is drawn here. Unity renders the scene and also sends other callbacks such as
        /// OnPreCull, but this stub only sends OnPreRender and then OnPostRender to the camera's
        /// object, with current set to this camera while they run.
        /// </summary>
        public void Render()
        {
            Camera previous = current;
            current = this;
            try
            {
                gameObject.SendMessage("OnPreRender", SendMessageOptions.DontRequireReceiver);
                gameObject.SendMessage("OnPostRender", SendMessageOptions.DontRequireReceiver);
            }
            finally
            {
                current = previous;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Quaternion rotation = t.rotation;
            Vector3 offset = position - t.position;
            float x = Vector3.Dot(offset, rotation * Vector3.right);
            float y = Vector3.Dot(offset, rotation * Vector3.up);
            float z = Vector3.Dot(offset, rotation * Vector3.forward);
            float halfHeight = HalfHeightAt(z);
            float halfWidth = halfHeight * aspect;
            if (halfHeight == 0f || halfWidth == 0f)
            {
                return new Vector3(0.5f, 0.5f, z);
            }
            return new Vector3(x / halfWidth * 0.5f + 0.5f, y / halfHeight * 0.5f + 0.5f, z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            Quaternion rotation = t.rotation;
            float halfHeight = HalfHeightAt(position.z);
            float halfWidth = halfHeight * aspect;
            float x = (position.x - 0.5f) * 2f * halfWidth;
            float y = (position.y - 0.5f) * 2f * halfHeight;
            return t.position + rotation * Vector3.right * x + rotation * Vector3.up * y + rotation * Vector3.forward * position.z;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            float x = pixels.width != 0f ? (position.x - pixels.x) / pixels.width : 0f;
            float y = pixels.height != 0f ? (position.y - pixels.y) / pixels.height : 0f;
            return new Vector3(x, y, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 viewport = ScreenToViewportPoint(position);
            Vector3 origin = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, direction);
        }

        private static float Clamp01(float value)
        {
            return Math.Min(Math.Max(value, 0f), 1f);
        }

        // Half the view height at a distance along the view axis.
        private float HalfHeightAt(float distance)
        {
            if (orthographic)
            {
                return orthographicSize;
            }
            return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
        }

        private static List<Camera> LiveCameras()
        {
            List<Camera> cameras = new List<Camera>();
            foreach (Object found in FindObjectsOfType(typeof(Camera)))
            {
                Camera camera = (Camera)found;
                if (camera.isActiveAndEnabled)
                {
                    cameras.Add(camera);
                }
            }
            return cameras;
        }
    }
}
