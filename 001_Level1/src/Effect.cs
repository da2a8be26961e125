using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// An Effect is used to emphasize the UI show and disappear 
/// </summary>
public class Effect : MonoBehaviour {

    /// <summary>
    /// Broadcast name that makes every enabled Effect run its disappear step at once.
    /// </summary>
    public const string EVENT_UI_DISAPPEAR_EFFECT = "event_ui_disappear_effect";

    //Which Transform Do activion
    public Transform effectTarget;

    //Auto Show the Effect
    public bool autoShow = true;

    // Delay before  Show
    public float delay = 0f;

    //Delay Before DisAppear
    public float disappearDelay = 0f;

    public bool showDisAppearEffect = true;

    /// <summary>
    /// Effect's show end Callback.
    /// </summary>
    public event Action OnShowEnd = null;

    /// <summary>
    /// Effect's Onfinish Callback.
    /// </summary>
    public event Action OnDisAppearEnd = null;

    /// <summary>
    /// Listening only while enabled means disabled effects ignore the broadcast; subclasses
    /// overriding this must call base.
    /// </summary>
    protected virtual void OnEnable() {
        Messenger.AddListener(EVENT_UI_DISAPPEAR_EFFECT, OnDisAppear);
    }

    protected virtual void OnDisable() {
        Messenger.RemoveListener(EVENT_UI_DISAPPEAR_EFFECT, OnDisAppear);
    }

    /// <summary>
    /// Reaches only effects that are enabled when it is called.
    /// </summary>
    public static void DisAppearUI() {
        Messenger.DispatchEvent(EVENT_UI_DISAPPEAR_EFFECT);
    }

    private void OnDisAppear() {

        // When false, the broadcast is ignored, though disAppear can still be called directly.
        if(!showDisAppearEffect) {
            return;
        }

        delayDisAppear(disappearDelay);
    }

    protected virtual void Start() {
    }

    /// <summary>
    /// Do UI Show Effect
    /// </summary>
    public virtual void show() {

    }

    public void delayShow(float time) {
        // Delays of 0.01 seconds or less show at once instead of waiting a frame in a coroutine.
        if(time > 0.01) {

            // StartCoroutine fails on an inactive object, so a delayed show on a disabled effect
            // is dropped.
            if(isActiveAndEnabled) {
                StartCoroutine(doDelayShow(time));
            }
        } else {
            show();
        }
    }

    private IEnumerator doDelayShow(float time) {
        yield return new WaitForSeconds(time);
        show();
    }

    /// <summary>
    /// Do UI Disappear Effect
    /// </summary>
    public virtual void disAppear() {
    }

    public void delayDisAppear(float time) {

        // This path has no isActiveAndEnabled check, so a delayed disappear needs the object
        // active.
        if(time > 0.01) {
            StartCoroutine(doDelayDisAppear(time));
        } else {
            disAppear();
        }
    }

    private IEnumerator doDelayDisAppear(float time) {
        yield return new WaitForSeconds(time);

        disAppear();
    }

    /// <summary>
    /// Subclasses call this when their show animation finishes; a null event is skipped.
    /// </summary>
    protected void showEnd() {
        if(OnShowEnd != null) {
            OnShowEnd();
        }
    }

    protected void disAppearEnd() {
        if(OnDisAppearEnd != null) {
            OnDisAppearEnd();
        }
    }
}
