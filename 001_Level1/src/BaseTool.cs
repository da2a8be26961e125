/*
 * Drives a UI tool icon that the player can tap or drag out of a scrolling page view, and that can
 * stay locked until a video or purchase unlocks it. Start caches the image's rest pose, subscribes
 * to the UGUIDrag callbacks and asks UnlockManager whether to lock. From then on the drag
 * callbacks swap sprites, show tips and loop a dragging sound, while the EventSystem pointer
 * handlers decide whether a gesture belongs to the tool or to the PageView. Both paths share
 * m_isDown and m_isDragTool, and m_isDragTool also blocks raycasts on the tool while it is set.
 * Tools under one parent that share a groupId are locked and unlocked together.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseTool : MonoBehaviour, IPointerClickHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, ICanvasRaycastFilter
{
  public enum LockType
  {
    None,
    Iap,
    Video
  }

  [Header("Call Functions")]
  [SerializeField]
  protected UnityEvent m_OnToolPreStart = new UnityEvent();

  [SerializeField]
  protected UnityEvent m_OnToolStart = new UnityEvent();

  [SerializeField]
  protected UnityEvent m_OnToolEnd = new UnityEvent();

  [SerializeField]
  protected UnityEvent m_OnToolClick = new UnityEvent();

  public static BaseTool currentTool;
  public string id;

  public string groupId;

  public bool keepStatus = false;

  [Header("Unlock Settting")]

  public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Level;

  public LockType lockType = LockType.None;

  public Sprite iapUnlockSprite;
  public Sprite adUnlockSprite;

  public Material unlockMat;

  public Vector2 lockImgPos;

  public float lockImgScale = 1f;

  [Header("Anim")]

  public bool enableClickAnim = false;

  public float jumpHeight = 25f;

  public float rotateAngle = 15f;

  [Header("Edge Flip")]
  public bool canEdgeFlip = false;
  public float edgeDistance = 20f;

  [Header("Images")]

  public Image tool_default_Image;
  public Image tool_bottom_img;

  public Sprite tool_used_sprite;

  public GameObject tool_default_go;
  public GameObject tool_use_go;

  [Header("Sound AudioClip")]

  public AudioClip clickToolSound;
  public AudioClip startDragSound;
  public AudioClip startDragVoice;
  public AudioClip dragingToolSound;
  public AudioClip endDragSound;

  public string clickToolSoundPath;
  public string startDragSoundPath;
  public string startDragVoicePath;
  public string dragingToolSoundPath;
  public string endDragSoundPath;

  [Header("Tips")]

  public GameObject dragDestroyTip;
  public GameObject dragHideTip;
  public GameObject draggingTip;
  public Transform[] draggingTips;

  public float hideDragginTipsTime = 3f;
  /// <summary>
  /// Working copy of draggingTips, filled once in Start; the show and hide loops walk this list and
  /// skip entries that were destroyed.
  /// </summary>
  protected List<Transform> _draggingTips = new List<Transform>();

  protected UGUIDrag m_drag;

  public UGUIDrag drager { get { return m_drag; } }

  protected PageView m_pageView;

  /// <summary>
  /// Rest scale of tool_default_Image, cached in Start; FlipTool mirrors it and ResetAnim tweens
  /// back to it.
  /// </summary>
  protected Vector3 m_cacheToolScale;

  protected Vector3 m_cacheDefaultPos;
  protected Vector3 m_cacheDefaultRotate;

  /// <summary>
  /// GUID returned by PlayMusic for the looping drag sound; StopSounds needs it to stop that loop
  /// and then clears it.
  /// </summary>
  protected string m_dragingToolSoundId;

  protected Sprite m_tool_default_sprite;

  /// <summary>
  /// While true, IsRaycastLocationValid rejects hits, so the dragged tool can't take pointer
  /// events, and OnEndDrag snaps the page back instead of finishing a swipe.
  /// </summary>
  protected bool m_isDragTool = false;

  public UnityEvent onToolPreStart { get { return m_OnToolPreStart; } }

  public UnityEvent onToolStart { get { return m_OnToolStart; } }

  public UnityEvent onToolEnd { get { return m_OnToolEnd; } }

  public UnityEvent onToolClick { get { return m_OnToolClick; } }


  protected Image m_lockImg;
  private BaseTool m_groupTool;

  public Image lockImg { get { return m_lockImg; } set{ m_lockImg = value; } }

  public BaseTool groupTool { set { m_groupTool = value; } }

  /// <summary>
  /// Counts drag starts; after the first one the start voice clip and path are cleared, so that
  /// voice plays only once per instance.
  /// </summary>
  private int m_VoiceTime = 0;
  /// <summary>
  /// Set by OnBeginDrag and cleared by OnEndDrag or SetDragEnable(false); OnDrag ignores events
  /// while it is false.
  /// </summary>
  protected bool m_isDown = false;

  protected virtual void Start()
  {
    // A tool with no id gets "tool_" plus its GameObject name. For example, a GameObject named
    // "Brush" gets "tool_Brush", and UnlockManager and the video popup key on this id.
    if (string.IsNullOrEmpty(this.id))
    {
      this.id = "tool_" + this.gameObject.name;
    }
    // These cached values are the rest pose that the jump, rotate and reset animations return to.
    // Without a tool_default_Image they stay zero.
    if (tool_default_Image)
    {
      m_cacheDefaultPos = tool_default_Image.rectTransform.anchoredPosition;
      m_cacheToolScale = tool_default_Image.transform.localScale;
      m_cacheDefaultRotate = tool_default_Image.transform.localEulerAngles;
      m_tool_default_sprite = tool_default_Image.sprite;
    }
    m_pageView = GetComponentInParent<PageView>();
    m_drag = GetComponent<UGUIDrag>();
    if (m_drag)
    {
      // In a page view only an upward drag takes the tool; a sideways swipe turns the pages.
      if (m_pageView)
      {
        m_drag.DragValidCheckEvent += DragValidCheck;
      }
      m_drag.OnBeginDragAction += OnDragToolBegin;
      m_drag.OnEndDragAction += OnDragToolEnd;
      m_drag.OnDragAction += OnDragTool;
      m_drag.OnTweenOverAction += OnDragToolTweenOver;
      m_drag.OnTweenStartAction += OnDragToolTweenStart;
    }

    // The saved unlock state is checked only for tools that have a lock type, so a tool with
    // LockType.None is never locked here.
    if (lockType != LockType.None && !UnlockManager.instance.GetToolUnlockStatus(this))
    {
      SetLocked();
    }

    // The copy is made after the lock check, so the tips list is filled whether or not the tool
    // starts locked.
    if(draggingTips != null)
    {
      _draggingTips.AddRange(draggingTips);
    }
  }

  /// <summary>
  /// Reports true when this tool has a lock image and a video sprite. A tool without its own lock
  /// image also reports true if another member of its group, found anywhere under the same parent,
  /// has both.
  /// </summary>
  public bool IsAdsUnlockType()
  {
    if(m_lockImg)
    {
      return adUnlockSprite != null;
    }
    else if(!string.IsNullOrEmpty(groupId))
    {
      // Other tool in the group is locked.
      BaseTool[] toolGroup = transform.parent.GetComponentsInChildren<BaseTool>();
      foreach(BaseTool t in toolGroup)
      {
        if (t != this && t.groupId == this.groupId && t.lockImg != null && t.adUnlockSprite != null)
          return true;
      }
    }
    return false;
  }

  private void ShowVideoAlert()
  {
    // The popup gets this tool's id and OnUnlock, so a finished video unlocks this tool and plays
    // its feedback.
    var prefab = BasePopUp.Show<IapPopUp>("MiniIapPopup");
    prefab.shopType = iapShopType;
    prefab.SetVideoUnlockCallback(this.id, OnUnlock);
  }

  private void ShowIapPopUp()
  {
    // Spawns the IapPopUp prefab under the object tagged "Canvas" and resets its scale and
    // position so it sits at the canvas centre.
    Transform shopWindowBtn = Instantiate(Resources.Load<Transform>("IapPopUp"));
    shopWindowBtn.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
    shopWindowBtn.localScale = Vector3.one;
    shopWindowBtn.localPosition = Vector3.zero;
  }

  private void OnUnlock()
  {
    Unlock();
    AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");
    Transform particle = Instantiate<Transform>(Resources.Load<Transform>("IconParticle"));
    particle.transform.SetParent(this.transform);
    particle.transform.localScale = Vector3.one;
    particle.transform.localPosition = Vector3.zero;
    // The particle destroys itself after 3 seconds. The scale pulse that follows grows by 0.2 over
    // 0.2 s and then returns; from a scale of 1 it goes 1 → 1.2 → 1, and the end value is read
    // before the first tween runs.
    Destroy(particle.gameObject, 3.0f);
    Sequence mySequence = DOTween.Sequence();
    mySequence.Append(transform.DOScale(transform.localScale.x + 0.2f, 0.2f));
    mySequence.Append(transform.DOScale(transform.localScale.x, 0.2f));
    mySequence.Play();
  }

  /// <summary>
  /// Saves the unlock before changing visuals, so the next Start finds the tool unlocked and skips
  /// SetLocked.
  /// </summary>
  public void Unlock()
  {
    UnlockManager.instance.SaveToolUnlock(this);
    SetUnlocked();
  }

  public void SetUnlocked()
  {
    // Only video-type locks create a lock image in SetLocked, so only those are removed here.
    if(adUnlockSprite != null && m_lockImg)
    {
      Destroy(m_lockImg.gameObject);
      m_lockImg = null;
    }
    if (m_drag)
    {
      m_drag.enabled = true;
    }

    // unlocked the other tools in the group to drag.
    if(!string.IsNullOrEmpty(groupId))
    {
      // GetComponentsInChildren searches the whole subtree under the parent, so group members
      // nested deeper are matched as well.
      BaseTool[] toolGroup = transform.parent.GetComponentsInChildren<BaseTool>();
      foreach (BaseTool t in toolGroup)
      {
        if (t != this && t.groupId == this.groupId)
        {
          UGUIDrag drag = t.GetComponent<UGUIDrag>();
          if (drag)
          {
            drag.enabled = true;
          }
        }
      }
    }
  }

  public void SetLocked()
  {
    // Only a tool with a video sprite gets a lock image; the Iap sprite is never shown by this
    // method. The lock image is created once and kept while m_lockImg is set.
    if (adUnlockSprite != null)
    {
      // Video unlock type.
      if(!m_lockImg)
      {
        // Display the unlock-image
        GameObject go = new GameObject("lockImg");
        m_lockImg = go.AddComponent<Image>();
        // The lock image ignores raycasts, so taps pass through to the tool and reach
        // OnPointerClick's locked branch.
        m_lockImg.raycastTarget = false;
        m_lockImg.sprite = adUnlockSprite;
        if(string.IsNullOrEmpty(groupId))
        {
          m_lockImg.rectTransform.SetParent(this.transform);
        }
        else
        {
          // set the unlock-image the brother of the tool.
          m_lockImg.rectTransform.SetParent(this.transform.parent);
        }
        // The offset is scaled with the image. For example, lockImgPos (10, -20) with lockImgScale
        // 1.5 places it at (15, -30, 0) at scale 1.5.
        m_lockImg.transform.localPosition = lockImgPos * lockImgScale;
        m_lockImg.transform.localScale = Vector3.one * lockImgScale;
        m_lockImg.SetNativeSize();
      }
    }

    if (!string.IsNullOrEmpty(groupId))
    {
      // lock the other tools in the group.
      BaseTool[] toolGroup = transform.parent.GetComponentsInChildren<BaseTool>();
      foreach (BaseTool t in toolGroup)
      {
        if (t != this && t.groupId == this.groupId)
        {
          UGUIDrag drag = t.GetComponent<UGUIDrag>();
          if (drag)
          {
            drag.enabled = false;
          }
          // Each other group member records this tool as its group lock, and its drag is disabled
          // until SetUnlocked turns it back on.
          t.groupTool = this;
        }
      }
    }

    if (m_drag)
    {
      m_drag.enabled = false;
    }
  }

  protected virtual bool DragValidCheck(PointerEventData eventData)
  {
    // Angle of the movement from press point to current point, in degrees, with straight up at 90.
    // Moving 10 px right and 10 px up gives 135, which is valid. Moving 20 px right and 5 px up
    // gives about 166, which is rejected. The current frame's delta must also point upward.
    float angle = -Mathf.Atan2(eventData.pressPosition.y - eventData.position.y, eventData.pressPosition.x - eventData.position.x) * Mathf.Rad2Deg;
    if (eventData.delta.y > 0f && angle > 30f && angle < 150f)
    {
      return true;
    }
    return false;
  }

  public virtual void ResetStatus()
  {

  }

  public virtual void InitStatus()
  {

  }


  protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
  {
    // The pre-start event fires before any tip or sprite change, and the start event fires only
    // after sounds are started.
    m_OnToolPreStart.Invoke();
    if (dragDestroyTip)
    {
      // dragDestroyTip is destroyed, not hidden, so it never comes back after the first drag.
      Destroy(dragDestroyTip);
    }
    if (draggingTip)
    {
      draggingTip.SetActive(true);
    }
    if (dragHideTip)
    {
      dragHideTip.SetActive(false);
    }

    if(draggingTips != null && _draggingTips != null)
    {
      foreach(Transform go in _draggingTips)
      {
        if(go)
        {
          go.gameObject.SetActive(true);
        }
      }
    }

    if (tool_used_sprite)
    {
      tool_default_Image.sprite = tool_used_sprite;
      tool_default_Image.SetNativeSize();
    }
    if (tool_bottom_img)
    {
      // Any running fade on the bottom image is killed first, so the fade-out isn't fought by an
      // earlier fade-in.
      tool_bottom_img.DOKill(false);
      tool_bottom_img.DOFade(0.0f, 0.5f);
    }

    if (tool_default_go)
    {
      tool_default_go.SetActive(false);
    }
    if (tool_use_go)
    {
      tool_use_go.SetActive(true);
    }

    m_isDragTool = true;

    // A clip set in the Inspector takes priority over the resource path. The same rule holds for
    // every sound below.
    if (startDragSound)
    {
      AudioManager.Instance.PlaySoundEffect(startDragSound);
    }
    else if (!string.IsNullOrEmpty(startDragSoundPath))
    {
      AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
    }

    if (dragingToolSound)
    {
      // The dragging sound is played as looping music and its GUID is kept, so StopSounds can end
      // it when the drag ends.
      m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound, 1f, true, false);
    }
    else if (!string.IsNullOrEmpty(dragingToolSoundPath))
    {
      m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1f, true, false);
    }

    if (startDragVoice)
    {
      AudioManager.Instance.PlayMusic(startDragVoice);
    }
    else if (!string.IsNullOrEmpty(startDragVoicePath))
    {
      AudioManager.Instance.PlayMusic(startDragVoicePath);
    }

    m_VoiceTime++;
    if (m_VoiceTime >= 1)
    {
      startDragVoice = null;
      startDragVoicePath = null;
    }

    m_OnToolStart.Invoke();

    if (hideDragginTipsTime > 0)
    {
      // Cancelling first restarts the timer on each drag instead of stacking calls. A time of 0 or
      // less leaves the tips visible until the drag ends.
      CancelInvoke("HideTips");
      Invoke("HideTips", hideDragginTipsTime);
    }
  }

  void HideTips()
  {
    if (draggingTip)
    {
      draggingTip.SetActive(false);
    }
    if (draggingTips != null && _draggingTips != null)
    {
      foreach (Transform go in _draggingTips)
      {
        if (go)
        {
          go.gameObject.SetActive(false);
        }
      }
    }
  }

  protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
  {
    // Runs on every drag update, so the flip follows the pointer as it reaches either screen edge.
    FlipTool();
  }

  protected virtual void FlipTool()
  {
    if (canEdgeFlip)
    {
      // Measured in screen pixels from the mouse position. With Screen.width 1080 and edgeDistance
      // 20, the tool mirrors when x < 20 and restores when x > 1060. Between the edges it keeps
      // its last state.
      if (Input.mousePosition.x < edgeDistance)
      {
        tool_default_Image.transform.localScale = new Vector3(-m_cacheToolScale.x, m_cacheToolScale.y, m_cacheToolScale.z);
        if (tool_default_go)
        {
          tool_default_go.transform.localScale = tool_default_Image.transform.localScale;
        }
        if (tool_use_go)
        {
          tool_use_go.transform.localScale = tool_default_Image.transform.localScale;
        }
      }
      else if (Input.mousePosition.x > Screen.width - edgeDistance)
      {
        tool_default_Image.transform.localScale = m_cacheToolScale;
        if (tool_default_go)
        {
          tool_default_go.transform.localScale = tool_default_Image.transform.localScale;
        }
        if (tool_use_go)
        {
          tool_use_go.transform.localScale = tool_default_Image.transform.localScale;
        }
      }
    }
  }

  protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
  {
    HideDraggingTip();

    // With a page view, m_isDragTool stays true while the page snaps back, and OnDragToolTweenOver
    // clears it later. Without a page view it is cleared here at once.
    m_isDragTool = true;
    if (m_pageView)
    {
      m_pageView.GotoPage(m_pageView.currentPage, true);
    }
    else
    {
      m_isDragTool = false;
    }

    m_OnToolEnd.Invoke();
    // The looping drag sound stops when the drag ends, not when the return tween finishes.
    StopSounds();
  }

  public void HideDraggingTip()
  {
    if (draggingTip)
    {
      draggingTip.SetActive(false);
    }
    if (draggingTips != null && _draggingTips != null)
    {
      foreach (Transform go in _draggingTips)
      {
        if (go)
        {
          go.gameObject.SetActive(false);
        }
      }
    }
  }

  public void StopSounds()
  {
    if (!string.IsNullOrEmpty(m_dragingToolSoundId))
    {
      AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
      m_dragingToolSoundId = null;
    }
  }

  protected virtual void OnDragToolTweenStart(UGUIDrag drag)
  {
    if (endDragSound)
    {
      // Plays the end sound when UGUIDrag starts its tween after release, not when the finger
      // lifts.
      AudioManager.Instance.PlaySoundEffect(endDragSound);
    }
    else if (!string.IsNullOrEmpty(endDragSoundPath))
    {
      AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
    }
  }

  protected virtual void OnDragToolTweenOver(UGUIDrag drag)
  {
    if (tool_used_sprite)
    {
      // The default sprite is restored only when a used sprite was swapped in at drag begin,
      // mirroring that check.
      tool_default_Image.sprite = m_tool_default_sprite;
      tool_default_Image.SetNativeSize();
    }
    if (tool_default_go)
    {
      tool_default_go.SetActive(true);
    }
    if (tool_use_go)
    {
      tool_use_go.SetActive(false);
    }
    if (tool_bottom_img)
    {
      tool_bottom_img.DOFade(1.0f, 0.5f);
    }
    m_isDragTool = false;
  }

  public virtual void OnPointerClick(PointerEventData eventData)
  {
    // A locked tool never runs normal click handling. The popup opens only when the lock image
    // shows the sprite that matches lockType, and only for a tap, not the end of a drag.
    if (m_lockImg != null && lockType != LockType.None)
    {
      AudioManager.Instance.PlaySoundEffect("UI/button_common");
      if (lockType == LockType.Video && m_lockImg.sprite == adUnlockSprite)
      {
        if (!eventData.dragging)
        {
          ShowVideoAlert();
        }
      }
      else if (lockType == LockType.Iap && m_lockImg.sprite == iapUnlockSprite)
      {
        if (!eventData.dragging)
        {
          ShowIapPopUp();
        }
      }
      return;
    }
    // && binds tighter than ||, so a tap is either no drag at all or a tiny one. For example, a
    // frame delta of 0.5 with 8 px from press to release still counts as a click, but 15 px does
    // not.
    if (!eventData.dragging || eventData.delta.magnitude < 1.1f && (Vector2.Distance(eventData.pressPosition, eventData.position) < 12f))
    {
      // The jump plays only when the tool can be dragged, so it doesn't run while the drag is
      // disabled by a lock.
      if (m_drag && m_drag.enabled)
      {
        if (enableClickAnim)
        {
          PlayJumpAnim();
        }
      }

      if (clickToolSound)
      {
        AudioManager.Instance.PlayMusic(clickToolSound);
      }
      else if (!string.IsNullOrEmpty(clickToolSoundPath))
      {
        AudioManager.Instance.PlayMusic(clickToolSoundPath);
      }

      OnClickTool();
    }

    if (m_pageView)
    {
      // Even after a click the page view gets an end-drag event, so its own drag state is closed.
      m_pageView.OnEndDrag(eventData);
    }
  }

  public virtual void OnDrag(PointerEventData eventData)
  {
    if (!m_isDown)
      return;
    // Reset on every move and then set to UGUIDrag's state, so only a real tool drag blocks
    // raycasts and page turns.
    m_isDragTool = false;
    if (!m_drag)
    {
      if (m_pageView)
      {
        m_pageView.OnDrag(eventData);
      }
      return;
    }

    // Until UGUIDrag accepts the gesture, for example one that failed DragValidCheck, the movement
    // scrolls the page view instead.
    if (!m_drag.isDragging)
    {
      if (m_pageView)
      {
        m_pageView.OnDrag(eventData);
      }
    }

    m_isDragTool = m_drag.isDragging;
  }

  public virtual void OnBeginDrag(PointerEventData eventData)
  {
    // A second begin while a gesture is already active is ignored, so the page view gets one begin
    // per gesture.
    if (m_isDown)
      return;
    m_isDown = true;

    if (m_pageView)
    {
      m_pageView.OnBeginDrag(eventData);
    }
  }

  public virtual void OnEndDrag(PointerEventData eventData)
  {
    if (m_pageView)
    {
      // If the tool was dragged, the page view snaps back to its current page instead of acting on
      // the swipe.
      if (m_isDragTool)
      {
        m_pageView.GotoPage(m_pageView.currentPage, true);
      }
      else
      {
        m_pageView.OnEndDrag(eventData);
      }
    }
    m_isDown = false;
  }

  protected virtual void OnClickTool()
  {
    m_OnToolClick.Invoke();
  }

  public virtual void PlayJumpAnim()
  {
    // Drag and this component stay disabled for the whole 0.4 s bounce and are turned back on in
    // OnComplete. The bounce rises jumpHeight, lands, rises half of it and lands; with the default
    // 25 that is +25, 0, +12.5, 0.
    if (m_drag)
    {
      m_drag.enabled = false;
    }
    enabled = false;
    Sequence mySequence = DOTween.Sequence();
    float pos_y = m_cacheDefaultPos.y;
    mySequence.Append(tool_default_Image.rectTransform.DOLocalMoveY(pos_y + jumpHeight, 0.1f, false));
    mySequence.Append(tool_default_Image.rectTransform.DOLocalMoveY(pos_y, 0.1f, false));
    mySequence.Append(tool_default_Image.rectTransform.DOLocalMoveY(pos_y + jumpHeight / 2.0f, 0.1f, false));
    mySequence.Append(tool_default_Image.rectTransform.DOLocalMoveY(pos_y, 0.1f, false));
    mySequence.OnComplete(() =>
    {
      if (m_drag)
      {
        m_drag.enabled = true;
      }
      enabled = true;
    });
    mySequence.Play();
    if (tool_bottom_img)
    {
      Sequence bottomSequence = DOTween.Sequence();
      bottomSequence.Append(tool_bottom_img.DOFade(0.2f, 0.1f));
      bottomSequence.Append(tool_bottom_img.DOFade(1.0f, 0.1f));
      bottomSequence.Append(tool_bottom_img.DOFade(0.2f, 0.1f));
      bottomSequence.Append(tool_bottom_img.DOFade(1.0f, 0.1f));
      bottomSequence.Play();
    }
  }

  public virtual void PlayRotateAnim()
  {
    // Killing earlier tweens first stops the jump from fighting the rise. The rotation goes to
    // +rotateAngle and then swings to -rotateAngle and back without end, until ResetAnim kills it.
    tool_default_Image.rectTransform.DOKill(false);
    tool_default_Image.rectTransform.DOAnchorPosY(m_cacheDefaultPos.y + jumpHeight, 0.5f, false);
    tool_default_Image.rectTransform.DOLocalRotate(new Vector3(0f, 0f, this.rotateAngle), 0.25f, RotateMode.Fast).OnComplete(delegate
    {
      tool_default_Image.rectTransform.DOLocalRotate(new Vector3(0f, 0f, -this.rotateAngle), 0.5f, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    });
    if (tool_bottom_img)
    {
      tool_bottom_img.DOKill(false);
      tool_bottom_img.DOFade(0.0f, 0.5f);
    }
  }

  public virtual void ResetAnim()
  {
    if (tool_default_Image)
    {
      // DOKill also stops the endless rotate loop from PlayRotateAnim before the image tweens back
      // to its cached rest position, rotation and scale.
      tool_default_Image.rectTransform.DOKill(false);
      tool_default_Image.rectTransform.DOAnchorPos(m_cacheDefaultPos, 0.5f, false);
      tool_default_Image.rectTransform.DOLocalRotate(m_cacheDefaultRotate, 0.25f, RotateMode.Fast);
      tool_default_Image.rectTransform.DOScale(m_cacheToolScale, 0.5f);
    }
    if (tool_bottom_img)
    {
      tool_bottom_img.DOKill(false);
      tool_bottom_img.DOFade(1.0f, 0.5f);
    }
  }

  public virtual void SetTouchEnable(bool value)
  {
    // Expects a Graphic on this GameObject; the tool's touch state is simply that graphic's
    // raycastTarget flag.
    GetComponent<Graphic>().raycastTarget = value;
  }

  public bool GetTouchEnable()
  {
    return GetComponent<Graphic>().raycastTarget;
  }

  public virtual void SetDragEnable(bool value)
  {
    if(!value)
    {
      // When the tool has a UGUIDrag, disabling it also clears the gesture flags, so raycasts and
      // page-view forwarding work again right away.
      if (m_drag)
      {
        m_drag.canDrag = false;
        m_isDown = false;
        m_isDragTool = false;
      }
    }
    else
    {
      if (m_drag)
      {
        m_drag.canDrag = true;
      }
    }
  }

  public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
  {
    return !m_isDragTool;
  }

  public void CancelDrag()
  {
    // Expects a UGUIDrag on this object. Dragging is disabled before the tool is sent back, so the
    // same gesture can't pick it up again, and the caller must call SetDragEnable(true) to allow
    // dragging again.
    if(m_drag.isDragging)
    {
      SetDragEnable(false);
      m_drag.BackPosition();
    }
  }

  protected virtual void OnDestroy()
  {
    if (m_drag)
    {
      // Removing a handler that was never added is harmless in C#, so DragValidCheck is removed
      // even when no page view subscribed it.
      m_drag.DragValidCheckEvent -= DragValidCheck;
      m_drag.OnBeginDragAction -= OnDragToolBegin;
      m_drag.OnEndDragAction -= OnDragToolEnd;
      m_drag.OnDragAction -= OnDragTool;
      m_drag.OnTweenOverAction -= OnDragToolTweenOver;
      m_drag.OnTweenStartAction -= OnDragToolTweenStart;
    }
  }
}
