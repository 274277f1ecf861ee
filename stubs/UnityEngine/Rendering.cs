// Stand-in for the Unity engine's camera, canvas and renderers (Camera, Canvas, CanvasGroup,
// Renderer, LineRenderer, ParticleSystem): they hold their values and do the maths the game's
// scripts read back; nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking along +z; the screen is Screen.width x Screen.height pixels.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        [NonSerialized] public RenderTexture targetTexture;
        /// <summary>Draws nothing: the target keeps blank pixels.</summary>
        public void Render() { }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
        private float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
        internal override string Describe() { return "Camera orthographic size " + orthographicSize; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }


    /// <summary>A canvas drawn by the main camera: it keeps its size and scales itself to fill the camera's view.</summary>
    public class Canvas : Behaviour, ITick
    {
        /// <summary>Called by the host once the scene is built, and each frame.</summary>
        public void Fit()
        {
            Camera cam = Camera.main;
            RectTransform rt = transform as RectTransform;
            if (cam == null || rt == null || transform.parent != null) return;
            float s = 2f * cam.orthographicSize / rt.sizeDelta.y;
            transform.localScale = new Vector3(s, s, s);
            Vector3 c = cam.transform.position;
            transform.position = new Vector3(c.x, c.y, 0);
        }
        void ITick.Tick(float dt) { Fit(); }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
        internal override string Describe()
        {
            return "alpha " + alpha.ToString("0.##") + (blocksRaycasts ? "" : " no-input");
        }
    }

    public class Renderer : Component
    {
        internal Material m_Material;
        [NonSerialized] internal bool m_OwnMaterial;
        public bool enabled = true;
        public string sortingLayerName = "Default";
        /// <summary>This renderer's own material: the shared one is copied on first use, as in the engine.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnMaterial && m_Material != null) { m_Material = new Material(m_Material); m_OwnMaterial = true; }
                return m_Material;
            }
            set { m_Material = value; m_OwnMaterial = true; }
        }
    }

    public enum LineAlignment { View, Local }

    public class LineRenderer : Renderer
    {
        internal Vector3[] m_Positions = new Vector3[0];
        public float startWidth = 1;
        public float endWidth = 1;
        public float widthMultiplier = 1;
        public bool loop;
        public bool useWorldSpace;
        public LineAlignment alignment;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetPosition(int index, Vector3 p) { m_Positions[index] = p; }
        public int GetPositions(Vector3[] into)
        {
            int n = Math.Min(into.Length, m_Positions.Length);
            Array.Copy(m_Positions, into, n);
            return n;
        }
        public void SetPositions(Vector3[] p)
        {
            Array.Copy(p, m_Positions, Math.Min(p.Length, m_Positions.Length));
        }
        internal override string Describe()
        {
            string pts = string.Join(" ", m_Positions.Take(8).Select(p => "(" + p.x.ToString("0.#") + "," + p.y.ToString("0.#") + ")"));
            return "line " + m_Positions.Length + " points" + (loop ? " loop" : "") + " width " + startWidth.ToString("0.#")
                + (m_Positions.Length > 0 ? ": " + pts + (m_Positions.Length > 8 ? " ..." : "") : "")
                + (enabled ? "" : " hidden")
                + (m_Material != null && m_Material.mainTexture != null ? " texture " + m_Material.mainTexture.name : "");
        }
    }

    /// <summary>A particle effect: only its object is used; nothing is emitted.</summary>
    public class ParticleSystem : Component { }
}
