/*
 * An outline effect that draws the graphic eight times, shifted by effectDistance toward each
 * neighbouring direction, with the unshifted copy left at the end of the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Outline8 : ModifiedShadow
{
    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!this.IsActive())
            return;

        // Eight shadow copies plus the original.
        verts.Capacity = verts.Count * 9;
        int count = verts.Count;
        int start = 0;

        for (int x = -1; x <= 1; ++x)
        {
            for (int y = -1; y <= 1; ++y)
            {
                if (x == 0 && y == 0)
                    continue;

                int end = start + count;
                this.ApplyShadow(verts, this.effectColor, start, end, this.effectDistance.x * x, this.effectDistance.y * y);
                start = end;
            }
        }
    }
}
