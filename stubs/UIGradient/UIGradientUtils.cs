// Stands in for azixMcAze's UIGradient helpers (gradient direction and rect-to-gradient-space matrix).
using UnityEngine;

public static class UIGradientUtils
{
    // Affine 2D transform: rows (m00 m01 m02) and (m10 m11 m12).
    public struct Matrix2x3
    {
        public float m00, m01, m02, m10, m11, m12;

        public static Vector2 operator *(Matrix2x3 m, Vector2 v)
        {
            return new Vector2(m.m00 * v.x + m.m01 * v.y + m.m02, m.m10 * v.x + m.m11 * v.y + m.m12);
        }
    }

    // Corners of a glyph quad in vertex order: bottom-left, top-left, top-right, bottom-right.
    public static readonly Vector2[] VerticePositions = { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };

    // The gradient direction for an angle in degrees: 0 points up, positive turns counter-clockwise.
    public static Vector2 RotationDir(float angle)
    {
        float rad = angle * Mathf.Deg2Rad;
        return new Vector2(-Mathf.Sin(rad), Mathf.Cos(rad));
    }

    // Maps a point of rect to gradient space: y runs 0..1 along dir across the rect, x 0..1 across it.
    public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
    {
        Vector2 perp = new Vector2(dir.y, -dir.x);
        Vector2 c = rect.center;
        float ey = Mathf.Abs(dir.x) * rect.width + Mathf.Abs(dir.y) * rect.height;
        float ex = Mathf.Abs(perp.x) * rect.width + Mathf.Abs(perp.y) * rect.height;
        return new Matrix2x3
        {
            m00 = perp.x / ex, m01 = perp.y / ex, m02 = 0.5f - (perp.x * c.x + perp.y * c.y) / ex,
            m10 = dir.x / ey, m11 = dir.y / ey, m12 = 0.5f - (dir.x * c.x + dir.y * c.y) / ey
        };
    }
}
