using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills a solid object's shape with the texture of its behaviour, tiled through its material:
/// this one a rectangle, CircleImageDraw a circle and TriangleImgaeDraw a triangle. The texture of
/// a key ("component", "muwen", "gravity", "seesaw", "rotate", "move", "pitfall", "spring") is
/// UI/Texture/Scene/&lt;key&gt;.
/// </summary>
public class ImageDrawBase : RawImage
{
    /// <summary>
    /// Sets the texture of that key.
    /// </summary>
    public string TextureName
    {
        set { UpdateTexture(value); }
    }

    /// <summary>
    /// Shows the texture of the key, drawn through this graphic's own material so that the
    /// material's tiling applies.
    /// </summary>
    public void UpdateTexture(string key)
    {
        texture = UGUITexture.GetSceneTexture(key);
        material.mainTexture = texture;
    }
}
