/*
 * Runs a candy level as a chain of UI callbacks: a machine spins a chosen sugar into candy on a
 * bar, two more pieces are spun the same way, parts are attached to a figure, the figure is
 * decorated with face frames and stickers, and it is finally eaten. Progress lives in private
 * flags and counters (_twice, _onceChoose, _sugarInTwice, _earTwice, Addnum, times), and these
 * pick which branch a repeated callback takes. Steps are sequenced through DOTween OnComplete
 * callbacks, DelayCallBack coroutines and Armature animation callbacks. Many steps reposition and
 * replay the shared LevelPageManager particles and AudioManager sounds.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Bone2D;

namespace Level2
{
    public class GameViewController : BaseGameViewController
    {
        public Transform bar;
        public GameObject caiselizi;
        public GameObject barlizi;
        public GameObject littleStart;
        public GameObject StartButtonn;
        public GameObject handRotate;

        public Transform tools1;
        public Transform tools2;
        public Transform tools3;

        public GameObject clickTip;

        public RectTransform eyeBar;
        public Transform cutton;
        public Transform sisi;
        public Transform sisiEar;

        public Transform sugarBar;
        public Armature machine;

        public Transform earBar;

        public GameObject sugarPartical;
        public SpriteRenderer shelf;

        public Transform sugar;
        public DisplaySpriteFrames sisiIn;
        public DisplaySpriteFrames sisiInMachine;
        public DisplaySpriteFrames sisiIn1;
        /// <summary>
        /// Counts RabbitCuttonCandy calls and is read only for its parity in the mirror step.
        /// </summary>
        private int sisiMirrorCount = 0;
        /// <summary>
        /// Lets "Vo/cool" play on the first RabbitCuttonCandy step at or above y 143 and not again.
        /// </summary>
        private bool _great = true;
        /// <summary>
        /// False until the first EarOneButton call. That call turns off touch on tools2, and any
        /// later call turns off tools3 instead.
        /// </summary>
        private bool _isTools3 = false;
        private bool _sugarInOnce = true;
        /// <summary>
        /// Makes ChangeSugar style tools3, ear2 and eatOver[2]. The first ear completion sets it to
        /// true, and each RabbitEra step clears it again.
        /// </summary>
        private bool _sugarInTwice = false;
        /// <summary>
        /// Counts sugar drops in SugerIn. A value of 0 selects the first candy branch and becomes 1
        /// at once. The first later drop moves it to 2 when its bar arrives, which makes that drop
        /// say "Vo/9" and later drops "Vo/10".
        /// </summary>
        private int _twice = 0;
        /// <summary>
        /// True until the first RabbitEra step. While it holds, ChangeSugar styles tools2, ear1 and
        /// eatOver[1] for the first ear piece.
        /// </summary>
        private bool _onceChoose = true;
        /// <summary>
        /// Each of these two guards lets ChangeSugar slide the sugar in and show the hand tip once:
        /// the first guard in the first ear phase, the second guard in the second.
        /// </summary>
        private bool _changeSugar = true;
        private bool _changeSugar2 = true;
        /// <summary>
        /// Becomes true in the ShowFirstBar callback after the first ear piece finishes. The next
        /// ear completion then ends the machine stage instead of starting another phase.
        /// </summary>
        private bool _earTwice = false;
        /// <summary>
        /// _welldwon is raised when the second ear phase begins, so "Vo/sweet" plays once in that
        /// phase. _welldwons lets "Vo/yummy" play once across both phases.
        /// </summary>
        private bool _welldwon = false;
        private bool _welldwons = true;
        public Transform ear;
        public Transform nextButton;
        public Transform toolBar;
        public Transform rabbit;
        public DisplaySpriteFrames ear1;
        public DisplaySpriteFrames ear2;
        /// <summary>
        /// Number of parts MakeEar has attached. Reaching 3 ends the attach stage and opens the
        /// first decoration panel.
        /// </summary>
        private int Addnum = 0;
        /// <summary>
        /// Counts RabbitEra calls. Its parity drives sisiEar's alternating mirror.
        /// </summary>
        private int sisiEarMirrorCount = 0;

        public RectTransform secondContent;
        public Transform stickerContainer;
        public ParticleSystem addPartical;
        /// <summary>
        /// Toggle groups that the reset-all handlers switch fully off.
        /// </summary>
        public UnityEngine.UI.ToggleGroup[] toggleIcon;

        public DisplaySpriteFrames stick;
        public DisplaySpriteFrames bow;
        public DisplaySpriteFrames mouth;
        public DisplaySpriteFrames cheek;
        public DisplaySpriteFrames eye;
        /// <summary>
        /// Names that PlayRandomSounds appends to "Vo/".
        /// </summary>
        private string[] decorationSoundName = { "great", "surprise", "awesome", "cool", "yummy", "sweer", "tasty" };
        private int times = 2;
        public RectTransform closeBtn;
        public RectTransform closeBtn1;
        public Transform SecondDecorationBar;
        public Transform SecondDecorationBar1;
        public Transform FirstDecorationUI;
        public Transform downUI;
        public RectTransform stickerBar;
        public Transform SecondDecorationUI;
        /// <summary>
        /// Choice flags. The first three must all be set before the first done bar appears, while
        /// any one of the last three is enough for the second. The reset-all handlers clear them.
        /// </summary>
        private bool _isMouthOver = false;
        private bool _isEyeOver = false;
        private bool _isCheekOver = false;
        private bool _isStickerOver = false;
        private bool _isBowOver = false;
        private bool _isAddOver = false;
        public GameObject nextButton2;
        public GameObject jieTu;
        public GameObject eatPic;
        public GameObject tapToEat;
        public GameObject returnToHome;
        /// <summary>
        /// Lets only the first ShowSecondBar call slide downUI up.
        /// </summary>
        private bool downuiOnce = true;
        /// <summary>
        /// Painters for the eating step. They are indexed here as 1 and 2 for the two ear pieces, 3
        /// for eyes, 4 for mouth and 5 for cheeks. Each pick copies the chosen texture from the
        /// element's MaskTexture into its RenderTexturePainter.
        /// </summary>
        public PaintCompleteChecker[] eatOver;
        private int eatNum = 0;
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        private void Awake()
        {
        }

        /// <summary>
        /// callBack runs straight after ShowFirstBar is called and does not wait for the bar's own
        /// callback, which is the one that places clickTip over tools1.
        /// </summary>
        public void ShowStory(System.Action callBack)
        {
            LevelPageManager.Instance.uiController.ShowFirstBar(() =>
            {
                clickTip.SetActive(true);
                clickTip.transform.position = tools1.position;
            });
            callBack();
        }

        public void StartGame()
        {
        }

        /// <summary>
        /// Handles the first toolbar item: it turns off tools1's touch, hides the bar and brings
        /// the machine in. The jump and the scale both take 1 s, and the start buttons are revealed
        /// when the scale finishes, so they appear once the machine has landed.
        /// </summary>
        public void firstButton()
        {
            clickTip.SetActive(false);
            tools1.GetComponent<UIToolCompleteCheck>().touchEnable = false;
            LevelPageManager.Instance.uiController.HideFirstBar();
            AudioManager.Instance.PlaySoundEffect("Vo/movein", 1f, 0);
            machine.transform.DOJump(new Vector3(0f, -2.07f, -0.02f), 0.3f, 3, 1f);
            machine.transform.DOScale(1, 1).OnComplete(() => {
                littleStart.SetActive(true);
                StartButtonn.SetActive(true);
            });
        }               
        
        /// <summary>
        /// Zooms the machine's parent to 1.8 at an offset. RabbitCuttonCandy and RabbitEra undo
        /// this with scale 1 at the origin when their piece is done. The sugar slides in over 1.5
        /// s, and only then does the hand tip point from it to sisiInMachine.
        /// </summary>
        public void StartButton()
        {
            StartButtonn.SetActive(false);
            littleStart.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("Vo/6", 1f, 0);
            machine.transform.parent.DOScale(1.8f, 0.5f);
            machine.transform.parent.DOLocalMove(new Vector3(-0.38f, -3.26f, 0), 0.5f);
            AudioManager.Instance.PlaySoundEffect("button", 1f, 0);
            AudioManager.Instance.PlaySoundEffect("UI/button_close", 1f, 0);
            sugar.transform.DOLocalMove(new Vector3(136f, -20f, 0), 1.5f).OnComplete(() => {
                LevelPageManager.Instance.uiController.ShowHandTip(sugar.transform.position,
                    sisiInMachine.transform.position, 0.5f);
            });
        }

        /// <summary>
        /// Pours the sugar and runs the machine. When the 30° tilt ends, two chains start. In one,
        /// after 1.5 s the particle stops and the sugar returns to (714, 176) with its drag
        /// re-enabled. In the other, the machine plays animations 0, 1, 3 and 4 in turn, and the
        /// looping machine sound starts after 1. When 4 ends, the bar comes out.
        /// </summary>
        public void sugarFirstTouch()
        {
            sugar.transform.DORotate(new Vector3(0, 0, 30), 0.5f).OnComplete(() => {
                sugarPartical.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Vo/add_powder", 1f, 0);
                    StartCoroutine(DelayCallBack(1.5f, () => {
                        sugarPartical.SetActive(false);
                        sugar.transform.DOLocalMove(new Vector3(714f, 176f, 0f), 1f).OnComplete(() => {
                            sugar.GetComponent<UGUIDrag>().enabled = true;
                        });
                        sugar.transform.DORotate(new Vector3(0, 0, 0), 0.5f);
                }));
                machine.PlayAnimationByIndex(0, () => { 
                    machine.PlayAnimationByIndex(1, () =>
                    {
                        AudioManager.Instance.PlayMusic("Vo/machine", 1f, true);
                        machine.PlayAnimationByIndex(3, () =>
                        {
                            machine.PlayAnimationByIndex(4, () =>
                            {
                                AudioManager.Instance.PlaySoundEffect("Vo/stick", 1f, 0);
                                bar.DOScale(1, 1f);
                                AudioManager.Instance.PlaySoundEffect("Vo/8", 1f, 0);
                                // SetRelative adds 360° per loop, so four 0.2 s loops give four
                                // full turns in 0.8 s and leave the bar at its starting angle. The
                                // scale and the move run alongside.
                                bar.DORotate(new Vector3(0, 0, 360), 0.2f).SetRelative().SetLoops(4);
                                
                                // The bar is made a raycast target and handRotate appears only
                                // once the 1.5 s move ends.
                                bar.DOLocalMove(new Vector3(41f, -47f, 0f), 1.5f).OnComplete(() => {
                                    sugarBar.parent.parent.parent.GetComponent<RectTransform>().offsetMin += new Vector2(0.01f, 0.01f);
                                    bar.GetChild(0).gameObject.SetActive(false);
                                    bar.GetComponentInChildren<Image>().raycastTarget = true;
                                    handRotate.SetActive(true);
                                }); 
                                
                            });
                        });
                    });
                });
            });
        }

        protected override void PreLoadComplete()
        {
            base.PreLoadComplete();
        }

        private void ShowMainArmature(System.Action callback)
        {
        }

        /// <summary>
        /// Grows the candy a little on each call, with the CollisionTriggerTool that triggered it.
        /// Each call lifts cutton by 0.35, grows it by 0.002, raises its alpha by 0.01 and lifts
        /// sisi by 0.25, so progress follows the number of calls, not time. Once cutton's local y
        /// reaches 203 the piece is finished. Example: from y 143, (203 − 143) / 0.35 ≈ 171.4, so
        /// the 172nd further call completes it.
        /// </summary>
        public void RabbitCuttonCandy(CollisionTriggerTool tool)
        {
            // sisi and caiselizi are shown again on every call, which undoes sisiOut.
            sisi.gameObject.SetActive(true);
            caiselizi.SetActive(true);
            handRotate.SetActive(false);
            cutton.localPosition += new Vector3(0f, 0.35f, 0f);
            cutton.localScale += new Vector3(0.002f, 0.002f, 0.002f);
            AudioManager.Instance.PlayMusic("Vo/machine", 1f, true);

            sisi.localPosition += new Vector3(0f, 0.25f, 0f);
            // Math.Pow(-1, sisiMirrorCount) alternates the sign of the x growth with every call. The x scale is
            // then negated, so sisi mirrors itself on each drag step. Example: with sisiMirrorCount 0 the x
            // scale goes from s to -(s + 0.0015). With sisiMirrorCount 1 it goes to -(-(s + 0.0015) - 0.0015),
            // which is s + 0.003.
            sisi.localScale += new Vector3(0.0015f * (float)Math.Pow(-1, sisiMirrorCount), 0.0015f, 0.0015f);
            sisi.localScale = new Vector3(-sisi.localScale.x, sisi.localScale.y, sisi.localScale.z);
            sisiMirrorCount++;
            // Finish step. The tool's drag is turned off and the machine loop stops. After a 1 s
            // delay the bar flies to (641, 823). When it lands, the StartButton zoom is undone,
            // the shelf fades back, tools1's child 1 appears at full scale, and the first bar
            // reopens with the tip on tools2, whose touch is enabled there.
            if (cutton.localPosition.y >= 203f)
            {
                tool.SetDragEnable(false);
                AudioManager.Instance.PlaySoundEffect("Vo/welldone", 1f, 0);
                AudioManager.Instance.StopMusicByPath("Vo/machine");
                sisi.gameObject.SetActive(false);
                LevelPageManager.Instance.quanpingsmallParticle.transform.position = bar.transform.position;
                LevelPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                bar.DOLocalMove(new Vector3(641f, 823f, 0f), 1f).SetDelay(1f).OnComplete(() => {
                    machine.transform.parent.DOScale(1f, 1);
                    machine.transform.parent.DOLocalMove(Vector3.zero, 0.5f);
                    shelf.DOFade(1f, 0.5f);
                    tools1.GetChild(1).gameObject.SetActive(true);
                    tools1.GetChild(1).localScale = Vector3.one;
                    caiselizi.SetActive(false);
                    LevelPageManager.Instance.uiController.ShowFirstBar(() =>
                    {
                        clickTip.gameObject.SetActive(true);
                        clickTip.transform.position = tools2.position;
                        tools2.GetComponent<UIToolCompleteCheck>().touchEnable = true;
                    });
                });
                // Animations 8, 12 and 2 play in sequence, alongside the bar's flight.
                machine.PlayAnimationByIndex(8, () => {
                    machine.PlayAnimationByIndex(12, () => {
                        machine.PlayAnimationByIndex(2);
                    });
                });
            }
            else
            {
                // Below the finish height the candy fades in by 0.01 alpha per call, so 40 calls
                // add 0.4. The colour is read, changed and written back at the end because Color
                // is a struct.
                Color color = cutton.GetComponent<Image>().color;
                color.a += 0.01f;
                // The three thresholds are tested independently. At y 190 one call requests the
                // pairs 5/9, 6/10 and 7/11 in that order, and those requests repeat on every later
                // call below 203.
                if (cutton.localPosition.y >= 143f)
                {
                    if (_great)
                    {
                        AudioManager.Instance.PlaySoundEffect("Vo/cool", 1f, 0);
                        _great = false;
                    }
                    machine.PlayAnimationByIndex(5, () => {
                        machine.PlayAnimationByIndex(9, () => {
                        });
                    });
                }
                if (cutton.localPosition.y >= 163f)
                {
                    machine.PlayAnimationByIndex(6, () => {
                        machine.PlayAnimationByIndex(10, () => {
                        });
                    });
                }
                if (cutton.localPosition.y >= 183f)
                {
                    machine.PlayAnimationByIndex(7, () => {
                        machine.PlayAnimationByIndex(11, () => {
                        });
                    });
                }
                cutton.GetComponent<Image>().color = color;
            }
        }

        /// <summary>
        /// Hides sisi and caiselizi. The next RabbitCuttonCandy call shows both again.
        /// </summary>
        public void sisiOut()
        {
            sisi.gameObject.SetActive(false);
            caiselizi.SetActive(false);
        }

        /// <summary>
        /// Hides sisiEar and caiselizi. The next RabbitEra call shows both again.
        /// </summary>
        public void sisiEarOut()
        {
            sisiEar.gameObject.SetActive(false);
            caiselizi.SetActive(false);
        }

        /// <summary>
        /// Starts an ear phase. It plays the prompt, hides the first bar and the tip, and turns off
        /// touch on the toolbar item just used. After 1 s it slides sugarBar to x −60 so a sugar
        /// can be picked through ChangeSugar.
        /// </summary>
        public void EarOneButton()
        {
            AudioManager.Instance.PlaySoundEffect("Vo/7", 1f, 0);
            LevelPageManager.Instance.uiController.HideFirstBar();
            clickTip.SetActive(false);
            if (!_isTools3)
            {
                tools2.GetComponent<UIToolCompleteCheck>().touchEnable = false;
                _isTools3 = true;
            }
            else
            {
                tools3.GetComponent<UIToolCompleteCheck>().touchEnable = false;
            }
            StartCoroutine(DelayCallBack(1f, () => {
                sugarBar.DOLocalMoveX(-60f, 2f).SetEase(Ease.OutQuart).OnComplete(() => {
                });
            }));
        }

        /// <summary>
        /// Handles a sugar drop on the machine. The tool's drag is turned off at once and restored
        /// after the pour. The first drop (_twice 0) makes the first candy, as sugarFirstTouch
        /// does. Later drops make an ear piece on earBar and also reset sugarBar and its toggles.
        /// </summary>
        public void SugerIn(CollisionTriggerTool tool)
        {
            tool.SetDragEnable(false);
            LevelPageManager.Instance.uiController.HideHandTip();
            AudioManager.Instance.PlaySoundEffect("Vo/add_powder", 1f, 0);
            if (_twice == 0)
            {
                // On the first drop the sugar snaps to the pour spot in 0.2 s while it tilts.
                sugar.transform.DOLocalMove(new Vector3(136f, -20f, 0), 0.2f).OnComplete(() => {

                });
                sugar.transform.DORotate(new Vector3(0, 0, 30), 0.5f).OnComplete(() => {
                    sugarPartical.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect("Vo/add_powder", 1f, 0);
                        StartCoroutine(DelayCallBack(1.5f, () => {
                            sugarPartical.SetActive(false);
                            sugar.transform.DOLocalMove(new Vector3(714f, 176f, 0f), 1f).OnComplete(() => {
                                tool.SetDragEnable(true);
                                sugar.GetComponent<UGUIDrag>().enabled = true;
                            });
                            sugar.transform.DORotate(new Vector3(0, 0, 0), 0.5f);
                    }));
                    machine.PlayAnimationByIndex(0, () => {
                        machine.PlayAnimationByIndex(1, () =>
                        {
                            AudioManager.Instance.PlayMusic("Vo/machine", 1f, true);
                            machine.PlayAnimationByIndex(3, () =>
                            {
                                machine.PlayAnimationByIndex(4, () =>
                                {
                                    AudioManager.Instance.PlaySoundEffect("Vo/stick", 1f, 0);
                                    bar.DOScale(1, 1f);
                                    AudioManager.Instance.PlaySoundEffect("Vo/8", 1f, 0);
                                    bar.DORotate(new Vector3(0, 0, 360), 0.2f).SetRelative().SetLoops(4);

                                    bar.DOLocalMove(new Vector3(41f, -47f, 0f), 1.5f).OnComplete(() => {
                                        sugarBar.parent.parent.parent.GetComponent<RectTransform>().offsetMin += new Vector2(0.01f, 0.01f);
                                        bar.GetChild(0).gameObject.SetActive(false);
                                        bar.GetComponentInChildren<Image>().raycastTarget = true;
                                        handRotate.SetActive(true);
                                    });

                                });
                            });
                        });
                    });
                });
                // The counter rises right away, before any tween above has finished. A drop made
                // after drag comes back therefore takes the ear branch.
                _twice++;
            }
            else
            {
                // Ear branch: the sugar moves to the pour spot, the view zooms in as in
                // StartButton, and the shelf fades out.
                tool.transform.DOLocalMove(new Vector3(136f, -20f, 0), 0.5f);
                sugarPartical.SetActive(true);
                machine.transform.parent.DOScale(1.8f, 0.5f);
                machine.transform.parent.DOLocalMove(new Vector3(-0.38f, -3.26f, 0), 0.5f);
                shelf.DOFade(0f, 0.5f);
                // After 1.5 s the pour ends, and the tool's drag is restored before the tool is
                // sent back.
                StartCoroutine(DelayCallBack(1.5f, () => {
                    sugarPartical.SetActive(false);
                    tool.SetDragEnable(true);
                    tool.drager.BackPosition();
                    tool.transform.DOLocalMove(new Vector3(714f, 176f, 0f), 1f).OnComplete(() => {
                    });
                }));
                // BlockLayer stays up during the 1 s slide that takes sugarBar off to x 1080, and
                // the slide's completion removes it. The bar's parent is then moved to x 352.
                BlockLayer.Show("BlockLayer2");
                sugarBar.DOLocalMoveX(1080f, 1f).OnComplete(() => {
                    sugarBar.parent.localPosition = new Vector3(352f, sugarBar.parent.localPosition.y, 0f);
                    BlockLayer.Remove();
                    // A ToggleGroup with allowSwitchOff false keeps one toggle on. Switch-off is
                    // therefore allowed while each toggle is cleared and then disallowed again.
                    // ClearAll and ClearAll1 reset toggleIcon the same way.
                    sugarBar.GetComponent<UnityEngine.UI.ToggleGroup>().allowSwitchOff = true;
                    for (int i = 0; i < sugarBar.childCount; i++)
                    {
                        sugarBar.GetChild(i).GetComponent<Toggle>().isOn = false;
                    }
                    sugarBar.GetComponent<UnityEngine.UI.ToggleGroup>().allowSwitchOff = false;
                }); 
                _sugarInOnce = false;
                AudioManager.Instance.PlayMusic("Vo/machine", 1f, true);    
                // This is the same machine sequence 0, 1, 3, 4 as the first candy, but here earBar
                // carries barlizi, spins four turns and moves to (41, −47).
                machine.PlayAnimationByIndex(0, () => {
                    machine.PlayAnimationByIndex(1, () =>
                    {
                        machine.PlayAnimationByIndex(3, () =>
                        {
                            machine.PlayAnimationByIndex(4, () =>
                            {
                                barlizi.SetActive(true);
                                barlizi.transform.SetParent(earBar);
                                AudioManager.Instance.PlaySoundEffect("Vo/stick", 1f, 0);
                                earBar.DOScale(1, 1f);
                                earBar.DORotate(new Vector3(0, 0, 360), 0.2f).SetRelative().SetLoops(4);
                                earBar.DOLocalMove(new Vector3(41f, -47f, 0f), 1.5f).OnComplete(() => {
                                    // Example: after the first drop _twice is 1. The first ear
                                    // drop reaches here, makes it 2 and plays "Vo/9". Any later
                                    // drop finds 2 and plays "Vo/10".
                                    if (_twice == 1)
                                    {
                                        _twice++;
                                        AudioManager.Instance.PlaySoundEffect("Vo/9", 1f, 0);
                                    }
                                    else
                                    {
                                        AudioManager.Instance.PlaySoundEffect("Vo/10", 1f, 0);
                                    }
                                    earBar.GetComponent<Image>().raycastTarget = true;
                                    barlizi.SetActive(false);
                                    handRotate.SetActive(true);
                                });
                            });
                        });
                    });
                });
            }
        }

        /// <summary>
        /// Applies the sugar picked from sugarBar. The number after the last underscore of the
        /// tool's name selects frames. The sugar, sisiEar, sisiIn, sisiIn1 and sisiInMachine use
        /// that number minus 1; the ear sprites, tool icons and eating textures use it minus 2.
        /// Example: "Sugar_4" gives 3 for the sugar frames and 2 for the ear frames. The phase
        /// flags decide which ear slot is styled.
        /// </summary>
        public void ChangeSugar(GameObject tool)
        {
            // If the name has no underscore, LastIndexOf gives −1 and the whole name is parsed.
            // int.Parse throws on a non-numeric suffix.
            var _choice = tool.name.Substring(tool.name.LastIndexOf("_") + 1);
            // The two blocks serve the two ear phases. _onceChoose holds through the first phase
            // until RabbitEra starts. _sugarInTwice is set when the first piece is done and
            // cleared again by RabbitEra.
            if (_onceChoose)
            {
                if (_changeSugar)
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/6", 1f, 0);
                    // The sugar slides to x 200 over 1.5 s and becomes a raycast target when it
                    // arrives. The hand tip is shown at that moment, so it points from where the
                    // sugar stopped.
                    sugar.DOLocalMoveX(200f, 1.5f).SetEase(Ease.OutQuart).OnComplete(() => {
                        sugar.GetComponent<Image>().raycastTarget = true;

                        LevelPageManager.Instance.uiController.ShowHandTip(sugar.transform.position,
                            sisiInMachine.transform.position, 0.5f);
                    });
                    _changeSugar = false;
                }

                ear1.displayIndex = int.Parse(_choice) - 2;
                // tools2's first child is tinted white almost at once.
                tools2.GetChild(0).GetComponent<Image>().DOColor(Color.white, 0.01f);
                tools2.GetComponentInChildren<DisplaySpriteFrames>().displayIndex = int.Parse(_choice) - 2;
                eatOver[1].GetComponent<RenderTexturePainter>().sourceTexture = eatOver[1].GetComponent<MaskTexture>().textures[int.Parse(_choice) - 2];
            }

            if (_sugarInTwice)
            {
                if(_changeSugar2)
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/6", 1f, 0);
                    sugar.DOLocalMoveX(200f, 1.5f).SetEase(Ease.OutQuart).OnComplete(() => {
                        sugar.GetComponent<Image>().raycastTarget = true;

                        LevelPageManager.Instance.uiController.ShowHandTip(sugar.transform.position,
                            sisiInMachine.transform.position, 0.5f);
                    });
                    _changeSugar2 = false;
                }
                ear2.displayIndex = int.Parse(_choice) - 2;
                tools3.GetChild(0).GetComponent<Image>().DOColor(Color.white, 0.01f);
                tools3.GetComponentInChildren<DisplaySpriteFrames>().displayIndex = int.Parse(_choice) - 2;
                eatOver[2].GetComponent<RenderTexturePainter>().sourceTexture = eatOver[2].GetComponent<MaskTexture>().textures[int.Parse(_choice) - 2];
            }
            // These frames follow the pick in every phase, so the sugar, the ear and the sisi
            // sprites match the last choice.
            sugar.GetComponent<DisplaySpriteFrames>().displayIndex = int.Parse(_choice) - 1;
            sisiEar.GetComponent<DisplaySpriteFrames>().displayIndex = int.Parse(_choice) - 1;
            ear.GetComponent<DisplaySpriteFrames>().displayIndex = int.Parse(_choice) - 2;
            sisiIn.displayIndex = int.Parse(_choice) - 1;
            sisiIn1.displayIndex = int.Parse(_choice) - 1;
            sisiInMachine.displayIndex = int.Parse(_choice) - 1;
        }

        /// <summary>
        /// Grows the current ear piece on each call, the same way RabbitCuttonCandy grows the
        /// candy. Clearing _sugarInTwice and _onceChoose here stops ChangeSugar from restyling
        /// either slot while a piece is being made. The finish height is 153 for ear's local y, and
        /// each call adds 0.25. Example: the second phase starts from y 27, so it needs (153 − 27)
        /// / 0.25 = 504 calls.
        /// </summary>
        public void RabbitEra(CollisionTriggerTool tool)
        {
            sisiEar.gameObject.SetActive(true);
            caiselizi.SetActive(true);
            handRotate.SetActive(false);
            _sugarInTwice = false;
            _onceChoose = false;
            // Only the scale step depends on the figure's name: "Pig" grows 0.002 per call and any
            // other name 0.003. Every branch rises 0.25.
            if (rabbit.name == "Pig")
            {
                ear.localPosition += new Vector3(0f, 0.25f, 0f);
                ear.localScale += new Vector3(0.002f, 0.002f, 0.002f);
            }
            else if (rabbit.name == "Frog")
            {
                ear.localPosition += new Vector3(0f, 0.25f, 0f);
                ear.localScale += new Vector3(0.003f, 0.003f, 0.003f);
            }
            else if (rabbit.name == "Duck")
            {
                ear.localPosition += new Vector3(0f, 0.25f, 0f);
                ear.localScale += new Vector3(0.003f, 0.003f, 0.003f);
            }
            else
            {
                ear.localPosition += new Vector3(0f, 0.25f, 0f);
                ear.localScale += new Vector3(0.003f, 0.003f, 0.003f);
            }
            sisiEar.localPosition += new Vector3(0f, 0.25f, 0f);
            // This uses the same alternating-sign mirror trick as sisi, driven by sisiEarMirrorCount with a 0.001
            // step.
            sisiEar.localScale += new Vector3(0.001f * (float)Math.Pow(-1, sisiEarMirrorCount), 0.001f, 0.001f);
            sisiEar.localScale = new Vector3(-sisiEar.localScale.x, sisiEar.localScale.y, sisiEar.localScale.z);
            sisiEarMirrorCount++;
            AudioManager.Instance.PlayMusic("Vo/machine", 1f, true);
            if (ear.localPosition.y >= 153f)
            {
                // Finish step: the sugar stops being a raycast target, and the drag is turned off
                // before the piece flies away.
                sugar.GetComponent<Image>().raycastTarget = false;
                tool.SetDragEnable(false);
                sisiEar.gameObject.SetActive(false);
                AudioManager.Instance.StopMusicByPath("Vo/machine");
                AudioManager.Instance.PlaySoundEffect("Vo/great", 1f, 0);
                LevelPageManager.Instance.quanpingsmallParticle.transform.position = earBar.transform.position;
                LevelPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                earBar.DOLocalMove(new Vector3(641f, 823f, 0f), 1f).SetDelay(1f).OnComplete(() => {
                    caiselizi.SetActive(false);
                    machine.transform.parent.DOScale(1f, 1);
                    machine.transform.parent.DOLocalMove(Vector3.zero, 0.5f);
                    // Second piece: the machine stage ends. The first bar opens with no callback,
                    // tools3's child 2 appears, sugarBar's fourth ancestor is hidden, and
                    // nextButton pops to 1.2 and then pulses between 1 and 1.2 with endless yoyo
                    // loops.
                    if (_earTwice)
                    {
                        LevelPageManager.Instance.uiController.ShowFirstBar(null);
                        tools3.GetChild(2).gameObject.SetActive(true);
                        tools3.GetChild(2).localScale = Vector3.one;
                        sugarBar.parent.parent.parent.parent.gameObject.SetActive(false);
                        LevelPageManager.Instance.quanpingParticle.transform.position = Vector3.zero;
                        LevelPageManager.Instance.quanpingParticle.Play();
                        shelf.DOFade(0f, 0.01f);
                        nextButton.gameObject.SetActive(true);
                        nextButton.DOScale(1.2f, 0.5f).SetEase(Ease.InOutSine).OnComplete(()=> {
                            nextButton.DOScale(Vector3.one, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
                        });
                        
                        LevelPageManager.Instance.quanpingsmallParticle.transform.position = nextButton.position;
                        LevelPageManager.Instance.quanpingsmallParticle.Play();
                        AudioManager.Instance.PlaySoundEffect("UI/shiny");
                        AudioManager.Instance.PlaySoundEffect("Vo/greatjob", 1f, 0);
                        AudioManager.Instance.PlaySoundEffect("Vo/magic1", 1f, 0);
                    }
                    else
                    {
                        // First piece: drag comes back and tools2's child 2 appears. sisiEar and
                        // ear are put back at y 27, with ear at scale zero, so the second piece
                        // grows from nothing. _earTwice and _welldwon are set only when
                        // ShowFirstBar calls back, together with the tip on tools3.
                        tool.SetDragEnable(true);
                        shelf.DOFade(1f, 0.5f);
                        tools2.GetChild(2).gameObject.SetActive(true);
                        tools2.GetChild(2).localScale = Vector3.one;
                        sisiEar.localPosition = new Vector3(0f, 27f, 0f);
                        sisiEar.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                        LevelPageManager.Instance.uiController.ShowFirstBar(() =>
                        {
                            _welldwon = true;
                            _earTwice = true;
                            clickTip.SetActive(true);
                            clickTip.transform.position = tools3.position;
                            tools3.GetComponent<UIToolCompleteCheck>().touchEnable = true;
                        });
                        ear.localScale = Vector3.zero;
                        ear.localPosition = new Vector3(0,27f,0f);
                        // Routes the next ChangeSugar pick to ear2, tools3 and eatOver[2].
                        _sugarInTwice = true;
                    }
                });
                machine.PlayAnimationByIndex(8, () => {
                    machine.PlayAnimationByIndex(12, () => {
                        machine.PlayAnimationByIndex(2);
                    });
                });
            }
            else
            {
                // Below the finish height the ear fades in twice as fast as the candy, at 0.02
                // alpha per call. The animation thresholds 93, 113 and 133 sit 20 apart, as in
                // RabbitCuttonCandy.
                Color color = ear.GetComponent<Image>().color;
                color.a += 0.02f;
                if (ear.localPosition.y >= 93f)
                {
                    // Example: in the first phase, _welldwons plays "Vo/yummy" at the first step
                    // past y 93. In the second phase _welldwons is already false, and _welldwon,
                    // raised at the first finish, plays "Vo/sweet" once instead.
                    if (_welldwons)
                    {
                        AudioManager.Instance.PlaySoundEffect("Vo/yummy", 1f, 0);
                        _welldwons = false;
                    }
                    if (_welldwon)
                    {
                        AudioManager.Instance.PlaySoundEffect("Vo/sweet", 1f, 0);
                        _welldwon = false;
                    }
                    machine.PlayAnimationByIndex(5, () => {
                        machine.PlayAnimationByIndex(9, () => {
                        });
                    });
                }
                if (ear.localPosition.y >= 113f)
                {
                    machine.PlayAnimationByIndex(6, () => {
                        machine.PlayAnimationByIndex(10, () => {
                        });
                    });
                }
                if (ear.localPosition.y >= 133f)
                {
                    machine.PlayAnimationByIndex(7, () => {
                        machine.PlayAnimationByIndex(11, () => {
                        });
                    });
                }
                ear.GetComponent<Image>().color = color;
            }
        }

        /// <summary>
        /// Moves from the machine to the attach stage. It hides the bar, grows toolBar, hides the
        /// machine and scales the figure in. When the figure has grown, the hand tip points from
        /// toolBar's child 2 to that tool's first collider.
        /// </summary>
        public void NextButton()
        {
            LevelPageManager.Instance.uiController.HideFirstBar();
            toolBar.DOScale(1f, 1f).SetEase(Ease.OutQuart);
            machine.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("UI/button_close", 1f, 0);
            rabbit.DOScale(1f, 1f).SetEase(Ease.OutQuart).OnComplete(()=> {
                LevelPageManager.Instance.uiController.ShowHandTip(toolBar.GetChild(2).position, toolBar.GetChild(2).GetComponent<CollisionTriggerTool>().colliders[0].transform.position, 1f);
                AudioManager.Instance.PlaySoundEffect("Vo/11", 1f, 0);
            });
            nextButton.gameObject.SetActive(false);
            
        }

        /// <summary>
        /// Handles a part dropped on its slot. The slot's sprite becomes fully visible, the tool's
        /// drag is turned off, the hand tip is hidden and a particle plays at the slot. Each drop
        /// raises Addnum, and the tool object is destroyed at the end.
        /// </summary>
        public void MakeEar(CollisionTriggerTool tool)
        {
            tool.currentCollider.GetComponent<SpriteRenderer>().DOFade(1, 0.01f);
            tool.SetDragEnable(false);
            LevelPageManager.Instance.uiController.HideHandTip();
            AudioManager.Instance.PlaySoundEffect("Vo/stickin", 1f, 0);
            LevelPageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
            LevelPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            Addnum++;
            // The two checks are separate. A tool named "Ear1" opens ear2's slot, and because its
            // name is not "Boddy" it also falls into the else below, which copies its frame index
            // to the slot.
            if (tool.name == "Ear1")
            {
                ear2.transform.parent.GetChild(2).GetComponent<Image>().DOFade(1, 0.01f);
                ear2.GetComponent<Image>().DOFade(1, 0.01f);
                ear2.transform.parent.GetComponent<UIToolCompleteCheck>().touchEnable = true;
                LevelPageManager.Instance.uiController.ShowHandTip(toolBar.GetChild(2).position, toolBar.GetChild(2).GetComponent<CollisionTriggerTool>().colliders[0].transform.position, 1f);
            }
            // "Boddy" shows the stick and opens ear1's slot. Its own frame is not copied.
            if (tool.name == "Boddy")
            {
                stick.GetComponent<SpriteRenderer>().DOFade(1f,0.01f);
                LevelPageManager.Instance.uiController.ShowHandTip(toolBar.GetChild(2).position, toolBar.GetChild(2).GetComponent<CollisionTriggerTool>().colliders[0].transform.position, 1f);
                ear1.transform.parent.GetChild(2).GetComponent<Image>().DOFade(1, 0.01f);
                ear1.GetComponent<Image>().DOFade(1, 0.01f);
                ear1.transform.parent.GetComponent<UIToolCompleteCheck>().touchEnable = true;
            }
            else
            {
                tool.currentCollider.GetComponent<DisplaySpriteFrames>().displayIndex = tool.GetComponentInChildren<DisplaySpriteFrames>().displayIndex;
            }

            // Example: the third drop makes Addnum 3. After 1.3 s toolBar shrinks away, the
            // background music changes, the figure jumps up and FirstDecorationUI slides in. A
            // full-screen ad is then requested unless ads were removed by purchase.
            if (Addnum == 3)
            {
                AudioManager.Instance.PlaySoundEffect("Vo/12", 1f, 0);
                StartCoroutine(DelayCallBack(1.3f, () => {
                    toolBar.DOScale(0f, 0.5f).OnComplete(() => {
                        LevelPageManager.Instance.quanpingParticle.transform.position = Vector3.zero;
                        LevelPageManager.Instance.quanpingParticle.Play();
                        AudioManager.Instance.PlaySoundEffect("Vo/magic", 1f, 0);
                        AudioManager.Instance.PlaySoundEffect("Vo/award", 1f, 0);

                        AudioManager.Instance.PlayBgMusic("Vo/bgm_dec", true);
                        rabbit.DOJump(new Vector3(-0.18f,1.32f,0f),0.5f,3,1f);
                        FirstDecorationUI.DOLocalMoveX(90f, 1f).OnComplete(() => {
                            if (!PluginManager.Instance.IsAdRemovedByIAP)
                            {
                                PluginManager.Instance.adsPlugin.ShowAd(GlobalConstDefine.AdType.FullScreen_FirstDressComplete);
                            }
                        });
                    });
                }));
            }
            // Unity's Destroy takes effect at the end of the frame, so the code above can still
            // use the tool during this call.
            Destroy(tool.gameObject);
        }

        /// <summary>
        /// Previews the drop by setting the first collider's sprite to half alpha. MakeEarOut sets
        /// it back to 0, and MakeEar sets the collider that was hit to 1.
        /// </summary>
        public void MakeEarPre(CollisionTriggerTool tool)
        {
            tool.colliders[0].GetComponent<SpriteRenderer>().DOFade(0.5f, 0.01f);
        }

        public void MakeEarOut(CollisionTriggerTool tool)
        {
            tool.colliders[0].GetComponent<SpriteRenderer>().DOFade(0, 0.01f);
        }

        /// <summary>
        /// Shows bar as the only content of secondContent. The previous bar is parked first. The
        /// new bar is reparented at scale 1 and placed 30% of its own width to the right, and
        /// secondContent takes its width and scrolls to zero. After 0.1 s the bar slides to x 0
        /// over 1 s. Example: a 1000-wide bar starts at x 300.
        /// </summary>
        public void ShowSecondBar(RectTransform bar)
        {
            if (downuiOnce)
            {
                downUI.DOLocalMoveY(-355f, 1f).OnComplete(() => {

                });
                downuiOnce = false;
            }
            
            ClearSecondBarContent();
            bar.gameObject.SetActive(true);
            bar.SetParent(secondContent);
            bar.localScale = Vector3.one;
            bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
            secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
            secondContent.anchoredPosition = Vector2.zero;
            // DOKill stops a slide still running from an earlier call on the same bar, so the new
            // slide starts from the offset just set.
            bar.DOKill();
            bar.DOAnchorPosX(0, 1f).SetDelay(0.1f).SetEase(Ease.OutQuart);
        }

        /// <summary>
        /// Only child 0 is moved, which matches ShowSecondBar adding one bar after each clear. The
        /// old bar goes back under this transform, is placed at (2000, 2000) and is deactivated.
        /// </summary>
        private void ClearSecondBarContent()
        {
            if (secondContent.childCount > 0)
            {
                var oldBar = secondContent.GetChild(0) as RectTransform;
                oldBar.SetParent(transform);
                oldBar.anchoredPosition = new Vector2(2000, 2000);
                oldBar.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Adds a draggable sprite sticker copied from the pressed item's "Icon" image. The add
        /// flag and the done check run first, so the second done bar appears even when the limit is
        /// hit. Up to 20 children are allowed in stickerContainer. Past that, the sticker is
        /// refused with an error sound.
        /// </summary>
        public void AddSticker(GameObject go)
        {
            _isAddOver = true;
            SecondDecorationChooseOver();
            if (stickerContainer.childCount < 20)
            {
                PlayRandomSounds();                                                
                // Base scale of each sticker. It pops from 0 to 0.8 in 0.3 s, and the drag
                // handlers return it to this value.
                float scale = 0.8f;
                var icon = go.transform.Find("Icon").GetComponent<Image>();
                var stickerObject = new UnityEngine.GameObject(icon.sprite.name);
                stickerObject.transform.parent = stickerContainer;
                stickerObject.transform.localPosition = new Vector3(0, 1, -0.2f);
                stickerObject.transform.localScale = Vector3.one * scale * 0;
                stickerObject.transform.DOScale(Vector3.one * scale, 0.3f).SetEase(Ease.OutQuart);
                addPartical.transform.position = stickerObject.transform.position;
                addPartical.Play();

                var sr = stickerObject.AddComponent<UnityEngine.SpriteRenderer>();
                // Stickers sit on the "captrue" layer. That layer is both what the drag checks
                // test against (stickers themselves left out) and what the snapshot uses.
                sr.gameObject.layer = LayerMask.NameToLayer("captrue");
                sr.sprite = icon.sprite;
                sr.sortingLayerName = "UI";
                sr.sortingOrder = 0;
                // The trigger BoxCollider2D is added after the sprite is assigned, so Unity fits
                // it to the sprite's bounds.
                var collider = stickerObject.AddComponent<BoxCollider2D>();
                collider.isTrigger = true;
                
                var drager = stickerObject.AddComponent<SpriteDrag>();
                drager.dragCheckUGUI = false;
                drager.dragOffsetZ = -1;
                drager.isDragOriginPoint = true;
                drager.dragOffset = new Vector2(-0.25f,0.25f);
                // After a drag, the sticker returns to its base scale. It is removed when
                // OverlapPointAll finds no "captrue" collider but the stickers' at its position.
                drager.OnEndDragAction += (drag) => {
                    // Removes any wobble added during the drag.
                    drag.transform.localScale = Vector3.one * scale;
                    // Hits whose parent is stickerContainer are dropped, so other stickers do not
                    // count as a place for this one to stay.
                    var hits = Array.FindAll(Physics2D.OverlapPointAll(drag.transform.position, 1 << LayerMask.NameToLayer("captrue")), h => h.transform.parent != stickerContainer);
                    if(hits == null || hits.Length == 0)
                    {
                        var stickerTransform = drag.transform;
                        // The SpriteDrag is removed first so the sticker cannot be picked up while
                        // it shrinks. The shrink lasts scale, 0.8 s, and then the object is
                        // destroyed.
                        Destroy(drag);
                        stickerTransform.DOScale(Vector3.zero, scale).SetEase(Ease.InBack).OnComplete(() => {
                            Destroy(stickerTransform.gameObject);
                        });
                    }
                 
                };
                // Last mouse position for this sticker's flip test, captured by the drag lambda.
                // It starts at zero, so the first drag frame compares against the screen origin.
                Vector3 mousePrePos = Vector3.zero;
                drager.OnDragAction += (drag) => {
                    
                    // Facing follows horizontal mouse movement. Moving left sets flipX, moving
                    // right clears it, and moves of 0.01 pixels or less keep the current facing.
                    float xOffset = Input.mousePosition.x - mousePrePos.x;
                    if (Mathf.Abs(xOffset) > 0.01f)
                    {
                        if (xOffset < 0)
                        {
                            drager.spriteRender.flipX = true;
                        }
                        else
                        {
                            drager.spriteRender.flipX = false;
                        }
                    }
                    mousePrePos = Input.mousePosition;

                    // This is the same test as on drag end. Away from any non-sticker "captrue"
                    // collider the sticker turns gray and wobbles; over one it is white at base
                    // scale.
                    var hits = Array.FindAll(Physics2D.OverlapPointAll(drag.transform.position, 1 << LayerMask.NameToLayer("captrue")), h => h.transform.parent != stickerContainer);
                    if (hits == null || hits.Length == 0)
                    {
                        sr.color = Color.gray;
                        // The sine of the integer frame count jumps around within ±1, so x and y
                        // shift by up to 0.1 each frame; frame 1 adds about 0.084. The z scale
                        // grows by 1 on each such frame until the next reset.
                        float wobble = Mathf.Sin(Time.frameCount) * 0.1f;
                        drager.transform.localScale += new Vector3(wobble, wobble, 1);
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
                AudioManager.Instance.PlaySoundEffect("UI/Error", 1f, 0.2f);
            }
        }

        /// <summary>
        /// Confirming resets the first decoration panel. The mouth, cheek and eye frames go to −1
        /// and their flags are cleared, so the done bar needs all three again. closeBtn and the
        /// done bar are hidden, every sticker is destroyed, toggleIcon is cleared, and the view
        /// returns to tab 1 with eyeBar. Cancelling also returns to tab 1 with eyeBar.
        /// </summary>
        public void ClearAll()//第一个装饰部分重置全部按钮
        {
            var confirm = ConfirmPopUpController.CreateAlert();
            // Each dialog created here gets its text 5 points larger.
            confirm.txtInfo.fontSize += 5;
            confirm.Show("Delete it?", (confirmed) => {
                if (confirmed)
                {
                    mouth.displayIndex = -1;
                    cheek.displayIndex = -1;
                    eye.displayIndex = -1;
                    _isCheekOver = false;
                    _isEyeOver = false;
                    _isMouthOver = false;
                    closeBtn.gameObject.SetActive(false);
                    if (SecondDecorationBar.gameObject.activeSelf)
                    {
                        SecondDecorationBar.gameObject.SetActive(false);
                    }
                    // Destroy is deferred to the end of the frame, so walking stickerContainer
                    // while destroying its children visits each of them.
                    foreach (Transform item in stickerContainer)
                    {
                        Destroy(item.gameObject);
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
        /// Confirming resets the second panel. bow goes to −1 and stick to frame 16, the three
        /// second-panel flags are cleared, closeBtn1 and the second done bar are hidden, stickers
        /// are destroyed and toggles cleared. Tab 1 with stickerBar is shown whether or not the
        /// reset was confirmed.
        /// </summary>
        public void ClearAll1()//第二个装饰部分重置全部按钮
        {
            var confirm = ConfirmPopUpController.CreateAlert();
            confirm.txtInfo.fontSize += 5;
            confirm.Show("Delete it?", (confirmed) => {
                if (confirmed)
                {
                    bow.displayIndex = -1;
                    stick.displayIndex = 16;
                    _isBowOver = false;
                    _isStickerOver = false;
                    _isAddOver = false;
                    closeBtn1.gameObject.SetActive(false);
                    SecondDecorationUI.GetChild(1).GetComponent<Toggle>().isOn = true;
                    ShowSecondBar(stickerBar);
                    if (SecondDecorationBar1.gameObject.activeSelf)
                    {
                        SecondDecorationBar1.gameObject.SetActive(false);
                    }
                    foreach (Transform item in stickerContainer)
                    {
                        Destroy(item.gameObject); 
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
                }
                else
                {
                    SecondDecorationUI.GetChild(1).GetComponent<Toggle>().isOn = true;
                    ShowSecondBar(stickerBar);
                }
            });
        }

        /// <summary>
        /// A lighter reset for the small button. Frames and stickers are cleared, but the choice
        /// flags, the done bar and toggleIcon are left as they are. Cancelling does nothing.
        /// </summary>
        public void Decoration2ClearAll()//第二个 小按钮
        {
            var confirm = ConfirmPopUpController.CreateAlert();
            confirm.txtInfo.fontSize += 5;
            confirm.Show("Delete it?", (confirmed) => {
                if (confirmed)
                {
                    stick.displayIndex = 16;
                    bow.displayIndex = -1;
                    closeBtn1.gameObject.SetActive(false); 
                    foreach (Transform item in stickerContainer)
                    {
                        Destroy(item.gameObject);
                    }
                    SecondDecorationUI.GetChild(1).GetComponent<Toggle>().isOn = true;
                    ShowSecondBar(stickerBar);
                }
            });
        }

        /// <summary>
        /// The counter starts at 2, so the second call plays a line, then every third call after
        /// that. Range on ints leaves out its upper bound, so any of the seven lines can play.
        /// </summary>
        private void PlayRandomSounds()
        {
            if (times == 3)
            {
                AudioManager.Instance.PlaySoundEffect("Vo/" + decorationSoundName[UnityEngine.Random.Range(0, decorationSoundName.Length)]);
                times = 0;
            }
            times++;
        }

        /// <summary>
        /// Applies a mouth pick. DOComplete first brings any running tween on the transform to its
        /// end. The frame is then set to the number after the last underscore minus 1, and the
        /// mouth pops to 1.2 and back in 0.2 s. Example: "Mouth_2" selects frame 1 and texture 1 of
        /// eatOver[4].
        /// </summary>
        public void ChangeMouth(GameObject go)//嘴巴
        {
            addPartical.transform.position = mouth.transform.position;
            addPartical.Play();
            PlayRandomSounds();
            mouth.transform.DOComplete();
            var _choice = go.name.Substring(go.name.LastIndexOf("_") + 1);
            mouth.displayIndex = int.Parse(_choice) - 1;
            mouth.transform.DOScale(1.2f, 0.1f).OnComplete(() => {
                mouth.transform.DOScale(1f, 0.1f);
            });
            _isMouthOver = true;
            FirstDecorationChooseOver();
            eatOver[4].GetComponent<RenderTexturePainter>().sourceTexture = eatOver[4].GetComponent<MaskTexture>().textures[int.Parse(_choice) - 1];
        }

        /// <summary>
        /// Same as ChangeMouth for cheek, writing eatOver[5].
        /// </summary>
        public void ChangeCheek(GameObject go)//脸蛋
        {
            addPartical.transform.position = cheek.transform.position;
            addPartical.Play();
            PlayRandomSounds();
            cheek.transform.DOComplete();
            var _choice = go.name.Substring(go.name.LastIndexOf("_") + 1);
            cheek.displayIndex = int.Parse(_choice) - 1;
            cheek.transform.DOScale(1.2f, 0.1f).OnComplete(() => {
                cheek.transform.DOScale(1f, 0.1f);
            });
            _isCheekOver = true;
            FirstDecorationChooseOver();
            eatOver[5].GetComponent<RenderTexturePainter>().sourceTexture = eatOver[5].GetComponent<MaskTexture>().textures[int.Parse(_choice) - 1];
        }

        /// <summary>
        /// Same as ChangeMouth for eye, writing eatOver[3].
        /// </summary>
        public void ChangeEye(GameObject go)//眼睛
        {
            addPartical.transform.position = eye.transform.position;
            addPartical.Play();
            PlayRandomSounds();
            eye.transform.DOComplete();
            var _choice = go.name.Substring(go.name.LastIndexOf("_") + 1);
            eye.displayIndex = int.Parse(_choice) - 1;
            eye.transform.DOScale(1.2f, 0.1f).OnComplete(() => {
                eye.transform.DOScale(1f, 0.1f);
            });
            _isEyeOver = true;
            FirstDecorationChooseOver();
            eatOver[3].GetComponent<RenderTexturePainter>().sourceTexture = eatOver[3].GetComponent<MaskTexture>().textures[int.Parse(_choice) - 1];
        }

        /// <summary>
        /// Same pattern for stick. It feeds the second panel's done check and sets no eating
        /// texture. The particle is placed at eye's position.
        /// </summary>
        public void ChangeSticker(GameObject go)//贴纸
        {
            addPartical.transform.position = eye.transform.position;
            addPartical.Play();
            PlayRandomSounds();
            stick.transform.DOComplete();
            var _choice = go.name.Substring(go.name.LastIndexOf("_") + 1);
            stick.displayIndex = int.Parse(_choice) - 1;
            stick.transform.DOScale(1.2f, 0.1f).OnComplete(() => {
                stick.transform.DOScale(1f, 0.1f);
            });
            _isStickerOver = true;
            SecondDecorationChooseOver();
        }

        /// <summary>
        /// Same as ChangeSticker for bow.
        /// </summary>
        public void ChangeBow(GameObject go)//领结
        {
            addPartical.transform.position = eye.transform.position;
            addPartical.Play();
            PlayRandomSounds();
            bow.transform.DOComplete();
            var _choice = go.name.Substring(go.name.LastIndexOf("_") + 1);
            bow.displayIndex = int.Parse(_choice) - 1;
            bow.transform.DOScale(1.2f, 0.1f).OnComplete(() => {
                bow.transform.DOScale(1f, 0.1f);
            });
            _isBowOver = true;
            SecondDecorationChooseOver();
        }

        /// <summary>
        /// Each call made while all three flags hold starts a fresh pop and loop on the done bar.
        /// </summary>
        private void FirstDecorationChooseOver()//按下done按钮的条件
        {
            if (_isCheekOver && _isEyeOver && _isMouthOver)
            {
                CloseBtnAnimation();
            }
        }

        /// <summary>
        /// Any one of the second-panel picks is enough.
        /// </summary>
        private void SecondDecorationChooseOver()//按下done按钮的条件
        {
            if (_isBowOver || _isAddOver || _isStickerOver)
            {
                CloseBtnAnimation1();
            }
        }

        /// <summary>
        /// Pops the done bar to 1.2 over 0.5 s, then yoyos it between 1 and 1.2 with no end.
        /// </summary>
        public void CloseBtnAnimation()//done按钮动效
        {
            SecondDecorationBar.gameObject.SetActive(true);
            SecondDecorationBar.transform.DOScale(1.2f, 0.5f).SetEase(Ease.InOutSine).OnComplete(()=> {
                SecondDecorationBar.transform.DOScale(Vector3.one, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            });
        }

        public void CloseBtnAnimation1()//done按钮动效
        {
            SecondDecorationBar1.gameObject.SetActive(true); 
            SecondDecorationBar1.transform.DOScale(1.2f, 0.5f).SetEase(Ease.InOutSine).OnComplete(() => {
                SecondDecorationBar1.transform.DOScale(Vector3.one, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            });
        }

        /// <summary>
        /// Done on the first panel: the bar hides, the first panel slides out to x −150, the second
        /// slides in to x 90, and stickerBar is shown.
        /// </summary>
        public void SecondDecorationBarShow()
        {
            SecondDecorationBar.gameObject.SetActive(false);
            FirstDecorationUI.DOLocalMoveX(-150f, 1f);
            SecondDecorationUI.DOLocalMoveX(90f, 1f);
            ShowSecondBar(stickerBar);
            AudioManager.Instance.PlaySoundEffect("Vo/14", 1f, 0);
            LevelPageManager.Instance.quanpingParticle.transform.position = Vector3.zero;
            LevelPageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }

        /// <summary>
        /// Done on the second panel: the panel slides out and downUI drops to −756, and only then
        /// do the share pop-up and jieTu appear. Each sticker's SpriteDrag is turned off, so the
        /// design stays put.
        /// </summary>
        public void ShowSharePop()
        {
            SecondDecorationBar1.gameObject.SetActive(false);
            SecondDecorationUI.DOLocalMoveX(-150f, 1f);
            downUI.DOLocalMoveY(-756f,1f).OnComplete(()=> {
                BasePopUp.Show<SharePopUp>("SharePopUp1");
                jieTu.SetActive(true);
            });

            LevelPageManager.Instance.quanpingParticle.transform.position = Vector3.zero;
            LevelPageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            for (int i = 0; i < stickerContainer.childCount; i++)
            {
                stickerContainer.GetChild(i).GetComponent<SpriteDrag>().enabled = false;
            }
        }

        /// <summary>
        /// Starts the eating step. It shows the share button and eatPic, moves and stretches the
        /// figure's sibling at index 1, and jumps the figure to (−0.67, 0.29). When the jump ends,
        /// tapToEat grows to 90 over 1 s and then pulses between 90 and 110.
        /// </summary>
        public void EatScence()
        {
            StartCoroutine(DelayCallBack(0f, () => {
            }));
            LevelPageManager.Instance.uiController.ShowShareBtn();
            eatPic.SetActive(true);
            LevelPageManager.Instance.quanpingsmallParticle.transform.position = LevelPageManager.Instance.uiController.btnShare.position;
            LevelPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/button_close");
            rabbit.parent.GetChild(1).DOMoveY(-2.9f, 1f);
            rabbit.parent.GetChild(1).DOScaleY(1.3f, 1f);
            rabbit.DOJump(new Vector3(-0.67f, 0.29f, 0), 0.5f, 3, 1f).SetDelay(0).OnComplete(()=> {
                tapToEat.SetActive(true);
                LevelPageManager.Instance.quanpingsmallParticle.transform.position = tapToEat.transform.position;
                LevelPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                tapToEat.transform.DOScale(90f, 1f).OnComplete(()=> {
                    tapToEat.transform.DOScale(110f, 1f).SetLoops(-1, LoopType.Yoyo);
                    AudioManager.Instance.PlaySoundEffect("Vo/16", 1f, 0);
                });
            });
            // After 0.5 s jieTu is hidden along with the figure's first seven children, so the
            // figure needs at least seven children.
            StartCoroutine(DelayCallBack(0.5f, () => {
                jieTu.SetActive(false);
                for (int i = 0; i < 7; i++)
                {
                    rabbit.GetChild(i).gameObject.SetActive(false);
                }
            }));
        }
        /// <summary>
        /// Runs with the painter that was eaten, and its canvas is cleared at once. After 1 s the
        /// return button and tapToEat come back, with tapToEat's child 0 shown and frame 1 set.
        /// After a further 0.5 s, 1.5 s in all, eatPic's checker and canvas are reset for another
        /// round.
        /// </summary>
        public void Eating(RenderTexturePainter painter)
        {
            painter.ClearCanvas();
            LevelPageManager.Instance.quanpingParticle.transform.position = Vector3.zero;
            LevelPageManager.Instance.quanpingParticle.Play();
            StartCoroutine(DelayCallBack(1f, () => {
                StartCoroutine(DelayCallBack(0.5f, () => {
                    eatPic.GetComponent<PaintCompleteChecker>().Reset();
                    eatPic.GetComponent<RenderTexturePainter>().ResetCanvas();
                }));
                returnToHome.SetActive(true);
                tapToEat.gameObject.SetActive(true);             
                tapToEat.transform.GetChild(0).gameObject.SetActive(true);
                // tapToEat restarts from scale 0, so it grows to 90 before it pulses again.
                tapToEat.transform.localScale = Vector3.zero;
                eatPic.transform.GetChild(0).gameObject.SetActive(false);             
                tapToEat.transform.DOScale(90f, 1f).OnComplete(()=> {
                    tapToEat.transform.DOScale(110f, 1.5f).SetLoops(-1,LoopType.Yoyo);

                });

                returnToHome.transform.DOScale(1.2f, 0.5f).SetEase(Ease.InOutSine).OnComplete(() => {
                    returnToHome.transform.DOScale(Vector3.one, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
                });


                LevelPageManager.Instance.quanpingsmallParticle.transform.position = tapToEat.transform.position;
                LevelPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                tapToEat.GetComponent<DisplaySpriteFrames>().displayIndex = 1;
            }));
        }

        /// <summary>
        /// Leaves the level. It hides the button, requests a full-screen ad unless ads were removed
        /// by purchase, and loads "MapPageChoose" through Loading.
        /// </summary>
        public void returnHome()
        {
            returnToHome.SetActive(false);
            if (!PluginManager.Instance.IsAdRemovedByIAP)
            {
                AdsManager.Instance.ShowAds(GlobalConstDefine.AdType.FullScreen_ReturnToHomeButton);
            }
            Loading.Create("MapPageChoose", 0);
            AudioManager.Instance.PlaySoundEffect("UI/button_close", 1f, 0);
        }

        /// <summary>
        /// Shrinks tapToEat to 0 over 1 s. The completion kills every tween on the transform, which
        /// also stops the endless pulse. It then hides tapToEat and shows eatPic's child 0 so
        /// eating can start. Eating reverses these changes.
        /// </summary>
        public void tapToEatButton()
        {
            tapToEat.transform.GetChild(0).gameObject.SetActive(false);
            tapToEat.transform.DOScale(0, 1f).OnComplete(()=> {
                tapToEat.transform.DOKill();
                tapToEat.gameObject.SetActive(false);
                AudioManager.Instance.PlaySoundEffect("UI/button_close", 1f, 0);
                eatPic.transform.GetChild(0).gameObject.SetActive(true);
            });

        }

        protected override void OnAllToolsDone()
        {

        }

        protected override void OnGameDone()
        {
            base.OnGameDone();
        }
    }
}
