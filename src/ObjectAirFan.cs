/*
 * Places a fan from level JSON and pushes physics bodies that stay inside its area trigger along
 * the icon's local right axis. Awake finds the icon, the area rect, its box collider and its
 * ColliderMessage relay, and subscribes to trigger-stay. Start then reads the JSON and sizes the
 * area and collider. Player balls and line bodies get a unit push on each call, and gravity solids
 * get twenty times that.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class ObjectAirFan : EffectWidget
{
    /// <summary>
    /// Level entry with "area" (width|height), "pos" (x|y) and "rotate" (degrees), read by
    /// InitData.
    /// </summary>
    public JsonData Json_LineData;

    private RectTransform ObjIcon;
    private RectTransform ObjArea;
    private BoxCollider2D ObjAreaCollider;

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

    private void InitUI()
    {
        ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
        ObjArea = WJUtils.FindComponent<RectTransform>(gameObject, "area");
        ObjAreaCollider = WJUtils.FindComponent<BoxCollider2D>(gameObject, "area");
        ColliderMessage Area_ColliderMessage = WJUtils.FindComponent<ColliderMessage>(gameObject, "area");
        // The handler adds force on every stay call, so the push builds up for as long as a body
        // remains inside rather than acting once.
        Area_ColliderMessage.ED_TriggerStay2D += EDTriggerStay2D;
    }

    /// <summary>
    /// The push follows ObjIcon's world-space right vector, so the rotation set in InitData aims
    /// the fan.
    /// </summary>
    private void EDTriggerStay2D(Collider2D ball, ColliderMessage p2)
    {
        ColliderMessage _colliderMessage = ball.gameObject.GetComponent<ColliderMessage>();
        if(_colliderMessage != null)
        {
            if (_colliderMessage.mColliderType == ColliderMessage.ColliderType.PlayerBall)
            {
                // transform.right has length 1, so this is a force of magnitude 1 per call.
                ball.gameObject.GetComponent<Rigidbody2D>().AddForce(ObjIcon.transform.right);

            }
            else if (_colliderMessage.mColliderType == ColliderMessage.ColliderType.GravitySolid)
            {
                // A gravity solid gets 20 per call, e.g. the same fan moves it twenty times as
                // hard as a player ball.
                ball.gameObject.GetComponent<Rigidbody2D>().AddForce(ObjIcon.transform.right * 20);
            }
        }else if(ball.name == "cc2d" || ball.name == "DrawStart")
        {
            // Pieces named "cc2d" or "DrawStart" have no ColliderMessage of their own, so the type
            // is read from the parent and the force goes to the parent's Rigidbody2D.
            _colliderMessage = ball.transform.parent.gameObject.GetComponent<ColliderMessage>();
            if (_colliderMessage.mColliderType == ColliderMessage.ColliderType.Line)
            {
                ball.transform.parent.gameObject.GetComponent<Rigidbody2D>().AddForce(ObjIcon.transform.right);
            }
        }
    }
    public void InitData()
    {
        // Both strings are split on '|' and only the first two parts are parsed, e.g. "300|120"
        // gives a 300 by 120 area.
        string[] _AreaList = Json_LineData["area"].ToString().Split('|');
        string[] _PosList = Json_LineData["pos"].ToString().Split('|');
        float _rotation = float.Parse(Json_LineData["rotate"].ToString());
        ObjArea.sizeDelta = new Vector2(float.Parse(_AreaList[0]), float.Parse(_AreaList[1]));
        ObjIcon.anchoredPosition = new Vector2(float.Parse(_PosList[0]), float.Parse(_PosList[1]));
        ObjIcon.transform.localEulerAngles = new Vector3(0f, 0f, _rotation);
        // The box is centred at half the width, so it spans local x from 0 to the width, e.g.
        // width 300 gives offset (150, 0) and a span of 0..300.
        ObjAreaCollider.offset = new Vector2(ObjArea.sizeDelta.x * 0.5f, 0);
        ObjAreaCollider.size = ObjArea.sizeDelta;
    }
}
