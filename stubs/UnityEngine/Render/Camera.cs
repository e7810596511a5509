// Stand-in for the Unity engine (UnityEngine): Camera, RectTransformUtility and ScreenCapture without a renderer.
// Every camera maps the fixed 768 x 1364 screen at 100 pixels per world unit, the screen's centre on the camera's
// position: WorldToScreenPoint(w) = ((w.x - cam.x) * 100 + 384, (w.y - cam.y) * 100 + 682, w.z - cam.z).
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal const float PixelsPerUnit = 100f;
        internal const int ScreenWidth = 768;
        internal const int ScreenHeight = 1364;

        /// <summary>The first enabled camera of an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.s_objects.ToArray())
                {
                    if (go == null || go.m_isPrefab || go.tag != "MainCamera" || !go.activeInHierarchy)
                        continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                        return cam;
                }
                return null;
            }
        }

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = ScreenHeight / PixelsPerUnit / 2f;

        public int pixelWidth => ScreenWidth;
        public int pixelHeight => ScreenHeight;

        Vector3 Origin => transform != null ? transform.position : Vector3.zero;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 o = Origin;
            return new Vector3((position.x - o.x) * PixelsPerUnit + ScreenWidth / 2f, (position.y - o.y) * PixelsPerUnit + ScreenHeight / 2f, position.z - o.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 o = Origin;
            return new Vector3((position.x - ScreenWidth / 2f) / PixelsPerUnit + o.x, (position.y - ScreenHeight / 2f) / PixelsPerUnit + o.y, position.z + o.z);
        }

    }

    public static class RectTransformUtility
    {
        // The screen point on the rect's plane, through cam or else the main camera (or one at the origin).
        static Vector3 OnPlane(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (cam == null) cam = Camera.main;
            Vector3 world = cam != null
                ? cam.ScreenToWorldPoint(screenPoint)
                : new Vector3((screenPoint.x - Camera.ScreenWidth / 2f) / Camera.PixelsPerUnit, (screenPoint.y - Camera.ScreenHeight / 2f) / Camera.PixelsPerUnit, 0f);
            world.z = rect.position.z;
            return world;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            if (rect == null)
            {
                localPoint = Vector2.zero;
                return false;
            }
            localPoint = rect.InverseTransformPoint(OnPlane(rect, screenPoint, cam));
            return true;
        }
    }

    public static class ScreenCapture
    {
        /// <summary>There is no renderer: writes a blank (opaque white) PNG of the screen's size to filename.</summary>
        public static void CaptureScreenshot(string filename)
        {
            int w = Camera.ScreenWidth, h = Camera.ScreenHeight;
            byte[] rgba = new byte[w * h * 4];
            for (int i = 0; i < rgba.Length; i++)
                rgba[i] = 255;
            string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            using (FileStream fs = File.Create(filename))
                new ImageWriter().WritePng(rgba, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, fs);
        }
    }
}
