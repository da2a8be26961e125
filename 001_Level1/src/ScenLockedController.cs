/*
 * Overlays a locked scene. On start it stretches over its parent, fades in a dark mask, pops in a
 * pulsing lock button and opens a video-unlock purchase popup. A video unlock or the
 * event_unlock_level message runs Remove, which shrinks the lock and fades the mask. Then it calls
 * removed and destroys the overlay. The latest started instance is held in the static Instance.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;

public class ScenLockedController : MonoBehaviour {

	public static ScenLockedController Instance;

    public Image mask;
    public Transform lockBtn;
    private Tween m_yoyoTween;

    [HideInInspector]
    public string unlockId;

	// Use this for initialization
	IEnumerator Start () {
		(this.transform as RectTransform).offsetMin = new Vector2(0, 0);
		(this.transform as RectTransform).offsetMax = new Vector2(0, 0);

		Instance = this;
        // The lock's authored scale is captured before zeroing it and used as the target of both
        // the pop-in and the 1.1x pulse.
        m_LockSc = this.lockBtn.localScale;
        this.mask.color = new Color (0, 0, 0, 0);
        this.lockBtn.localScale = Vector3.zero;
        this.lockBtn.GetComponent<Button> ().enabled = false;
        yield return this.mask.DOFade (0.7f, 0.25f).WaitForCompletion ();
        yield return this.lockBtn.DOScale(m_LockSc, 0.5f).SetEase (Ease.OutBack).WaitForCompletion();
        m_yoyoTween = this.lockBtn.DOScale (m_LockSc * 1.1f, 1).SetLoops (-1, LoopType.Yoyo);

        
        yield return new WaitForSeconds (0.25f);
        ShowVideoAlert ();
        this.lockBtn.GetComponent<Button>().enabled = true;

		// Subscribing after the intro means an unlock message sent during the intro is not
		// received.
		Messenger.AddListener ("event_unlock_level", Remove);
	}

    public System.Action removed;
    private Vector3 m_LockSc;

    private void ShowVideoAlert()
    {
        string poolName = "MiniIapPopup";

        // The prefab is loaded from Resources and placed as a sibling of this overlay at the
        // parent's origin.
        Transform iapPop = Transform.Instantiate(Resources.Load<Transform>(poolName));
        iapPop.SetParent(this.transform.parent);
        iapPop.localScale = new Vector3(1, 1, 1);
        iapPop.localPosition = new Vector3(0, 0, 0);

        IapPopUp pop = iapPop.GetComponent<IapPopUp>();
        pop.shopType = IapPopUp.IapShopType.Full_Level;
        pop.SetVideoUnlockCallback(this.unlockId, () =>
        {
            OnUnlock();
        });
    }

	private void OnUnlock() {
        Debug.Log("scene lock unlock all!!!");
		UnlockManager.instance.SaveMapRoleUnlocked(unlockId);
		Remove();
	}

	public void OnClickMap() {
		Loading.Create ("MapPage");
	}

	public void OnClickLock() {

        // m_yoyoTween is set once the pulse starts and cleared by Remove, so clicks reopen the
        // popup only between those points.
        if ((enabled) && (m_yoyoTween != null))
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            ShowVideoAlert();
        }
	}
	public void Remove() {
		AudioManager.Instance.PlaySoundEffect ("UI/KeyUnlock");
		Messenger.RemoveListener ("event_unlock_level", Remove);
		enabled = false;
        m_yoyoTween.Kill(false);
        m_yoyoTween = null;
        this.lockBtn.GetComponent<Button>().interactable = false;
        this.lockBtn.DOScale(0, 0.4f).SetEase(Ease.InBack);

        this.mask.DOFade (0, 0.25f).SetDelay (0.3f).OnComplete (delegate {
            if(null != removed)
                removed();
            Destroy(gameObject);
            Instance = null;
        });
	}

	void OnDestroy() {
		// Unsubscribes again for when the overlay is destroyed without going through Remove.
		Messenger.RemoveListener ("event_unlock_level", Remove);
	}
}
