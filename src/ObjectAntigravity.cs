/*
 * Flips gravity for physics bodies while they are inside a rectangular trigger placed from level
 * JSON. Awake finds the icon Image, its BoxCollider2D and its ColliderMessage relay, and hooks the
 * enter and exit events. Start reads size, position and rotation and sizes the icon and collider
 * to match. On enter, player balls, gravity solids and line bodies get gravityScale -1; on exit
 * the value is set to 1. Exit writes a fixed 1 and does not restore a saved value, so a body with
 * a different scale before entering leaves with 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class ObjectAntigravity : EffectWidget
{
    /// <summary>
    /// Level entry with "size" and "pos" as "a|b" strings and "rotate" in degrees.
    /// </summary>
    public JsonData Json_LineData;

    /// <summary>
    /// The image, collider and relay all sit on the child "ObjIcon", so the trigger moves, sizes
    /// and rotates with the picture.
    /// </summary>
    Image mRaw_ObjIcon;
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
        mRaw_ObjIcon = WJUtils.FindComponent<Image>(gameObject, "ObjIcon");
        sBoxCollider = WJUtils.FindComponent<BoxCollider2D>(gameObject, "ObjIcon");

        ColliderMessage mColliderMessage = WJUtils.FindComponent<ColliderMessage>(gameObject, "ObjIcon");
        mColliderMessage.ED_TriggerEnter2D += OnObjTriggerEnter;
        // Enter and exit are paired: every body type changed on enter is set back on exit by the
        // same type checks.
        mColliderMessage.ED_TriggerExit2D += OnObjTriggerExit;
    }

    void OnObjTriggerEnter(Collider2D ball, ColliderMessage p2)
    {
        ColliderMessage _colliderMessage = ball.gameObject.GetComponent<ColliderMessage>();
        if (_colliderMessage != null)
        {
            if (_colliderMessage.mColliderType == ColliderMessage.ColliderType.PlayerBall)
            {
                // -1 keeps the usual gravity strength but reverses its direction, so the body
                // rises.
                ball.GetComponent<Rigidbody2D>().gravityScale = -1;
            }
            else if (_colliderMessage.mColliderType == ColliderMessage.ColliderType.GravitySolid)
            {
                ball.GetComponent<Rigidbody2D>().gravityScale = -1;
            }
        }else if (ball.name == "cc2d" || ball.name == "DrawStart")
        {
            // Line pieces named "cc2d" or "DrawStart" are judged by their parent's
            // ColliderMessage, and the parent's Rigidbody2D is changed.
            _colliderMessage = ball.transform.parent.gameObject.GetComponent<ColliderMessage>();
            if (_colliderMessage.mColliderType == ColliderMessage.ColliderType.Line)
            {
                ball.transform.parent.gameObject.GetComponent<Rigidbody2D>().gravityScale = -1;
            }
        }
    }

    void OnObjTriggerExit(Collider2D ball, ColliderMessage p2)
    {
        ColliderMessage _colliderMessage = ball.gameObject.GetComponent<ColliderMessage>();
        if (_colliderMessage != null)
        {
            if (_colliderMessage.mColliderType == ColliderMessage.ColliderType.PlayerBall)
            {
                // This is a fixed 1, not the value the body had before it entered.
                ball.GetComponent<Rigidbody2D>().gravityScale = 1;
            }
            else if (_colliderMessage.mColliderType == ColliderMessage.ColliderType.GravitySolid)
            {
                ball.GetComponent<Rigidbody2D>().gravityScale = 1;
            }
        }
        else if (ball.name == "cc2d" || ball.name == "DrawStart")
        {
            _colliderMessage = ball.transform.parent.gameObject.GetComponent<ColliderMessage>();
            if (_colliderMessage.mColliderType == ColliderMessage.ColliderType.Line)
            {
                ball.transform.parent.gameObject.GetComponent<Rigidbody2D>().gravityScale = 1;
            }
        }
    }

    void InitData()
    {
        // Both strings are split on '|' and only the first two parts are used, e.g. "200|50" gives
        // a 200 by 50 field.
        string[] _SizeList = Json_LineData["size"].ToString().Split('|');
        string[] _PosList = Json_LineData["pos"].ToString().Split('|');
        float _rotation = float.Parse(Json_LineData["rotate"].ToString());

        mRaw_ObjIcon.rectTransform.anchoredPosition = new Vector2(float.Parse(_PosList[0]), float.Parse(_PosList[1]));
        mRaw_ObjIcon.rectTransform.sizeDelta = new Vector2(float.Parse(_SizeList[0]), float.Parse(_SizeList[1]));
        // The collider takes the same numbers as the image, so the trigger covers the visible
        // area; only its size is set here.
        sBoxCollider.size = new Vector2(float.Parse(_SizeList[0]), float.Parse(_SizeList[1]));
        // The collider is on the same object, so it rotates together with the image.
        mRaw_ObjIcon.rectTransform.transform.localEulerAngles = new Vector3(0f, 0f, _rotation);

        // HorizontalSpeed on the RawImageMove of child "sp_moveuv" is a fixed 0.3, not a JSON
        // value.
        WJUtils.FindComponent<RawImageMove>(gameObject, "sp_moveuv").HorizontalSpeed = 0.3f;
    }
}
