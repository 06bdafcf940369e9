// Stand-in for the Unity engine's Sprite and UnityEngine.Sprites.DataUtility: a rectangle of a texture with its pivot.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 textureRectOffset => Vector2.zero;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }
        public bool packed => false;

        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size / pixelsPerUnit;
                Vector2 center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(center, new Vector3(size.x, size.y, 0f));
            }
        }

        // pivot is normalized (0..1 over the rect); the sprite's pivot is read back in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => Create(texture, rect, pivot, pixelsPerUnit, Vector4.zero);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, Vector4 border)
            => new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                border = border,
            };
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        // (xMin, yMin, xMax, yMax) of the sprite in its texture's UV space.
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            Texture2D t = sprite.texture;
            if (t == null || t.width == 0 || t.height == 0) return new Vector4(0f, 0f, 1f, 1f);
            Rect r = sprite.textureRect;
            return new Vector4(r.xMin / t.width, r.yMin / t.height, r.xMax / t.width, r.yMax / t.height);
        }

        // The outer UVs moved in by the sprite's border (left, bottom, right, top).

        // Space trimmed from the sprite's rect on each side (left, bottom, right, top).
        public static Vector4 GetPadding(Sprite sprite)
        {
            Rect r = sprite.rect, tr = sprite.textureRect;
            Vector2 off = sprite.textureRectOffset;
            return new Vector4(off.x, off.y, r.width - tr.width - off.x, r.height - tr.height - off.y);
        }

    }
}
