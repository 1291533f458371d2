/*
 * Builds a rounded-rectangle texture in code. CreateRoundedRectangleTexture fills every pixel with
 * the first background colour and passes it through ColorBorder, which clears the corners, paints
 * a border band with an optional three-colour gradient, and darkens a band inside it via
 * DarkenColor. Only width and height are multiplied by the resolution multiplier; border sizes
 * stay in pixels.
 */
using System.Collections.Generic;
using UnityEngine;

public class RectangleCreator
{
    /// <summary>
    /// Index x + width*y stores rows from the bottom, as SetPixels32 reads them; Apply uploads the
    /// result.
    /// </summary>
    public static Texture2D CreateRoundedRectangleTexture(int resolutionmultiplier, int width, int height, int borderThickness, int borderRadius, int borderShadow, List<Color32> backgroundColors, List<Color32> borderColors,float initialShadowIntensity,float finalShadowIntensity)
    {
        width = width * resolutionmultiplier;
        height = height * resolutionmultiplier;
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        Color32[] pixels = new Color32[width * height];

        for (int x = 0; x < texture.width; x++)
        {
            for (int y = 0; y < texture.height; y++)
            {
                pixels[x + width * y] = backgroundColors[0];
                pixels[x + width * y] = ColorBorder(x, y, width, height, borderThickness, borderRadius, borderShadow, pixels[x + width * y], borderColors,initialShadowIntensity,finalShadowIntensity);
            }
        }

        texture.SetPixels32(pixels);
        texture.Apply();
        return texture;
    }

    private static Color32 ColorBorder(int x, int y, int width, int height, int borderThickness, int borderRadius, int borderShadow, Color32 initialColor, List<Color32> borderColors,float initialShadowIntensity,float finalShadowIntensity)
    {
        // Pixels inside the rectangle inset by thickness plus radius keep their colour; width 100,
        // thickness 4, radius 10 gives x from 14 up to, not including, 86.
        Rect centerTexture = new Rect(borderThickness + borderRadius, borderThickness + borderRadius, width - (2 * (borderThickness + borderRadius)), height - (2 * (borderThickness + borderRadius)));

        Vector2 pixel = new Vector2(x, y);

        if (centerTexture.Contains(pixel))
        {
            return initialColor;
        }
        // Other pixels get a reference point: the corner circle centre, or the nearest point on
        // the inset line along an edge. A pixel left at the zero point keeps its colour.
        Vector2 center = Vector2.zero;
        if (x < borderThickness + borderRadius)
        {
            if (y < borderRadius + borderThickness)
            {
                center = new Vector2(borderRadius + borderThickness, borderRadius + borderThickness);
            }
            else if (y > height - (borderRadius + borderThickness))
            {
                center = new Vector2(borderRadius + borderThickness, height - (borderRadius + borderThickness));
            }
            else
            {
                center = new Vector2(borderRadius + borderThickness, y);
            }
        }
        else if (x > width - (borderRadius + borderThickness))
        {
            if (y < borderRadius + borderThickness)
            {
                center = new Vector2(width - (borderRadius + borderThickness), borderRadius + borderThickness);
            }
            else if (y > height - (borderRadius + borderThickness))
            {
                center = new Vector2(width - (borderRadius + borderThickness), height - (borderRadius + borderThickness));
            }
            else
            {
                center = new Vector2(width - (borderRadius + borderThickness), y);
            }
        }
        else
        {
            if (y < borderRadius + borderThickness)
            {
                center = new Vector2(x, borderRadius + borderThickness);
            }
            else if (y > height - (borderRadius + borderThickness))
            {
                center = new Vector2(x, height - (borderRadius + borderThickness));
            }
        }
        if (!center.Equals(Vector2.zero))
        {
            float distance = Vector2.Distance(pixel, center);
            // With radius 10 and thickness 4, distance above 15 is clear, above 11 is border, and
            // up to 11 may be shadow.
            if (distance > borderRadius + borderThickness + 1)
            {
                return Color.clear;
            }
            else if (distance > borderRadius + 1)
            {
                if (borderColors.Count > 2)
                {
                    float shadow = distance - borderRadius;
                    // The border fades from borderColors[2] inside through [1] to [0] outside;
                    // thickness 4 and distance 11.5 give shadow 1.5 and a 0.75 blend toward [1].
                    if (shadow < borderThickness / 2)
                    {
                        return Color32.Lerp(borderColors[2], borderColors[1], (float)(shadow / (borderThickness / 2d)));
                    }
                    else
                    {
                        return Color32.Lerp(borderColors[1], borderColors[0], (float)((shadow - (borderThickness / 2d)) / (borderThickness / 2d)));
                    }
                }
                else if (borderColors.Count > 0)
                {
                    return borderColors[0];
                }
            }
            else if (distance > borderRadius - borderShadow + 1)
            {
                // Radius 10, borderShadow 4, intensities 0.5 and 0.1, distance 8 give 0.5 and a
                // 0.3 blend toward black. With borderShadow 0 this branch is unreachable, so the
                // division never runs.
                float shadow = (distance - (borderRadius - borderShadow)) / borderShadow;
                float intemsity = initialShadowIntensity - finalShadowIntensity;

                return DarkenColor(initialColor, intemsity * shadow + finalShadowIntensity);
            }
        }

        return initialColor;
    }

    /// <summary>
    /// Color32.Lerp clamps shadowIntensity to 0..1.
    /// </summary>
    private static Color32 DarkenColor(Color32 color, float shadowIntensity)
    {
        return Color32.Lerp(color, Color.black, shadowIntensity);
    }
}
