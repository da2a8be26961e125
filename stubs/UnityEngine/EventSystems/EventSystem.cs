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

        /// <summary>True while a simulated press or drag over a UI object is underway (see Pointer).</summary>
        public bool IsPointerOverGameObject() => Pointer.IsOverUI;
        public bool IsPointerOverGameObject(int pointerId) => Pointer.IsOverUI;
    }
}
