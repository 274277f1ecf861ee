/*
 * Shows a single configured image. InitData loads the sprite named by texture from the line
 * texture folder and applies the JSON rotation, size and position to its rect. It runs from
 * SuperOnStart and is also public.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ObjectTipsArc : EffectWidget
{
    public JsonData Json_LineData;
    private Image mIcon_image;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
        mIcon_image = WJUtils.FindComponent<Image>(gameObject, "Icon_image");
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        InitData();
    }

    public void InitData()
    {
        string texture = Json_LineData["texture"].ToString();
        string[] linepos = Json_LineData["linepos"].ToString().Split('|');
        string[] size = Json_LineData["size"].ToString().Split('|');
        float rotate = float.Parse(Json_LineData["rotate"].ToString());
        // If no sprite has that name, the Image is left without a sprite, but its size and
        // placement still apply.
        mIcon_image.sprite = Resources.Load<Sprite>("UI/Texture/Line/" + texture);

        mIcon_image.rectTransform.localEulerAngles = new Vector3(0, 0, rotate);
        mIcon_image.rectTransform.sizeDelta = new Vector2(float.Parse(size[0]), float.Parse(size[1]));
        mIcon_image.rectTransform.anchoredPosition = new Vector2(float.Parse(linepos[0]), float.Parse(linepos[1]));
    }
}
