/*
 * Drives the player ball. It lays itself out from JSON, reports its death to a listener, and
 * reacts to contacts relayed by a ColliderMessage that Awake adds to its icon and marks as
 * PlayerBall. Physics is added only when OpenRigidbody is first called. A DieBorder trigger or a
 * DiePitfall collision marks the ball dead once, raises Event_BallDie and, unless mIsWin is set,
 * shows defeat feedback. A collision with an object tagged "SpineCollision" shows the victory
 * effect and calls GameSucceed on sObjectSpine.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class ObjectBall : EffectWidget
{
    public JsonData Json_LineData;
    /// <summary>
    /// Raised from GameDefeated with this ball as its argument.
    /// </summary>
    public ED_1Param<ObjectBall> Event_BallDie;

    public Image Icon_ball;
    private Rigidbody2D sRigidbody2D;
    private ColliderMessage sColliderMessage;
    private RectTransform Rect_Rot;
    private ParticleSystem Effect_Victory;
    private ParticleSystem Effect_Defeated;

    /// <summary>
    /// Once set, the trigger and collision-enter handlers return at once, so the defeat feedback
    /// runs at most once.
    /// </summary>
    private bool mIsDie;
    /// <summary>
    /// Read only after a death. When true, the death is still reported but the icon, particles and
    /// sound are left alone.
    /// </summary>
    public bool mIsWin;
    public ObjectSpine sObjectSpine;

    void Awake()
    {
        Icon_ball = WJUtils.FindComponent<Image>(gameObject, "Icon_ball");
        // The relay is added at runtime rather than found. Its PlayerBall type is what the fan,
        // antigravity and conveyor widgets check for.
        sColliderMessage = Icon_ball.gameObject.AddComponent<ColliderMessage>();
        sColliderMessage.mColliderType = ColliderMessage.ColliderType.PlayerBall;

        sColliderMessage.ED_CollisionEnter2D += CollisionEnter2D;
        sColliderMessage.ED_CollisionTag += CollisionTag;
        sColliderMessage.ED_TriggerEnter2D += TriggerEnter2D;

        Rect_Rot = WJUtils.FindComponent<RectTransform>(gameObject, "Rect_Rot");
        Effect_Victory = WJUtils.FindComponent<ParticleSystem>(gameObject, "Effect_Victory");
        Effect_Defeated = WJUtils.FindComponent<ParticleSystem>(gameObject, "Effect_Defeated");
    }

    void Start()
    {
        BallLoadJson(Json_LineData);
    }

    void Update()
    {
        if(sObjectSpine != null && sObjectSpine.mGadian != null)
        {
            // Runs every frame while both references exist, so Rect_Rot keeps tracking the target
            // as it moves.
            Rect_Rot.transform.LookAt(sObjectSpine.mGadian.transform);
        }
    }

    void BallLoadJson(JsonData Json_LineData)
    {
        string icon = Json_LineData["icon"].ToString();
        // "linepos" and "size" are "a|b" strings, e.g. size "80|80" with linepos "0|-200" gives an
        // 80 by 80 ball placed 200 below the anchor.
        string[] PosList = Json_LineData["linepos"].ToString().Split('|');
        string[] SizeList = Json_LineData["size"].ToString().Split('|');
        Icon_ball.rectTransform.sizeDelta = new Vector2(float.Parse(SizeList[0]), float.Parse(SizeList[1]));
        Icon_ball.rectTransform.anchoredPosition = new Vector2(float.Parse(PosList[0]), float.Parse(PosList[1]));
    }

    void TriggerEnter2D(Collider2D other, ColliderMessage self)
    {
        if (mIsDie) return;
        ColliderMessage _colliderMessage = other.gameObject.GetComponent<ColliderMessage>();
        if (_colliderMessage != null)
        {
            if(_colliderMessage.mColliderType == ColliderMessage.ColliderType.DieBorder)
            {
                GameDefeated();
                // GameDefeated has already set mIsDie and raised the event, so returning here
                // skips only the visible and audible feedback.
                if (mIsWin) return;

                Icon_ball.enabled = false;
                Effect_Defeated.gameObject.SetActive(true);
                Common.PlaySoundEffect("SFX:crash");
            }
        }
    }

    void CollisionTag(Collision2D other, ColliderMessage self)
    {
        // This handler matches on the other object's tag, not its ColliderMessage type, and does
        // not check mIsDie.
        if (other.gameObject.tag == "SpineCollision")
        {
            Effect_Victory.gameObject.SetActive(true);
            Icon_ball.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "icon_ball_02");
            // sObjectSpine is called without a null check, so it must be assigned before the ball
            // can reach the spine.
            sObjectSpine.GameSucceed();
        }
    }

    void CollisionEnter2D(Collision2D other, ColliderMessage self)
    {
        if (mIsDie) return;
        ColliderMessage _colliderMessage = other.gameObject.GetComponent<ColliderMessage>();
        if (_colliderMessage != null && _colliderMessage.mColliderType == ColliderMessage.ColliderType.DiePitfall)
        {
            GameDefeated();
            if (mIsWin) return;

            Icon_ball.enabled = false;
            Effect_Defeated.gameObject.SetActive(true);
            Common.PlaySoundEffect("SFX:crash");
        }
    }

    void GameDefeated()
    {
        mIsDie = true;
        if (Event_BallDie != null) Event_BallDie(this);
    }

    public void OpenRigidbody()
    {
        // The field guard makes repeat calls do nothing after the first.
        if (sRigidbody2D == null)
        {
            sRigidbody2D = Icon_ball.gameObject.AddComponent<Rigidbody2D>();
            sRigidbody2D.simulated = true;
            // A mass of 0.05 makes small forces strong: the fan's unit force gives an acceleration
            // of 1 / 0.05 = 20 units per second squared.
            sRigidbody2D.mass = 0.05f;
            // Continuous detection keeps a fast ball from passing through thin colliders between
            // physics steps.
            sRigidbody2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        }
    }
}
