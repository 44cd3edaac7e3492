// Stand-in for the Unity engine (UnityEngine): Camera with real projection math, and the camera add-on components.
using System;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    public class Camera : Behaviour
    {
        public enum StereoscopicEye
        {
            Left,
            Right
        }

        private float m_aspect = -1f;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        [Obsolete("Use fieldOfView")]
        public float fov
        {
            get { return fieldOfView; }
            set { fieldOfView = value; }
        }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private int targetWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        private int targetHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        public Rect pixelRect
        {
            get
            {
                Rect r = rect;
                return new Rect(r.x * targetWidth, r.y * targetHeight, r.width * targetWidth, r.height * targetHeight);
            }
        }

        public int pixelWidth
        {
            get { return Math.Max(1, (int)Math.Round(pixelRect.width)); }
        }

        public int pixelHeight
        {
            get { return Math.Max(1, (int)Math.Round(pixelRect.height)); }
        }

        // Width over height of the viewport unless set explicitly.
        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : (float)pixelWidth / pixelHeight; }
            set { m_aspect = value; }
        }

        public void ResetAspect()
        {
            m_aspect = -1f;
        }

        // OpenGL-style clip matrix, as the engine reports it (camera space looks down -Z).
        public Matrix4x4 projectionMatrix
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                float n = nearClipPlane;
                float f = farClipPlane;
                if (orthographic)
                {
                    m[0, 0] = 1f / (orthographicSize * aspect);
                    m[1, 1] = 1f / orthographicSize;
                    m[2, 2] = -2f / (f - n);
                    m[2, 3] = -(f + n) / (f - n);
                    m[3, 3] = 1f;
                }
                else
                {
                    float cot = 1f / MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);
                    m[0, 0] = cot / aspect;
                    m[1, 1] = cot;
                    m[2, 2] = -(f + n) / (f - n);
                    m[2, 3] = -2f * f * n / (f - n);
                    m[3, 2] = -1f;
                }
                return m;
            }
        }

        // The inverse of the camera's unscaled transform, with Z flipped to the OpenGL convention.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Quaternion q = Inverse(transform.rotation);
                Vector3 p = transform.position;
                Vector3 t = q * new Vector3(-p.x, -p.y, -p.z);
                Vector3 ax = q * Vector3.right;
                Vector3 ay = q * Vector3.up;
                Vector3 az = q * Vector3.forward;
                Matrix4x4 m = new Matrix4x4();
                m[0, 0] = ax.x; m[0, 1] = ay.x; m[0, 2] = az.x; m[0, 3] = t.x;
                m[1, 0] = ax.y; m[1, 1] = ay.y; m[1, 2] = az.y; m[1, 3] = t.y;
                m[2, 0] = -ax.z; m[2, 1] = -ay.z; m[2, 2] = -az.z; m[2, 3] = -t.z;
                m[3, 3] = 1f;
                return m;
            }
        }

        public Matrix4x4 cameraToWorldMatrix
        {
            get { return worldToCameraMatrix.inverse; }
        }

        // No stereo rendering here: each eye sees the mono projection.
        public Matrix4x4 GetStereoProjectionMatrix(StereoscopicEye eye)
        {
            return projectionMatrix;
        }

        private static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        // Half extents of the view at distance 1 (perspective) or in world units (orthographic).
        private Vector2 HalfExtents()
        {
            float h = orthographic ? orthographicSize : MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Inverse(transform.rotation) * (position - transform.position);
            Vector2 ext = HalfExtents();
            float depth = orthographic ? 1f : local.z;
            if (depth == 0f)
            {
                depth = 1e-7f;
            }
            float ndcX = local.x / (ext.x * depth);
            float ndcY = local.y / (ext.y * depth);
            return new Vector3(ndcX * 0.5f + 0.5f, ndcY * 0.5f + 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect px = pixelRect;
            return new Vector3(px.x + v.x * px.width, px.y + v.y * px.height, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 ext = HalfExtents();
            float depth = orthographic ? 1f : position.z;
            Vector3 local = new Vector3((position.x * 2f - 1f) * ext.x * depth, (position.y * 2f - 1f) * ext.y * depth, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect px = pixelRect;
            return new Vector3((position.x - px.x) / px.width, (position.y - px.y) / px.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        // The ray starts on the near plane and runs away from the camera through the point.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, (far - near).normalized);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }

    public class FlareLayer : Behaviour
    {
    }

    public class GUILayer : Behaviour
    {
    }

    public class AudioListener : Behaviour
    {
    }
}
