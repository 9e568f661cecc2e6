/*
 * UI mesh effect that tints each vertex of a Graphic with a vertical blend from bottomColor at the
 * lowest vertex to topColor at the highest, multiplied by the vertex's own colour.
 */
using System.Collections.Generic;
using UnityEngine.UI;

[UnityEngine.AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    [UnityEngine.SerializeField]
    private UnityEngine.Color32 topColor = UnityEngine.Color.white;

    [UnityEngine.SerializeField]
    private UnityEngine.Color32 bottomColor = UnityEngine.Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!this.IsActive())
        {
            return;
        }

        // Reads the mesh as a flat triangle list of three vertices per triangle and rebuilds it
        // from the same list after recolouring.
        List<UIVertex> vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(vertexList);

        ModifyVertices(vertexList);

        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexList);
    }

    public void ModifyVertices(List<UIVertex> vertexList)
    {
        if (!this.IsActive())
        {
            return;
        }

        // Starting from opposite extremes lets the first vertex set both bounds.
        float bottomY = float.MaxValue;
        float topY = float.MinValue;
        for (int i = 0; i < vertexList.Count; i++)
        {
            float y;
            UIVertex uiVertex = vertexList[i];
            y = uiVertex.position.y;

            if (y > topY)
            {
                topY = y;
            }
            if (y < bottomY)
            {
                bottomY = y;
            }
        }

        // A flat mesh has no height to divide by, and takes the bottom colour.
        float uiElementHeight = topY - bottomY;

        for (int i = 0; i < vertexList.Count; i++)
        {
            UIVertex uiVertex = vertexList[i];
            // The blend factor runs from 0 at bottomY to 1 at topY; with bounds -50 and 50, a
            // vertex at y 0 gets the halfway colour, multiplied by its own colour.
            UnityEngine.Color v = (UnityEngine.Color)uiVertex.color * UnityEngine.Color32.Lerp(bottomColor, topColor, uiElementHeight > 0 ? (uiVertex.position.y - bottomY) / uiElementHeight : 0f);
            // Converts back channel by channel with truncation, so a channel of 0.5 becomes 127.
            uiVertex.color = new UnityEngine.Color32((byte)(v.r * 255), (byte)(v.g * 255), (byte)(v.b * 255), (byte)(v.a * 255));
            vertexList[i] = uiVertex;
        }
    }
}
