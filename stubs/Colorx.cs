// Replacement for the Colorx helper script: blends two colours through hue, saturation and
// brightness instead of through red, green and blue.
using System;
using UnityEngine;

public static class Colorx
{
    public static Color Slerp(Color a, Color b, float t)
    {
        return HSBColor.Lerp(HSBColor.FromColor(a), HSBColor.FromColor(b), t).ToColor();
    }
}

/// <summary>A colour as hue, saturation, brightness and alpha, each 0..1.</summary>
internal struct HSBColor
{
    public float h, s, b, a;

    public HSBColor(float h, float s, float b, float a)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = a;
    }

    public static HSBColor FromColor(Color c)
    {
        float max = Math.Max(c.r, Math.Max(c.g, c.b));
        float min = Math.Min(c.r, Math.Min(c.g, c.b));
        float range = max - min;
        float hue = 0f;
        if (range > 0f)
        {
            if (max == c.r) hue = (c.g - c.b) / range;
            else if (max == c.g) hue = 2f + (c.b - c.r) / range;
            else hue = 4f + (c.r - c.g) / range;
            hue /= 6f;
            if (hue < 0f) hue += 1f;
        }
        return new HSBColor(hue, max > 0f ? range / max : 0f, max, c.a);
    }

    public Color ToColor()
    {
        float sector = (h - (float)Math.Floor(h)) * 6f;
        int i = (int)sector % 6;
        float f = sector - (int)sector;
        float p = b * (1f - s), q = b * (1f - s * f), u = b * (1f - s * (1f - f));
        switch (i)
        {
            case 0: return new Color(b, u, p, a);
            case 1: return new Color(q, b, p, a);
            case 2: return new Color(p, b, u, a);
            case 3: return new Color(p, q, b, a);
            case 4: return new Color(u, p, b, a);
            default: return new Color(b, p, q, a);
        }
    }

    /// <summary>Hue goes the short way round; a black end keeps the other end's hue and
    /// saturation, a grey end keeps the other end's hue.</summary>
    public static HSBColor Lerp(HSBColor x, HSBColor y, float t)
    {
        float hue, sat;
        if (x.b == 0f) { hue = y.h; sat = y.s; }
        else if (y.b == 0f) { hue = x.h; sat = x.s; }
        else
        {
            if (x.s == 0f) hue = y.h;
            else if (y.s == 0f) hue = x.h;
            else hue = Mathf.Repeat(Mathf.LerpAngle(x.h * 360f, y.h * 360f, t), 360f) / 360f;
            sat = Mathf.Lerp(x.s, y.s, t);
        }
        return new HSBColor(hue, sat, Mathf.Lerp(x.b, y.b, t), Mathf.Lerp(x.a, y.a, t));
    }
}
