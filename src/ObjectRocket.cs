/*
 * Keeps RocketMoveModel as a template placed from "pos" and "rotate", and keeps one live copy of
 * it ready. SetTriggerLine hands a line body to the ready copy and then spawns its replacement.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ObjectRocket : EffectWidget {

    public JsonData Json_LineData;

    RocketMove RocketMoveModel;
    RocketMove ReadyRocket;


    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        RocketMoveModel = WJUtils.FindComponent<RocketMove>(gameObject, "ObjRocket");
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        // InitData runs first so every copy takes the model's position and rotation.
        InitData();
        InstantiateRocket();
    }

    void InstantiateRocket()
    {
        ReadyRocket = Instantiate(RocketMoveModel, transform);
        // Activated explicitly so the copy is live whatever the model's own active state is.
        ReadyRocket.gameObject.SetActive(true);
    }

    public void SetTriggerLine(Rigidbody2D line)
    {
        ReadyRocket.SetTriggerLine(line);
        InstantiateRocket();
    }

    public void InitData()
    {
        string[] p_position = Json_LineData["pos"].ToString().Split('|');
        float lineRotate = float.Parse(Json_LineData["rotate"].ToString());

        RectTransform ObjIcon = RocketMoveModel.GetComponent<RectTransform>();
        ObjIcon.anchoredPosition = new Vector2(float.Parse(p_position[0]), float.Parse(p_position[1]));
        ObjIcon.localEulerAngles = new Vector3(0, 0, lineRotate);
    }
}
