/*
 * A UI outline effect that draws the graphic several times on concentric rings of offsets, each
 * ring with more samples than the one inside it, with the unshifted graphic drawn last on top.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CircleOutline : ModifiedShadow
{
    [SerializeField]
    private int m_circleCount = 2;

    [SerializeField]
    private int m_firstSample = 4;

    [SerializeField]
    private int m_sampleIncrement = 2;

    public int circleCount
    {
        // Values set through these setters are clamped to a minimum and mark the vertices dirty so
        // the mesh is rebuilt.
        set
        {
            this.m_circleCount = Mathf.Max(value, 1);
            if (this.graphic != null)
            {
                this.graphic.SetVerticesDirty();
            }
        }
        get
        {
            return this.m_circleCount;
        }
    }

    public int firstSample
    {
        set
        {
            this.m_firstSample = Mathf.Max(value, 2);
            if (this.graphic != null)
            {
                this.graphic.SetVerticesDirty();
            }
        }
        get
        {
            return this.m_firstSample;
        }
    }

    public int sampleIncrement
    {
        set
        {
            this.m_sampleIncrement = Mathf.Max(value, 1);
            if (this.graphic != null)
            {
                this.graphic.SetVerticesDirty();
            }
        }
        get
        {
            return this.m_sampleIncrement;
        }
    }

    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive())
        {
            return;
        }
        // Sum of the arithmetic series of per-ring sample counts; the defaults of 2 rings, 4 first
        // and +2 give 4 + 6 = 10 shadow copies, plus one for the original.
        int totalSamples = (this.m_firstSample * 2 + this.m_sampleIncrement * (this.m_circleCount - 1)) * this.m_circleCount / 2;
        verts.Capacity = verts.Count * (totalSamples + 1);
        int count = verts.Count;
        int start = 0;
        int sampleCount = this.m_firstSample;
        // Ring i sits at i/circleCount of effectDistance, so the outermost ring reaches the full
        // distance.
        float stepX = this.effectDistance.x / this.circleCount;
        float stepY = this.effectDistance.y / this.circleCount;
        for (int i = 1; i <= this.m_circleCount; i++)
        {
            float x = stepX * i;
            float y = stepY * i;
            float angleStep = 6.28318548f / sampleCount;
            // Odd rings start half an angle step round, even rings start at angle zero.
            float angle = (i % 2) * angleStep * 0.5f;
            for (int j = 0; j < sampleCount; j++)
            {
                int end = start + count;
                this.ApplyShadow(verts, this.effectColor, start, end, x * Mathf.Cos(angle), y * Mathf.Sin(angle));
                start = end;
                angle += angleStep;
            }
            sampleCount += this.m_sampleIncrement;
        }
    }
}
