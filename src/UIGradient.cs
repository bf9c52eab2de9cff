/*
 * Recolors a UI graphic's mesh with a vertical gradient, blending each vertex from bottomColor to
 * topColor by its height between the lowest and highest vertex.
 */
using System.Collections.Generic;
using UnityEngine;
 
[AddComponentMenu("UI/Effects/Gradient")]
public class UIGradient : UnityEngine.UI.BaseMeshEffect {
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;
 
    public override void ModifyMesh(UnityEngine.UI.VertexHelper helper) {
        // Does nothing while disabled or when the mesh is empty, which also keeps vertexList[0]
        // valid below.
        if (!IsActive() || helper.currentVertCount == 0) {
            return;
        }
 
        List<UIVertex> vertexList = new List<UIVertex>();
        helper.GetUIVertexStream(vertexList);
 
        float bottomY = vertexList[0].position.y;
        float topY = vertexList[0].position.y;
 
        for (int i = 1; i < vertexList.Count; i++) {
            float y = vertexList[i].position.y;
            if (y > topY) {
                topY = y;
            }
            else if (y < bottomY) {
                bottomY = y;
            }
        }
 
        float uiElementHeight = topY - bottomY;
        UIVertex vertex = new UIVertex();
        for (int i = 0; i < helper.currentVertCount; i++) {
            helper.PopulateUIVertex(ref vertex, i);
            // For example, with bottomY 0 and topY 50, a vertex at y 25 gets the midpoint color
            // and one at y 50 gets topColor exactly.
            vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / uiElementHeight);
            helper.SetUIVertex(vertex, i);
        }
    }
}
