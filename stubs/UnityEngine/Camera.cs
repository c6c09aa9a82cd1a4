// Stand-in for UnityEngine's Camera: orthographic mapping between world and screen from the camera transform; Render draws nothing.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float NearClipPlane = 0.3f; // Unity's default near clip plane

        // The first enabled camera tagged "MainCamera" on an active object of the loaded scenes.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f; // half the view height in world units
        public Color backgroundColor { get; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture { get; set; }

        public float aspect
        {
            get
            {
                PixelSize(out float w, out float h);
                return w / h;
            }
        }

        // Nothing is drawn in the stand-in.
        public void Render() { }

        // Screen space: pixels from the bottom left; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            HalfView(out float w, out float h, out float halfW, out float halfH);
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / halfW + 1f) * 0.5f * w, (local.y / halfH + 1f) * 0.5f * h, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            HalfView(out float w, out float h, out float halfW, out float halfH);
            var local = new Vector3((position.x / w * 2f - 1f) * halfW, (position.y / h * 2f - 1f) * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        // From the near clip plane at the screen point (its z is ignored), along the camera's forward.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
            return new Ray(origin, transform.forward);
        }

        void PixelSize(out float w, out float h)
        {
            if (targetTexture != null)
            {
                w = targetTexture.width;
                h = targetTexture.height;
            }
            else
            {
                w = Screen.width;
                h = Screen.height;
            }
        }

        void HalfView(out float w, out float h, out float halfW, out float halfH)
        {
            if (!orthographic) throw new NotSupportedException("The stand-in Camera maps orthographic cameras only.");
            PixelSize(out w, out h);
            halfH = orthographicSize;
            halfW = orthographicSize * w / h;
        }
    }
}
