// Stand-in for the community TextureScale script that GameManager calls: a small bilinear resize
// of the engine stand-in's Texture2D.
using UnityEngine;

public static class TextureScale
{
    /// <summary>
    /// Works on the calling thread only, whereas the community script divides the rows among worker
    /// threads.
    /// </summary>
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        Color[] src = tex.GetPixels();
        int w = tex.width, h = tex.height;
        var dst = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            float fy = newHeight > 1 ? (float)y * (h - 1) / (newHeight - 1) : 0;
            int y0 = (int)fy, y1 = Mathf.Min(y0 + 1, h - 1);
            for (int x = 0; x < newWidth; x++)
            {
                float fx = newWidth > 1 ? (float)x * (w - 1) / (newWidth - 1) : 0;
                int x0 = (int)fx, x1 = Mathf.Min(x0 + 1, w - 1);
                Color top = Lerp(src[y1 * w + x0], src[y1 * w + x1], fx - x0);
                Color bottom = Lerp(src[y0 * w + x0], src[y0 * w + x1], fx - x0);
                dst[y * newWidth + x] = Lerp(bottom, top, fy - y0);
            }
        }
        tex.Reinitialize(newWidth, newHeight);
        tex.SetPixels(dst);
        tex.Apply();
    }

    static Color Lerp(Color a, Color b, float t) => a + (b - a) * t;
}
