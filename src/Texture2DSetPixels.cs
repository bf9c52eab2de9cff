/*
 * Tints up to the first three mip levels of a copy of the renderer's texture a third of the way
 * toward red, green and blue, then uploads them.
 */
using UnityEngine;

public class Texture2DSetPixels : MonoBehaviour {

    void Start()
    {
        Renderer renderer = GetComponent<Renderer>();
        Texture2D texture = Instantiate(renderer.material.mainTexture) as Texture2D;
        renderer.material.mainTexture = texture;
        Color[] colors = new Color[] { Color.red, Color.green, Color.blue };

        for (int i = Mathf.Min(3, texture.mipmapCount), a = 0; a < i; a++)
        {
            Color[] mipColors = texture.GetPixels(a);

            for (int j = 0; j < mipColors.Length; j++)
            {
                mipColors[j] = Color.Lerp(mipColors[j], colors[a], 0.33f);
            }
            texture.SetPixels(mipColors, a);
        }
        // Passing false keeps the tinted mips instead of regenerating them from level zero.
        texture.Apply(false);
    }
}
