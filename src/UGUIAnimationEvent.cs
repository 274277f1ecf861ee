/*
 * Attaches keyed callbacks to points in an Animator's clips at runtime. AddAnimatorEvent stores
 * the callback under a key and adds an AnimationEvent that names DoCallBackEvent and carries the
 * key as its string parameter, so Unity calls DoCallBackEvent on this GameObject when playback
 * reaches that time. Awake must run first, because it fetches the Animator and builds the override
 * controller used to find clips by name. OnDestroy removes the added events from the clips.
 */
using System.Collections.Generic;
using UnityEngine;
public class UGUIAnimationEvent : MonoBehaviour
{
    private AnimatorOverrideController An_OverrideController;

    private Animator An_Self;

    /// <summary>
    /// Per clip, the events added through AddAnimatorEvent; OnDestroy uses their keys to remove
    /// them again.
    /// </summary>
    private Dictionary<AnimationClip, List<AnimationEvent>> Dic_AnimationEvent = new Dictionary<AnimationClip, List<AnimationEvent>>();

    private Dictionary<string, ED_Void> mDic_CallBackEvent = new Dictionary<string, ED_Void>();

    private void Awake()
    {
        An_Self = gameObject.GetComponent<Animator>(); // 获得当前组件;
        An_OverrideController = new AnimatorOverrideController();


        // Wrapping the Animator's controller makes its clips reachable by name through the indexer
        // used in AddAnimatorEvent.
        An_OverrideController.runtimeAnimatorController = An_Self.runtimeAnimatorController;


    }

    /// <summary>
    /// A repeated key replaces the earlier callback, so every event carrying that key then calls
    /// the new one.
    /// </summary>
    public void SetCallBackEvent(string key, ED_Void callback)
    {
        if (!mDic_CallBackEvent.ContainsKey(key))
        {
            mDic_CallBackEvent.Add(key, callback);
        }
        else
        {
            mDic_CallBackEvent[key] = callback;
        }
    }

    /// <summary>
    /// Reached from the animation events by function name; a key with no callback, for example
    /// after ClearCallBackEvent, is ignored.
    /// </summary>
    public void DoCallBackEvent(string key)
    {
        if (mDic_CallBackEvent.ContainsKey(key))
        {
            mDic_CallBackEvent[key]();
        }
    }

    public void ClearCallBackEvent()
    {
        mDic_CallBackEvent.Clear();
    }

    private void OnDestroy()
    {
        mDic_CallBackEvent.Clear();
        foreach (AnimationClip clip in Dic_AnimationEvent.Keys)
        {
            List<AnimationEvent> events = new List<AnimationEvent>();
            for (int i = 0; i < clip.events.Length; i++)
            {
                // Keeps only the events whose string parameter matches none of the tracked keys,
                // so any event on the clip with such a key is dropped, not just the one added
                // here.
                if (!Dic_AnimationEvent[clip].Exists((item) => { return item.stringParameter == clip.events[i].stringParameter; }))
                {
                    events.Add(clip.events[i]);
                }
            }
            clip.events = null;
            for (int i = 0; i < events.Count; i++)
            {
                clip.AddEvent(events[i]);
            }
        }
    }

    public enum TimeAdd
    {
        Add,
        Percent,
        Fixation,
    }
    public void AddAnimatorEvent(string clipname, string key, ED_Void callback, float time, TimeAdd addtype = TimeAdd.Percent)
    {
        if (An_Self != null)
        {
            SetCallBackEvent(key, callback);

            AnimationEvent ae = new AnimationEvent() ;

            AnimationClip Oldclip = An_OverrideController[clipname];
            ae.stringParameter = key;
            ae.functionName = "DoCallBackEvent";
            switch (addtype)
            {
                // With a 2 s clip and time 0.5, Add gives 2.5, Percent gives 1.0 and Fixation
                // gives 0.5.
                case TimeAdd.Add:
                    ae.time = Oldclip.length + time;
                    break;
                case TimeAdd.Percent:
                    ae.time = Oldclip.length * time;
                    break;
                case TimeAdd.Fixation:
                    ae.time = time;
                    break;
                default:
                    break;
            }
            Oldclip.AddEvent(ae);
            
            if (Dic_AnimationEvent.ContainsKey( Oldclip))
            {
                Dic_AnimationEvent[Oldclip].Add(ae);
            }
            else
            {
                List<AnimationEvent> events = new List<AnimationEvent>();
                events.Add(ae);
                Dic_AnimationEvent.Add(Oldclip, events);
            }

        }
    }

}
