// Stand-in for the Unity engine's UI types kept in the UnityEngine namespace: Canvas, CanvasGroup, CanvasRenderer, RectTransformUtility, UIVertex, text generation and their enums.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// <summary>
    /// Keeps UI state without drawing anything. Canvases find their parents through the transform
    /// tree, and CanvasRenderer only stores what it is given. The rect utility intersects a screen
    /// ray with the rectangle's plane, and TextGenerator lays out fixed-width boxes instead of font
    /// glyphs.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;

        public bool isRootCanvas { get { return ParentCanvas() == null; } }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var c = ParentCanvas(); c != null; c = c.ParentCanvas()) root = c;
                return root;
            }
        }

        Canvas ParentCanvas()
        {
            for (var t = transform.parent; t != null; t = t.parent)
            {
                Canvas c;
                if (t.TryGetComponent(out c) && c.isActiveAndEnabled) return c;
            }
            return null;
        }

        public static event Action willRenderCanvases;
        /// <summary>
        /// Unlike the engine, this only raises willRenderCanvases and rebuilds no canvas geometry.
        /// </summary>
        public static void ForceUpdateCanvases() { if (willRenderCanvases != null) willRenderCanvases(); }
    }

    /// <summary>Alpha, interactable and raycast blocking for its children; Graphic and Selectable read it.</summary>
    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
    }

    /// <summary>Holds the colour, alpha and materials a Graphic hands it; draws nothing.</summary>
    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        readonly List<Material> m_Materials = new List<Material>();
        Texture m_Texture;

        public bool cull { get; set; }
        public int materialCount { get { return m_Materials.Count; } set { while (m_Materials.Count < value) m_Materials.Add(null); if (m_Materials.Count > value) m_Materials.RemoveRange(value, m_Materials.Count - value); } }

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public void SetMaterial(Material material, int index) { if (materialCount <= index) materialCount = index + 1; m_Materials[index] = material; }
        public void SetMaterial(Material material, Texture texture) { SetMaterial(material, 0); m_Texture = texture; }
        public Material GetMaterial() { return GetMaterial(0); }
        public Material GetMaterial(int index) { return index < m_Materials.Count ? m_Materials[index] : null; }
        public void SetTexture(Texture texture) { m_Texture = texture; }
        public void Clear() { m_Materials.Clear(); m_Texture = null; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public Vector2 uv2;
        public Vector2 uv3;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = Vector3.back,
            tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255),
            uv0 = Vector2.zero,
            uv1 = Vector2.zero,
            uv2 = Vector2.zero,
            uv3 = Vector2.zero,
        };
    }

    public static class RectTransformUtility
    {
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(screenPos);
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        /// <summary>Where the ray through the screen point meets the rectangle's plane, in world space.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float enter = Vector3.Dot(rect.position - ray.origin, normal) / denom;
            if (enter < 0f) return false;
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }

        /// <summary>
        /// The engine snaps the point to whole pixels on a pixel-perfect canvas. This stub always
        /// returns the point unchanged.
        /// </summary>
        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) { return point; }
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    /// <summary>
    /// Plain text metrics with no font rendering: a character below U+0080 is half the font size wide,
    /// any other a full font size; a line is font size times line spacing high. Results are in pixels
    /// (times the settings' scale factor), as the engine's are.
    /// </summary>
    public sealed class TextGenerator : IDisposable
    {
        static readonly Regex s_Tags = new Regex(@"</?(b|i|size|color|material|quad)(=[^>]*)?>");
        readonly List<UIVertex> m_Verts = new List<UIVertex>();

        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }

        public IList<UIVertex> verts { get { return m_Verts; } }
        public Rect rectExtents { get; private set; }
        public int vertexCount { get { return m_Verts.Count; } }
        public int lineCount { get; private set; }
        public int fontSizeUsedForBestFit { get; private set; }

        public void Dispose() { }

        static float Scale(TextGenerationSettings s) { return s.scaleFactor > 0f ? s.scaleFactor : 1f; }
        static float Advance(char c, int fontSize) { return c < 0x80 ? fontSize * 0.5f : fontSize; }
        static float LineHeight(TextGenerationSettings s) { return s.fontSize * (s.lineSpacing > 0f ? s.lineSpacing : 1f); }

        static string Plain(string str, TextGenerationSettings s)
        {
            if (str == null) return string.Empty;
            return s.richText ? s_Tags.Replace(str, string.Empty) : str;
        }

        /// <summary>Breaks the text into lines at new lines and, when wrapping, where a line would pass the width.</summary>
        static List<string> Lines(string str, TextGenerationSettings s, float width)
        {
            var lines = new List<string>();
            foreach (var raw in str.Split('\n'))
            {
                if (s.horizontalOverflow != HorizontalWrapMode.Wrap || width <= 0f) { lines.Add(raw); continue; }
                int start = 0;
                float w = 0f;
                for (int i = 0; i < raw.Length; i++)
                {
                    float a = Advance(raw[i], s.fontSize);
                    // Unlike the engine, which wraps at word boundaries, this breaks inside words
                    // at whichever character would pass the width. With font size 20 and width 25,
                    // "abc" measures 10 + 10 = 20, then adding c would make 30, so it splits into
                    // "ab" and "c".
                    if (w + a > width && i > start) { lines.Add(raw.Substring(start, i - start)); start = i; w = 0f; }
                    w += a;
                }
                lines.Add(raw.Substring(start));
            }
            return lines;
        }

        static float LineWidth(string line, int fontSize)
        {
            float w = 0f;
            foreach (char c in line) w += Advance(c, fontSize);
            return w;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            float max = 0f;
            foreach (var line in Plain(str, settings).Split('\n')) max = Mathf.Max(max, LineWidth(line, settings.fontSize));
            return max * Scale(settings);
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            string plain = Plain(str, settings);
            if (plain.Length == 0) return 0f;
            return Lines(plain, settings, settings.generationExtents.x).Count * LineHeight(settings) * Scale(settings);
        }

        /// <summary>Lays out one quad (four vertices, clockwise from the top left) for every character, line by line from the top left of the extents.</summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Verts.Clear();
            float scale = Scale(settings);
            Vector2 extents = settings.generationExtents;
            string plain = Plain(str, settings);
            var lines = Lines(plain, settings, extents.x);
            float lineHeight = LineHeight(settings);
            float left = -settings.pivot.x * extents.x;
            float top = (1f - settings.pivot.y) * extents.y;
            for (int l = 0; l < lines.Count; l++)
            {
                float x = left;
                float y = top - l * lineHeight;
                // Every line except the last gets an extra zero-width quad for a newline,
                // including lines ended by wrapping. So "ab\nc" gives 4 quads, which is 16
                // vertices.
                string line = lines[l] + (l < lines.Count - 1 ? "\n" : string.Empty);
                foreach (char c in line)
                {
                    float a = c == '\n' ? 0f : Advance(c, settings.fontSize);
                    AddQuad(x * scale, y * scale, (x + a) * scale, (y - settings.fontSize) * scale, settings.color);
                    x += a;
                }
            }
            lineCount = lines.Count;
            // resizeTextForBestFit and its minimum and maximum sizes are ignored. The engine would
            // search that range for a size that fits, but here the requested size is reported as
            // used.
            fontSizeUsedForBestFit = settings.fontSize;
            rectExtents = new Rect(left * scale, (top - extents.y) * scale, extents.x * scale, extents.y * scale);
            return true;
        }

        void AddQuad(float x0, float y0, float x1, float y1, Color color)
        {
            var v = UIVertex.simpleVert;
            v.color = color;
            v.position = new Vector3(x0, y0); v.uv0 = new Vector2(0, 1); m_Verts.Add(v);
            v.position = new Vector3(x1, y0); v.uv0 = new Vector2(1, 1); m_Verts.Add(v);
            v.position = new Vector3(x1, y1); v.uv0 = new Vector2(1, 0); m_Verts.Add(v);
            v.position = new Vector3(x0, y1); v.uv0 = new Vector2(0, 0); m_Verts.Add(v);
        }
    }
}
