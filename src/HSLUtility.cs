using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class HSLUtility
{
    #region HSLA Averaging
    public static HSLColor Average(HSLColor color1, HSLColor color2, float t = 0.5f)
    {
        float oneWayDistance = Mathf.Abs(color1.h - color2.h);                   
        float hue1 = color1.h;
        float hue2 = color2.h;

        float alternateOneWayDistance = Mathf.Abs(color1.h + 360 - color2.h);  
        if (alternateOneWayDistance < oneWayDistance)
        {
            hue1 = color1.h + 360;
            hue2 = color2.h;
            oneWayDistance = alternateOneWayDistance;
        }

        alternateOneWayDistance = Mathf.Abs(color1.h - (color2.h + 360));    
        if (alternateOneWayDistance < oneWayDistance)
        {
            hue1 = color1.h;
            hue2 = color2.h + 360;
            oneWayDistance = alternateOneWayDistance;
        }

        float hue, sat, lum, alpha;
        CalulateHSLA((hue1 < hue2), color1, color2, t, out hue, out sat, out lum, out alpha);
        hue = CalulateValue((hue1 < hue2), hue1, hue2, t) % 360;

        return new HSLColor(hue, sat, lum, alpha);
    }

    /// <summary>
    /// Calulates the HSLA values for two different colors, and populates the referenced vales.
    /// </summary>
    /// <param name="status">The status check for different hues.</param>
    /// <param name="color1">The first HSLColor object to use for calculation of the second object.</param>
    /// <param name="color2">The second HSLColor object to use for calculation of the first object.</param>
    /// <param name="t">The ratio until the average between the two values.</param>
    /// <param name="hue">The hue output.</param>
    /// <param name="saturation">The saturation output.</param>
    /// <param name="luminance">The luminance output.</param>
    /// <param name="alpha">The alpha output.</param>
    private static void CalulateHSLA(bool status, HSLColor color1, HSLColor color2, float t, out float hue, out float saturation, out float luminance, out float alpha)
    {
        hue = CalulateValue(status, color1.h, color2.h, t) % 360;
        saturation = CalulateValue(status, color1.s, color2.s, t);
        luminance = CalulateValue(status, color1.l, color2.l, t);
        alpha = CalulateValue(status, color1.a, color2.a, t);
    }

    /// <summary>
    /// Calulates the valid value based the parameters.
    /// </summary>
    /// <param name="valueASmaller">If true, the inherent value is A. With the valid order, this referenced the color1's value.</param>
    /// <param name="valA">The first value to use.</param>
    /// <param name="valB">The second value to use.</param>
    /// <param name="t">The ratio until the average between the two values.</param>
    /// <returns>The interpolated value.</returns>
    private static float CalulateValue(bool valueASmaller, float valA, float valB, float t)
    {
        if(valueASmaller)
        {
            return valA + (valB - valA) * t;
        }
        return valB + (valA - valB) * (1 - t);
    }
#endregion

#region Colors only
    public static Color AverageColor(Color color1, Color color2, float t = 0.5f)
    {
        return Average(HSLColor.FromRGBA(color1), HSLColor.FromRGBA(color2), t).ToRGBA();
    }

    /// <summary>
    /// Averages the color units based on hue in degrees as vectoral data.
    /// </summary>
    /// <param name="colors">The set of colors to average.</param>
    /// <returns>The average color.</returns>
    public static HSLColor Average(List<HSLColor> colors)
    {
        float xComp = 0;
        float yComp = 0;
        int colorCount = 0;

        float averageHue = 0;
        float averageSaturation = 0;
        float averageLuminance = 0;
        float averageAlpha = 0;

        foreach (var color in colors)
        {
            colorCount++;

            xComp += Mathf.Cos(color.h / 180 * Mathf.PI);
            yComp += Mathf.Sin(color.h / 180 * Mathf.PI);

            averageSaturation += color.s;
            averageLuminance += color.l;
            averageAlpha += color.a;
        }

        // Standardizes the values for the overall color list.
        xComp /= colorCount;
        yComp /= colorCount;
        averageHue = Mathf.Atan2(yComp, xComp) * 180 / Mathf.PI % 360;

        averageHue = averageHue < 0 ? averageHue + 360 : averageHue;
        averageSaturation /= colorCount;
        averageLuminance /= colorCount;
        averageAlpha /= colorCount;

        return new HSLColor(averageHue, averageSaturation, averageLuminance, averageAlpha);
    }

    public static Color AverageColor(IEnumerable<Color> colors)
    {
        List<HSLColor> hslColors = new List<HSLColor>();
        foreach (var color in colors)
        {
            hslColors.Add(HSLColor.FromRGBA(color));
        }

        return hslColors.Count > 0 ? Average(hslColors).ToRGBA() : Color.white;
    }
    #endregion
}
