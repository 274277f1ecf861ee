/*
 * Runs a pair of linked portals. A PlayerBall entering one portal's transfer trigger is moved into
 * the other portal's trigger, with its velocity stored and zeroed. Its arrival fires the other
 * portal's enter handler, which sees the blocking flag and launches the ball along that portal's
 * facing at the stored speed. Leaving the exit trigger clears the flag and turns the exit's
 * rebound collider back on. GravitySolid objects, and objects named "cc2d" with no
 * ColliderMessage, have their parent destroyed instead of passing through. Both directions share
 * vec_Velocity, and each flag blocks the opposite portal.
 */
using LitJson;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ObjectPortal : EffectWidget
{
    public JsonData Json_LineData;         // 数据
    RectTransform Portal_01;
    RectTransform Portal_02;            // 门1和2
    SkeletonGraphic Graphic_Portal_01;
    SkeletonGraphic Graphic_Portal_02;  // 门1和2的动画组件
    PolygonCollider2D Collider_01;
    PolygonCollider2D Collider_02;      // 门1和2的碰撞组件
    PolygonCollider2D Rebound_01;
    PolygonCollider2D Rebound_02;       // 反弹1和2的碰撞组件

    /// <summary>
    /// isOutCollider_01 is true while a ball sent from portal 1 has not yet left portal 2's
    /// trigger; it stops portal 2 from sending the ball straight back.
    /// </summary>
    bool isOutCollider_01;
    bool isOutCollider_02;          // 1和2是否有物体待传送

    /// <summary>
    /// Velocity held between the teleport and the launch; only its magnitude is reused.
    /// </summary>
    Vector3 vec_Velocity;               // 物体速度

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        // UI部分
        Portal_01 = WJUtils.FindComponent<RectTransform>(gameObject, "Portal_01");
        Portal_02 = WJUtils.FindComponent<RectTransform>(gameObject, "Portal_02");

        Graphic_Portal_01 = WJUtils.FindComponent<SkeletonGraphic>(gameObject, "Portal_01");
        Collider_01 = WJUtils.FindComponent<PolygonCollider2D>(Graphic_Portal_01.gameObject, "transfer");
        // ColliderMessage passes trigger events on, so each portal's transfer collider gets its
        // own enter and exit handlers.
        ColliderMessage _msg_1 = Collider_01.gameObject.AddComponent<ColliderMessage>();
        _msg_1.ED_TriggerEnter2D += OnTriggerEnter01;
        _msg_1.ED_TriggerExit2D += OnTriggerExit01;
        Rebound_01 = WJUtils.FindComponent<PolygonCollider2D>(Graphic_Portal_01.gameObject, "rebound");

        Graphic_Portal_02 = WJUtils.FindComponent<SkeletonGraphic>(gameObject, "Portal_02");
        Collider_02 = WJUtils.FindComponent<PolygonCollider2D>(Graphic_Portal_02.gameObject, "transfer");
        ColliderMessage _msg_2 = Collider_02.gameObject.AddComponent<ColliderMessage>();
        _msg_2.ED_TriggerEnter2D += OnTriggerEnter02;
        _msg_2.ED_TriggerExit2D += OnTriggerExit02;
        Rebound_02 = WJUtils.FindComponent<PolygonCollider2D>(Graphic_Portal_02.gameObject, "rebound");
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        InitData();
    }

    void InitData()
    {
        string lineTexture = Json_LineData["texture"].ToString();

        string[] p_portal01Position = Json_LineData["linepos01"].ToString().Split('|');
        string[] p_portal02Position = Json_LineData["linepos02"].ToString().Split('|');

        float rotate_01 = float.Parse(Json_LineData["rotate01"].ToString());
        float rotate_02 = float.Parse(Json_LineData["rotate02"].ToString());

        ChangeTexture(lineTexture);

        Portal_01.anchoredPosition = new Vector2(float.Parse(p_portal01Position[0]), float.Parse(p_portal01Position[1]));
        Portal_02.anchoredPosition = new Vector2(float.Parse(p_portal02Position[0]), float.Parse(p_portal02Position[1]));

        Portal_01.localEulerAngles = new Vector3(0, 0, rotate_01);
        Portal_02.localEulerAngles = new Vector3(0, 0, rotate_02);
    }

    void ChangeTexture(string textureName)
    {
        // An unknown name leaves the skin set on the prefab. Initialize(true) rebuilds the
        // skeleton so a new initialSkinName takes effect, and it has to run before the animations
        // below are set.
        switch (textureName)
        {
            case "Editor_Portal":
                Graphic_Portal_01.initialSkinName = "Yellow";
                Graphic_Portal_02.initialSkinName = "Yellow";
                break;
            case "Editor_Portal2":
                Graphic_Portal_01.initialSkinName = "Green";
                Graphic_Portal_02.initialSkinName = "Green";
                break;
            case "Editor_Portal3":
                Graphic_Portal_01.initialSkinName = "Blue";
                Graphic_Portal_02.initialSkinName = "Blue";
                break;
        }
        Graphic_Portal_01.Initialize(true);
        Graphic_Portal_02.Initialize(true);
        // Tracks 0 and 1 hold the looping idles. The in and out one-shots use track 3, so they
        // play on top without stopping the idles.
        Graphic_Portal_01.AnimationState.SetAnimation(0, "aniIdle1",true);
        Graphic_Portal_01.AnimationState.SetAnimation(1, "aniIdle2",true);
        Graphic_Portal_02.AnimationState.SetAnimation(0, "aniIdle1",true);
        Graphic_Portal_02.AnimationState.SetAnimation(1, "aniIdle2",true);
    }

    void OnTriggerEnter01(Collider2D ball, ColliderMessage self)
    {
        ColliderMessage _msg = ball.gameObject.GetComponent<ColliderMessage>();
        if (!isOutCollider_02)   // 如果对传送门没有被封锁
        {
            if (_msg != null)      // 传送体被传递
            {
                if (_msg.mColliderType == ColliderMessage.ColliderType.PlayerBall)
                {
                    // Landing inside Collider_02 is what fires OnTriggerEnter02 and its launch
                    // branch.
                    _msg.transform.position = Collider_02.transform.position;
                    vec_Velocity = _msg.gameObject.GetComponent<Rigidbody2D>().velocity;
                    _msg.gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
                    Graphic_Portal_01.AnimationState.SetAnimation(3, "aniClickIn", false);
                    // Set before the arrival trigger fires, so portal 2 launches the ball instead
                    // of returning it. Rebound_02 is switched off so it does not deflect the
                    // arriving ball.
                    isOutCollider_01 = true;
                    Rebound_02.enabled = false;
                }
                else if (_msg.mColliderType == ColliderMessage.ColliderType.GravitySolid)
                {
                    Destroy(ball.transform.parent.gameObject);
                }
            }else if(ball.name == "cc2d")
            {
                Destroy(ball.transform.parent.gameObject);
            }
        }
        else if (_msg != null)
        {
            // Speed is kept but direction is replaced by this portal's facing. An object with no
            // ColliderMessage is not the arriving ball.
            _msg.gameObject.GetComponent<Rigidbody2D>().velocity = Portal_01.transform.right * vec_Velocity.magnitude;
            Graphic_Portal_01.AnimationState.SetAnimation(3, "aniClickOut", false);
        }
    }

    void OnTriggerExit01(Collider2D ball, ColliderMessage self)
    {
        // Only a ball sent from portal 2 matters here. Its exit ends the transit and turns portal
        // 1's rebound back on.
        if (isOutCollider_02)
        {
            isOutCollider_02 = false;
            Rebound_01.enabled = true;
        }
    }


    void OnTriggerEnter02(Collider2D ball, ColliderMessage p2)
    {
        ColliderMessage _msg = ball.gameObject.GetComponent<ColliderMessage>();
        if (!isOutCollider_01)   // 如果对传送门没有被封锁
        {
            if (_msg != null)      // 传送体被传递
            {
                if (_msg.mColliderType == ColliderMessage.ColliderType.PlayerBall)
                {
                    _msg.transform.position = Collider_01.transform.position;
                    vec_Velocity = _msg.gameObject.GetComponent<Rigidbody2D>().velocity;
                    _msg.gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
                    Graphic_Portal_02.AnimationState.SetAnimation(3, "aniClickIn", false);
                    isOutCollider_02 = true;
                    Rebound_01.enabled = false;
                }
                else if (_msg.mColliderType == ColliderMessage.ColliderType.GravitySolid)
                {
                    Destroy(ball.transform.parent.gameObject);
                }
            }
            else if (ball.name == "cc2d")
            {
                Destroy(ball.transform.parent.gameObject);
            }
        }
        else if (_msg != null)
        {
            // For example, a stored velocity of (3, 4) has speed 5, so the ball leaves at 5 units
            // along Portal_02's right direction.
            _msg.gameObject.GetComponent<Rigidbody2D>().velocity = Portal_02.transform.right * vec_Velocity.magnitude;
            Graphic_Portal_02.AnimationState.SetAnimation(3, "aniClickOut", false);
        }
    }

    void OnTriggerExit02(Collider2D ball, ColliderMessage self)
    {
        // Mirrors OnTriggerExit01 for a ball sent from portal 1.
        if (isOutCollider_01)
        {
            isOutCollider_01 = false;
            Rebound_02.enabled = true;
        }
    }
}
