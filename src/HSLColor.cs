using System.Linq;
using UnityEngine;
public struct HSLColor
{
    private float m_h;
    private float m_s;
    private float m_l;
    private float m_a;

    // (h, s, l) triple where h=[0,360], s=[0,1], and l=[0,1]
    // a=[0,1]
    public HSLColor(float h, float s, float l, float a)
    {
        m_h = Mathf.Clamp(h, 0f, 360f);
        m_s = Mathf.Clamp01(s);
        m_l = Mathf.Clamp01(l);
        m_a = Mathf.Clamp01(a);
    }
    public HSLColor(float h, float s, float l)
    {
        m_h = Mathf.Clamp(h, 0f, 360f);
        m_s = Mathf.Clamp01(s);
        m_l = Mathf.Clamp01(l);
        m_a = 1f;
    }
    public HSLColor(Color c)
    {
        HSLColor temp = HSLColor.FromRGBA(c);
        m_h = Mathf.Clamp(temp.h, 0f, 360f);
        m_s = Mathf.Clamp01(temp.s);
        m_l = Mathf.Clamp01(temp.l);
        m_a = Mathf.Clamp01(temp.a);
    }

    // hue, [0, 360]
    public float h
    {
        get
        {
            return m_h;
        }
        set
        {
            m_h = Mathf.Clamp(value, 0f, 360f);
        }
    }

    // saturation [0, 1]
    public float s
    {
        get
        {
            return m_s;
        }
        set
        {
            m_s = Mathf.Clamp01(value);
        }
    }

    // lightness [0, 1]
    public float l
    {
        get
        {
            return m_l;
        }
        set
        {
            m_l = Mathf.Clamp01(value);
        }
    }

    // alpha [0, 1]
    public float a
    {
        get
        {
            return m_a;
        }
        set
        {
            m_a = Mathf.Clamp01(value);
        }
    }

    public static HSLColor FromRGBA(Color c)
    {
        // all values are assumed to have the range [0, 1]  
        float max = Mathf.Max(Mathf.Max(c.r, c.g), c.b);
        float min = Mathf.Min(Mathf.Min(c.r, c.g), c.b);

        // the hue
        float h;

        // the saturation
        float s;

        // the lightness
        float l = (max + min) / 2.0f;

        if (max == min)
        {
            // ok, we are in grey scale so set hue and saturation to zero
            s = 0f;
            h = 0f;
        }
        else
        {
            // get the difference between maximum and minimum
            float diff = (max - min);

            // calculate saturation
            s = (l <= 0.5f) ? (diff / (max + min)) : (diff / (2 - max - min));

            // calculate hue
            h = 0f;

            // we use if-else since switch does not work with floats and '=='
            if (c.r == max)
            {
                h = (c.g - c.b) / diff;
            }
            else if (c.g == max)
            {
                h = 2.0f + (c.b - c.r) / diff;
            }
            else if (c.b == max)
            {
                h = 4.0f + (c.r - c.g) / diff;
            }

            // normalize hue
            h = Mathf.Repeat(h * 60f, 360f);
        }

        return new HSLColor(h, s, l, c.a);
    }

    public Color ToRGBA()
    {
        float r;
        float g;
        float b;

        float alpha = a;
        float temp2;

        // calculate temporary value
        // we calculate them the 'inverted' values if lig > .5f, otherwise the 'standard'
        temp2 = (l <= 0.5f) ? l * (1 + s) : (l + s) - (l * s);

        // the variable that holds the value for the temporary variable 1
        float temp1;

        // calclulate temporary value #1
        temp1 = 2.0f * l - temp2;

        if (s == 0.0f)
        {
            // the easy case: there is no saturation, so it's grey
            // all output values are the same: lightness
            float lightness = l;

            b = lightness;
            g = lightness;
            r = lightness;
        }
        else
        {
            // calculate the output values for each color via lookups    
            r = Value(temp1, temp2, h + 120f);
            g = Value(temp1, temp2, h);
            b = Value(temp1, temp2, h - 120f);
        }

        return new Color(r, g, b, alpha);
    }

    private static float Value(float n1, float n2, float hue)
    {
        hue = Mathf.Repeat(hue, 360f); // wrap around the hue circle if needed

        // decide which case fits current hue degree and return corresponding value
        if (hue < 60f)
        {
            // ramp up
            return n1 + (n2 - n1) * hue / 60f;
        }
        else if (hue < 180f)
        {
            // highest value
            return n2;
        }
        else if (hue < 240f)
        {
            // ramp down
            return n1 + (n2 - n1) * (240f - hue) / 60f;
        }

        // lowest value
        return n1;
    }

    // allow implicit conversion from HSLColor to Color
    // also allow implicit conversion from Color to HSLColor
    public static implicit operator HSLColor(Color color)
    {
        return HSLColor.FromRGBA(color);
    }

    public static implicit operator Color(HSLColor hslColor)
    {
        return hslColor.ToRGBA();
    }
}
