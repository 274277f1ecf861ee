using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls the texture of the RawImage on the same object: with NeedMoveUV set, the texture moves
/// by HorizontalSpeed and VerticalSpeed (texture widths and heights per second) each frame. With
/// NeedSelfAdaption set, the texture repeats to fit the object's shown size instead of stretching.
/// </summary>
public class RawImageMove : MonoBehaviour
{
    public float VerticalSpeed;
    public float HorizontalSpeed;
    public bool NeedMoveUV;
    public bool NeedSelfAdaption;

    void Update()
    {
        RawImage image = GetComponent<RawImage>();
        if (image == null)
        {
            return;
        }
        Rect uv = image.uvRect;
        if (NeedSelfAdaption && image.texture != null)
        {
            RectTransform rect = image.rectTransform;
            uv.width = rect.rect.width * rect.localScale.x / image.texture.width;
            uv.height = rect.rect.height * rect.localScale.y / image.texture.height;
        }
        if (NeedMoveUV)
        {
            uv.x = Mathf.Repeat(uv.x + HorizontalSpeed * Time.deltaTime, 1);
            uv.y = Mathf.Repeat(uv.y + VerticalSpeed * Time.deltaTime, 1);
        }
        image.uvRect = uv;
    }
}
