/*
 * Shows a configured Spine character and plays its win animation when the level is won. On start,
 * the template named by the JSON path is looked up, its prefab is instantiated and scaled, the
 * target marker is placed, and two events are attached to the animation2 clip. GameSucceed raises
 * Event_BallWin and, unless mIsDien is set, plays animation2 once. The clip's events then spawn
 * the victory effect and, 0.8 seconds after the clip ends, raise Event_SpineTweenOver at most
 * once.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ObjectSpine : EffectWidget
{
    public JsonData Json_LineData;
    public ED_Void Event_SpineTweenOver;

    public ED_1Param<ObjectSpine> Event_BallWin;

    private SpineTemplate mSpineTemplate;
    private Image Icon_ball;
    private RectTransform Sp_Target;
    private ColliderMessage sColliderMessage;

    public Collider2D mGadian;
    private Animator An_Animator;

    public bool mIsDien;
    private bool mIsWin;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
        Icon_ball = WJUtils.FindComponent<Image>(gameObject, "Icon_ball");
        Sp_Target = WJUtils.FindComponent<RectTransform>(gameObject, "sp_target");
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        LoadJson(Json_LineData);
    }

    private void LoadJson(JsonData Json_LineData)
    {
        string spinname = Json_LineData["path"].ToString();
        mSpineTemplate = SpineTemplate.Tem(spinname);
        if (mSpineTemplate == null)
        {
            Debug.LogError("配置错误");
            return;
        }

        string[] linepos = Json_LineData["linepos"].ToString().Split('|');
        GameObject obj = Common.InstantiateDump("Spine/" + mSpineTemplate.SpinePath + "/" + mSpineTemplate.SpinePath, gameObject);
        obj.transform.localPosition = new Vector3(float.Parse(linepos[0]), float.Parse(linepos[1]), 0);
        obj.transform.localScale = new Vector3(50, 50, 1);
        An_Animator = obj.GetComponent<Animator>();
        mGadian = WJUtils.FindComponent<Collider2D>(gameObject, "guadian");

        string[] target_pos = Json_LineData["target_pos"].ToString().Split('|');
        float target_rot = float.Parse(Json_LineData["target_rot"].ToString());
        Sp_Target.anchoredPosition = new Vector2(float.Parse(target_pos[0]), float.Parse(target_pos[1]));
        Sp_Target.localEulerAngles = new Vector3(0, 0, target_rot);
        Sp_Target.gameObject.SetActive(true);

        UGUIAnimationEvent ugui = obj.GetComponent<UGUIAnimationEvent>();
        // PlayVictoryEffect fires at the template's DizzinessTime and SpineTweenOver at 1, both in
        // Percent mode on animation2.
        ugui.AddAnimatorEvent("animation2", "PlayVictoryEffect", PlayVictoryEffect, mSpineTemplate.DizzinessTime, UGUIAnimationEvent.TimeAdd.Percent);
        ugui.AddAnimatorEvent("animation2", "SpineTweenOver", SpineTweenOver, 1f, UGUIAnimationEvent.TimeAdd.Percent);
    }

    public void GameSucceed()
    {
        if (mIsWin)
        {
            return;
        }
        // The win event is raised before the mIsDien check. Listeners are therefore told on every
        // call until a win is recorded, even when mIsDien stops the animation.
        if (Event_BallWin != null)
        {
            Event_BallWin(this);
        }
        if (mIsDien)
        {
            return;
        }
        mIsWin = true;
        An_Animator.Play("animation2");
        Common.PlaySoundEffect("SFX:hit");
    }

    void PlayVictoryEffect()
    {
        if (mSpineTemplate.EffectType)
        {
            GameObject effectParent = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "effect");
            GameObject effect = Common.InstantiateDump(mSpineTemplate.EffectName, effectParent);
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localEulerAngles = Vector3.zero;
            effect.transform.localScale = Vector3.one;
        }
    }

    public void SpineTweenOver()
    {
        // The IsInvoking check stops repeated end events from stacking more than one pending 0.8 s
        // delay.
        if (!IsInvoking("InvokTime"))
        {
            Invoke("InvokTime", 0.8f);
        }

    }

    void InvokTime()
    {
        if (Event_SpineTweenOver != null)
        {
            Event_SpineTweenOver();
            // Clearing the event after raising it makes its listeners run at most once per
            // subscription.
            Event_SpineTweenOver = null;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown("a"))
        {
            // Pressing A adds a SpineTweenOver event at the end of animation2's clip, reached
            // through a new override controller that wraps the current one.
            AnimatorOverrideController anim = new AnimatorOverrideController();
            anim.runtimeAnimatorController = An_Animator.runtimeAnimatorController;
            AnimationClip animationClip = anim["animation2"];//指定动画
            animationClip.AddEvent(new AnimationEvent
            {
                functionName = "SpineTweenOver",
                time = animationClip.length
            });
        }
    }
}
