/*
 * Places a fixed object from the JSON position and rotation. OpenRigidbody later switches an
 * existing Rigidbody2D on the icon to Dynamic, and does nothing if the icon has none.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

class ObjectFix : EffectWidget
{
    /// <summary>
    /// Level entry with "pos" as an "x|y" string and "rotate" in degrees.
    /// </summary>
    public JsonData Json_LineData;
    public RectTransform ObjIcon;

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
        ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
    }

    public void InitData()
    {
        string[] _PosList = Json_LineData["pos"].ToString().Split('|');
        float _rotation = float.Parse(Json_LineData["rotate"].ToString());

        ObjIcon.anchoredPosition = new Vector2(float.Parse(_PosList[0]), float.Parse(_PosList[1]));
        ObjIcon.transform.localEulerAngles = new Vector3(0f, 0f, _rotation);
    }

    public void OpenRigidbody()
    {
        Rigidbody2D sRigidbody2D = ObjIcon.gameObject.GetComponent<Rigidbody2D>();
        if (sRigidbody2D == null) return;
        sRigidbody2D.bodyType = RigidbodyType2D.Dynamic;
    }
}
