/*
 * Plays a slide gesture: when the dragged sprite hovers its target, it snaps onto the target, both
 * sprites fade, and OnFinished is raised.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class SlideTriggerGesture : MonoBehaviour {
    public SpriteDragHoverListener dragFrom;
    public Collider2D dragTo;

    private void Awake()
    {
    }
    // Use this for initialization
    void Start () {
        dragFrom.AddSpecifiedTarget(dragTo, null);
        dragFrom.callBack.OnHoverEnterEvent.AddListener(OnHoverEnter);
    }

    public void SetDragEnable(bool enable)
    {
        dragFrom.dragger.touchEnable = enable;
    }

    /// LGesture
    public event Action<SlideTriggerGesture> OnFinished;
    ///End

    private void OnHoverEnter(GameObject tool, GameObject target)
    {
        // Dragging is paused so the sprite follows only the tween; the sequence takes 0.4 s, 0.2 s
        // moving then 0.2 s fading, and OnFinished comes after the target's fade.
        dragFrom.dragger.PauseDragState();
        dragFrom.transform.DOMove(dragTo.transform.position, 0.2f).OnComplete(()=> {
            dragFrom.GetComponent<SpriteRenderer>().DOFade(0, 0.2f);
            dragTo.GetComponent<SpriteRenderer>().DOFade(0, 0.2f).OnComplete(()=> {
                /// LGesture
                if (OnFinished != null)
                {
                    OnFinished(this);
                }
                ///End
            });
        });
    }
}
