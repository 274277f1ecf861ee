using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The drag frame laid over an editor piece. Dragging the frame moves it, its top right handle
/// "fix_size" resizes it about its centre, and its handle "fix_rotate" turns
/// it about its centre; after each step Event_DragSize reports position, size and angle. The
/// button "fix_setting" raises Event_Setting. The frame's pivot is its centre, and it must share
/// its parent and anchors with the piece it frames.
/// </summary>
public class EditFixation : MonoBehaviour
{
    public ED_3Param<Vector2, Vector2, float> Event_DragSize;
    public ED_Void Event_Setting;
    /// <summary>
    /// Keeps width and height equal while resizing, for circles.
    /// </summary>
    public bool IsEqual;

    private RectTransform mRect;
    private RectTransform mSizeHandle;
    private RectTransform mRotateHandle;
    private Vector2 mSizeRest;
    private Vector2 mRotateRest;

    void Awake()
    {
        mRect = GetComponent<RectTransform>();
        GetComponent<UGUIDrag>().Event_Draging += (rect, pos) => { Report(); };

        UGUIDrag size = WJUtils.FindComponent<UGUIDrag>(gameObject, "fix_size");
        mSizeHandle = size.GetComponent<RectTransform>();
        mSizeRest = mSizeHandle.anchoredPosition;
        size.Event_Draging += OnDragSize;

        UGUIDrag rotate = WJUtils.FindComponent<UGUIDrag>(gameObject, "fix_rotate");
        mRotateHandle = rotate.GetComponent<RectTransform>();
        mRotateRest = mRotateHandle.anchoredPosition;
        rotate.Event_Draging += OnDragRotate;

        WJUtils.FindComponent<Button>(gameObject, "fix_setting").onClick.AddListener(() =>
        {
            if (Event_Setting != null)
            {
                Event_Setting();
            }
        });
    }

    /// <summary>
    /// Puts the frame on the piece: its position, its size and its angle. It reports nothing.
    /// </summary>
    public void SetSizeStart(Vector2 anchoredPos, Vector2 size, float angleZ)
    {
        mRect.anchoredPosition = anchoredPos;
        mRect.sizeDelta = size;
        mRect.localEulerAngles = new Vector3(0, 0, angleZ);
    }

    /// <summary>
    /// The corner follows the pointer (in the frame's own, turned space) while the centre stays
    /// where it is. Sizes stay 10 or more.
    /// </summary>
    private void OnDragSize(RectTransform handle, Vector2 pointer)
    {
        mSizeHandle.anchoredPosition = mSizeRest;
        Vector2 half = pointer - mRect.rect.center;
        Vector2 newSize = new Vector2(Mathf.Max(10, half.x * 2), Mathf.Max(10, half.y * 2));
        if (IsEqual)
        {
            float side = Mathf.Max(newSize.x, newSize.y);
            newSize = new Vector2(side, side);
        }
        mRect.sizeDelta = newSize;
        Report();
    }

    /// <summary>
    /// Turns the frame so that its top points at the pointer.
    /// </summary>
    private void OnDragRotate(RectTransform handle, Vector2 pointer)
    {
        mRotateHandle.anchoredPosition = mRotateRest;
        Vector2 centre = mRect.rect.center;
        float turn = WJUtils.CalcIncludedAngle(Vector2.up, pointer - centre);
        mRect.localEulerAngles = new Vector3(0, 0, mRect.localEulerAngles.z + turn);
        Report();
    }

    private void Report()
    {
        if (Event_DragSize != null)
        {
            Event_DragSize(mRect.anchoredPosition, mRect.sizeDelta, mRect.localEulerAngles.z);
        }
    }
}
