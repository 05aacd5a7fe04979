/*
 * Serializable look of a dashed ring: dash, gap and width lengths, radius, tint color and
 * material.
 */
using UnityEngine;

[System.Serializable]
public class Ring
{
    public float RingSegmentLength;
    public float RingGapLength;
    public float RingWidth;
    public float Radius = 10;

    public RingColors Colors;

    public Material RingMaterial;

}

[System.Serializable]
public class RingColors
{
    public Color MainColor;
}
