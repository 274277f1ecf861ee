/*
 * Places a hinge mount from the "pos" entry ("x|y") of its JSON record. SetTriggerLine lets one
 * line body connect to the hinge.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ObjectMountPoint : EffectWidget {

    public JsonData Json_LineData;
    HingeJoint2D sHingeJoint2D;

    Rigidbody2D LineRigidbody;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        sHingeJoint2D = WJUtils.FindComponent<HingeJoint2D>(gameObject, "ObjIcon");
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        InitData();
    }

    public void SetTriggerLine(Rigidbody2D line)
    {
        // Only the first line is accepted. Later calls return here, so the hinge stays joined to
        // that body.
        if (LineRigidbody != null)
        {
            return;
        }
        LineRigidbody = line;
        sHingeJoint2D.connectedBody = line;
    }

    public void InitData()
    {
        string[] p_position = Json_LineData["pos"].ToString().Split('|');

        // Position is read at Start, after Awake has found the hinge.
        WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon").anchoredPosition = new Vector2(float.Parse(p_position[0]), float.Parse(p_position[1]));
    }
}
