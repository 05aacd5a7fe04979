using UnityEngine;

/// <summary>
/// Colour helpers.
/// </summary>
public static class ColorUtils
{
    /// <summary>
    /// Parses "RRGGBB" (no #) into a Color with alpha 1: "FF6600" gives RGBA(1, 0.4, 0, 1).
    /// </summary>
    public static Color HexToRGB(string hex)
    {
        float r = System.Convert.ToInt32(hex.Substring(0, 2), 16) / 255f;
        float g = System.Convert.ToInt32(hex.Substring(2, 2), 16) / 255f;
        float b = System.Convert.ToInt32(hex.Substring(4, 2), 16) / 255f;
        return new Color(r, g, b, 1f);
    }
}
