/*
 * Slides a UI panel in from above or below the screen or out past an edge, or fades either the
 * panel or a shared cut-screen overlay, using DOTween. Awake finds the root "Canvas"
 * RectTransform, whose height sets how far panels travel, and its "CutScreen" CanvasGroup, and it
 * adds a CanvasGroup to this object if none exists. Each animation first turns off raycast
 * blocking and kills any running tween with the same id, so a new animation cancels an earlier one
 * without running its completion. Move-ins turn raycasts back on when they finish, while move-outs
 * and fades destroy the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 弹出特效组件类
/// </summary>
public class EffectWidget : MonoBehaviour {

    /// <summary>
    /// The root Canvas RectTransform; its sizeDelta.y is the distance panels travel when sliding.
    /// </summary>
    private RectTransform mCanvasScaler;
    private CanvasGroup mCanvasGroup;
    /// <summary>
    /// Overlay found under the Canvas; widgets that find the same object share it and its tween id.
    /// </summary>
    private CanvasGroup mCutScreen;

    void Awake () {
        SuperOnAwake ();
    }
    void Start () {
        SuperOnStart ();
    }
    /// <summary>
    /// Subclasses override this and SuperOnStart to extend Awake and Start. The widget is centred
    /// in its parent here.
    /// </summary>
    protected virtual void SuperOnAwake () {
        mCanvasScaler = GameObject.Find ("Canvas").GetComponent<RectTransform> ();
        mCanvasGroup = gameObject.GetComponent<CanvasGroup> ();
        mCutScreen = WJUtils.FindComponent<CanvasGroup> (mCanvasScaler.gameObject, "CutScreen");
        if (mCanvasGroup == null) {
            mCanvasGroup = gameObject.AddComponent<CanvasGroup> ();
        }
        gameObject.transform.localPosition = new Vector2 (0, 0);
    }
    protected virtual void SuperOnStart () { }
    public void PlaceToSide (int StartPos = 0) {
        // StartPos counts screen heights: with a canvas 1080 high, 1 places the widget at y 1080,
        // -1 at y -1080 and 0 at the centre.
        gameObject.transform.localPosition = new Vector2 (0, StartPos * mCanvasScaler.sizeDelta.y);
    }
    public void SetBlocksRaycasts (bool isOpen) {
        mCanvasGroup.blocksRaycasts = isOpen;
    }
    public void MoveInForUp<T> (float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget {
        PlaceToSide (1);
        SetBlocksRaycasts (false);
        DOTween
            .Kill (mCanvasGroup, false);
        gameObject.transform
            .DOLocalMove (new Vector2 (0, 0), duration, false)
            .SetEase (ease)
            .OnComplete (() => {
                // Input is re-enabled only once the widget has arrived.
                SetBlocksRaycasts (true);
                if (callback != null) {
                    // The widget is passed as T; if it is not a T, the callback receives null.
                    callback (this as T);
                }
            })
            .SetId (mCanvasGroup)
            .SetDelay (delay);
    }
    public void MoveInForDown<T> (float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget {
        PlaceToSide (-1);
        SetBlocksRaycasts (false);
        DOTween
            .Kill (mCanvasGroup, false);
        gameObject.transform
            .DOLocalMove (new Vector2 (0, 0), duration, false)
            .SetEase (ease)
            .OnComplete (() => {
                SetBlocksRaycasts (true);
                if (callback != null) {
                    callback (this as T);
                }
            })
            .SetId (mCanvasGroup)
            .SetDelay (delay);
    }
    public void MoveOutToUpAndDestroy (ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.InOutSine, float delay = 0f) {
        SetBlocksRaycasts (false);
        DOTween
            .Kill (mCanvasGroup, false);
        // Keeps x and moves y to one canvas height above, just off the top edge.
        gameObject.transform
            .DOLocalMove (new Vector2 (gameObject.transform.localPosition.x, mCanvasScaler.sizeDelta.y), duration, false)
            .SetEase (ease)
            .OnComplete (() => {
                // The callback runs before Destroy, while the widget still exists.
                if (callback != null) {
                    callback ();
                }
                Destroy (gameObject);
            })
            .SetId (mCanvasGroup)
            .SetDelay (delay);
    }
    public void MoveOutToDownAndDestroy (ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.InOutSine, float delay = 0f) {
        SetBlocksRaycasts (false);
        DOTween.Kill (mCanvasGroup, false);
        gameObject.transform
            .DOLocalMove (new Vector2 (gameObject.transform.localPosition.x, -mCanvasScaler.sizeDelta.y), duration, false)
            .SetEase (ease)
            .OnComplete (() => {
                if (callback != null) {
                    callback ();
                }
                Destroy (gameObject);
            })
            .SetId (mCanvasGroup)
            .SetDelay (delay);
    }
    public void DirectDestroy () {
        // Unity's overloaded check skips an object that has already been destroyed.
        if (gameObject) {
            Destroy (gameObject);
        }
    }
    public void FadeOutAndDestroy (ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.Linear) {
        SetBlocksRaycasts (false);
        // Alpha is reset to 1 first, so the fade always covers the full range from 1 to 0, even
        // after an interrupted fade.
        mCanvasGroup.alpha = 1.0f;
        DOTween
            .Kill (mCanvasGroup, false);
        DOTween
            .To (() => {
                return mCanvasGroup.alpha;
            }, (a) => {
                mCanvasGroup.alpha = a;
            }, 0f, duration)
            .SetEase (ease)
            .OnComplete (() => {
                if (callback != null) {
                    callback ();
                }
                if (gameObject) {
                    Destroy (gameObject);
                }
                mCanvasGroup.gameObject.SetActive (true);
            })
            .SetId (mCanvasGroup);
    }
    public void BlankCutScreenDestroy (ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.Linear) {
        SetBlocksRaycasts (false);
        // The overlay fades from clear to opaque over the screen. This widget is destroyed before
        // the callback runs, and the overlay is left active and opaque.
        mCutScreen.alpha = 0.0f;
        mCutScreen.gameObject.SetActive (true);
        DOTween
            .Kill (mCutScreen, false);
        DOTween
            .To (() => {
                return mCutScreen.alpha;
            }, (a) => {
                mCutScreen.alpha = a;
            }, 1f, duration)
            .SetEase (ease)
            .OnComplete (() => {
                if (gameObject) {
                    Destroy (gameObject);
                }
                if (callback != null) {
                    callback ();
                }
            })
            .SetId (mCutScreen);
    }
    public void BlankCutScreenIn<T> (float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget {
        SetBlocksRaycasts (false);
        // Starts the shared overlay opaque and fades it to clear after the delay, then hides it
        // and re-enables input.
        mCutScreen.alpha = 1.0f;
        DOTween
            .Kill (mCutScreen, false);
        DOTween
            .To (() => {
                return mCutScreen.alpha;
            }, (a) => {
                mCutScreen.alpha = a;
            }, 0.0f, duration)
            .SetEase (ease)
            .SetDelay (delay)
            .OnComplete (() => {
                mCutScreen.gameObject.SetActive (false);
                SetBlocksRaycasts (true);
                if (callback != null) {
                    callback (this as T);
                }
            })
            .SetId (mCutScreen);
    }
}
