// Stand-in for UnityEngine.Camera and CameraClearFlags: the camera's settings are kept and its projections
// (world <-> viewport <-> screen, rays) use the real perspective/orthographic math; nothing is drawn.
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
        Nothing = 4,
    }

    public class Camera : Behaviour
    {
        // Every camera made; destroyed ones are dropped when the list is read.
        static readonly List<Camera> s_All = new List<Camera>();

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;
        public float[] layerCullDistances = new float[32];

        /// <summary>The viewport rectangle, in normalized screen coordinates.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        float m_Aspect = -1f;

        public Camera() { s_All.Add(this); }

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in allCameras)
                    if (camera.gameObject.tag == "MainCamera")
                        return camera;
                return null;
            }
        }

        /// <summary>The enabled cameras on active objects.</summary>
        public static Camera[] allCameras
        {
            get
            {
                s_All.RemoveAll(c => c == null);
                return s_All.FindAll(c => c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy).ToArray();
            }
        }

        /// <summary>The pixel rectangle the camera draws into (its target texture's, else the screen's).</summary>
        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        public float aspect
        {
            get
            {
                if (m_Aspect > 0f)
                    return m_Aspect;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { m_Aspect = value; }
        }

        public Matrix4x4 cameraToWorldMatrix
        {
            // Camera space looks down -z, as in the engine.
            get { return Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, -1f)); }
        }

        /// <summary>
        /// Unity's CopyFrom also gives this camera the other camera's layer. Here, only the fields
        /// below and the position and rotation are copied.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            depth = other.depth;
            cullingMask = other.cullingMask;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            targetTexture = other.targetTexture;
            layerCullDistances = (float[])other.layerCullDistances.Clone();
            rect = other.rect;
            m_Aspect = other.m_Aspect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        /// <summary>Draws nothing: there is no renderer.</summary>
        public void Render() { }

        // Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
        void HalfExtents(out float halfWidth, out float halfHeight)
        {
            halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
            halfWidth = halfHeight * aspect;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hw, hh;
            HalfExtents(out hw, out hh);
            if (orthographic)
                return new Vector3(0.5f + local.x / (2f * hw), 0.5f + local.y / (2f * hh), local.z);
            float z = local.z == 0f ? 1e-6f : local.z;
            return new Vector3(0.5f + local.x / (2f * hw * z), 0.5f + local.y / (2f * hh * z), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hw, hh;
            HalfExtents(out hw, out hh);
            float scale = orthographic ? 1f : position.z;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * hw * scale, (position.y - 0.5f) * 2f * hh * scale, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 viewport = ScreenToViewportPoint(position);
            Vector3 near = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, farClipPlane));
            return new Ray(near, far - near);
        }
    }
}
