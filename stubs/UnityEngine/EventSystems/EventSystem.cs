// Stand-in for Unity's UIBehaviour and EventSystem (current, IsPointerOverGameObject).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        /// <summary>True while a simulated press or drag over a UI object is underway, or when a raycast-target
        /// graphic that a press would hit is under the mouse position (see Pointer).</summary>
        public bool IsPointerOverGameObject() => Pointer.IsOverUI || Pointer.OverUI(Input.mousePosition);
        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();
    }
}
