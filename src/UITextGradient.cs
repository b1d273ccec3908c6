/*
 * A UI mesh effect that multiplies each vertex colour by a two-colour gradient running along
 * m_angle. The gradient position comes from the vertex's corner within its quad, not from its real
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Text Gradient")]
public class UITextGradient : BaseMeshEffect
{
    /// <summary>
    /// Gradient direction in degrees, turned into a direction vector by RotationDir.
    /// </summary>
    [Range(-180f,180f)]
    public float m_angle = 0f;
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (enabled)
        {
            var rect = graphic.rectTransform.rect;
            var dir = UIGradientUtils.RotationDir(m_angle);

            // Override the U/V coord as it seems not properly set by TextMeshPro...
            var localPositionMatrix = UIGradientUtils.LocalPositionMatrix(new Rect(0,0,1,1), dir);

            UIVertex vertex = new UIVertex();
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                // i % 4 picks the corner of the vertex's quad. This assumes four vertices per
                // glyph quad, so the gradient repeats across each character and does not span the
                // whole text.
                Vector2 pos1 = UIGradientUtils.VerticePositions[i%4];
                vh.PopulateUIVertex(ref vertex, i);

                var localPos = localPositionMatrix*pos1;
                // At local y 0 the colour is m_color2 and at y 1 it is m_color1. Multiplying means
                // white leaves the original colour unchanged.
                vertex.color = vertex.color * Color.Lerp(m_color2, m_color1, localPos.y);
                vh.SetUIVertex(vertex, i);
            }
        }
    }

}
