/*
 * Replaces the stock mesh for Simple images so the quad always fills the padded rect, and when
 * preserveAspect is on it crops the sprite's UVs around their middle rather than shrinking the
 * quad. OnPopulateMesh sends only Simple images that have a sprite to GenerateSimpleSprite; every
 * other case uses the base Image mesh. Positions come from GetDrawingDimensions and UVs from
 * GetDrawingUV.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

public class DependImage : Image
{

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        
        if (this.overrideSprite == null)
        {
            base.OnPopulateMesh(toFill);
            return;
        }

        switch (type)
        {
            case Type.Simple:
                GenerateSimpleSprite(toFill, preserveAspect);
                break;
            default:
                base.OnPopulateMesh(toFill);
                break;
        }
    }

    private void GenerateSimpleSprite(VertexHelper vh, bool lPreserveAspect)
    {
        Vector4 v = GetDrawingDimensions(lPreserveAspect);
        Vector4 outerUV = overrideSprite != null ? DataUtility.GetOuterUV(overrideSprite) : Vector4.zero;

        outerUV = lPreserveAspect ? GetDrawingUV(outerUV) : outerUV;

        UnityEngine.Color32 color32 = color;
        vh.Clear();
       
        // Corners run bottom-left, top-left, top-right, bottom-right, each with the matching UV
        // corner, so triangles 0-1-2 and 2-3-0 cover the quad.
        vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(outerUV.x, outerUV.y));
        vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(outerUV.x, outerUV.w));
        vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(outerUV.z, outerUV.w));
        vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(outerUV.z, outerUV.y));

        vh.AddTriangle(0, 1, 2);
        vh.AddTriangle(2, 3, 0);
    }

    private Vector4 GetDrawingDimensions(bool shouldPreserveAspect)
    {
        Vector4 padding = overrideSprite == null ? Vector4.zero : DataUtility.GetPadding(overrideSprite);
        Vector2 size = overrideSprite == null ? Vector2.zero : new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
        
        Rect r = GetPixelAdjustedRect();

        int spriteW = Mathf.RoundToInt(size.x);
        int spriteH = Mathf.RoundToInt(size.y);

        // Padding becomes a fraction of the sprite's pixel size, then is mapped into the rect: a
        // 100 px wide sprite with 10 px left padding gives v.x = 0.1, so the left edge lands at
        // r.x + 0.1 * r.width.
        var v = new Vector4(
                padding.x / spriteW,
                padding.y / spriteH,
                (spriteW - padding.z) / spriteW,
                (spriteH - padding.w) / spriteH);

        v = new Vector4(r.x + r.width * v.x,
                r.y + r.height * v.y,
                r.x + r.width * v.z,
                r.y + r.height * v.w);
        
        return v;
    }

    private Vector4 GetDrawingUV(Vector4 uv)
    {
        Vector2 size = overrideSprite == null ? Vector2.zero : new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
        Rect r = GetPixelAdjustedRect();

        float spriteRatio = size.x / size.y;
        float rectRatio = r.width / r.height;
        float fRatio = rectRatio / spriteRatio;
        // A 100x100 sprite in a 200x100 rect gives fRatio 2: uv.w goes from 1 to 0.75 and uv.y
        // from 0 to 0.25, so the middle half of the height fills the wide rect.
        if (spriteRatio < rectRatio)
        {
            var center = uv.w;
            uv.w = (center - 0.5f) / fRatio + 0.5f;
            uv.y = uv.y + (0.5f - (0.5f - uv.y) / fRatio);
        }
        else
        {
            var center = uv.z;
            uv.z = (center - 0.5f) * fRatio + 0.5f;
            uv.x = 0.5f - (0.5f - uv.x) * fRatio;
        }

        return uv;
    }
}
