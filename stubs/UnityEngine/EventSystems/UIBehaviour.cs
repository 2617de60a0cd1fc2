// Stand-in for uGUI's UIBehaviour: the base of UI components, with Unity's messages as overridable methods.
namespace UnityEngine.EventSystems {
  public abstract class UIBehaviour : MonoBehaviour {
    protected virtual void Awake() { }
    protected virtual void OnEnable() { }
    protected virtual void Start() { }
    protected virtual void OnDisable() { }
    protected virtual void OnDestroy() { }
    // Unity calls it when the RectTransform's size changes.
    protected virtual void OnRectTransformDimensionsChange() { }

    public virtual bool IsActive() => isActiveAndEnabled;
  }
}
