using DG.Tweening;
using UnityEngine;

/// <summary>
/// Opens panels: instantiates the panel's prefab under a parent and hands its script to the caller.
/// </summary>
public static class PanelManager
{
    /// <summary>
    /// How a panel comes in. None shows it in place at once.
    /// </summary>
    public enum CloseType
    {
        None,
    }

    /// <summary>
    /// Instantiates the prefab at prefabPath under parent and returns its root's T. setup runs
    /// right after the panel's Awake and before its Start, so the fields it sets are in place when
    /// Start reads them. A missing prefab throws. With CloseType.None nothing moves and callback,
    /// if given, runs at once.
    /// </summary>
    public static T Create<T>(string prefabPath, GameObject parent, ED_1Param<T> setup, CloseType closeType = CloseType.None,
        float duration = 0.3f, Ease Ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget
    {
        GameObject obj = Common.InstantiateDump(prefabPath, parent);
        T panel = obj.GetComponent<T>();
        if (setup != null)
        {
            setup(panel);
        }
        if (callback != null)
        {
            callback(panel);
        }
        return panel;
    }
}
