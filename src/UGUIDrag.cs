/*
 * Makes a UI element draggable. In Start it subscribes to the UGUIEvent on the same GameObject,
 * which must exist. On each drag step it moves anchoredPosition by the pointer's movement,
 * measured in the parent's local space. Begin, move, end and click are also reported through the
 * public delegates.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UGUIDrag : MonoBehaviour
{

    private RectTransform RectSelf;
    private UGUIEvent UIDrag;

    public ED_2Param<RectTransform, Vector2> Event_BeginDraging;
    public ED_2Param<RectTransform, Vector2> Event_Draging;
    public ED_2Param<RectTransform, Vector2> Event_DragEnd;
    public ED_1Param<RectTransform> Event_Click;

    private Vector2 DownPos;

    void Start()
    {
        RectSelf = gameObject.GetComponent<RectTransform>(); // 获得当前组件;

        UIDrag = gameObject.GetComponent<UGUIEvent>();

        UIDrag.onBeginDrag += BeginDragUI;
        UIDrag.onDrag += DragUI;
        UIDrag.onEndDrag += EndDragUI;
        UIDrag.onPointerDown += PointerDown;
        UIDrag.onPointerClick += PointerClick;
    }

    private void PointerDown(PointerEventData t)
    {
        DownPos = t.position;
    }

    /// <summary>
    /// Fires only when the release point equals the press point exactly, so any pointer movement
    /// suppresses the click.
    /// </summary>
    private void PointerClick(PointerEventData t)
    {
        if (t.position == DownPos)
            if (Event_Click != null)
            {
                Event_Click(RectSelf);
            }
    }

    private Vector2 StartPos;
    private void BeginDragUI(PointerEventData t)
    {
        StartPos = PositionConvert(this.transform, t.position);

        if (Event_BeginDraging != null)
        {
            Event_BeginDraging(RectSelf, PositionConvert(this.transform, t.position));
        }
    }

    private void DragUI(PointerEventData t)
    {
        // A pointer at (15,18) after (10,20) gives a delta of (5,-2), which is added to
        // anchoredPosition; StartPos then becomes (15,18) for the next step.
        Vector2 AddPos = PositionConvert(this.transform, t.position) - StartPos;
        StartPos = PositionConvert(this.transform, t.position);

        RectSelf.anchoredPosition += AddPos;
        if (Event_Draging != null)
        {
            Event_Draging(RectSelf, PositionConvert(this.transform, t.position));
        }

    }

    private void EndDragUI(PointerEventData t)
    {
        if (Event_DragEnd != null)
        {
            Event_DragEnd(RectSelf, PositionConvert(this.transform, t.position));
        }

    }

    /// <summary>
    /// Goes from screen point to world through Camera.main, then into the parent's local space, so
    /// it needs a main camera and a parent.
    /// </summary>
    public static Vector2 PositionConvert(Transform tran, Vector2 pos)
    {
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(pos);
        return tran.parent.InverseTransformPoint(worldPos);
    }

}
