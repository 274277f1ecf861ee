using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the texture of a solid object's behaviour, tiled through its material: this one for a
/// rectangular solid, CircleImageDraw for a round one and TriangleImgaeDraw for a triangular one.
/// Cutting the texture to the shape is the renderer's part, which is left out. The texture of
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
