/*
 * Subclasses EventTrigger and re-exposes each of its EventSystem callbacks as a C# event. Every
 * override calls the base method first, so entries configured on the EventTrigger still run. It
 * then raises the matching event only if that event has subscribers, as UGUIDrag does with the
 * drag and pointer events.
 */
using UnityEngine.EventSystems;

using UnityEngine;

public class UGUIEvent : EventTrigger
{

    /// <summary>
    /// One generic signature serves all the events; T is the event-data type each callback
    /// receives.
    /// </summary>
    public delegate void EventParam<T>(T t);

    #region UGUI方法
    /// <summary>
    /// Because EventTrigger implements every handler interface, this object takes drag and scroll
    /// events itself instead of letting them bubble to a parent handler such as a ScrollRect.
    /// </summary>
    public event EventParam<PointerEventData> onBeginDrag;
    public event EventParam<BaseEventData> onCancel;
    public event EventParam<BaseEventData> onDeselect;
    public event EventParam<PointerEventData> onDrag;
    public event EventParam<PointerEventData> onDrop;
    public event EventParam<PointerEventData> onEndDrag;
    public event EventParam<PointerEventData> onInitializePotentialDrag;
    public event EventParam<AxisEventData> onMove;
    public event EventParam<PointerEventData> onPointerClick;
    public event EventParam<PointerEventData> onPointerDown;
    public event EventParam<PointerEventData> onPointerEnter;
    public event EventParam<PointerEventData> onPointerExit;
    public event EventParam<PointerEventData> onPointerUp;
    public event EventParam<PointerEventData> onScroll;
    public event EventParam<BaseEventData> onSelect;
    public event EventParam<BaseEventData> onSubmit;
    public event EventParam<BaseEventData> onUpdateSelected;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (onBeginDrag != null)
        {
            onBeginDrag(eventData);
        }
    }

    public override void OnCancel(BaseEventData eventData)
    {
        base.OnCancel(eventData);
        if (onCancel != null)
        {
            onCancel(eventData);
        }
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        if (onDeselect != null)
        {
            onDeselect(eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (onDrag != null)
        {
            onDrag(eventData);
        }
    }

    /// <summary>
    /// Raised on the object under the pointer where a drag ends, not on the dragged object.
    /// </summary>
    public override void OnDrop(PointerEventData eventData)
    {
        base.OnDrop(eventData);
        if (onDrop != null)
        {
            onDrop(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (onEndDrag != null)
        {
            onEndDrag(eventData);
        }
    }

    /// <summary>
    /// Raised when a drag target is found, before OnBeginDrag, even if the pointer never moves far
    /// enough to start a drag.
    /// </summary>
    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        base.OnInitializePotentialDrag(eventData);
        if (onInitializePotentialDrag != null)
        {
            onInitializePotentialDrag(eventData);
        }
    }

    /// <summary>
    /// Raised by navigation input such as arrow keys or a gamepad stick while this object is
    /// selected.
    /// </summary>
    public override void OnMove(AxisEventData eventData)
    {
        base.OnMove(eventData);
        if (onMove != null)
        {
            onMove(eventData);
        }
    }

    /// <summary>
    /// Raised after a press and release on the same object; UGUIDrag adds its own same-position
    /// check on top.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        if (onPointerClick != null)
        {
            onPointerClick(eventData);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (onPointerDown != null)
        {
            onPointerDown(eventData);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (onPointerEnter != null)
        {
            onPointerEnter(eventData);
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if (onPointerExit != null)
        {
            onPointerExit(eventData);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (onPointerUp != null)
        {
            onPointerUp(eventData);
        }
    }

    public override void OnScroll(PointerEventData eventData)
    {
        base.OnScroll(eventData);
        if (onScroll != null)
        {
            onScroll(eventData);
        }
    }

    /// <summary>
    /// Select, deselect, submit, cancel and update-selected all depend on this object being the
    /// EventSystem's current selection.
    /// </summary>
    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (onSelect != null)
        {
            onSelect(eventData);
        }
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        if (onSubmit != null)
        {
            onSubmit(eventData);
        }
    }

    /// <summary>
    /// Raised every frame while this object stays selected, so subscribers run once per frame.
    /// </summary>
    public override void OnUpdateSelected(BaseEventData eventData)
    {
        base.OnUpdateSelected(eventData);
        if (onUpdateSelected != null)
        {
            onUpdateSelected(eventData);
        }
    }
    #endregion

}
