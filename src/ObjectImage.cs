/*
 * Shows a scene picture. Awake finds the Image, and Start loads the sprite named by "texture" from
 * Resources under "UI/Texture/Scene/", then sizes and places it from "size" and "linepos".
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class ObjectImage : EffectWidget
{
    public JsonData Json_LineData;

    private Image Icon_image;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
        Icon_image = WJUtils.FindComponent<Image>(gameObject, "Icon_image");
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        InitData();
    }

    void InitData()
    {
        string icon = Json_LineData["texture"].ToString();
        // Resources.Load returns null when no sprite exists at that path, which leaves the Image
        // with no sprite.
        Icon_image.sprite = Resources.Load<Sprite>("UI/Texture/Scene/" + icon);
        string[] PosList = Json_LineData["linepos"].ToString().Split('|');
        string[] SizeList = Json_LineData["size"].ToString().Split('|');
        // Only the first two '|'-separated parts are parsed, e.g. "400|300" gives a 400 by 300
        // image.
        Icon_image.rectTransform.sizeDelta = new Vector2(float.Parse(SizeList[0]), float.Parse(SizeList[1]));
        Icon_image.rectTransform.anchoredPosition = new Vector2(float.Parse(PosList[0]), float.Parse(PosList[1]));
    }
}
