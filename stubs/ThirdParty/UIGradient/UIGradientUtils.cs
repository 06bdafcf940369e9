// Stand-in for the UI Gradient package's UIGradientUtils: maps a rect's local positions onto a gradient axis at an angle.
using System;
using UnityEngine;

public static class UIGradientUtils
{
    /// <summary>Affine 2D transform (2 rows, 3 columns).</summary>
    public struct Matrix2x3
    {
        public float m00, m01, m02, m10, m11, m12;

        public Matrix2x3(float m00, float m01, float m02, float m10, float m11, float m12)
        {
            this.m00 = m00; this.m01 = m01; this.m02 = m02;
            this.m10 = m10; this.m11 = m11; this.m12 = m12;
        }

        public static Vector2 operator *(Matrix2x3 m, Vector2 v)
        {
            return new Vector2(m.m00 * v.x + m.m01 * v.y + m.m02, m.m10 * v.x + m.m11 * v.y + m.m12);
        }
    }

    /// <summary>Direction of the gradient for an angle in degrees: (cos, sin).</summary>
    public static Vector2 RotationDir(float angle)
    {
        double rad = angle * Math.PI / 180.0;
        return new Vector2((float)Math.Cos(rad), (float)Math.Sin(rad));
    }

    /// <summary>Turns a direction in the rect's pixels into one in its 0..1 space, so the angle holds on a non-square rect.</summary>
    public static Vector2 CompensateAspectRatio(Rect rect, Vector2 dir)
    {
        float x = dir.x * rect.width, y = dir.y * rect.height;
        float length = (float)Math.Sqrt(x * x + y * y);
        return length > 0 ? new Vector2(x / length, y / length) : dir;
    }

    /// <summary>
    /// Maps a local position in rect to gradient space: y runs from 0 to 1 across the rect along
    /// the direction rotated a quarter turn (dir (1,0), angle 0, runs bottom to top), x across it.
    /// </summary>
    public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
    {
        float cos = dir.x, sin = dir.y;
        float sx = 1f / rect.width, sy = 1f / rect.height;
        // p = (pos - rect.center) scaled to -0.5..0.5, then rotated and moved to 0..1.
        float px = -rect.center.x * sx, py = -rect.center.y * sy;
        return new Matrix2x3(
            cos * sx, -sin * sy, cos * px - sin * py + 0.5f,
            sin * sx, cos * sy, sin * px + cos * py + 0.5f);
    }
}
