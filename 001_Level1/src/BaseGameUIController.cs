/*
 * Builds and animates the in-game UI: top buttons, a left tool bar and a bottom tool bar, each
 * with a first-level tray and a second-level scrolling tray. Awake and SetupBottomBar locate the
 * parts by path and hide every second-level icon group; Start wires each tool on the first bars to
 * the view controller. Second-level icon clicks and tray closes are turned into message names
 * built from object names. Those messages are sent with SendMessage to GamePageManager's
 * baseGameViewController and to every object in secondIconMessageReciever. Show and hide calls
 * share the BlockLayer and DOTween state of each bar, so each one kills the bar's running tween
 * before starting its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 所有游戏内的UI（包括皮肤面板）公用脚本
/// </summary>
public class BaseGameUIController : MonoBehaviour
{
    [HideInInspector]
    public RectTransform btnHome;
    [HideInInspector]
    public RectTransform btnStore;
    [HideInInspector]
    public RectTransform btnMoregame;
    [HideInInspector]
    public RectTransform btnShare;
    [HideInInspector]
    public RectTransform btnNext;
    [HideInInspector]
    public RectTransform firstBar;
    [HideInInspector]
    public RectTransform secondBar;
    /// <summary>
    /// Content of the left second bar's scroll view; it holds the one icon group currently on show,
    /// and that group stays there until the next show recycles it.
    /// </summary>
    [HideInInspector]
    public RectTransform m_SecondContent;
    [HideInInspector]
    public RectTransform handTip;
    [HideInInspector]
    public RectTransform handClickTip;

    [HideInInspector]
    public RectTransform bottomFirstBar;
    [HideInInspector]
    public RectTransform bottomSecondBar;
    [HideInInspector]
    public RectTransform m_BottomSecondContent;

    /// <summary>
    /// The looping hand-tip animation; it is kept so a new ShowHandTip or a HideHandTip can stop
    /// the previous loop first.
    /// </summary>
    private Sequence m_HandTipQue = null;

    /// <summary>
    /// Overwritten by each SetUpAllCollisionTriggerTools call, so when both first bars exist it
    /// ends up holding the bottom bar's tools, which is the set UnlockLevels walks.
    /// </summary>
    [Header("【自动查找Bottom_Anchor/BottomPlates】")]
    public BaseTool[] tools;

    /// <summary>
    /// Holds any entries assigned in the Inspector plus the groups Awake finds;
    /// ShowSecondBar(string) and ShowSecondBar(int) look groups up here.
    /// </summary>
    [Header("【自动查找Left_Anchor/SecondIcons】")]
    public List<VerticalLayoutGroup> SecondIcons = new List<VerticalLayoutGroup>();
    [Header("【自动查找Bottom_Anchor/SecondIcons】")]
	public List<HorizontalLayoutGroup> BottomSecondIcons = new List<HorizontalLayoutGroup>();

    /// <summary>
    /// Parking place for left groups that are not on show; ClearSecondBarContent and AddSecondIcons
    /// move groups back under it.
    /// </summary>
    private Transform secondIconParent;
    private Transform secondIconParentBottom;

    /// <summary>
    /// Each child of each entry is passed to UnlockToolIcons, and leftTool is passed as a whole.
    /// </summary>
    public Transform[] sugar;
    public Transform leftTool;

    /// <summary>
    /// Anchored X targets for the left trays: the two stay positions when shown and barHidePosX
    /// when slid off.
    /// </summary>
    private float firstBarStayPosX = 103;
    private float secondBarStayPosX = 103;
    private float barHidePosX = -130;

    /// <summary>
    /// Anchored Y targets for the bottom trays while shown.
    /// </summary>
    private float firstBottomBarStayPosY = 30;
    private float secondBottomBarStayPosY = 180;

    /// <summary>
    /// Anchored Y targets the bottom trays slide to when hidden.
    /// </summary>
    private float firstBottomBarHidePosY = -280;
    private float secondBottomBarHidePosY = 30;

    /// <summary>
    /// Extra objects that get the same OnChange and Confirmed messages as the view controller.
    /// </summary>
    public List<GameObject> secondIconMessageReciever = new List<GameObject>();
    [HideInInspector]
    public bool hideSecondBarAutoShowFirstBar = true;

    /// <summary>
    /// GameObject.Find only returns active objects, so HomeBtn, StoreBtn and MoreBtnInGame must be
    /// active in the scene. HandUITip and HandClickTip must exist under this object, because their
    /// lookups are not null-checked.
    /// </summary>
    protected virtual void Awake()
    {
        btnHome = GameObject.Find("HomeBtn").GetComponent<RectTransform>();
        btnStore = GameObject.Find("StoreBtn").GetComponent<RectTransform>();

        btnMoregame = GameObject.Find("MoreBtnInGame").GetComponent<RectTransform>();

        GameObject share = GameObject.Find("ShareBtn");
        if (share)
        {
            btnShare = share.GetComponent<RectTransform>();
            // Share and Next start at zero scale so ShowShareBtn and ShowNextStepBtn can pop them
            // in with a scale tween.
            btnShare.localScale = Vector3.zero;
        }

        GameObject next = GameObject.Find("NextBtn");
        if (next)
        {
            btnNext = next.GetComponent<RectTransform>();
            btnNext.localScale = Vector3.zero;
        }

        handTip = transform.Find("HandUITip").GetComponent<RectTransform>();
        handClickTip = transform.Find("HandClickTip").GetComponent<RectTransform>();

        Transform firstBarTemp = transform.Find("Left_Anchor/FirstBar");
        if (firstBarTemp)
        {
            firstBar = firstBarTemp.GetComponent<RectTransform>();
        }

        Transform secondBarTemp = transform.Find("Left_Anchor/SecondBar");
        if (secondBarTemp)
        {
            secondBar = secondBarTemp.GetComponent<RectTransform>();
        }

        // The scroll content is looked up only when the second bar exists; ShowSecondBar and
        // HideSecondBar need it.
        if (secondBar)
        {
            Transform secondContentTemp = secondBar.Find("ScrollBar/Viewport/Content");
            if (secondContentTemp)
            {
                m_SecondContent = secondContentTemp.GetComponent<RectTransform>();
            }
        }

        if (btnNext)
        {
            btnNext.gameObject.SetActive(false);
        }

        secondIconParent = transform.Find("Left_Anchor/SecondIcons");
        if (secondIconParent != null)
            SecondIcons.AddRange(secondIconParent.GetComponentsInChildren<VerticalLayoutGroup>());

        if (SecondIcons.Count > 0)
        {
            foreach (var vg in SecondIcons)
            {
                // Each group is hidden and its buttons wired here, before the player can open any
                // second bar.
                SetupSecondIcon(vg);
            }
        }

        SetupBottomBar();
    }

    void SetupBottomBar()
    {
        Transform bottomFirstBarTemp = transform.Find("Bottom_Anchor/FirstBar");
        if (bottomFirstBarTemp)
        {
            bottomFirstBar = bottomFirstBarTemp.GetComponent<RectTransform>();
        }

        Transform bottomSecondBarTemp = transform.Find("Bottom_Anchor/SecondBar");
        if (bottomSecondBarTemp)
        {
            bottomSecondBar = bottomSecondBarTemp.GetComponent<RectTransform>();
            // The bottom second bar starts hidden; ShowBottomSecondBar reads this active flag to
            // decide whether to animate the tray in.
            bottomSecondBar.gameObject.SetActive(false);
        }

        if (bottomSecondBar)
        {
            Transform secondContentTemp = bottomSecondBar.Find("ScrollBar/Viewport/Content");
            if (secondContentTemp)
            {
                m_BottomSecondContent = secondContentTemp.GetComponent<RectTransform>();
            }
        }

        secondIconParentBottom = transform.Find("Bottom_Anchor/SecondIcons");
        if (secondIconParentBottom != null)
            BottomSecondIcons.AddRange(secondIconParentBottom.GetComponentsInChildren<HorizontalLayoutGroup>());

        if (BottomSecondIcons.Count > 0)
        {
            foreach (var hg in BottomSecondIcons)
            {
                SetupBottomSecondIcon(hg);
            }
        }
    }

    /// <summary>
    /// Hides the group and gives every child two click listeners. The first sends "OnChange" plus
    /// the group name minus its last five characters, so a group named "HairIcons" sends
    /// "OnChangeHair" with the clicked button as argument. The second plays a random sound and runs
    /// the close-button animation of the left second bar. Every child must carry a ToolIconButton.
    /// </summary>
    void SetupSecondIcon(VerticalLayoutGroup vg)
    {
        vg.gameObject.SetActive(false);
        foreach (Transform child in vg.transform)
        {
            ToolIconButton btn = child.GetComponent<ToolIconButton>();
            // Existing listeners are cleared so running setup again on the same group does not
            // stack duplicate handlers.
            btn.onClickEvent.RemoveAllListeners();

            btn.onClickEvent.AddListener(() =>
            {
                // The name is built at click time from the group's name then, not when the
                // listener was added.
                string onChangeMessage = "OnChange" + vg.name.Substring(0, vg.name.Length - 5);
                GamePageManager.gamePageInstance.baseGameViewController.SendMessage(onChangeMessage, btn.gameObject, SendMessageOptions.DontRequireReceiver);
                foreach (var sir in secondIconMessageReciever)
                {
                    sir.SendMessage(onChangeMessage, btn.gameObject, SendMessageOptions.DontRequireReceiver);
                }
            });

            btn.onClickEvent.AddListener(() =>
            {
                GamePageManager.gamePageInstance.PlayRandomSound();
                secondBar.GetComponent<SecondScrollView>().CloseBtnAnimation();
            });
        }
    }

    /// <summary>
    /// Registers a group created at runtime: a vertical group joins the left list and a horizontal
    /// one the bottom list, and each is reparented and wired like the groups found in Awake. An
    /// object with both components ends under the bottom parent, since that branch runs last.
    /// </summary>
    public void AddSecondIcons(RectTransform icons)
    {
        VerticalLayoutGroup vg = icons.GetComponent<VerticalLayoutGroup>();
        if (vg)
        {
            SecondIcons.Add(vg);
            icons.SetParent(secondIconParent);
            SetupSecondIcon(vg);
        }

        HorizontalLayoutGroup hg = icons.GetComponent<HorizontalLayoutGroup>();
        if (hg)
        {
            BottomSecondIcons.Add(hg);
            icons.SetParent(secondIconParentBottom);
            SetupBottomSecondIcon(hg);
        }
    }

    /// <summary>
    /// Runs after every Awake, so the view controller's tool dictionary and check list can be
    /// filled here once both bars are known.
    /// </summary>
    void Start()
    {
        if (firstBar)
        {
            SetUpAllCollisionTriggerTools(firstBar);
        }
        if (bottomFirstBar)
        {
            SetUpAllCollisionTriggerTools(bottomFirstBar);
        }
    }

    /// <summary>
    /// Registers every BaseTool under p, including inactive ones, in the view controller's
    /// allToolsDic and checkTools. It wires hover and click events to messages named from a running
    /// count and the tool name. trueToolId goes up only for active tools and before the name is
    /// built, so the first active tool gets 1 and an inactive tool reuses the number of the active
    /// one before it. Example: the second active tool "BrushTool" hovers as "OnTool2BrushHover",
    /// and clicks as "OnTool2BrushClick" when its UIToolCompleteCheck is a click tool.
    /// </summary>
    protected void SetUpAllCollisionTriggerTools(Transform p)
    {
        tools = p.GetComponentsInChildren<BaseTool>(true);
        string idStr = "Level" + GamePageManager.gamePageInstance.currentLevelIndex;
        string jsonMethods = "";
        int trueToolId = 0;
        foreach (var tool in tools)
        {
            GamePageManager.gamePageInstance.baseGameViewController.allToolsDic.Add(tool.name, tool);
            CollisionTriggerTool cTool = tool.GetComponent<CollisionTriggerTool>();
            if (tool.gameObject.activeSelf)
            {
                trueToolId++;
            }
            string clickMethodName = "";
            string clickMethodStr = "";
            UIToolCompleteCheck cpCheck = tool.GetComponent<UIToolCompleteCheck>();
            if (cpCheck)
            {
                GamePageManager.gamePageInstance.baseGameViewController.checkTools.Add(cpCheck);
                if (cpCheck.clickTool)
                {
                    // The last four characters of the tool name are dropped before "Click" is
                    // appended.
                    clickMethodName = "OnTool" + trueToolId + tool.name.Substring(0, tool.name.Length - 4) + "Click";
                    // This text is used here only as a flag that a click listener is wanted.
                    clickMethodStr = "public void " + clickMethodName + "(CollisionTriggerTool tool) {}\n";
                }
            }

            if (cTool == null)
            {
                // Tools without a CollisionTriggerTool get no hover or click wiring, even when
                // their check marks them as click tools.
                continue;
            }
            string hoverMethodName = "OnTool" + trueToolId + cTool.name.Substring(0, cTool.name.Length - 4) + "Hover";

            if (!string.IsNullOrEmpty(clickMethodStr))
            {
                cpCheck.OnClickToolClick.AddListener(() =>
                {
                    GamePageManager.gamePageInstance.baseGameViewController.SendMessage(clickMethodName, cTool, SendMessageOptions.DontRequireReceiver);
                });
            }

            cTool.onHoverCollisionsEvt.AddListener(() =>
            {
                GamePageManager.gamePageInstance.baseGameViewController.SendMessage(hoverMethodName, cTool, SendMessageOptions.DontRequireReceiver);
            });

            if (cTool.lockType == BaseTool.LockType.Video)
            {
                // Video-locked tools get an id tied to the current level, e.g.
                // "Level3_tool_BrushTool" on level 3.
                cTool.id = idStr + "_tool_" + cTool.name;
            }
        }
    }

    /// <summary>
    /// Unlocks every ToolIconButton in all second-level groups, both bars, the children of each
    /// sugar entry and leftTool.
    /// </summary>
    public virtual void UnlockToolsAndDecoras()
    {
        foreach (var vg in SecondIcons)
        {
            UnlockToolIcons(vg.GetComponent<RectTransform>());
        }

        foreach (var hg in BottomSecondIcons)
        {
            UnlockToolIcons(hg.GetComponent<RectTransform>());
        }
        for (int i = 0; i < sugar.Length; i++)
        {
            for (int j = 0; j < sugar[i].childCount; j++)
            {
                UnlockToolIcons(sugar[i].GetChild(j));
            }
        }

        UnlockToolIcons(leftTool);
    }

    /// <summary>
    /// Same unlock pass as UnlockToolsAndDecoras, kept as a separate overridable entry point.
    /// </summary>
    public virtual void UnlockToolsAndDecoras3013()
    {
        foreach (var vg in SecondIcons)
        {
            UnlockToolIcons(vg.GetComponent<RectTransform>());
        }

        foreach (var hg in BottomSecondIcons)
        {
            UnlockToolIcons(hg.GetComponent<RectTransform>());
        }
        for (int i = 0; i < sugar.Length; i++)
        {
            for (int j = 0; j < sugar[i].childCount; j++)
            {
                UnlockToolIcons(sugar[i].GetChild(j));
            }
        }

        UnlockToolIcons(leftTool);
    }

    /// <summary>
    /// Includes inactive buttons, so groups parked while hidden are unlocked too; a null transform
    /// is ignored.
    /// </summary>
    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            ToolIconButton[] btns = icons.GetComponentsInChildren<ToolIconButton>(true);
            foreach (var btn in btns)
            {
                // Calls Unlock with false on each button, so every button gets the same argument.
                btn.Unlock(false);
            }
        }
    }

    /// <summary>
    /// Unlocks only tools whose shop type is Full_Level, taken from the tools array filled in
    /// Start.
    /// </summary>
    public void UnlockLevels()
    {
        foreach (var t in tools)
        {
            if (t.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                t.Unlock();
            }
        }
    }

    public void HideHandTip()
    {
        // Both the stored sequence and any tween targeting the hand object are killed, so no
        // earlier fade or move keeps running on a hidden object.
        m_HandTipQue.Kill();
        DOTween.Kill(handTip.gameObject);
        handTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays a looping drag hint from startPos to endPos in world space. Each cycle fades in for
    /// 0.2 s, moves for during seconds with OutSine, fades out for 0.2 s and waits 0.2 s. With
    /// during = 1, one pass takes 1.6 s and repeats until HideHandTip or another ShowHandTip.
    /// </summary>
    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill();
        DOTween.Kill(handTip.gameObject);
        handTip.gameObject.SetActive(true);
        // Alpha starts at zero so the hand appears only through the first fade, not popping in at
        // startPos.
        handTip.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0);
        handTip.position = startPos;
        // Moving to the last sibling draws the hand above the other children of its parent.
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1f, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0f, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // A loop count of -1 makes the sequence repeat with no end.
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public void HideHandClickTip()
    {
        handClickTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Placed and raised to the top before being activated, so it is never seen at its old
    /// position.
    /// </summary>
    public void ShowHandClickTip(Vector3 pos)
    {
        handClickTip.SetAsLastSibling();
        handClickTip.transform.position = pos;
        handClickTip.gameObject.SetActive(true);
    }

    /// <summary>
    /// Coroutine that waits delay seconds, then plays the rope sound three times with different
    /// last arguments. It drops Store, Home and More to anchored Y -70, starting 0, 0.1 and 0.2 s
    /// apart; Share moves with Store when present.
    /// </summary>
    public IEnumerator ShowUI(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);

		btnStore.DOAnchorPosY(-70,0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-70, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-70, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        if (btnShare)
        {
            btnShare.DOAnchorPosY(-70, 0.2f).SetEase(Ease.OutBack);
        }
    }

    public void HideFirstBar()
    {
        // Killing first stops a running show tween from fighting this slide-out.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/tray_out");
        // The bar is deactivated only after it reaches barHidePosX, so it stays visible while
        // sliding.
        firstBar.DOAnchorPosX(barHidePosX, 0.4f).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void ShowFirstBar(Action callBack = null)
    {
        // Activated before the tween because the slide-in must be seen; the 0.9 s delay lets other
        // trays leave first.
        firstBar.gameObject.SetActive(true);
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(firstBarStayPosX, 0.4f).SetDelay(0.9f).OnComplete(() =>
        {
            if (callBack != null)
                callBack();
        });
    }

    /// <summary>
    /// Every group whose name matches is shown in turn, so with duplicate names the last one ends
    /// up in the content.
    /// </summary>
    public void ShowSecondBar(string barName)
    {
        foreach (var sVertical in SecondIcons)
        {
            if (sVertical.name == barName)
            {
                ShowSecondBar(sVertical.GetComponent<RectTransform>());
            }
        }
    }

    /// <summary>
    /// No bounds check: an index outside SecondIcons throws.
    /// </summary>
    public void ShowSecondBar(int index)
    {
        ShowSecondBar(SecondIcons[index].GetComponent<RectTransform>());
    }

    /// <summary>
    /// Swaps the left first bar for the second bar holding the given group, on a fixed timeline.
    /// BlockLayer covers input from the start; the first bar slides out between 0.4 and 0.8 s. The
    /// second bar slides in between 1.0 and 1.4 s, when the block is removed, and the group then
    /// drops into place until 2.15 s. Any group from an earlier show is sent back to its parking
    /// parent first.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");
        ClearSecondBarContent();
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/tray_out", 1, 0.4f);
        firstBar.DOAnchorPosX(barHidePosX, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });

        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);

        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        // The group starts half its height above its resting point; the later tween to Y 0 gives
        // the drop-in.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);

        // The content takes the group's height so the scroll range matches it, and is reset to the
        // top.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;

        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1f);
        secondBar.DOAnchorPosX(secondBarStayPosX, 0.4f).SetDelay(1).OnComplete(() =>
        {
            BlockLayer.Remove();
        });

        bar.DOKill();
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Slides the left second bar out, switches off every toggle in the shown group, and by default
    /// brings the first bar back. It then sends "On" plus the shown group's name minus five
    /// characters plus "Confirmed", e.g. "HairIcons" gives "OnHairConfirmed". The message goes out
    /// at once, not when the animation ends.
    /// </summary>
    public void HideSecondBar(bool showFirstBar = true)
    {
        // An empty content means nothing has ever been shown; the group is not removed on hide, so
        // later calls still pass this check.
        if (m_SecondContent.childCount == 0)
        {
            return;
        }
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill();

        AudioManager.Instance.PlaySoundEffect("UI/tray_out", 1, 0.4f);
        secondBar.DOAnchorPosX(barHidePosX, 0.4f).SetDelay(0.4f).OnComplete(() =>
        {
            foreach (RectTransform c in m_SecondContent)
            {
                ToggleGroup _tg = c.GetComponent<ToggleGroup>();
                // The group briefly allows all toggles off so each one can be cleared, then the
                // rule is put back.
                _tg.allowSwitchOff = true;
                foreach (RectTransform s in c)
                {
                    s.GetComponent<Toggle>().isOn = false;
                }
                _tg.allowSwitchOff = false;
            }
            secondBar.gameObject.SetActive(false);
            // The close button is hidden with the bar; something else has to switch it back on.
            secondBar.Find("CloseBtn").gameObject.SetActive(false);
        });
        if (showFirstBar)
        {
            firstBar.gameObject.SetActive(true);
            firstBar.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
            firstBar.DOAnchorPosX(firstBarStayPosX, 0.4f).SetDelay(0.9f).OnComplete(() =>
            {
                // With the first bar returning, input stays blocked until it is back in place,
                // about 1.3 s in; otherwise the block is lifted at once.
                BlockLayer.Remove();
            });
        }
        else
        {
            BlockLayer.Remove();
        }

        // Only the first child is used, since a show places exactly one group in the content.
        Transform curTf = m_SecondContent.GetChild(0);
        string onConfirmMessage = "On" + curTf.name.Substring(0, curTf.name.Length - 5) + "Confirmed";
        GamePageManager.gamePageInstance.baseGameViewController.SendMessage(onConfirmMessage, SendMessageOptions.DontRequireReceiver);
        foreach (var sir in secondIconMessageReciever)
        {
            sir.SendMessage(onConfirmMessage, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Sends each group in the content back to secondIconParent, moves it to anchored (2000, 2000)
    /// and deactivates it. AddSecondIcons and a later ShowSecondBar can then reuse it.
    /// </summary>
    void ClearSecondBarContent()
    {
        //回收第二层的Icon
        if (m_SecondContent.childCount > 0)
        {
            foreach (RectTransform c in m_SecondContent)
            {
                c.SetParent(secondIconParent);
                c.anchoredPosition = new Vector2(2000, 2000);
                c.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Thin pass-through to BasePopUp.Show with the same type, prefab name and start transform.
    /// </summary>
    public T ShowSecondPopup<T>(string prefabName, Transform startPos)
    {
        return BasePopUp.Show<T>(prefabName, startPos);
    }

    /// <summary>
    /// Pops in the Next button and makes its next click run clickCallBack once. Calls while the
    /// button is already active do nothing, so the first callback stays in place.
    /// </summary>
    public void ShowNextStepBtn(Action clickCallBack)
    {
        if (btnNext != null)
        {
            if (!btnNext.gameObject.activeSelf)
            {
                GamePageManager.gamePageInstance.PlayQuanpingsmallParticleAt(btnNext.transform.position);
                btnNext.gameObject.SetActive(true);
                UITouchScale nextTouch = btnNext.GetComponent<UITouchScale>();
                // Touch is off during the 0.5 s pop-in and turned back on when the scale reaches
                // one, so the button cannot be clicked mid-animation.
                nextTouch.enabled = false;

                btnNext.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    nextTouch.enabled = true;
                });

                // Old listeners are cleared so only this call's callback runs.
                nextTouch.onTouchClick.RemoveAllListeners();
                nextTouch.onTouchClick.AddListener(() =>
                {
                    nextTouch.enabled = false;
                    btnNext.gameObject.SetActive(false);
                    // Scale goes back to zero so the next ShowNextStepBtn pops in from nothing
                    // again.
                    btnNext.transform.localScale = Vector3.zero;
                    if (clickCallBack != null)
                        clickCallBack();

                    // The handler removes itself after running, so a single show gives a single
                    // callback.
                    nextTouch.onTouchClick.RemoveAllListeners();
                });
            }
        }
    }

    /// <summary>
    /// Pops in Share with touch disabled until the scale tween ends; its click listeners are left
    /// unchanged.
    /// </summary>
    public void ShowShareBtn()
    {
        if (btnShare != null)
        {
            UITouchScale shareTouch = btnShare.GetComponent<UITouchScale>();
            shareTouch.enabled = false;
            btnShare.gameObject.SetActive(true);
            btnShare.transform.DOScale(Vector3.one * 1f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                shareTouch.enabled = true;
            });
        }
    }

    /// <summary>
    /// Pushes t 7.68 world units further from x = 0 on its own side: x = 2 goes to 9.68 and x = -2
    /// to -9.68. ShowTransform and HideTransform use the same offset to slide it back in and out.
    /// </summary>
    public static void SetupTransform(Transform t)
    {
        float _x = 7.68f;
        if (t.position.x < 0)
        {
            _x = -_x;
        }

        t.position += new Vector3(_x, 0, 0);
    }

    /// <summary>
    /// Slides t 7.68 units toward the center with OutBack. Past +7.68 it moves left (9.68 to 2);
    /// otherwise it moves right (-9.68 to -2).
    /// </summary>
    public static void ShowTransform(Transform t, System.Action callback = null, bool sound = true)
    {
        if (sound)
        {
            AudioManager.Instance.PlaySoundEffect("UI/tray_in");
        }
        t.gameObject.SetActive(true);

        float _x = 7.68f;
        if (t.position.x - _x > 0)
        {
            _x = -_x;
        }
        // SetRelative makes _x an offset from the current position, not a target coordinate.
        t.DOMoveX(_x, 0.7f).SetEase(Ease.OutBack).SetRelative().OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Uses the same side rule as SetupTransform and slides t 7.68 units outward with InBack: x = 2
    /// ends at 9.68 and x = -2 at -9.68.
    /// </summary>
    public static void HideTransform(Transform t, System.Action callback = null, bool sound = true)
    {
        if (sound)
        {
            AudioManager.Instance.PlaySoundEffect("UI/tray_out");
        }

        float _x = 7.68f;
        if (t.position.x < 0)
        {
            _x = -_x;
        }
        t.DOMoveX(_x, 0.7f).SetEase(Ease.InBack).SetRelative().OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    ///=================底栏
    public void HideBottomFirstBar()
    {
        // Same slide-out pattern as HideFirstBar, moving down to firstBottomBarHidePosY and
        // deactivating when done.
        bottomFirstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/tray_out");
        bottomFirstBar.DOAnchorPosY(firstBottomBarHidePosY, 0.4f).OnComplete(() =>
        {
            bottomFirstBar.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Same as ShowFirstBar but on Y, arriving at firstBottomBarStayPosY after the 0.9 s delay.
    /// </summary>
    public void ShowBottomFirstBar(Action callBack = null)
    {
        bottomFirstBar.gameObject.SetActive(true);
        bottomFirstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        bottomFirstBar.DOAnchorPosY(firstBottomBarStayPosY, 0.4f).SetDelay(0.9f).OnComplete(() =>
        {
            if (callBack != null)
                callBack();
        });
    }

    public void ShowBottomSecondBar(string barName)
    {
        foreach (var sHorizontal in BottomSecondIcons)
        {
            if (sHorizontal.name == barName)
            {
                ShowBottomSecondBar(sHorizontal.GetComponent<RectTransform>());
            }
        }
    }

    /// <summary>
    /// No bounds check: an index outside BottomSecondIcons throws.
    /// </summary>
    public void ShowBottomSecondBar(int index)
    {
        ShowBottomSecondBar(BottomSecondIcons[index].GetComponent<RectTransform>());
    }

    /// <summary>
    /// Puts the given group into the bottom second bar. If the bar was hidden it rises between 1.0
    /// and 1.4 s and the group slides in after it. If it was already up, the group is swapped
    /// straight away: no bar tween, the block is lifted now, and the group slides with no delay.
    /// Unlike the left version, the bottom first bar is not hidden here.
    /// </summary>
    public void ShowBottomSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");
        ClearBottomSecondBarContent();

        // Read before SetActive(true) below, which would otherwise always make it false.
        bool showSecond = !bottomSecondBar.gameObject.activeSelf;

        bottomSecondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);

        bar.SetParent(m_BottomSecondContent);
        bar.localScale = Vector3.one;
        // The group starts half its width to the left of its resting point and slides to X 0 over
        // 0.75 s.
        bar.anchoredPosition = new Vector2(-bar.sizeDelta.x * 0.5f, 0);
        // The content takes the group's width so the horizontal scroll range matches it, and is
        // reset to the start.
        m_BottomSecondContent.sizeDelta = new Vector2(bar.sizeDelta.x, m_BottomSecondContent.sizeDelta.y);
        m_BottomSecondContent.anchoredPosition = Vector2.zero;

        float toolBarDelay = 1.4f;
        if (showSecond)
        {
            bottomSecondBar.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1f);
            bottomSecondBar.DOAnchorPosY(secondBottomBarStayPosY, 0.4f).SetDelay(1f).OnComplete(() =>
            {
                BlockLayer.Remove();
            });
        }
        else
        {
            toolBarDelay = 0;
            BlockLayer.Remove();
        }


        bar.DOKill();
        bar.DOAnchorPosX(0, 0.75f).SetDelay(toolBarDelay).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Bottom version of HideSecondBar: slides the bar down to secondBottomBarHidePosY, clears
    /// toggles and returns the bottom first bar by default. It sends the same style of Confirmed
    /// message, built from the shown group's name.
    /// </summary>
    public void HideBottomSecondBar(bool showFirstBar = true)
    {
        if (m_BottomSecondContent.childCount == 0)
        {
            return;
        }

        BlockLayer.Show("BlockLayer2");
        bottomSecondBar.DOKill();

        AudioManager.Instance.PlaySoundEffect("UI/tray_out", 1, 0.4f);
        bottomSecondBar.DOAnchorPosY(secondBottomBarHidePosY, 0.4f).SetDelay(0.4f).OnComplete(() =>
        {
            foreach (RectTransform c in m_BottomSecondContent)
            {
                ToggleGroup _tg = c.GetComponent<ToggleGroup>();
                _tg.allowSwitchOff = true;
                foreach (RectTransform s in c)
                {
                    s.GetComponent<Toggle>().isOn = false;
                }
                _tg.allowSwitchOff = false;
            }
            bottomSecondBar.gameObject.SetActive(false);
            bottomSecondBar.Find("CloseBtn").gameObject.SetActive(false);
        });

        if (showFirstBar)
        {
            bottomFirstBar.gameObject.SetActive(true);
            bottomFirstBar.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
            bottomFirstBar.DOAnchorPosY(firstBottomBarStayPosY, 0.4f).SetDelay(0.9f).OnComplete(() =>
            {
                BlockLayer.Remove();
            });
        }
        else
        {
            BlockLayer.Remove();
        }

        // Only the first child is used, since a show places exactly one group in the content.
        Transform curTf = m_BottomSecondContent.GetChild(0);
        string onConfirmMessage = "On" + curTf.name.Substring(0, curTf.name.Length - 5) + "Confirmed";
        GamePageManager.gamePageInstance.baseGameViewController.SendMessage(onConfirmMessage, SendMessageOptions.DontRequireReceiver);
        foreach (var sir in secondIconMessageReciever)
        {
            sir.SendMessage(onConfirmMessage, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Sends each group in the bottom content back to secondIconParentBottom, moves it off to
    /// (2000, 2000) and deactivates it.
    /// </summary>
    void ClearBottomSecondBarContent()
    {
        if (m_BottomSecondContent.childCount > 0)
        {
            foreach (RectTransform c in m_BottomSecondContent)
            {
                c.SetParent(secondIconParentBottom);
                c.anchoredPosition = new Vector2(2000, 2000);
                c.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Bottom version of SetupSecondIcon: the same OnChange message, but the second listener only
    /// plays the random sound and runs no close animation.
    /// </summary>
    void SetupBottomSecondIcon(HorizontalLayoutGroup hg)
    {
        hg.gameObject.SetActive(false);
        foreach (Transform child in hg.transform)
        {
            ToolIconButton btn = child.GetComponent<ToolIconButton>();
            btn.onClickEvent.RemoveAllListeners();

            btn.onClickEvent.AddListener(() =>
            {
                string onChangeMessage = "OnChange" + hg.name.Substring(0, hg.name.Length - 5);
                GamePageManager.gamePageInstance.baseGameViewController.SendMessage(onChangeMessage, btn.gameObject, SendMessageOptions.DontRequireReceiver);
                foreach (var sir in secondIconMessageReciever)
                {
                    sir.SendMessage(onChangeMessage, btn.gameObject, SendMessageOptions.DontRequireReceiver);
                }
            });

            btn.onClickEvent.AddListener(() =>
            {
                GamePageManager.gamePageInstance.PlayRandomSound();
            });
        }
    }
}
