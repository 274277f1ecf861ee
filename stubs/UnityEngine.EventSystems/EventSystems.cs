// Stand-in for UnityEngine.EventSystems: pointer event data, the handler interfaces, EventTrigger,
// and Pointer, which does what the engine's input module does for the host's clicks and drags:
// the event goes to the first object from the target upwards that handles it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class AxisEventData : BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData e); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData e); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData e); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData e); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData e); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData e); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData e); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData e); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData e); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData e); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData e); }

    public abstract class UIBehaviour : MonoBehaviour { }

    /// <summary>Receives every event; the game's subclass adds its own reaction after each base call.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler,
        IScrollHandler, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, IMoveHandler, ISubmitHandler, ICancelHandler
    {
        public virtual void OnPointerEnter(PointerEventData e) { }
        public virtual void OnPointerExit(PointerEventData e) { }
        public virtual void OnPointerDown(PointerEventData e) { }
        public virtual void OnPointerUp(PointerEventData e) { }
        public virtual void OnPointerClick(PointerEventData e) { }
        public virtual void OnInitializePotentialDrag(PointerEventData e) { }
        public virtual void OnBeginDrag(PointerEventData e) { }
        public virtual void OnDrag(PointerEventData e) { }
        public virtual void OnEndDrag(PointerEventData e) { }
        public virtual void OnDrop(PointerEventData e) { }
        public virtual void OnScroll(PointerEventData e) { }
        public virtual void OnUpdateSelected(BaseEventData e) { }
        public virtual void OnSelect(BaseEventData e) { }
        public virtual void OnDeselect(BaseEventData e) { }
        public virtual void OnMove(AxisEventData e) { }
        public virtual void OnSubmit(BaseEventData e) { }
        public virtual void OnCancel(BaseEventData e) { }
    }

    /// <summary>The host's pointer: clicks and drags on an object, in screen pixels, as the input module sends them.</summary>
    public static class Pointer
    {
        /// <summary>Why a person could not reach the object with the pointer, or null when it can be reached.</summary>
        public static string Blocked(GameObject target)
        {
            if (target == null) return "no such object";
            if (!target.activeInHierarchy) return target.name + " is not shown";
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.blocksRaycasts) return t.name + " takes no input now";
            }
            return null;
        }
        /// <summary>The object's place on the screen.</summary>
        public static Vector2 ScreenPosition(GameObject target)
        {
            Camera cam = Camera.main;
            return cam == null ? Vector2.zero : (Vector2)cam.WorldToScreenPoint(target.transform.position);
        }
        /// <summary>The first object from the target upwards with an enabled handler of that kind.</summary>
        private static GameObject Handler<T>(GameObject target) where T : class, IEventSystemHandler
        {
            for (Transform t = target.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }
        private static IEnumerable<T> Handlers<T>(GameObject go) where T : class
        {
            return go.m_Components.Where(c => c is T && !c.m_Destroyed && (!(c is Behaviour b) || b.enabled)).Cast<T>().ToList();
        }
        private static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null) return;
            foreach (T h in Handlers<T>(go))
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
        }

        public static void Click(GameObject target)
        {
            Vector2 at = ScreenPosition(target);
            Input.mousePosition = at;
            PointerEventData e = new PointerEventData { position = at };
            GameObject click = Handler<IPointerClickHandler>(target);
            Send<IPointerDownHandler>(Handler<IPointerDownHandler>(target), h => h.OnPointerDown(e));
            Send<IPointerUpHandler>(Handler<IPointerUpHandler>(target), h => h.OnPointerUp(e));
            Send<IPointerClickHandler>(click, h => h.OnPointerClick(e));
        }

        /// <summary>Presses on the object (at offset pixels from its centre), drags by the delta in steps (a frame each), and releases.</summary>
        public static void Drag(GameObject target, Vector2 delta, int steps, Action frame, Vector2 offset = default)
        {
            Vector2 start = ScreenPosition(target) + offset;
            PointerEventData e = new PointerEventData { position = start };
            Input.mousePosition = start;
            Send<IPointerDownHandler>(Handler<IPointerDownHandler>(target), h => h.OnPointerDown(e));
            GameObject drag = Handler<IDragHandler>(target) ?? Handler<IBeginDragHandler>(target);
            Send<IInitializePotentialDragHandler>(drag, h => h.OnInitializePotentialDrag(e));
            Send<IBeginDragHandler>(drag, h => h.OnBeginDrag(e));
            frame();
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = start + delta * ((float)i / steps);
                e.delta = p - e.position;
                e.position = p;
                Input.mousePosition = p;
                Send<IDragHandler>(drag, h => h.OnDrag(e));
                frame();
            }
            Send<IPointerUpHandler>(Handler<IPointerUpHandler>(target), h => h.OnPointerUp(e));
            // As in the engine, a release on the object that took both the press and the drag is also a click.
            GameObject press = Handler<IPointerDownHandler>(target) ?? Handler<IPointerClickHandler>(target);
            if (press == drag && Handler<IPointerClickHandler>(target) == press) Send<IPointerClickHandler>(press, h => h.OnPointerClick(e));
            Send<IEndDragHandler>(drag, h => h.OnEndDrag(e));
        }
    }
}
