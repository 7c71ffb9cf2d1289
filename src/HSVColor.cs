/*
 * Converts a hue in degrees, with saturation and value in 0–1, into a Unity Color. The components
 * below use it to cycle colors.
 */
using UnityEngine;

public class HSVColor
{
    public static Color HSVToRGB(float h, float s, float v)
    {
        if (s == 0)
        {
            return new Color(v, v, v);
        }
        // Hue is split into a sector index i and a fraction f. For example, h=90, s=1, v=1 gives
        // i=1, f=0.5, q=0.5 and p=0, so case 1 returns (0.5, 1, 0).
        h /= 60;
        int i = Mathf.FloorToInt(h);

        float f = h - i;
        float p = v * (1 - s);
        float q = v * (1 - s * f);
        float t = v * (1 - s * (1 - f));
        switch (i)
        {
            case 0:
                return new Color(v, t, p);
            case 1:
                return new Color(q, v, p);
            case 2:
                return new Color(p, v, t);
            case 3:
                return new Color(p, q, v);
            case 4:
                return new Color(t, p, v);
            default:
                return new Color(v, p, q);
        }
    }
}
