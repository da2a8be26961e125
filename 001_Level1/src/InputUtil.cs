using UnityEngine;
using UnityEngine.EventSystems;

public class InputUtil
{
    /// <summary>
    /// True while the mouse pointer is over a UI object, so world-space taps under the UI can be
    /// ignored. Without an EventSystem nothing counts as UI.
    /// </summary>
    public static bool CheckMouseOnUI()
    {
        if (EventSystem.current == null)
        {
            return false;
        }
        return EventSystem.current.IsPointerOverGameObject();
    }
}
