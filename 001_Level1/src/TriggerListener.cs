/*
 * Forwards 2D trigger callbacks on this object to two sets of UnityEvents, but only for colliders
 * in a watch list. Start copies the inspector array into the runtime list, and addCollider and
 * removeListenCollider change it later. The plain events carry no arguments; the second set
 * receives the other object and this object. With triggerOnce set, enter events fire once per
 * watched collider, tracked in triggerStatus; stay and exit are never limited.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TriggerListener : MonoBehaviour
{
    [System.Serializable]
    public class TriggerListenerCallBackO2
    {
        public UnityEventExt2 onTriggerEnter2D = new UnityEventExt2();
        public UnityEventExt2 onTriggerStay2D = new UnityEventExt2();
        public UnityEventExt2 onTriggerExit2D = new UnityEventExt2();
    }

    [System.Serializable]
    public class TriggerListenerCallBack
    {
        public UnityEvent onTriggerEnter2D = new UnityEvent();
        public UnityEvent onTriggerStay2D = new UnityEvent();
        public UnityEvent onTriggerExit2D = new UnityEvent();
    }

    /// <summary>
    /// Built in Start from targetListenColliders.
    /// </summary>
    private List<Collider2D> m_targetListenColliders;

    [SerializeField]
    public Collider2D[] targetListenColliders = new Collider2D[0];

    public TriggerListenerCallBackO2 callBack2O = new TriggerListenerCallBackO2();
    public TriggerListenerCallBack callBack = new TriggerListenerCallBack();
    public bool triggerOnce=false;

    /// <summary>
    /// Filled only when triggerOnce is set; a value turns true after that collider's first enter.
    /// </summary>
    private Dictionary<Collider2D,bool> triggerStatus=new Dictionary<Collider2D,bool>();

    private void Start()
    {
        // The array is copied, so list changes leave the inspector array untouched.
        m_targetListenColliders = new System.Collections.Generic.List<Collider2D>(targetListenColliders);

        if(triggerOnce)
        {
            foreach(var each in m_targetListenColliders)
            {
                // Dictionary.Add throws on a duplicate key, so a collider listed twice throws here
                // when triggerOnce is set.
                triggerStatus.Add(each,false);
            }
        }
    }

    public void addCollider(Collider2D col)
    {
        if (m_targetListenColliders == null)
        {
            m_targetListenColliders = new System.Collections.Generic.List<Collider2D>();
        }
        // If this runs before Start, Start replaces the list with one built from the array,
        // dropping this collider.
        m_targetListenColliders.Add(col);
        if(triggerOnce)
            triggerStatus.Add(col,false);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        Debug.Log("OnTriggerEnter2D");
        for (int i = 0; i < m_targetListenColliders.Count; i++)
        {
            Collider2D targetCollider = m_targetListenColliders[i];
            // Matching is by GameObject, so any collider on a watched object matches, and an
            // object listed twice fires twice.
            if (targetCollider.gameObject == collider.gameObject)
            {
                Debug.Log("OnTriggerEnter2D " + collider.name);
                bool hasTriggered = false;
                // An absent key leaves hasTriggered false.
                triggerStatus.TryGetValue(targetCollider, out hasTriggered);
                if (triggerOnce)
                {
                    if(!hasTriggered)
                    {
                        callBack.onTriggerEnter2D.Invoke();
                        callBack2O.onTriggerEnter2D.Invoke(collider.gameObject, gameObject);
                        // Later enters from this collider fire nothing.
                        triggerStatus[targetCollider]=true;
                    }
                }
                else
                {
                    callBack.onTriggerEnter2D.Invoke();
                    callBack2O.onTriggerEnter2D.Invoke(collider.gameObject, gameObject);
                }
               
            }
        }
    }
    private void OnTriggerStay2D(Collider2D collider)
    {
        for (int i = 0; i < m_targetListenColliders.Count; i++)
        {
            Collider2D targetCollider = m_targetListenColliders[i];
            // Fires on every physics step while the match overlaps.
            if (targetCollider.gameObject == collider.gameObject)
            {
                Debug.Log("OnTriggerStay2D " + collider.name);
                callBack.onTriggerStay2D.Invoke();
                callBack2O.onTriggerStay2D.Invoke(collider.gameObject, gameObject);
            }
        }
    }
    private void OnTriggerExit2D(Collider2D collider)
    {
        for (int i = 0; i < m_targetListenColliders.Count; i++)
        {
            Collider2D targetCollider = m_targetListenColliders[i];
            if (targetCollider.gameObject == collider.gameObject)
            {
                Debug.Log("OnTriggerExit2D " + collider.name);
                callBack.onTriggerExit2D.Invoke();
                callBack2O.onTriggerExit2D.Invoke(collider.gameObject, gameObject);
            }
        }
    }


    public void removeListenCollider(Collider2D collider)
    {
        // Removes only the first occurrence and leaves triggerStatus alone, so re-adding with
        // triggerOnce set throws on Add.
        m_targetListenColliders.Remove(collider);
    }


}
