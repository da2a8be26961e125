/*
 * Makes a 2D sprite clickable by hit-testing the mouse against its own collider, and can cover it
 * with a lock overlay that turns clicks into an unlock flow. Start asks UnlockManager whether this
 * sprite is unlocked and, if not, builds a child overlay whose presence is the lock state. Update
 * records a press only when this collider is the first hit under the pointer, and counts the
 * release as a click only when it comes quickly over the same collider. A click goes to onClick
 * when unlocked, or opens a video or purchase popup when locked. Unlock removes the overlay, so
 * later clicks reach onClick.
 */
using UnityEngine;
using DG.Tweening;

public class SpriteTouchLock : MonoBehaviour {
    [Header ("Unlock Setting")]
    public string id;
    public Sprite iapUnlockSprite;
    public Sprite adUnlockSprite;
    public Material unlockMat;
    /// <summary>
    /// Local x and y of the overlay; its z comes from lockSprLocalZ instead.
    /// </summary>
    public Vector2 lockSprPos;

    /// <summary>
    /// Non-null means locked: CheckClickLock routes clicks by it, and Unlock clears it.
    /// </summary>
    private SpriteRenderer m_lockSpr;

    public enum LockType {
        None,
        Iap,
        Video
    }

    /// <summary>
    /// Handed to the popup in ShowVideoAlert only.
    /// </summary>
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;
    public LockType lockType = LockType.None;
    public float lockSprScale = 1;
    public float lockSprLocalZ = -1;

    [Space]
    public LayerMask layerMask;

    [SerializeField]
    protected UnityEngine.Events.UnityEvent m_onClick = new UnityEngine.Events.UnityEvent();

    public UnityEngine.Events.UnityEvent onClick {
        get { return m_onClick; }
    }

    [SerializeField]
    protected UnityEngine.Events.UnityEvent m_onDown = new UnityEngine.Events.UnityEvent();

    public UnityEngine.Events.UnityEvent onDown {
        get { return m_onDown; }
    }
    [SerializeField]
    protected UnityEngine.Events.UnityEvent m_onUp = new UnityEngine.Events.UnityEvent();

    public UnityEngine.Events.UnityEvent onUp {
        get { return m_onUp; }
    }

    private Collider2D m_col;
    /// <summary>
    /// Holds realtimeSinceStartup at the press, compared on release against the 0.5 s limit.
    /// </summary>
    private float m_touchTimeDelta;
    private bool m_isDown = false; //开始点击的判断

    private void Start () {
        m_col = GetComponent<Collider2D> ();
        if (lockType != LockType.None) {
            // Any lock type other than Iap, which here means Video, uses adUnlockSprite.
            var unlockSprite = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;
            // If already unlocked, no overlay is made, m_lockSpr stays null and clicks go straight
            // to onClick.
            if (!UnlockManager.instance.GetSpriteUnlockStatus (this)) {
                var sprObj = new GameObject ("lockSprite");
                m_lockSpr = sprObj.AddComponent<SpriteRenderer> ();
                m_lockSpr.sprite = unlockSprite;
                m_lockSpr.transform.SetParent (transform);
                m_lockSpr.transform.localPosition = new Vector3 (lockSprPos.x, lockSprPos.y, lockSprLocalZ);
                m_lockSpr.transform.localScale = Vector3.one * lockSprScale;
            }
        }
    }

    private void CheckClickLock () {
        // While locked the click is consumed and onClick is not invoked; each popup opens only
        // when the overlay still shows the sprite matching the lock type.
        if (null != m_lockSpr && lockType != LockType.None) {
            AudioManager.Instance.PlaySoundEffect ("UI/button_common");
            if (lockType == LockType.Video && m_lockSpr.sprite == adUnlockSprite) {
                ShowVideoAlert ();
            } else if (lockType == LockType.Iap && m_lockSpr.sprite == iapUnlockSprite) {
                ShowIapPopUp ();
            }
        } else {
            m_onClick.Invoke ();
        }
    }

    private void ShowVideoAlert () {
        var iapPopUp = BasePopUp.Show<IapPopUp> ("MiniIapPopup");
        iapPopUp.shopType = iapShopType;
        // OnUnlock runs only when the popup invokes this callback for id.
        iapPopUp.SetVideoUnlockCallback (id, () => {
            OnUnlock ();
        });
    }

    private void ShowIapPopUp () {
        var box = Instantiate (Resources.Load<Transform> ("IapPopUp"));
        // The box is parented to the first object tagged Canvas, then reset to unit scale at the
        // parent's origin.
        box.SetParent (GameObject.FindGameObjectWithTag ("Canvas").transform);
        box.localScale = Vector3.one;
        box.localPosition = Vector3.zero;
    }

    private void OnUnlock () {
        Unlock ();
        AudioManager.Instance.PlaySoundEffect ("UI/KeyUnlock");
        var lightEffect = Instantiate (Resources.Load<Transform> ("IconParticle"));
        lightEffect.transform.SetParent (transform);
        lightEffect.transform.localScale = Vector3.one;
        lightEffect.transform.localPosition = Vector3.zero;
        // The particle removes itself after 3 seconds.
        GameObject.Destroy (lightEffect.gameObject, 3f);

        var tween = DOTween.Sequence ();
        // The scale is read when the sequence is built: localScale.x of 1 pops to 1.2 over 0.2 s,
        // then back to 1 over 0.2 s, applied to all axes.
        tween.Append (transform.DOScale (transform.localScale.x + 0.2f, 0.2f));
        tween.Append (transform.DOScale (transform.localScale.x, 0.2f));
        tween.Play ();
    }

    /// <summary>
    /// With save false the overlay is removed without persisting; calling this when already
    /// unlocked only clears the field.
    /// </summary>
    public void Unlock (bool save = true) {
        if (save) {
            UnlockManager.instance.SaveSpriteIconUnlock (this);
        }
        if (m_lockSpr) {
            Destroy (m_lockSpr.gameObject);
        }
        m_lockSpr = null;

    }

    // Update is called once per frame
    void Update () {
        // With no collider or a disabled one, presses and releases are ignored, so a press already
        // recorded stays pending.
        if (m_col == null || !m_col.enabled) { return; }

        //檢查motion
        if (Input.GetMouseButtonDown (0)) {
            // When checkOnUGUI is set, presses over UI elements are ignored.
            if (!checkOnUGUI || !InputUtil.CheckMouseOnUI ()) {
                var mousePosition = Camera.main.ScreenToWorldPoint (Input.mousePosition);
                Collider2D[] result = Physics2D.OverlapPointAll (mousePosition, layerMask);
                //如果有碰撞
                if (result != null && result.Length > 0 && result[0] == m_col) {
                    m_isDown = true;
                    m_touchTimeDelta = Time.realtimeSinceStartup;
                    m_onDown.Invoke ();
                }

            }
        }

        if (m_isDown) {
            // Real time, so a timeScale of 0 does not stop the clock. A release after 0.5 s fires
            // no click, but still onUp.
            if (Input.GetMouseButtonUp (0)) {
                var mousePosition = Camera.main.ScreenToWorldPoint (Input.mousePosition);
                Collider2D[] upResult = Physics2D.OverlapPointAll (mousePosition, layerMask);

                //如果有碰撞
                if (Time.realtimeSinceStartup - m_touchTimeDelta < 0.5f && upResult != null && upResult.Length > 0 && upResult[0] == m_col) {
                    CheckClickLock ();
                }
                m_isDown = false;
                // Runs on every release after a recorded press, whether or not a click fired.
                m_onUp.Invoke ();
            }
        }

    }

    public bool checkOnUGUI = true;
}
