/*
 * Runs one cotton-candy-pony level in Unity, chaining DOTween tweens, coroutine delays and
 * Armature animation callbacks so that each stage begins only when the previous one ends. The
 * head, hair and horn parts each go the same way: open the part's sugar bar, pick a colour
 * (ChooseSugar), pour the bowl (SugarPutIn), bring in the stick (CottonBarMoveIn), then grow
 * cotton over repeated MakeCotton calls until it is full, when CottonBarMoveOut unlocks the next
 * tool. The finished pieces are then dragged onto the horse (SpellBody or SpellBody2), dressed in
 * two decoration stages, shared, and eaten. Private flags and counters carry the progress between
 * these callbacks.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Level2;
using System;
using Bone2D;
using DG.Tweening.Core.Easing;

/// <summary>
/// Most public methods receive the GameObject, Transform or CollisionTriggerTool that fired them
/// and branch on its name or its parent's name. Scene object names such as HeadTool, HairSugarIcons
/// or HornSugarBow are therefore part of the logic, and an object with any other name skips those
/// branches without an error.
/// </summary>
public class GameControl : BaseGameViewController
{
    /// <summary>
    /// Counts SilkRotate calls for the part being made. Its parity picks the sign of the x step,
    /// and MakeCotton sets it back to 0 when a part's cotton is full.
    /// </summary>
    int silkStepCount = 0;
    /// <summary>
    /// headTool, hairTool and hornTool are the three part buttons. Each has a UIToolCompleteCheck,
    /// and its touchEnable is turned off while that part is made and turned on for the next part by
    /// CottonBarMoveOut.
    /// </summary>
    [Header("左边工具")]
    public Transform headTool;
    public Transform hairTool;
    public Transform hornTool;
    public Transform horseHeadTool;
    /// <summary>
    /// The pieces dragged onto the horse. SpellBody unlocks horseHairTool and horseHornTool, while
    /// SpellBody2 unlocks the versions ending in 1. Each needs a CollisionTriggerTool with at least
    /// one collider, because the hand hint reads colliders[0].
    /// </summary>
    public Transform horseHairTool;
    public Transform horseHairTool1;
    public Transform horseHornTool;
    public Transform horseHornTool1;
    /// <summary>
    /// Sugar bars slide in to local x -60 (ShowSugarBow) and out to 1080 (HideSugarBow).
    /// LeftToolClick checks their names against HairSugarIcons and HornSugarIcons, which are also
    /// the parent names that ChooseSugar reads from each icon. Each bar has a ToggleGroup whose
    /// children are Toggles.
    /// </summary>
    [Header("sugar工具栏")]
    public Transform headSugarBar;
    public Transform hairSugarBar;
    public Transform hornSugarBar;
    /// <summary>
    /// Faded to full when a sugar bar appears and back to zero once the bar has slid out.
    /// </summary>
    public SpriteRenderer shelf;

    /// <summary>
    /// Bowls named HeadSugarBow, HairSugarBow and HornSugarBow. HideSugarBow maps these names back
    /// to their bars, and CottonBarMoveIn maps them on to the matching stick.
    /// </summary>
    [Header("sugar的碗")]
    public Transform headSugarBow;
    public Transform hairSugarBow;
    public Transform hornSugarBow;

    /// <summary>
    /// Despite its name, this flag gates the bowl entrance for whichever part is current. It is
    /// cleared by the first colour pick and set back to true when the head and the hair parts
    /// finish, so the next part's first pick brings in its bowl again.
    /// </summary>
    private bool _isHeadSugarChooseOnce = true;

    [Header("杂七杂八的制作工具")]
    public GameObject clickHandTip;
    /// <summary>
    /// Shown when a stick arrives at the machine and hidden again by the first MakeCotton call.
    /// </summary>
    public GameObject rotateHandTip;
    /// <summary>
    /// These three share one frame strip. ChooseSugar writes head colours at index-1, hair colours
    /// at index+6 or index+12, and horn colours at index+18.
    /// </summary>
    public DisplaySpriteFrames cottonInMachine;
    public DisplaySpriteFrames cottonInMachine1;
    public DisplaySpriteFrames sugarInMachine;
    /// <summary>
    /// Carries the Armature whose animations are played by index. Its parent is scaled and moved to
    /// zoom in on the machine while sugar is poured and cotton is made.
    /// </summary>
    public Transform machine;
    public GameObject startButton;
    /// <summary>
    /// Set true in the horn part's completion callback. That callback runs before ShowFirstBar is
    /// called in CottonBarMoveOut, so after the horn no further tool is hinted or unlocked.
    /// </summary>
    private bool _chooseOver = false;
    /// <summary>
    /// Toggle groups that ClearAll and ClearAll1 switch fully off.
    /// </summary>
    public ToggleGroup[] toggleIcon;
    public scrollControl scrollcontrol;
    /// <summary>
    /// Allows one spoken praise per part while the cotton is between 0.3 and 0.5 scale. MakeCotton
    /// sets it back to true when the part completes.
    /// </summary>
    private bool _welldwon = true;
    /// <summary>
    /// Makes ShowSecondBar lower downUI only on its first call.
    /// </summary>
    private bool _showDownUiOnce = true;

    /// <summary>
    /// ChangeSticker uses Random.Range(0, 3), which returns 0, 1 or 2, so only the first three
    /// entries are used and at least three must be assigned.
    /// </summary>
    public Transform[] insStickerPos;

    /// <summary>
    /// Must carry a DisplaySpriteFrames component, because ChangeSticker sets its displayIndex.
    /// </summary>
    public GameObject stickerPrefab;

    public Transform botton;
    /// <summary>
    /// Moved into place after the horn is attached. ChangeEye hides one or two of its children, and
    /// it is hidden before the share screenshot.
    /// </summary>
    public GameObject face;
    /// <summary>
    /// Assembly panels. addUI is used by the SpellBody path and addUI1 by the SpellBody2 path. Each
    /// is scaled to 0 once its horn piece is placed.
    /// </summary>
    public Transform addUI;
    public Transform addUI1;

    /// <summary>
    /// FirstDecorationChooseOver reads the eye, lollipop and other flags. ClearAll resets those
    /// three, and ClearAll1 resets the rainbow, sticker and bow flags.
    /// </summary>
    private bool _isEyeOver = false;
    private bool _islollipopOver = false;
    private bool _isRainBowOver = false;
    private bool _isStickerOver = false;
    private bool _isBowOver = false;
    private bool _isOtherOver = false;

    /// <summary>
    /// The CottonInBar objects only take colour frames from ChooseSugar. The make bars are the
    /// sticks flown in and out of the machine. The cottonSilk objects are the machine strands that
    /// SilkRotate grows.
    /// </summary>
    [Header("棒棒上的东西")]
    public Transform headCottonInBar;
    public Transform hariCottonInBar;
    public Transform hornCottonInBar;
    public Transform makeHeadBar;
    public Transform makeHairBar;
    public Transform makeHornBar;
    public Transform cottonSilkHead;
    public Transform cottonSilkHair;
    public Transform cottonSilkHorn;

    [Header("粒子特效")]
    public GameObject sugarPutPartical;
    public GameObject cottonBarPartical;
    public GameObject machinePartical;
    public GameObject rotatePartical;
    public GameObject machineLittlePartical;
    public ParticleSystem addPartical;
    /// <summary>
    /// Frame-switching parts of the horse. ClearAll sets eye to -1, and ClearAll1 sets bow to -1
    /// and stick to 15.
    /// </summary>
    [Header("身体部件")]
    public Transform horse;
    public Transform horseSticker;
    public DisplaySpriteFrames eye;
    public DisplaySpriteFrames stick;
    public DisplaySpriteFrames bow;
    public DisplaySpriteFrames addHead;
    public DisplaySpriteFrames addHair;
    public DisplaySpriteFrames addHorn;
    public DisplaySpriteFrames horseHead;
    public DisplaySpriteFrames horseHair;
    public DisplaySpriteFrames horseHorn;

    /// <summary>
    /// FirstDecorationUI and SecondDecorationUI swap between local x 90 (on screen) and -150.
    /// secondContent holds exactly one bar at a time.
    /// </summary>
    [Header("装饰")]
    public Transform FirstDecorationUI;
    public RectTransform secondContent;
    public Transform downUI;
    public Transform lollipopStickerContainer;
    public Transform rainBowStickerContainer;
    public Transform otherStickerContainer;
    public Transform SecondDecorationUI;
    public RectTransform rainBowBar;
    public RectTransform eyeBar;

    /// <summary>
    /// Starting at 2 makes the second PlayRandomSounds call speak, and every third call after that
    /// speaks too.
    /// </summary>
    int times = 2;
    /// <summary>
    /// Played as "Vo/" followed by one of these entries.
    /// </summary>
    string[] decorationSoundName = new[] { "great", "surprise", "awesome", "delicious", "yummy", "sweet", "tasty" };

    [Header("分享")]
    public GameObject eatPic;
    public GameObject tapToEat;
    public GameObject jieTu;
    public GameObject returnToHome;
    
    private int eatNum = 0;
    static TweenCallback tt;
    static TweenCallback tu;

    private void Awake()
    {
    }


    /// <summary>
    /// callBack is invoked straight away, without waiting for the bar. The hand hint lands on
    /// headTool only from inside the callback passed to ShowFirstBar.
    /// </summary>
    public void ShowSugarAndTip(Action callBack)
    {
        LevelPageManager.Instance.uiController.ShowFirstBar(() =>
        {
            ShowClickHandTip(headTool);
        });

        callBack();
    }

    void ShowClickHandTip(Transform tipPosition)
    {
        clickHandTip.SetActive(true);
        clickHandTip.transform.position = tipPosition.position;
    }

    void HideClickHandTip()
    {
        clickHandTip.SetActive(false);
    }

    /// <summary>
    /// Reached only on the head path, because HeadToolControl is the only place that shows
    /// startButton. It therefore always opens headSugarBar and swaps the machine's idle particle
    /// for the rotating one.
    /// </summary>
    public void StartButton()
    {
        startButton.SetActive(false);
        ShowSugarBow(headSugarBar);
        HideClickHandTip();
        machineLittlePartical.SetActive(false);
        rotatePartical.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("button");
    }

    /// <summary>
    /// Used for the hair and horn parts. Here go is the sugar bar itself, so it is both slid in and
    /// tested by name. Turning off touchEnable stops the same tool from being started again while
    /// its part is being made.
    /// </summary>
    public void LeftToolClick(Transform go)
    {
        ShowSugarBow(go);
        HideClickHandTip();
        LevelPageManager.Instance.uiController.HideFirstBar();
        AudioManager.Instance.PlaySoundEffect("UI/button_close");
        if (go.name == "HairSugarIcons")
        {
            scrollcontrol.index = 1;
            hairTool.GetComponent<UIToolCompleteCheck>().touchEnable = false;
        }

        if (go.name == "HornSugarIcons")
        {
            scrollcontrol.index = 2;
            hornTool.GetComponent<UIToolCompleteCheck>().touchEnable = false;
        }
    }

    /// <summary>
    /// The head part runs differently from the others. The machine jumps to a fixed world position
    /// while it scales over 1 s, and only when the scale ends do the start button and its hint
    /// appear.
    /// </summary>
    public void HeadToolControl()
    {
        HideClickHandTip();
        LevelPageManager.Instance.uiController.HideFirstBar();
        AudioManager.Instance.PlaySoundEffect("UI/button_close");
        headTool.GetComponent<UIToolCompleteCheck>().touchEnable = false;
        headTool.GetComponent<UIToolCompleteCheck>().clickTool = false;
        machine.transform.DOJump(new Vector3(0, -2.37f, -0.02f), 0.3f, 3, 1f);
        AudioManager.Instance.PlaySoundEffect("Vo/movein");
        machine.transform.DOScale(1, 1).OnComplete(() =>
        {
            machineLittlePartical.SetActive(true);
            startButton.SetActive(true);

            ShowClickHandTip(startButton.transform);
        });
    }

    /// <summary>
    /// raycastTarget stays off until the bounce ends, after a 1 s delay plus a 2 s move. This means
    /// no icon can be picked while the bar is still sliding.
    /// </summary>
    private void ShowSugarBow(Transform sugarBar)
    {
        shelf.DOFade(1, 0.5f);
        AudioManager.Instance.PlaySoundEffect("Vo/7");
        sugarBar.DOLocalMoveX(-60, 2).SetDelay(1).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            sugarBar.GetComponent<Image>().raycastTarget = true;
        });
    }

    /// <summary>
    /// Receives a bowl and maps its name to that bowl's bar. If no name matches, the passed
    /// transform itself is slid out.
    /// </summary>
    private void HideSugarBow(Transform sugarBar)
    {
        if (sugarBar.name == "HeadSugarBow")
        {
            sugarBar = headSugarBar;
        }

        if (sugarBar.name == "HairSugarBow")
        {
            sugarBar = hairSugarBar;
        }

        if (sugarBar.name == "HornSugarBow")
        {
            sugarBar = hornSugarBar;
        }

        // The block layer covers the 1 s slide, and BlockLayer.Remove(0) lifts it once the bar has
        // left the screen.
        BlockLayer.Show("BlockLayer2");
        sugarBar.DOLocalMoveX(1080, 1).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            BlockLayer.Remove(0);
            shelf.DOFade(0, 0.5f);
            ToggleGroup toggleGroup = sugarBar.GetComponent<ToggleGroup>();
            // allowSwitchOff is raised briefly because a Unity ToggleGroup refuses to turn off its
            // last active toggle. All the bar's toggles are cleared this way for its next use, and
            // the flag is then restored.
            toggleGroup.allowSwitchOff = true;
            for (int i = 0; i < sugarBar.childCount; i++)
            {
                sugarBar.GetChild(i).GetComponent<Toggle>().isOn = false;
            }
            toggleGroup.allowSwitchOff = false;
        });
    }


    /// <summary>
    /// sugar 添加icon的选择
    /// </summary>
    /// <param name="sugarIcon"></param>
    public void ChooseSugar(GameObject sugarIcon)
    {
        // Only the first pick after a reset brings in the bowl for the part named by the icon's
        // parent. Later picks just change frames on the bowl that is already out.
        if (_isHeadSugarChooseOnce)
        {
            AudioManager.Instance.PlaySoundEffect("Vo/6");
            _isHeadSugarChooseOnce = false;
            if (sugarIcon.transform.parent.name == "HeadSugarIcons")
            {
                ShowBow(headSugarBow);
            }

            if (sugarIcon.transform.parent.name == "HairSugarIcons")
            {
                ShowBow(hairSugarBow);
            }

            if (sugarIcon.transform.parent.name == "HornSugarIcons")
            {
                ShowBow(hornSugarBow);
            }
        }


        // Reads the number after the last underscore. For example, "Sugar_3": LastIndexOf gives 5,
        // Substring(6, 7-5-1 = 1) gives "3", and the result is 3. Icon numbers start at 1, while
        // frames start at 0.
        int index = int.Parse(sugarIcon.name
            .Substring(sugarIcon.name.LastIndexOf("_") + 1, sugarIcon.name.Length - sugarIcon.name.LastIndexOf("_") - 1));


        // Head picks use index-1 everywhere, including the machine strips. Icon 3 shows frame 2.
        if (sugarIcon.transform.parent.name == "HeadSugarIcons")
        {
            headSugarBow.GetComponent<DisplaySpriteFrames>().displayIndex = index - 1;
            headCottonInBar.GetComponent<DisplaySpriteFrames>().displayIndex = index - 1;
            cottonSilkHead.GetComponent<DisplaySpriteFrames>().displayIndex = index - 1;
            headTool.GetComponentInChildren<DisplaySpriteFrames>().displayIndex = index - 1;
            addHead.displayIndex = index - 1;
            horseHead.displayIndex = index - 1;
            cottonInMachine.displayIndex = index - 1;
            cottonInMachine1.displayIndex = index - 1;
            sugarInMachine.displayIndex = index - 1;
        }

        if (sugarIcon.transform.parent.name == "HairSugarIcons")
        {
            hairSugarBow.GetComponent<DisplaySpriteFrames>().displayIndex = index - 1;
            hariCottonInBar.GetComponent<DisplaySpriteFrames>().displayIndex = index - 1;
            hairTool.GetComponentInChildren<DisplaySpriteFrames>().displayIndex = index - 1;
            addHair.displayIndex = index - 1;
            horseHair.displayIndex = index - 1;
            // The hair offset in the machine strip depends on the horse. Hair icon 2 gives frame 8
            // on horse1 and frame 14 on any other horse.
            if (horse.name == "horse1")
            {
                cottonInMachine.displayIndex = index + 6;
                cottonInMachine1.displayIndex = index + 6;
                sugarInMachine.displayIndex = index + 6;
                cottonSilkHair.GetComponent<DisplaySpriteFrames>().displayIndex = index + 6;
            }
            else
            {
                cottonInMachine.displayIndex = index + 12;
                cottonInMachine1.displayIndex = index + 12;
                sugarInMachine.displayIndex = index + 12;
                cottonSilkHair.GetComponent<DisplaySpriteFrames>().displayIndex = index + 12;
            }
        }

        // Horn icon 1 gives frame 19 on the silk and machine strips, while the bowl, bar, tool and
        // horse horn use frame 0.
        if (sugarIcon.transform.parent.name == "HornSugarIcons")
        {
            hornSugarBow.GetComponent<DisplaySpriteFrames>().displayIndex = index - 1;
            hornCottonInBar.GetComponent<DisplaySpriteFrames>().displayIndex = index - 1;
            cottonSilkHorn.GetComponent<DisplaySpriteFrames>().displayIndex = index + 18;
            hornTool.GetComponentInChildren<DisplaySpriteFrames>().displayIndex = index - 1;
            addHorn.displayIndex = index - 1;
            horseHorn.displayIndex = index - 1;
            cottonInMachine.displayIndex = index + 18;
            cottonInMachine1.displayIndex = index + 18;
            sugarInMachine.displayIndex = index + 18;
        }
    }

    /// <summary>
    /// The bowl slides to local x 200. It becomes clickable only when it lands, and it then gets a
    /// hand hint with a zero target position.
    /// </summary>
    void ShowBow(Transform bow)
    {
        bow.gameObject.SetActive(true);
        bow.DOLocalMoveX(200, 1.5f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            bow.GetComponent<Image>().raycastTarget = true;
            LevelPageManager.Instance.uiController.ShowHandTip(bow.position, Vector3.zero, 0.5f);
        });
    }

    /// <summary>
    /// 点击碗 显示棒子
    /// </summary>
    /// <param name="sugarBowl"></param>
    public void SugarPutIn(CollisionTriggerTool sugarBowl)
    {
        // Drag stays off through the whole pour and is turned on again only when the bowl has
        // returned to local (714, 176).
        sugarBowl.SetDragEnable(false);

        // Passing the bowl sends its matching bar off screen, using the name mapping in
        // HideSugarBow.
        HideSugarBow(sugarBowl.transform);

        // Zooms the machine's parent to 1.8. CottonBarMoveOut scales it back to 1 and returns it
        // to the origin.
        machine.transform.parent.DOScale(1.8f, 0.5f);
        machine.transform.parent.DOLocalMove(new Vector3(-0.38f, -3.26f, 0), 0.5f);
        rotatePartical.transform.DOScale(0.5f, 0.5f);
        LevelPageManager.Instance.uiController.HideHandTip();
        LevelPageManager.Instance.uiController.HideFirstBar();
        sugarBowl.transform.DOLocalMove(new Vector3(136, -20, 0), 0.2f).OnComplete(() =>
        {
            sugarBowl.transform.DORotate(new Vector3(0, 0, 30), 0.5f).OnComplete(() =>
            {
                sugarPutPartical.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Vo/add_powder");
                // This delay and the Armature chain below both start once the tilt ends, and they
                // run side by side. After 1.5 s the bowl returns, and the stick for that bowl's
                // part is brought in.
                StartCoroutine(DelayCallBack(1.5f, () =>
                {
                    sugarPutPartical.SetActive(false);
                    sugarBowl.transform.DORotate(Vector3.zero,
                        0.5f);
                    sugarBowl.transform.DOLocalMove(new Vector3(714, 176, 0), 1).OnComplete(() =>
                    {
                        sugarBowl.SetDragEnable(true);
                        sugarBowl.GetComponent<UGUIDrag>().enabled = true;
                        CottonBarMoveIn(sugarBowl.transform);
                    });
                }));

                // Animations run in order 0, 1, 3, 4. The rotating particle is turned off and the
                // machine loop music starts once animation 1 ends.
                Armature machineArmature = machine.GetComponent<Armature>();
                machineArmature.PlayAnimationByIndex(0, () =>
                {
                    machineArmature.PlayAnimationByIndex(1, () =>
                    {
                        rotatePartical.SetActive(false);
                        AudioManager.Instance.PlayMusic("Vo/machine");
                        machineArmature.PlayAnimationByIndex(3, () =>
                        {
                            machineArmature.PlayAnimationByIndex(4, () =>
                            {
                            });
                        });
                    });
                });
            });
        });
    }


    /// <summary>
    /// Maps a bowl name to its stick and plays that part's voice line. If no name matches, the
    /// passed transform is animated itself.
    /// </summary>
    void CottonBarMoveIn(Transform cottonBar)
    {
        if (cottonBar.name == "HeadSugarBow")
        {
            cottonBar = makeHeadBar;
            AudioManager.Instance.PlaySoundEffect("Vo/8");
        }

        if (cottonBar.name == "HairSugarBow")
        {
            cottonBar = makeHairBar;
            AudioManager.Instance.PlaySoundEffect("Vo/9");
        }

        if (cottonBar.name == "HornSugarBow")
        {
            cottonBar = makeHornBar;
            AudioManager.Instance.PlaySoundEffect("Vo/10");
        }

        AudioManager.Instance.PlaySoundEffect("Vo/stick");
        cottonBar.DOScale(1, 1);
        // Four relative 360° turns of 0.2 s each give 0.8 s of spinning while the stick scales in
        // over 1 s and moves over 1.5 s.
        cottonBar.DORotate(new Vector3(0, 0, 360), 0.2f).SetRelative().SetLoops(4);
        cottonBar.DOLocalMove(new Vector3(41, -47, 0), 1.5f).OnComplete(() =>
        {
            // Hides child 4 of the stick. It then enables raycasts on the first Image found under
            // the stick, which lets the stick receive the drags that drive MakeCotton.
            cottonBar.GetChild(4).gameObject.SetActive(false);
            cottonBar.GetComponentInChildren<Image>().raycastTarget = true;
            rotateHandTip.SetActive(true);
        });
    }

    /// <summary>
    /// Stops the machine loop, celebrates at the stick, hides its child 3 and flies it off after 1
    /// s. The zoom is reset, then callBack runs, then the first bar reopens with a hint on nextBar.
    /// This order lets callBack set _chooseOver first.
    /// </summary>
    void CottonBarMoveOut(Transform cottonBar, Transform nextBar, Action callBack)
    {
        AudioManager.Instance.StopMusicByPath("Vo/machine");
        AudioManager.Instance.PlaySoundEffect("Vo/great");
        LevelPageManager.Instance.quanpingsmallParticle.transform.position = cottonBar.transform.position;
        LevelPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        machinePartical.SetActive(false);
        cottonBar.GetChild(3).gameObject.SetActive(false);
        cottonBar.DOLocalMove(new Vector3(641, 823, 0), 1).SetDelay(1).OnComplete(() =>
        {
            machine.transform.parent.DOScale(1, 1);
            machine.transform.parent.DOLocalMove(Vector3.zero, 0.5f);
            machinePartical.SetActive(false);
            rotatePartical.SetActive(true);
            rotatePartical.transform.DOScale(0.25f, 0.01f);
            callBack();
            LevelPageManager.Instance.uiController.ShowFirstBar(() =>
            {
                if (!_chooseOver)
                {
                    ShowClickHandTip(nextBar);
                    nextBar.GetComponent<UIToolCompleteCheck>().touchEnable = true;
                }
            });
        });
    }

    /// <summary>
    /// Maps a tool name to its silk strand. If no name matches, the passed transform is grown
    /// itself.
    /// </summary>
    void SilkRotate(Transform cottonSilk)
    {
        if (cottonSilk.name == "HeadTool")
        {
            cottonSilk = cottonSilkHead;
        }

        if (cottonSilk.name == "HairTool")
        {
            cottonSilk = cottonSilkHair;
        }

        if (cottonSilk.name == "HornTool")
        {
            cottonSilk = cottonSilkHorn;
        }

        cottonSilk.gameObject.SetActive(true);
        // silkStepCount alternates the sign of the x step (+0.003, then -0.003 ...), and the next
        // line mirrors x every call. The silk flips side to side while y and z keep growing by 0.003.
        cottonSilk.localScale += new Vector3(0.003f * (float)Math.Pow(-1, silkStepCount), 0.003f, 0.003f);
        // Worked from x = 0.1: 0.103, mirrored to -0.103; next -0.106, mirrored to 0.106; next
        // 0.109, mirrored to -0.109. The size of x rises by 0.003 per call while its sign
        // alternates.
        cottonSilk.localScale = new Vector3(-cottonSilk.localScale.x, cottonSilk.localScale.y, cottonSilk.localScale.z);
        silkStepCount++;
    }

    /// <summary>
    /// Each call is one growth step for the dragged stick, whose child 0 is the cotton. Scale rises
    /// by 0.004 per call, so cotton starting at 0.2 needs 200 calls to reach 1. Alpha rises by
    /// 0.001 per call.
    /// </summary>
    public void MakeCotton(CollisionTriggerTool tool)
    {
        SilkRotate(tool.transform);
        Transform cottonInBar = tool.transform.GetChild(0).transform;
        rotateHandTip.SetActive(false);
        machinePartical.SetActive(true);


        //马1 马5发色下调一点
        if ((horse.name == "horse1" || horse.name == "horse5") && tool.name == "HairTool")
        {
            // While hair cotton sits above local y -130 it moves down 0.3 per call; at or below
            // -130 the step is zero. From -100 it takes 100 calls to reach -130.
            if (cottonInBar.localPosition.y <= -130)
            {
                cottonInBar.localPosition += new Vector3(0, 0f, 0);
            }
            else
            {
                cottonInBar.localPosition += new Vector3(0, -0.3f, 0);
            }
        }

        //马2发色下调一点
        if (horse.name == "horse2" && tool.name == "HairTool")
        {
            if (cottonInBar.localPosition.y <= -130)
            {
                cottonInBar.localPosition += new Vector3(0, 0f, 0);
            }
            else
            {
                cottonInBar.localPosition += new Vector3(0, -0.3f, 0);
            }
        }

        // horse4 uses a smaller step of 0.2 per call, so from -100 it needs 150 calls to reach
        // -130.
        if (horse.name == "horse4" && tool.name == "HairTool")
        {
            if (cottonInBar.localPosition.y <= -130)
            {
                cottonInBar.localPosition += new Vector3(0, 0f, 0);
            }
            else
            {
                cottonInBar.localPosition += new Vector3(0, -0.2f, 0);
            }
        }


        cottonInBar.localScale += new Vector3(0.004f, 0.004f, 0.004f);
        AudioManager.Instance.PlayMusic("Vo/machine");
        Armature machineArmature = machine.GetComponent<Armature>();
        Color color = cottonInBar.GetComponent<Image>().color;
        color.a += 0.001f;
        cottonInBar.GetComponent<Image>().color = color;

        // The part is full once scale y reaches 1. Drag is turned off so no further calls arrive
        // for this stick.
        if (cottonInBar.localScale.y >= 1)
        {
            tool.SetDragEnable(false);
            // silkStepCount and _welldwon reset so the next part starts its silk flip and its praise
            // line afresh.
            silkStepCount = 0;
            _welldwon = true;
            if (tool.name == "HeadTool")
            {
                // Before the hair part starts, the hair cotton is set to local y -62 almost at
                // once, which is the height the hair offsets above then lower from.
                hariCottonInBar.DOLocalMoveY(-62, 0.01f);
                CottonBarMoveOut(makeHeadBar, hairTool, () =>
                {
                    _isHeadSugarChooseOnce = true;
                    SetToolDone(headTool.gameObject);
                    headTool.GetChild(0).GetComponent<Image>().DOColor(Color.white, 0.01f);
                });
            }

            if (tool.name == "HairTool")
            {
                CottonBarMoveOut(makeHairBar, hornTool, () =>
                {
                    _isHeadSugarChooseOnce = true;
                    SetToolDone(hairTool.gameObject);
                    hairTool.GetChild(0).GetComponent<Image>().DOColor(Color.white, 0.01f);
                });
            }

            if (tool.name == "HornTool")
            {
                // hairTool is passed as the next bar, but this callback sets _chooseOver before
                // the bar's hint would run, so no tool is hinted. The next-step button instead
                // brings in the horse and the assembly panel.
                CottonBarMoveOut(makeHornBar, hairTool, () =>
                {
                    _chooseOver = true;
                    SetToolDone(hornTool.gameObject);
                    rotatePartical.SetActive(false);
                    hornTool.GetChild(0).GetComponent<Image>().DOColor(Color.white, 0.01f);
                    AudioManager.Instance.PlaySoundEffect("Vo/magic1");
                    LevelPageManager.Instance.uiController.ShowNextStepBtn(() =>
                    {
                        LevelPageManager.Instance.uiController.HideFirstBar();
                        horse.DOScale(1, 1);
                        addUI.DOScale(1, 1).SetEase(Ease.OutBounce).OnComplete(() =>
                        {
                            machine.gameObject.SetActive(false);
                            AudioManager.Instance.PlaySoundEffect("Vo/11");

                            // The hint runs from addUI child 2 to the first collider of its
                            // CollisionTriggerTool, so child 2 must carry that component.
                            LevelPageManager.Instance.uiController.ShowHandTip(addUI.GetChild(2).position,
                                addUI.GetChild(2).GetComponent<CollisionTriggerTool>().colliders[0].transform
                                    .position, 1f);
                        });
                    });
                });
            }

            // The finishing animations play in order 8, 12, 2.
            machineArmature.PlayAnimationByIndex(8, () =>
            {
                machineArmature.PlayAnimationByIndex(12, () => { machineArmature.PlayAnimationByIndex(2); });
            });
        }
        else
        {
            // The stage animations are chosen by scale y: 0.3 to 0.5 plays 5 then 9, 0.5 to 0.7
            // plays 6 then 10, and 0.7 to 0.9 plays 7 then 11. At exactly 0.5 or 0.7 both
            // neighbouring pairs start in the same call, and above 0.9 none start. The pair
            // restarts on every call within its range.
            if (cottonInBar.localScale.y >= 0.3)
            {
                if (cottonInBar.localScale.y <= 0.5)
                {
                    if (_welldwon)
                    {
                        // Random.Range(0, 6) returns 0 to 5, so the praise comes from the first
                        // six names.
                        AudioManager.Instance.PlaySoundEffect("Vo/" + decorationSoundName[UnityEngine.Random.Range(0, 6)]);
                        _welldwon = false;
                    }

                    machineArmature.PlayAnimationByIndex(5, () => { machineArmature.PlayAnimationByIndex(9, () => { }); });
                }
            }

            if (cottonInBar.localScale.y >= 0.5)
            {
                if (cottonInBar.localScale.y <= 0.7)
                {
                    machineArmature.PlayAnimationByIndex(6, () => { machineArmature.PlayAnimationByIndex(10, () => { }); });
                }
            }

            if (cottonInBar.localScale.y >= 0.7)
            {
                if (cottonInBar.localScale.y <= 0.9)
                {
                    machineArmature.PlayAnimationByIndex(7, () => { machineArmature.PlayAnimationByIndex(11, () => { }); });
                }
            }
        }
    }


    /// <summary>
    /// Called when a piece is dropped on its target. The target sprite becomes fully visible, and
    /// the next piece is unlocked in the order Head, Hair, Horn. Tool names must be exactly Head,
    /// Hair and Horn.
    /// </summary>
    public void SpellBody(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.currentCollider.GetComponent<SpriteRenderer>().DOFade(1, 0.01f);
        LevelPageManager.Instance.uiController.HideHandTip();

        AudioManager.Instance.PlaySoundEffect("Vo/stickin");
        LevelPageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
        LevelPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        if (tool.name == "Head")
        {
            horseSticker.GetComponent<SpriteRenderer>().DOFade(1, 0.01f);
            horseHairTool.GetComponent<UIToolCompleteCheck>().touchEnable = true;
            // The hint points from the next part to drag to its place; the fitted tool is only
            // destroyed at the end of the frame, so it still sits among addUI's children.
            LevelPageManager.Instance.uiController.ShowHandTip(horseHairTool.position,
                horseHairTool.GetComponent<CollisionTriggerTool>().colliders[0].transform.position, 1f);
        }


        if (tool.name == "Hair")
        {
            // horse3, horse4 and horse5 leave horseSticker where it is. Every other horse lowers
            // it to local y -2.52.
            if ((horse.name == "horse3") || (horse.name == "horse4") || (horse.name == "horse5"))
            {
            }
            else
            {
                horseSticker.DOLocalMoveY(-2.52f, 0.01f);
            }

            horseHornTool.GetComponent<UIToolCompleteCheck>().touchEnable = true;
            LevelPageManager.Instance.uiController.ShowHandTip(horseHornTool.position,
                horseHornTool.GetComponent<CollisionTriggerTool>().colliders[0].transform.position, 1f);
        }


        if (tool.name == "Horn")
        {
            AudioManager.Instance.PlaySoundEffect("Vo/12");
            // After 1.3 s of celebration, a next-step button shrinks addUI. The horse then jumps
            // up, the face moves in, and after another 1 s the first decoration panel slides in.
            StartCoroutine(DelayCallBack(1.3f, () =>
            {
                LevelPageManager.Instance.quanpingParticle.transform.position = Vector3.zero;
                LevelPageManager.Instance.quanpingParticle.Play();
                AudioManager.Instance.PlaySoundEffect("Vo/magic");
                AudioManager.Instance.PlaySoundEffect("Vo/award");
                LevelPageManager.Instance.uiController.ShowNextStepBtn(() =>
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/14");
                    addUI.DOScale(0, 0.5f).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect("Vo/movein");
                        horse.DOJump(new Vector3(-0.18f, 1.32f, 0), 0.5f, 3, 1f).OnComplete(() =>
                        {
                            face.transform.DOLocalMove(new Vector3(-0.12f, 0.74f, 0), 1)
                                .OnComplete(() =>
                                {
                                    LevelPageManager.Instance.quanpingsmallParticle.transform.position =
                                        face.transform.position;
                                    LevelPageManager.Instance.quanpingsmallParticle.Play();
                                    AudioManager.Instance.PlaySoundEffect("UI/shiny");
                                    FirstDecorationUI.DOLocalMoveX(90, 1).SetDelay(1).OnComplete(() =>
                                        AudioManager.Instance.PlaySoundEffect("Vo/15", 1, 1));
                                });
                            AudioManager.Instance.PlaySoundEffect("Vo/amazing1", 1, 1);
                        });
                    });
                });
            }));
        }

        Destroy(tool.gameObject);
    }

    /// <summary>
    /// The same drop handling for the pieces ending in 1. On the horn it uses addUI1 with no
    /// next-step button, switches the background music, and starts the horse jump and the
    /// decoration panel slide together.
    /// </summary>
    public void SpellBody2(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.currentCollider.GetComponent<SpriteRenderer>().DOFade(1, 0.01f);
        LevelPageManager.Instance.uiController.HideHandTip();
        AudioManager.Instance.PlaySoundEffect("Vo/stickin");
        LevelPageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
        LevelPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        if (tool.name == "Head")
        {
            horseSticker.GetComponent<SpriteRenderer>().DOFade(1, 0.01f);
            horseHairTool1.GetComponent<UIToolCompleteCheck>().touchEnable = true;
            LevelPageManager.Instance.uiController.ShowHandTip(horseHairTool1.position,
                horseHairTool1.GetComponent<CollisionTriggerTool>().colliders[0].transform.position, 1f);
        }


        if (tool.name == "Hair")
        {
            horseHornTool1.GetComponent<UIToolCompleteCheck>().touchEnable = true;
            LevelPageManager.Instance.uiController.ShowHandTip(horseHornTool1.position,
                horseHornTool1.GetComponent<CollisionTriggerTool>().colliders[0].transform.position, 1f);
        }


        if (tool.name == "Horn")
        {
            AudioManager.Instance.PlaySoundEffect("Vo/12");
            StartCoroutine(DelayCallBack(1.3f, () =>
            {
                LevelPageManager.Instance.quanpingParticle.transform.position = Vector3.zero;
                LevelPageManager.Instance.quanpingParticle.Play();
                AudioManager.Instance.PlaySoundEffect("Vo/magic");
                AudioManager.Instance.PlaySoundEffect("Vo/award");
                AudioManager.Instance.PlayBgMusic("Vo/bgm_dec");
                addUI1.DOScale(0, 0.5f).OnComplete(() =>
                {
                    horse.DOJump(new Vector3(-0.18f, 1.32f, 0), 0.5f, 3, 1f);
                    FirstDecorationUI.DOLocalMoveX(90, 1);
                });
            }));
        }

        Destroy(tool.gameObject);
    }

    /// <summary>
    /// Preview while the piece hovers over its target: colliders[0]'s sprite is shown at half
    /// alpha, and SpellBodyOut hides it again. SpellBody reads currentCollider instead.
    /// </summary>
    public void SpellBodyPre(CollisionTriggerTool tool)
    {
        tool.colliders[0].GetComponent<SpriteRenderer>().DOFade(0.5f, 0.01f);
    }

    public void SpellBodyOut(CollisionTriggerTool tool)
    {
        tool.colliders[0].GetComponent<SpriteRenderer>().DOFade(0, 0.01f);
    }

    /// <summary>
    /// The previous bar is parked first, so secondContent holds only the new one. The bar starts
    /// 30% of its width to the right and bounces to 0; a 1000-wide bar starts at x 300. DOKill
    /// drops any slide still running from an earlier call.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        if (_showDownUiOnce)
        {
            downUI.DOLocalMoveY(-400, 1).OnComplete(()=>{});
            _showDownUiOnce = false;    
        }
        //防止 panel字体出问题
        ClearSecondBarContent();

        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.transform.localScale = Vector3.one;
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);

        // The content is resized to the bar's width and returned to the origin, so the scroll area
        // fits the new bar and starts at its left edge.
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;

        bar.DOKill();

        bar.DOAnchorPosX(0, 1).SetDelay(0.1f).SetEase(Ease.OutBounce);
    }

    /// <summary>
    /// Moves only child 0 under this object, sends it to anchored (2000, 2000) and disables it.
    /// ShowSecondBar keeps secondContent to one child, which is why moving only child 0 is enough.
    /// </summary>
    private void ClearSecondBarContent()
    {
        if (secondContent.childCount > 0)
        {
            RectTransform barContent = secondContent.GetChild(0) as RectTransform;
            barContent.SetParent(transform);
            barContent.anchoredPosition = new Vector2(2000, 2000);
            barContent.gameObject.SetActive(false);
        }
    }

    public void BarOutMachie(GameObject tool)
    {
        machinePartical.SetActive(false);
        tool.SetActive(false);
    }

    /// <summary>
    /// With times starting at 2: call 1 raises it to 3; call 2 plays a sound, resets it to 0 and
    /// then 1; calls 3 and 4 raise it to 3; call 5 plays again. The sound picks from all seven
    /// names.
    /// </summary>
    void PlayRandomSounds()
    {
        if (times == 3)
        {
            AudioManager.Instance.PlaySoundEffect("Vo/" + decorationSoundName[UnityEngine.Random.Range(0, decorationSoundName.Length)]);
            times = 0;
        }

        times++;
    }

    /// <summary>
    /// Each eye, lollipop or other action calls this. Once all three flags are set, every later
    /// call registers the next-step button again.
    /// </summary>
    void FirstDecorationChooseOver()
    {
        if (_isEyeOver && _islollipopOver && _isOtherOver)
        {
            CloseBtnAnimation();
        }
    }

    /// <summary>
    /// The next-step button swaps the first decoration panel out for the second and opens the
    /// rainbow bar.
    /// </summary>
    public void CloseBtnAnimation()
    {
        LevelPageManager.Instance.uiController.ShowNextStepBtn(() =>
        {
            FirstDecorationUI.DOLocalMoveX(-150, 1);
            SecondDecorationUI.DOLocalMoveX(90, 1);
            ShowSecondBar(rainBowBar);

            AudioManager.Instance.PlaySoundEffect("Vo/14");
            LevelPageManager.Instance.quanpingParticle.transform.position = Vector3.zero;
            LevelPageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        });
    }

    /// <summary>
    /// Every rainbow, sticker or bow action calls this without checking any flag. On the next-step
    /// button, downUI drops to -756, the share popup opens, and jieTu is shown. After 0.5 s the
    /// first seven children of horse and the face are hidden, so horse needs at least seven
    /// children.
    /// </summary>
    void SecondDecorationChooseOver()
    {
        LevelPageManager.Instance.uiController.ShowNextStepBtn(() =>
        {
            SecondDecorationUI.DOLocalMoveX(-150, 1);
            downUI.DOLocalMoveY(-756, 1).OnComplete(() =>
            {
            BasePopUp.Show<SharePopUp>("SharePopUp1");
            AudioManager.Instance.PlaySoundEffect("Vo/camera");
            jieTu.SetActive(true);
            StartCoroutine(DelayCallBack(0.5f, () =>
            {
                for (int i = 0; i < 7; i++)
                {
                    horse.GetChild(i).gameObject.SetActive(false);
                }

                face.SetActive(false);
            }));
            });
            LevelPageManager.Instance.quanpingParticle.transform.position = Vector3.zero;
            LevelPageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        });
    }


    public void AddLollipop(GameObject go)
    {
        // The flag is set and checked before the 20-sticker limit is tested, so a refused add
        // still counts towards finishing the first stage.
        _islollipopOver = true;
        FirstDecorationChooseOver();

        //生成个数限制
        if (lollipopStickerContainer.childCount < 20)
        {
            PlayRandomSounds();
            float scale = 0.5f;
            SpriteRenderer spriteSource = go.transform.Find("sprite").GetComponent<SpriteRenderer>();

            // Each sticker is built at run time under the container. It spawns at local (0, 1,
            // -0.2) and grows from 0 to 0.5 scale with a bounce.
            GameObject sprite = new GameObject(spriteSource.sprite.name);
            sprite.transform.parent = lollipopStickerContainer;
            sprite.transform.localPosition = new Vector3(0, 1f, -0.2f);
            sprite.transform.localScale = Vector3.one * scale * 0.0f;
            sprite.transform.DOScale(Vector3.one * scale, 0.3f).SetEase(Ease.OutBounce);
            addPartical.transform.position = sprite.transform.position;
            addPartical.Play();


            SpriteRenderer sr = sprite.AddComponent<SpriteRenderer>();
            sr.gameObject.layer = LayerMask.NameToLayer("captrue");
            sr.sprite = spriteSource.sprite;
            sr.sortingLayerName = "UI";
            sr.sortingOrder = 0;

            // The collider is added after the sprite is assigned, so Unity sizes it to the
            // sprite's bounds. It is a trigger, so it never pushes other bodies.
            BoxCollider2D collider = sprite.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;


            SpriteDrag drager = sprite.AddComponent<SpriteDrag>();
            drager.dragCheckUGUI = false;
            drager.dragOffsetZ = -1;
            drager.isDragOriginPoint = true;
            drager.dragOffset = new Vector2(-0.25f, 0.25f);
            // On release the sticker must sit over a collider on the "loliip" layer. Otherwise the
            // drag component is removed first so it can't be picked up again, and the sticker
            // shrinks over scale seconds (0.5 s here) before being destroyed.
            drager.OnEndDragAction += (drag) =>
            {
                drag.transform.localScale = Vector3.one * scale;
                Collider2D[] overlapPoints =
                    Physics2D.OverlapPointAll(drag.transform.position, 1 << LayerMask.NameToLayer("loliip"));
                if (overlapPoints == null || overlapPoints.Length == 0)
                {
                    Transform sticker = drag.transform;
                    Destroy(drag);
                    sticker.DOScale(Vector3.zero, scale).SetEase(Ease.InBounce).OnComplete(() =>
                    {
                        Destroy(sticker.gameObject);
                    });
                }
            };

            // Each sticker captures its own mousePrePos. It starts at zero, so the first drag
            // frame compares the pointer with the screen origin.
            Vector3 mousePrePos = Vector3.zero;
            // The sprite faces left while the pointer moves left and right while it moves right.
            // Moves of 0.01 pixels or less keep the current facing.
            drager.OnDragAction += (drag) =>
            {
                float delta = Input.mousePosition.x - mousePrePos.x;
                if (Mathf.Abs(delta) > 0.01f)
                {
                    if (delta < 0)
                    {
                        drager.spriteRender.flipX = true;
                    }
                    else
                    {
                        drager.spriteRender.flipX = false;
                    }
                }

                mousePrePos = Input.mousePosition;

                Collider2D[] overlapPoints =
                    Physics2D.OverlapPointAll(drag.transform.position, 1 << LayerMask.NameToLayer("loliip"));
                // Off target, the scale takes Sin(frameCount)·0.1 each frame, which makes it
                // wobble, and the sprite turns grey. Back on target it snaps to the base scale and
                // turns white again.
                if (overlapPoints == null || overlapPoints.Length == 0)
                {
                    float size = (Mathf.Sin(Time.frameCount) * 0.1f);
                    drager.transform.localScale += new Vector3(size, size, 1);
                    sr.color = Color.gray;
                }
                else
                {
                    drag.transform.localScale = Vector3.one * scale;
                    sr.color = Color.white;
                }
            };
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/Error", 1, 0.2f);
        }
    }

    /// <summary>
    /// The rainbow version of AddLollipop: base scale 0.8 and the "rainBow" layer. It calls
    /// SecondDecorationChooseOver, which registers the next-step button again on every call, even
    /// when the 20-sticker limit refuses the add.
    /// </summary>
    public void AddRainBow(GameObject go)
    {
        _isRainBowOver = true;
        SecondDecorationChooseOver();
        //生成个数限制
        if (rainBowStickerContainer.childCount < 20)
        {
            PlayRandomSounds();
            float scale = 0.8f;
            SpriteRenderer spriteSource = go.transform.Find("sprite").GetComponent<SpriteRenderer>();

            GameObject sprite = new GameObject(spriteSource.sprite.name);
            sprite.transform.parent = rainBowStickerContainer;
            sprite.transform.localPosition = new Vector3(0, 1f, -0.2f);
            sprite.transform.localScale = Vector3.one * scale * 0.0f;
            sprite.transform.DOScale(Vector3.one * scale, 0.3f).SetEase(Ease.OutBounce);

            addPartical.transform.position = sprite.transform.position;
            addPartical.Play();

            SpriteRenderer sr = sprite.AddComponent<SpriteRenderer>();
            sr.gameObject.layer = LayerMask.NameToLayer("captrue");
            sr.sprite = spriteSource.sprite;
            sr.sortingLayerName = "UI";
            sr.sortingOrder = 0;

            BoxCollider2D collider = sprite.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;


            SpriteDrag drager = sprite.AddComponent<SpriteDrag>();
            drager.dragCheckUGUI = false;
            drager.dragOffsetZ = -1;
            drager.isDragOriginPoint = true;
            drager.dragOffset = new Vector2(-0.25f, 0.25f);
            drager.OnEndDragAction += (drag) =>
            {
                drag.transform.localScale = Vector3.one * scale;
                Collider2D[] overlapPoints =
                    Physics2D.OverlapPointAll(drag.transform.position, 1 << LayerMask.NameToLayer("rainBow"));
                if (overlapPoints == null || overlapPoints.Length == 0)
                {
                    Transform sticker = drag.transform;
                    Destroy(drag);
                    sticker.DOScale(Vector3.zero, scale).SetEase(Ease.InBounce).OnComplete(() =>
                    {
                        Destroy(sticker.gameObject);
                    });
                }
            };

            Vector3 mousePrePos = Vector3.zero;
            drager.OnDragAction += (drag) =>
            {
                float delta = Input.mousePosition.x - mousePrePos.x;
                if (Mathf.Abs(delta) > 0.01f)
                {
                    if (delta < 0)
                    {
                        drager.spriteRender.flipX = true;
                    }
                    else
                    {
                        drager.spriteRender.flipX = false;
                    }
                }

                mousePrePos = Input.mousePosition;

                Collider2D[] overlapPoints =
                    Physics2D.OverlapPointAll(drag.transform.position, 1 << LayerMask.NameToLayer("rainBow"));
                if (overlapPoints == null || overlapPoints.Length == 0)
                {
                    float size = (Mathf.Sin(Time.frameCount) * 0.1f);
                    drager.transform.localScale += new Vector3(size, size, 1);
                    sr.color = Color.gray;
                }
                else
                {
                    drag.transform.localScale = Vector3.one * scale;
                    sr.color = Color.white;
                }
            };
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/Error", 1, 0.2f);
        }
    }

    /// <summary>
    /// The "other" version: base scale 0.8 and the "other" layer. It counts towards the first stage
    /// even when the 20-sticker limit refuses the add.
    /// </summary>
    public void AddOther(GameObject go)
    {
        _isOtherOver = true;
        FirstDecorationChooseOver();
        //生成个数限制
        if (otherStickerContainer.childCount < 20)
        {
            PlayRandomSounds();
            float scale = 0.8f;
            SpriteRenderer spriteSource = go.transform.Find("sprite").GetComponent<SpriteRenderer>();

            GameObject sprite = new GameObject(spriteSource.sprite.name);
            sprite.transform.parent = otherStickerContainer;
            sprite.transform.localPosition = new Vector3(0, 1f, -0.2f);
            sprite.transform.localScale = Vector3.one * scale * 0.0f;
            sprite.transform.DOScale(Vector3.one * scale, 0.3f).SetEase(Ease.OutBounce);

            addPartical.transform.position = sprite.transform.position;
            addPartical.Play();

            SpriteRenderer sr = sprite.AddComponent<SpriteRenderer>();
            sr.gameObject.layer = LayerMask.NameToLayer("captrue");
            sr.sprite = spriteSource.sprite;
            sr.sortingLayerName = "UI";
            sr.sortingOrder = 0;

            BoxCollider2D collider = sprite.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;


            SpriteDrag drager = sprite.AddComponent<SpriteDrag>();
            drager.dragCheckUGUI = false;
            drager.dragOffsetZ = -1;
            drager.isDragOriginPoint = true;
            drager.dragOffset = new Vector2(-0.25f, 0.25f);
            drager.OnEndDragAction += (drag) =>
            {
                drag.transform.localScale = Vector3.one * scale;
                Collider2D[] overlapPoints =
                    Physics2D.OverlapPointAll(drag.transform.position, 1 << LayerMask.NameToLayer("other"));
                if (overlapPoints == null || overlapPoints.Length == 0)
                {
                    Transform sticker = drag.transform;
                    Destroy(drag);
                    sticker.DOScale(Vector3.zero, scale).SetEase(Ease.InBounce).OnComplete(() =>
                    {
                        Destroy(sticker.gameObject);
                    });
                }
            };

            Vector3 mousePrePos = Vector3.zero;
            drager.OnDragAction += (drag) =>
            {
                float delta = Input.mousePosition.x - mousePrePos.x;
                if (Mathf.Abs(delta) > 0.01f)
                {
                    if (delta < 0)
                    {
                        drager.spriteRender.flipX = true;
                    }
                    else
                    {
                        drager.spriteRender.flipX = false;
                    }
                }

                mousePrePos = Input.mousePosition;

                Collider2D[] overlapPoints =
                    Physics2D.OverlapPointAll(drag.transform.position, 1 << LayerMask.NameToLayer("other"));
                if (overlapPoints == null || overlapPoints.Length == 0)
                {
                    float size = (Mathf.Sin(Time.frameCount) * 0.1f);
                    drager.transform.localScale += new Vector3(size, size, 1);
                    sr.color = Color.gray;
                }
                else
                {
                    drag.transform.localScale = Vector3.one * scale;
                    sr.color = Color.white;
                }
            };
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/Error", 1, 0.2f);
        }
    }

    /// <summary>
    /// The general form. The caller supplies the container and the layer name, the image comes from
    /// a UI Image child named "Icon", and no stage flag is set or checked.
    /// </summary>
    public void AddSticker(GameObject go, Transform stickerContainer, string layerName)
    {
        //生成个数限制
        if (stickerContainer.childCount < 20)
        {
            PlayRandomSounds();
            float scale = 0.8f;
            Image spriteSource = go.transform.Find("Icon").GetComponent<Image>();

            GameObject sprite = new GameObject(spriteSource.sprite.name);
            sprite.transform.parent = stickerContainer;
            sprite.transform.localPosition = new Vector3(0, 1f, -0.2f);
            sprite.transform.localScale = Vector3.one * scale * 0.0f;
            sprite.transform.DOScale(Vector3.one * scale, 0.3f).SetEase(Ease.OutBounce);

            addPartical.transform.position = sprite.transform.position;
            addPartical.Play();


            SpriteRenderer sr = sprite.AddComponent<SpriteRenderer>();
            sr.gameObject.layer = LayerMask.NameToLayer("captrue");
            sr.sprite = spriteSource.sprite;
            sr.sortingLayerName = "UI";
            sr.sortingOrder = 0;

            BoxCollider2D collider = sprite.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;


            SpriteDrag drager = sprite.AddComponent<SpriteDrag>();
            drager.dragCheckUGUI = false;
            drager.dragOffsetZ = -1;
            drager.isDragOriginPoint = true;
            drager.dragOffset = new Vector2(-0.25f, 0.25f);
            drager.OnEndDragAction += (drag) =>
            {
                drag.transform.localScale = Vector3.one * scale;
                Collider2D[] overlapPoints =
                    Physics2D.OverlapPointAll(drag.transform.position, 1 << LayerMask.NameToLayer("" + layerName));
                if (overlapPoints == null || overlapPoints.Length == 0)
                {
                    Transform sticker = drag.transform;
                    Destroy(drag);
                    sticker.DOScale(Vector3.zero, scale).SetEase(Ease.InBounce).OnComplete(() =>
                    {
                        Destroy(sticker.gameObject);
                    });
                }
            };

            Vector3 mousePrePos = Vector3.zero;
            drager.OnDragAction += (drag) =>
            {
                float delta = Input.mousePosition.x - mousePrePos.x;
                if (Mathf.Abs(delta) > 0.01f)
                {
                    if (delta < 0)
                    {
                        drager.spriteRender.flipX = true;
                    }
                    else
                    {
                        drager.spriteRender.flipX = false;
                    }
                }

                mousePrePos = Input.mousePosition;

                Collider2D[] overlapPoints =
                    Physics2D.OverlapPointAll(drag.transform.position, 1 << LayerMask.NameToLayer("" + layerName));

                if (overlapPoints == null || overlapPoints.Length == 0)
                {
                    float size = (Mathf.Sin(Time.frameCount) * 0.1f);
                    drager.transform.localScale += new Vector3(size, size, 1);
                    sr.color = Color.gray;
                }
                else
                {
                    drag.transform.localScale = Vector3.one * scale;
                    sr.color = Color.white;
                }
            };
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/Error", 1, 0.2f);
        }
    }

    public void ChangeEye(GameObject go)
    {
        addPartical.transform.position = eye.transform.position;
        addPartical.Play();
        PlayRandomSounds();
        // DOComplete finishes any pop still running before a new one starts, so quick repeated
        // taps don't stack scales above 1.2.
        eye.transform.DOComplete();
        // Uses the same parse as ChooseSugar: "Eye_4" gives 4, which shows frame 3.
        int index = int.Parse(go.name
            .Substring(go.name.LastIndexOf("_") + 1, go.name.Length - go.name.LastIndexOf("_") - 1));
        eye.displayIndex = index - 1;
        eye.transform.DOScale(1.2f, 0.1f).OnComplete(() => { eye.transform.DOScale(1, 0.1f); });
        _isEyeOver = true;
        FirstDecorationChooseOver();
        // horse5 hides the face's first two children; every other horse hides only the first.
        if (horse.name == "horse5")
        {
            face.transform.GetChild(0).gameObject.SetActive(false);
            face.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            face.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void ChangeSticker(GameObject go)
    {
        // The block layer stops further taps while a sticker flies. The spin lasts 5 × 0.1 s,
        // matching the 0.5 s move, and its end destroys the copy, removes the block and applies
        // the same frame to stick.
        BlockLayer.Show("BlockLayer2");
        string stickerNumber = go.name.Substring(go.name.LastIndexOf("_") + 1, go.name.Length - go.name.LastIndexOf("_") - 1);
        GameObject sticks = Instantiate(stickerPrefab);
        sticks.transform.SetParent(horseSticker);
        sticks.GetComponent<DisplaySpriteFrames>().displayIndex = int.Parse(stickerNumber) - 1;

        sticks.transform.position = insStickerPos[UnityEngine.Random.Range(0, 3)].position;
        sticks.transform.DOMove(horseSticker.position, 0.5f);

        sticks.transform.DORotate(new Vector3(0, 0, 360), 0.1f).SetRelative().SetLoops(5).OnComplete(() =>
        {
            Destroy(sticks);
            BlockLayer.Remove(0);
            // The burst is placed at the eye's position rather than at the sticker's.
            addPartical.transform.position = eye.transform.position;
            addPartical.Play();
            PlayRandomSounds();
            stick.transform.DOComplete();
            stick.displayIndex = int.Parse(stickerNumber) - 1;
            stick.transform.DOScale(1.2f, 0.1f).OnComplete(() => { stick.transform.DOScale(1, 0.1f); });
            _isStickerOver = true;
            SecondDecorationChooseOver();
        });
    }

    /// <summary>
    /// Works like ChangeEye but on bow; it always registers the second-stage next-step button
    /// again.
    /// </summary>
    public void ChangeBow(GameObject go)
    {
        addPartical.transform.position = eye.transform.position;
        addPartical.Play();
        PlayRandomSounds();
        bow.transform.DOComplete();
        int index = int.Parse(go.name
            .Substring(go.name.LastIndexOf("_") + 1, go.name.Length - go.name.LastIndexOf("_") - 1));
        bow.displayIndex = index - 1;
        bow.transform.DOScale(1.2f, 0.1f).OnComplete(() => { bow.transform.DOScale(1, 0.1f); });
        _isBowOver = true;
        SecondDecorationChooseOver();
    }

    /// <summary>
    /// Both answers end by turning on FirstDecorationUI's child 1 toggle and reopening the eye bar.
    /// Only a confirmed answer blanks the eyes, resets the first-stage flags, hides the next button
    /// and destroys the lollipop and other stickers; rainbow stickers are left alone.
    /// </summary>
    public void ClearAll()
    {
        ConfirmPopUpController alert = ConfirmPopUpController.CreateAlert();
        alert.txtInfo.fontSize += 5;
        alert.Show("Delete it?", (confirmed) =>
        {
            if (confirmed)
            {
                eye.displayIndex = -1;
                _isEyeOver = false;
                _islollipopOver = false;
                _isOtherOver = false;
                LevelPageManager.Instance.uiController.btnNext.gameObject.SetActive(false);
                // Destroy takes effect at the end of the frame, so removing children while
                // iterating over the container does not disturb the loop.
                foreach (Transform child in lollipopStickerContainer)
                {
                    Destroy(child.gameObject);
                }

                foreach (Transform child in otherStickerContainer)
                {
                    Destroy(child.gameObject);
                }

                for (int i = 0; i < toggleIcon.Length; i++)
                {
                    toggleIcon[i].allowSwitchOff = true;
                    for (int j = 0; j < toggleIcon[i].transform.childCount; j++)
                    {
                        toggleIcon[i].transform.GetChild(j).GetComponent<Toggle>().isOn = false;
                    }
                    toggleIcon[i].allowSwitchOff = false;
                }

                FirstDecorationUI.GetChild(1).GetComponent<Toggle>().isOn = true;
                ShowSecondBar(eyeBar);
            }
            else
            {
                FirstDecorationUI.GetChild(1).GetComponent<Toggle>().isOn = true;
                ShowSecondBar(eyeBar);
            }
        });
    }

    /// <summary>
    /// The second-stage reset: bow is blanked, stick returns to frame 15, the rainbow stickers are
    /// destroyed and the rainbow bar reopens. A cancelled answer only reopens that bar.
    /// </summary>
    public void ClearAll1()
    {
        ConfirmPopUpController alert = ConfirmPopUpController.CreateAlert();
        alert.txtInfo.fontSize += 5;
        alert.Show("Delete it?", (confirmed) =>
        {
            if (confirmed)
            {
                _isBowOver = false;
                _isStickerOver = false;
                _isRainBowOver = false;
                bow.displayIndex = -1;
                stick.displayIndex = 15;
                LevelPageManager.Instance.uiController.btnNext.gameObject.SetActive(false);
                foreach (Transform child in rainBowStickerContainer)
                {
                    Destroy(child.gameObject);
                }

                SecondDecorationUI.GetChild(1).GetComponent<Toggle>().isOn = true;
                ShowSecondBar(rainBowBar);

                for (int i = 0; i < toggleIcon.Length; i++)
                {
                    toggleIcon[i].allowSwitchOff = true;
                    for (int j = 0; j < toggleIcon[i].transform.childCount; j++)
                    {
                        toggleIcon[i].transform.GetChild(j).GetComponent<Toggle>().isOn = false;
                    }
                    toggleIcon[i].allowSwitchOff = false;
                }
            }
            else
            {
                SecondDecorationUI.GetChild(1).GetComponent<Toggle>().isOn = true;
                ShowSecondBar(rainBowBar);
            }
        });
    }

    /// <summary>
    /// Shows the share button and the eating picture. horse.parent's child 1 is moved and stretched
    /// while the horse jumps, then tapToEat pops in and pulses between 90 and 110 without end.
    /// jieTu is hidden after 0.5 s.
    /// </summary>
    public void EatScence()
    {
        LevelPageManager.Instance.uiController.ShowShareBtn();
        eatPic.SetActive(true);

        LevelPageManager.Instance.quanpingsmallParticle.transform.position =
            LevelPageManager.Instance.uiController.btnShare.position;
        LevelPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/button_close");
        horse.parent.GetChild(1).DOMoveY(-2.9f, 1);
        horse.parent.GetChild(1).DOScaleY(1.3f, 1);
        horse.DOJump(new Vector3(-0.18f, 1f, 0), 0.5f, 3, 1f).SetDelay(0).OnComplete(() =>
            {
                tapToEat.SetActive(true);
                LevelPageManager.Instance.quanpingsmallParticle.transform.position = tapToEat.transform.position;
                LevelPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                tapToEat.transform.DOScale(90, 1).OnComplete(() =>
                {
                    tapToEat.transform.DOScale(110, 1).SetLoops(-1, LoopType.Yoyo);
                    AudioManager.Instance.PlaySoundEffect("Vo/16");
                });
            }
        );
        StartCoroutine(DelayCallBack(0.5f, () => { jieTu.SetActive(false); }));
    }

    /// <summary>
    /// Clears the painter and hides botton. After 1 s, tapToEat returns from zero scale on frame 1
    /// and the home button starts pulsing. After a further 0.5 s, the eating picture's checker and
    /// canvas are reset for another round.
    /// </summary>
    public void Eating(RenderTexturePainter painter)
    {
        painter.ClearCanvas();
        botton.gameObject.SetActive(false);
        
        LevelPageManager.Instance.quanpingParticle.transform.position = Vector3.zero;
        LevelPageManager.Instance.quanpingParticle.Play();

        StartCoroutine(DelayCallBack(1, () =>
        {
            StartCoroutine(DelayCallBack(0.5f, () =>
            {
                eatPic.GetComponent<PaintCompleteChecker>().Reset();
                eatPic.GetComponent<RenderTexturePainter>().ResetCanvas();
                
            }));
            
           
            returnToHome.SetActive(true);
            tapToEat.gameObject.SetActive(true);
            tapToEat.transform.GetChild(0).gameObject.SetActive(true);
            tapToEat.transform.localScale=Vector3.zero;
            eatPic.transform.GetChild(0).gameObject.SetActive(false);
            tapToEat.transform.DOScale(90, 1).OnComplete(() =>
            {
                tapToEat.transform.DOScale(110, 1.5f).SetLoops(-1, LoopType.Yoyo);
            });
            LevelPageManager.Instance.quanpingsmallParticle.transform.position = tapToEat.transform.position;
            LevelPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            tapToEat.GetComponent<DisplaySpriteFrames>().displayIndex = 1;
            // DOKill clears any pulse left from an earlier round before a new one starts, so loops
            // do not pile up on the same transform.
            returnToHome.transform.DOKill();
            returnToHome.transform.DOScale(1.2f, 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                returnToHome.transform.DOScale(Vector3.one, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            });
        }));
        
    }

    /// <summary>
    /// Starts loading the map scene and hides the home button. An interstitial ad is shown only if
    /// ads have not been removed by purchase.
    /// </summary>
    public void returnHome()
    {
        Loading.Create("MapPageChoose", 0);
        returnToHome.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("UI/button_close");

        if (!PluginManager.Instance.IsAdRemovedByIAP)
        {
            AdsManager.Instance.ShowAds(AdType.UI);
        }

    }

    /// <summary>
    /// Shows botton and shrinks tapToEat. DOKill in the completion ends the endless yoyo begun in
    /// EatScence or Eating before the object is disabled, and the eating picture's child 0 is then
    /// shown.
    /// </summary>
    public void tapToEatButton()
    {
        botton.gameObject.SetActive(true);
        tapToEat.transform.GetChild(0).gameObject.SetActive(false);
        tapToEat.transform.DOScale(0, 1).OnComplete(() =>
        {
            tapToEat.transform.DOKill();
            tapToEat.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("UI/button_close");
            eatPic.transform.GetChild(0).gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Left empty, so completing all tools triggers nothing here; this level advances through the
    /// callbacks above.
    /// </summary>
    protected override void OnAllToolsDone()
    {
       
    }
}
