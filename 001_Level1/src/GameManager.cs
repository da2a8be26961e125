/*
 * Holds event-name string constants, two of which GamePageManager registers with Messenger, and a
 * lazily created single instance that carries no other state.
 */
using UnityEngine;

public class GameManager {
    private static GameManager m_Instance;

    public const string EVENT_UNLOCK_CONTENT = "event_unlock_content";    //解锁内容 

    public const string EVENT_UNLOCK_LEVEL = "event_unlock_level";    //解锁关卡

    public const string EVENT_POPUP = "event_popup";

    public const string EVENT_UIEVENT_SET_PROGRESS = "EVENT_UIEVENT_SET_PROGRESS";

    public static GameManager Instance {
        get {

            if(m_Instance == null) {
                m_Instance = new GameManager();
            }

            return m_Instance;
        }
    }
}
