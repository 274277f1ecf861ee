/*
 * Positions, sizes and rotates an icon from its JSON record ("pos" and "size" are "x|y" pairs,
 * "rotate" is in degrees). The BoxCollider2D gets the same size, so the collision area matches the
 * image.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ObjectNoDraw : EffectWidget {

    public JsonData Json_LineData;
    RawImage mRaw_ObjIcon;
    BoxCollider2D sBoxCollider;
    Vector3[] mLis_Position;
    Vector2[] mLis_Position2D;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        InitUI();
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        InitData();
    }

    void InitUI()
    {
        mRaw_ObjIcon = WJUtils.FindComponent<RawImage>(gameObject, "ObjIcon");
        sBoxCollider = WJUtils.FindComponent<BoxCollider2D>(gameObject, "ObjIcon");
    }

    void InitData()
    {
        string[] p_size = Json_LineData["size"].ToString().Split('|');

        string[] p_position = Json_LineData["pos"].ToString().Split('|');
        float lineRotate = float.Parse(Json_LineData["rotate"].ToString());

        mRaw_ObjIcon.rectTransform.anchoredPosition = new Vector2(float.Parse(p_position[0]), float.Parse(p_position[1]));

        mRaw_ObjIcon.rectTransform.sizeDelta = new Vector2(float.Parse(p_size[0]), float.Parse(p_size[1]));
        // Uses the same parsed size as the image, so the two stay matched whenever "size" changes.
        sBoxCollider.size = new Vector2(float.Parse(p_size[0]), float.Parse(p_size[1]));

        mRaw_ObjIcon.rectTransform.localEulerAngles = new Vector3(0, 0, lineRotate);
    }
}
