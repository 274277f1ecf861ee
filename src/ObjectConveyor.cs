/*
 * Moves bodies resting on a conveyor belt laid out from JSON. Awake finds the icon and subscribes
 * to collision-stay on the child "collider_top". Start reads size, position, rotation and
 * friction, sizes that collider to its rect and sets the belt's scroll speed. On each contact call
 * the body is pushed along the icon's right axis. Player balls and gravity solids get 0.05 times
 * Friction, and bodies typed Line get 0.01 times Friction. Line pieces found through a "cc2d" or
 * "DrawStart" child get a flat 0.005 with no Friction applied.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class ObjectConveyor : EffectWidget
{
    public JsonData Json_LineData;
    /// <summary>
    /// Stays 1 until InitData replaces it with "friction"; it scales both the push and the scroll
    /// speed.
    /// </summary>
    private float Friction = 1;

    private RectTransform ObjIcon;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
        WJUtils.FindComponent<ColliderMessage>(gameObject, "collider_top").ED_CollisionStay2D += OnCollideConveyor;
    }

    void OnCollideConveyor(Collision2D ball, ColliderMessage p2)
    {
        ColliderMessage _colliderMessage = ball.gameObject.GetComponent<ColliderMessage>();
        if (_colliderMessage != null)
        {
            if (_colliderMessage.mColliderType == ColliderMessage.ColliderType.PlayerBall)
            {
                // For example, friction 2 gives a force of 0.05 * 2 = 0.1 per call along the belt.
                ball.gameObject.GetComponent<Rigidbody2D>().AddForce(ObjIcon.transform.right * 0.05f * Friction);
            }
            else if (_colliderMessage.mColliderType == ColliderMessage.ColliderType.GravitySolid)
            {
                ball.gameObject.GetComponent<Rigidbody2D>().AddForce(ObjIcon.transform.right * 0.05f * Friction);
            }
            else if(_colliderMessage.mColliderType == ColliderMessage.ColliderType.Line)
            {
                ball.gameObject.GetComponent<Rigidbody2D>().AddForce(ObjIcon.transform.right * 0.01f * Friction);
            }
        }
        else if (ball.gameObject.name == "cc2d" || ball.gameObject.name == "DrawStart")
        {
            _colliderMessage = ball.transform.parent.gameObject.GetComponent<ColliderMessage>();
            if (_colliderMessage.mColliderType == ColliderMessage.ColliderType.Line)
            {
                // Friction is not applied here, so this push is the same on every belt.
                ball.transform.parent.gameObject.GetComponent<Rigidbody2D>().AddForce(ObjIcon.transform.right * 0.005f);
            }
        }
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        InitData();
    }
    public void InitData()
    {
        string[] _SizeList = Json_LineData["size"].ToString().Split('|');
        string[] _PosList = Json_LineData["pos"].ToString().Split('|');
        float _rotation = float.Parse(Json_LineData["rotate"].ToString());
        float _friction = float.Parse(Json_LineData["friction"].ToString());

        ObjIcon.sizeDelta = new Vector2(float.Parse(_SizeList[0]), float.Parse(_SizeList[1]));
        ObjIcon.anchoredPosition = new Vector2(float.Parse(_PosList[0]), float.Parse(_PosList[1]));
        ObjIcon.transform.localEulerAngles = new Vector3(0f, 0f, _rotation);

        // The rect is read after ObjIcon has been resized above. If collider_top's rect depends on
        // ObjIcon, moving this line earlier would use the old size.
        WJUtils.FindComponent<BoxCollider2D>(gameObject, "collider_top").size = WJUtils.FindComponent<RectTransform>(gameObject, "collider_top").rect.size;

        Friction = _friction;

        // The scroll speed is twice the friction, e.g. friction 1.5 gives a VerticalSpeed of 3.
        ObjIcon.gameObject.GetComponent<RawImageMove>().VerticalSpeed = 2 * Friction;
    }
}
