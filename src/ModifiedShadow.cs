/*
 * A Shadow base that turns the mesh into a flat vertex list, lets a subclass rewrite it in
 * ModifyVertices, and rebuilds the mesh from the result; if ModifyVertices is not overridden, the
 * mesh is rebuilt unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModifiedShadow : Shadow
{
    /// <summary>
    /// Appends an unchanged copy of verts[start..end) and turns the originals in place into the
    /// shadow, offset by (x, y) and tinted, so the copy draws after the shadow.
    /// </summary>
    protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
    {
        UIVertex simpleVert;
        int currentVertCount = verts.Count + (end - start);

        if (verts.Capacity < currentVertCount)
        {
            verts.Capacity = currentVertCount;
        }

        for (int i = start; i < end; ++i)
        {
            simpleVert = verts[i];
            verts.Add(simpleVert);

            Vector3 v = simpleVert.position;
            v.x += x;
            v.y += y;
            simpleVert.position = v;

            Color32 newColor = color;
            if (useGraphicAlpha)
            {
                // Example: effect alpha 128 on a vertex of alpha 255 stays 128; on a vertex of
                // alpha 0 it becomes 0.
                newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
            }
            simpleVert.color = newColor;
            verts[i] = simpleVert;
        }

    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        var verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);

        this.ModifyVertices(verts);
        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
    }


    public virtual void ModifyVertices(List<UIVertex> verts) { }
}
