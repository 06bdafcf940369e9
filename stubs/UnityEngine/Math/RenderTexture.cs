// Stand-in for the Unity engine's RenderTexture, Graphics and GL: render targets as in-memory pixels; shaders do not run (art is blank).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        bool m_Created;

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            Resize(width, height);
            this.depth = depth;
            this.format = format;
        }

        public bool Create() => m_Created = true;
        public bool IsCreated() => m_Created;

        public void Release()
        {
            m_Created = false;
            Resize(m_Width, m_Height);
        }

        /// <summary>
        /// This always makes a new texture; Unity reuses pooled temporaries that match the request.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
            => new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer" };

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) return;
            if (active == temp) active = null;
            temp.Release();
        }
    }

    public static class Graphics
    {
        // Copies source into dest, scaled to its size; a material's shader does not run here.
        public static void Blit(Texture source, RenderTexture dest) => dest?.DrawScaled(source, 0, 0, dest.m_Width, dest.m_Height);
        public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest);

        public static void CopyTexture(Texture src, Texture dst)
        {
            if (src == null || dst == null) return;
            if (src.m_Width != dst.m_Width || src.m_Height != dst.m_Height)
                throw new ArgumentException($"Graphics.CopyTexture: '{src.name}' is {src.m_Width}x{src.m_Height} and '{dst.name}' is {dst.m_Width}x{dst.m_Height}");
            Array.Copy(src.Pixels, dst.Pixels, src.Pixels.Length);
        }

        // Draws the texture into the active render texture, at a rectangle given in the GL pixel matrix's coordinates.
        public static void DrawTexture(Rect screenRect, Texture texture) => DrawTexture(screenRect, texture, null);

        public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
        {
            RenderTexture target = RenderTexture.active;
            if (target == null || texture == null) return;
            Rect m = GL.PixelRect(target);
            float sx = target.m_Width / m.width, sy = target.m_Height / m.height;
            float x0 = (screenRect.xMin - m.x) * sx, x1 = (screenRect.xMax - m.x) * sx;
            float y0 = (screenRect.yMin - m.y) * sy, y1 = (screenRect.yMax - m.y) * sy;
            target.DrawScaled(texture, Mathf.RoundToInt(Math.Min(x0, x1)), Mathf.RoundToInt(Math.Min(y0, y1)),
                Mathf.RoundToInt(Math.Abs(x1 - x0)), Mathf.RoundToInt(Math.Abs(y1 - y0)));
        }
    }

    public static class GL
    {
        // The pixel matrix as (left, bottom, right - left, top - bottom); null is the target's own pixels.
        static Rect? s_Pixel;
        static readonly Stack<Rect?> s_Stack = new Stack<Rect?>();

        internal static Rect PixelRect(Texture target) => s_Pixel ?? new Rect(0f, 0f, target.m_Width, target.m_Height);

        public static void PushMatrix() => s_Stack.Push(s_Pixel);
        public static void PopMatrix() => s_Pixel = s_Stack.Count > 0 ? s_Stack.Pop() : null;
        public static void LoadPixelMatrix() => s_Pixel = null;
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) => s_Pixel = new Rect(left, bottom, right - left, top - bottom);

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            // With no active render texture nothing is cleared, where Unity clears the screen; no
            // depth is stored, so clearDepth has no effect.
            if (clearColor && RenderTexture.active != null) Array.Fill(RenderTexture.active.Pixels, (Color32)backgroundColor);
        }

        // Native plugins' render events: no native renderer runs here.
        public static void IssuePluginEvent(int eventID) { }
    }
}
