// Stand-in for uGUI's ExecuteEvents and the pointer handler interfaces: delivers events to the handlers of an object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems {
  public interface IEventSystemHandler { }
  public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
  public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
  public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

  public static class ExecuteEvents {
    public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

    public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, e) => h.OnPointerDown(pointer(e));
    public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, e) => h.OnPointerUp(pointer(e));
    public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick(pointer(e));

    static PointerEventData pointer(BaseEventData e) =>
      e as PointerEventData ?? throw new System.ArgumentException($"Invalid type: {e?.GetType()} passed to event expecting PointerEventData");

    // Handlers are the components implementing T; a Behaviour must be active and enabled, as in Unity.
    static List<T> handlers<T>(GameObject go) where T : IEventSystemHandler =>
      !go ? new List<T>() : go.components.Where(c => Object.alive(c) && (!(c is Behaviour b) || b.isActiveAndEnabled)).OfType<T>().ToList();

    // Calls the function on every handler of the target; a throwing handler is logged and the others still run.
    public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
      var list = handlers<T>(target);
      foreach (var h in list) {
        try { functor(h, eventData); }
        catch (System.Exception e) { Debug.LogException(e); }
      }
      return list.Count > 0;
    }

    // Sends the event to the first object from root up through its parents that handles it; returns that object.
    public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction)
      where T : IEventSystemHandler {
      var handler = GetEventHandler<T>(root);
      if (handler == null) return null;
      Execute(handler, eventData, callbackFunction);
      return handler;
    }

    public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler {
      for (var t = root ? root.transform : null; t != null; t = t.parent) {
        if (handlers<T>(t.gameObject).Count > 0) return t.gameObject;
      }
      return null;
    }
  }
}
