/*
 * Converts colours between RGB and HSL with every channel in [0..1], and packs an HSL triple into
 * a Color32. RGBTex2HSL runs RGBtoHSL over every pixel, and DecodeHSLColor reverses
 * EncodeHSLColor.
 */
using UnityEngine;

internal class ColorRGB
{
    // Given R,G,B are [0..1]
    // Output H,S,L are [0..1]
    public static void RGBtoHSL(float r, float g, float b, out float h, out float s, out float l)
    {
	    h = 0.0f;
	    s = 0.0f;
	    l = 0.0f;
        float v = Mathf.Max(r, Mathf.Max(g, b));
        float m = Mathf.Min(r, Mathf.Min(g, b));
        l = (m + v) / 2.0f;
        // Greys have equal max and min, so only lightness remains.
        if (v == m)
        {
            s = 0.0f;
            h = 0.0f;
        }
        else
        {
            // s
            if (l < 0.5)
            {
                s = (v - m) / (v + m);
            }
            else
            {
                s = (v - m) / (2.0f - v - m);
            }

            // h
            if (v == r)
            {
                h = (g - b) / (v - m);
            }
            if (v == g)
            {
                h = 2.0f + (b - r) / (v - m);
            }
            if (v == b)
            {
                h = 4.0f + (r - g) / (v - m);
            }
        }
        // Maps the six hue sectors onto [0..1]; a negative hue from the red sector wraps by adding
        // 1.
        h = h * 0.16666667f;
        if (h < 0.0f)
        {
            h = h + 1.0f;
        }
	    h = Mathf.Clamp01(h);
	    s = Mathf.Clamp01(s);
	    l = Mathf.Clamp01(l);
    }

    // Input h,s,l is [0..1]
    // Output r,g,b is clamped to [0..1]
    public static void HSLtoRGB(float h, float s, float l, out float r, out float g, out float b)
    {
        r = 0.0f;
        g = 0.0f;
        b = 0.0f;
	    
        if (s == 0.0f)
        {
            r = l;
            g = l;
            b = l;
        }
        else
        {
            float temp1 = 0.0f;
            if (l < 0.5f)
            {
                // temp1 and temp2 are the upper and lower bounds each channel is interpolated
                // between.
                temp1 = l * (1.0f + s);
            }
            else
            {
                temp1 = l + s - l * s;
            }

            float temp2 = 2.0f * l - temp1;

            float temp3 = 0.0f;
            // Red, green and blue are read at hue offsets of +1/3, 0 and -1/3, wrapped back into
            // [0..1].
            temp3 = h + 0.33333f;
            if(temp3 > 1.0f)
                temp3--;
            HSLtoRGB_Subfunction(out r, temp1, temp2, temp3);

            temp3 = h;
            HSLtoRGB_Subfunction(out g, temp1, temp2, temp3);

            temp3 = h - 0.33333f;
            if(temp3 < 0.0f)
                temp3++;
            HSLtoRGB_Subfunction(out b, temp1, temp2, temp3);
        }
		r = Mathf.Clamp01( r );
		g = Mathf.Clamp01( g );
		b = Mathf.Clamp01( b );
    }

    public static void HSLtoRGB_Subfunction(out float c, float temp1, float temp2, float temp3)
    {
        // Rises linearly over the first sixth, holds temp1 until one half, falls until two thirds,
        // then stays at temp2.
        if ((temp3 * 6.0f) < 1.0f)
        {
            c = temp2 + (temp1 - temp2) * 6.0f * temp3;
        }
        else if ((temp3 * 2.0f) < 1.0f)
        {
            c = temp1;
        }
        else if ((temp3 * 3.0f) < 2.0f)
        {
            c = (temp2 + (temp1 - temp2) * (0.66666f - temp3) * 6.0f);
        }
        else
        {
            c = temp2;
        }
    }

    public static Vector3[] RGBTex2HSL(Texture2D texture)
    {
	   int size = texture.width * texture.height;
	   Vector3[] colorsHSL = new Vector3[size];
	   Color[] colorsRGB = texture.GetPixels();
 	   float h, s, l;
	   for(int i = 0; i < size; i++)
	   {
		RGBtoHSL(colorsRGB[i].r, colorsRGB[i].g, colorsRGB[i].b, out h, out s, out l);
		colorsHSL[i] = new Vector3(h, s, l);
	   }

	   return colorsHSL;
    }

    public static Color EncodeHSLColor( Vector3 vColor )
    {
	// Hue gets 15 bits so it fits a positive short split across r and g; saturation and lightness
	// get 8 bits each. Example: h=0.5 gives 16383 = 0x3FFF, so r=0xFF, g=0x3F.
	short intH = (short)(vColor.x * 32767.0f);
	byte intS = (byte)(vColor.y * 255.0f);
	byte intL = (byte)(vColor.z * 255.0f);
	Color32 	color;
	color.r = (byte)(intH & 0x00FF);
	color.g = (byte)((intH & 0xFF00) >> 8);
	color.b = intS;
	color.a = intL;
	return color;
    }
    
    public static Vector3 DecodeHSLColor( Color32 color )
    {
	   // g is the high byte and r the low byte; 16383 decodes to about 0.49998.
	   short intH = (short)((color.g << 8) | color.r);
	   byte intS = color.b;
	   byte intL = color.a;
	   float h = (float)intH / (32767.0f);
        float s = (float)intS / (255.0f);
        float l = (float)intL / (255.0f);
       return new Vector3(h, s, l);
    }
}
