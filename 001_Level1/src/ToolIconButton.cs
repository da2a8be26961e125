/*
 * Adds lock handling to a tool icon. Start asks UnlockManager whether the icon is unlocked and, if
 * not, places a lock image over it and makes its toggle non-interactable. Clicking a locked icon
 * opens a video or purchase popup; the video path calls back into OnUnlock, which removes the lock
 * through Unlock. Unlocked icons fire onClickEvent, directly when there is no Toggle or through
 * OnToggleChange when there is one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    [Header("Unlock Setting")]
    public string id;
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;
    public LockType lockType = LockType.None;
    /// <summary>
    /// Chooses which lock sprite is shown and which popup a locked click opens; None skips locking.
    /// </summary>
    public enum LockType
    {
        None,
        Iap,
        Video,
    }
    public Sprite iapUnlockSprite;
    public Sprite adUnlockSprite;
    public Material unlockMat;
    public float lockImgScale = 1.0f;
    public Vector2 lockImgPos;

    [Header("Call Funtions")]
    [SerializeField]
    private UnityEvent m_onClick = new UnityEvent();

    public UnityEvent onClickEvent
    {
        get
        {
            return m_onClick;
        }
    }

    private Toggle m_tg;
    private bool m_tg_default;
    /// <summary>
    /// Non-null exactly while the icon is locked; OnPointerClick uses it to choose between the
    /// popup and the click event.
    /// </summary>
    private Image m_lockImg;

    // Use this for initialization
    void Start()
    {
        m_tg = GetComponent<Toggle>();
        if (m_tg)
        {
            m_tg.onValueChanged.AddListener(OnToggleChange);
            m_tg_default = m_tg.isOn;
        }

        if (lockType != LockType.None)
        {
            //iap锁图标
            Sprite lockSprite = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;
            bool lockState = !UnlockManager.instance.GetSideIconUnlockStatus(this);
            if (lockState)
            {
                GameObject go = new GameObject("lockImg");
                m_lockImg = go.AddComponent<Image>();
                // Raycasts are off so clicks land on the icon itself and reach OnPointerClick; a z
                // of -0.01 puts the image slightly toward the camera.
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = lockSprite;
                m_lockImg.material = unlockMat;
                m_lockImg.rectTransform.SetParent(transform);
                m_lockImg.transform.localPosition = new Vector3(lockImgPos.x, lockImgPos.y, -0.01f);
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                m_lockImg.SetNativeSize();
                //toggle interactive = false
                if (m_tg)
                {
                    m_tg.interactable = false;
                }
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // When the icon is locked, a popup opens only if the sprite matches the lock type and the
        // click did not end a drag. Unlocked icons that have a Toggle are left to the toggle.
        if (m_lockImg != null && lockType!= LockType.None)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0);
            if (lockType == LockType.Video && m_lockImg.sprite == adUnlockSprite)
            {
                if (!eventData.dragging)
                {
                    //广告解锁
                    ShowVideoAlert();
                }
            }
            else if (lockType == LockType.Iap && m_lockImg.sprite == iapUnlockSprite)
            {
                if (!eventData.dragging)
                {
                    //iap解锁
                    ShowIapPopUp();
                }
            }
        }
        else if (!m_tg)
        {
            onClickEvent.Invoke();
        }
    }


    /// <summary>
    /// 显示video广告popup
    /// </summary>
    private void ShowVideoAlert()
    {
        IapPopUp iapPopUp = BasePopUp.Show<IapPopUp>("MiniIapPopup", null);
        iapPopUp.shopType = iapShopType;
        // OnUnlock is registered with this icon's id as the video unlock callback.
        iapPopUp.SetVideoUnlockCallback(id, OnUnlock);
    }

    /// <summary>
    /// 显示iap popup
    /// </summary>
    void ShowIapPopUp()
    {
        Transform iapShop = Instantiate<Transform>(Resources.Load<Transform>("IapPopUp"));
        iapShop.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        iapShop.localScale = Vector3.one;
        iapShop.localPosition = Vector3.zero;
    }

    void OnUnlock()
    {
        //移除锁图标 保存解锁状态 解锁状态有特效闪光和动画
        Unlock();
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock", 1, 0);
        Transform effect = Instantiate<Transform>(Resources.Load<Transform>("IconParticle"));
        effect.transform.SetParent(transform);
        effect.transform.localScale = Vector3.one;
        effect.transform.localPosition = Vector3.zero;
        Destroy(effect.gameObject, 3);

        // Both target scales are read when the sequence is built, so from 1 it pulses to 1.2 and
        // back to 1; only x is read, so the scale is assumed uniform.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(transform.localScale.x+0.2f, 0.2f));
        sequence.Append(transform.DOScale(transform.localScale.x, 0.2f));
        sequence.Play();
    }

    /// <summary>
    /// 解锁
    /// </summary>
    /// <param name="save">是否保存解锁状态</param>
    public void Unlock(bool save = true)
    {
        // Passing false removes the lock only visually and leaves the saved status unchanged;
        // clearing m_lockImg makes later clicks fire the event.
        if (save)
        {
            UnlockManager.instance.SaveSideIconUnlock(this);
        }
        if (m_lockImg)
        {
            Destroy(m_lockImg.gameObject);
        }
        //toggle interactive = true
        if (m_tg)
        {
            m_tg.interactable = true;
        }

        m_lockImg = null;
    }

    private void OnToggleChange(bool isOn)
    {
        /// LIntroduce It prevents the toggle signal 
        /// issued when initializing the scene.

        if (isOn)
        {
            // Example: a toggle that starts off and is turned on fires once; turning it off just
            // records false; an on while on is already recorded fires nothing.
            if (m_tg_default != isOn)
            {
                onClickEvent.Invoke();
            }
        }

        m_tg_default = isOn;
    }
}
