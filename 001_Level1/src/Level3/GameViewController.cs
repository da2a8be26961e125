/*
 * Runs a corn-to-popcorn UI minigame in stages: cobs are taken from a basket and peeled (step1),
 * grains are picked from husked cobs into a bowl (step2), then colored, popped in a machine,
 * decorated through six icon bars and finally eaten. Control moves forward mainly through DOTween
 * OnComplete callbacks and button listeners that most steps clear and replace, so the player can
 * only trigger the current step. State shared across stages includes the corns, c_withoutL and
 * C_corns lists, the cobsToHusk and peeltime counters, barIndex, and the single nextBtn whose one
 * listener is swapped from stage to stage. Update polls the bowl's grain count to move from one
 * husked cob to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Level1;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Level3
{
    public class GameViewController : BaseGameViewController
    {
        [Space]
        public ParticleSystem sugarParticle;
        public Transform make;
        Button topBtn;
        Transform step1;
        Transform basket;
        Transform plate;
        Transform bowl;
        Transform step2;
        Transform searchGrain;
        Transform step3;
        Transform colorBoard;
        GameObject t_Grains;
        Transform mix;
        Transform machine;
        Transform machineBtn;
        Transform oil;
        Transform sugar;
        Transform scoop;
        Transform p_bowl;
        public Transform decoration;
        public Transform boxBar;
        public Transform flagBar;
        public Transform pasterBar;
        public Transform sodaBar;
        public Transform toysBar;
        public Transform candyBar;
        Transform box;
        Transform flag;
        Transform paster;
        Transform soda;
        Transform toys;
        Transform candy;
        public Sprite[] boxTexture;
        public Sprite[] flagTexture;
        public Sprite[] pasterTexture;
        public Sprite[] sodaTexture;
        public Sprite[] toysTexture;
        public Sprite[] candyTexture;
        public Sprite[] replacePic;
        GameObject cornWithGrain;

        /// <summary>
        /// Written to Time.timeScale in Awake, so it scales every WaitForSeconds and every DOTween
        /// tween in the scene, not just this level.
        /// </summary>
        public float timecontroller=1;

        public Vector3 initalBasketPos;

        public Vector3 initalPlatePos;

        /// <summary>
        /// Cobs still in the basket, filled in the inspector; corns[0] is always the cob being
        /// handled. A count of 3 marks the first round, PlateBack removes one cob per round, and
        /// the list is set to null once it is empty.
        /// </summary>
        public List<Transform> corns = new List<Transform>();
         /// <summary>
         /// Grain images of the husked cob currently on screen; StartHusking fills it and Update
         /// clears it when a cob is finished.
         /// </summary>
         List<Transform> C_corns = new List<Transform>();
         /// <summary>
         /// The three husked cob objects taken from step2's first three children; Update removes
         /// the front one each time a cob's grains are all collected.
         /// </summary>
         List<Transform> c_withoutL = new List<Transform>();
        /// <summary>
        /// Counts down 3, 2, 1, 0 so each grain-count threshold in Update fires exactly once.
        /// </summary>
        int cobsToHusk=3;
        /// <summary>
        /// Taps on the current cob, running 0 to 6; it indexes replacePic and is reset to 0 after
        /// the seventh tap.
        /// </summary>
        int peeltime=0;
        Button cornBtn;
        public GameObject nextBtn;
        /// <summary>
        /// Six decoration bars in a fixed order; each bar's GameObject name is also used to build
        /// the name of the method that handles its icons.
        /// </summary>
        Transform[] bars;
        public Transform e_Botton;
        public GameObject tapToEat;
        public GameObject eatPic;
        public GameObject eatPicPop;
        /// <summary>
        /// Color bottles; each bottle's GameObject name selects the water image and color in
        /// PutColorIn.
        /// </summary>
        public List<Transform> Bottles = new List<Transform>();

        /// <summary>
        /// Index of the next decoration bar to show; it reaches 6 after all six bars have been
        /// shown, which PreBarHide treats as decoration finished.
        /// </summary>
        int barIndex = 0;

        void Awake()
        {
            // The bars must be assigned in the inspector before Awake runs, or this array holds
            // null entries that FindBarsChild reads later.
            bars = new Transform[6] { boxBar, flagBar, pasterBar, sodaBar, toysBar, candyBar };
            Time.timeScale = timecontroller;
            topBtn = make.Find("TopBtn").GetComponent<Button>();
            // Kept disabled until Husking arms it, so tapping the plate area does nothing during
            // step1.
            topBtn.enabled = false;
            // The step containers are found by child order, so make's first three children must
            // stay in this order.
            step1 = make.GetChild(0);
            step2 = make.GetChild(1);
            step3 = make.GetChild(2);
            // Each husked cob stays hidden until StartHusking shows it, one at a time, above the
            // bowl.
            for (int i = 0; i < 3; i++)
            {
                c_withoutL.Add(step2.GetChild(i));
                c_withoutL[i].gameObject.SetActive(false);
            }
            searchGrain = step2.Find("SearchGrain");
            searchGrain.gameObject.SetActive(false);
            colorBoard = step3.Find("ColorBoard");
            machine = step3.Find("Machine");
            machineBtn = machine.Find("MachineBtn");
            oil = step3.Find("OilBottle");
            sugar = step3.Find("Sugar");
            mix = step3.Find("MixStick");
            scoop = step3.Find("Scoop");
            p_bowl = step3.Find("PurpleBowl");
            box = decoration.Find("Box");
            flag = decoration.Find("Flag");
            paster = decoration.Find("Paster");
            soda = decoration.Find("Soda");
            toys = decoration.Find("Toys");
            candy = decoration.Find("Candy");
            plate = step1.Find("Plate");
            basket = step1.Find("Basket");
            bowl = step2.Find("Bowl");
            initalBasketPos = basket.localPosition;
            // Prefab cloned 40 times in MachineOn to make the popped grains.
            t_Grains = Resources.Load<GameObject>("Grain");
        }

        public void StartGame()
        {
            // Choosecorn shrinks the basket to 0.5 and PlateBack only tweens it back, so this
            // makes sure it is at full size before each round.
            basket.localScale = Vector3.one;
            // Only the first round has all three cobs, so only then does the background zoom (1.5x
            // and back, two 2-second yoyo loops) and the basket drop to y = -900 after a 1 second
            // delay. On later rounds PlateBack has already returned the basket to that spot, so
            // only the tip and the tap listener are set up.
            if (corns.Count == 3)
            {
                bg.DOScale(Vector3.one * 1.5f, 2).SetLoops(2, LoopType.Yoyo);
                var basketDrop = basket.DOLocalMoveY(-900, 3, false).SetDelay(1);
                AudioManager.Instance.PlaySoundEffect("Sounds/basket", 1f, 1f);
                basketDrop.OnComplete(() =>
                {
                    // The listener is added only after the 3 second drop ends, so the basket
                    // cannot be tapped while it is still moving.
                    ShowHandClickTip(basket.position);
                    basket.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            Choosecorn();
                        }
                    );
                }
                    );
            }
            else
            {
                ShowHandClickTip(basket.position);
                basket.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Choosecorn();
                }
                );
            }
        }

        /// <summary>
        /// Polled each frame. Each cob adds 39 grains to Allgrain, so totals 39, 78 and 117 mark
        /// one, two and three cobs picked. cobsToHusk drops by one per stage so each branch fires once,
        /// even though the count stays at the threshold for many frames.
        /// </summary>
        void Update()
        {
            // Polling stops once all three husked cobs have been removed from the list.
            if (c_withoutL.Count != 0)
            {
                if (bowl.Find("Allgrain").childCount == 39 && cobsToHusk == 3)
                {
                    cobsToHusk--;
                    // Slides the finished cob off to the left after 1 second, while the next
                    // Husking call asks the player to bring in the next cob.
                    c_withoutL[0].DOLocalMoveX(-1000, 1).SetDelay(1);
                    c_withoutL.RemoveAt(0);
                    // Cleared so StartHusking can refill the list with the next cob's grains only.
                    C_corns.Clear();
                    StopCoroutine("Husking");
                    // The argument counts down 3, 2, 1 across the three cobs: Husking re-arms the
                    // plate button for 3 and 2, and with 1 it moves on to coloring.
                    StartCoroutine(Husking(3));
                }
                else if (bowl.Find("Allgrain").childCount == 78 && cobsToHusk == 2)
                {
                    cobsToHusk--;
                    c_withoutL[0].DOLocalMoveX(-1000, 1).SetDelay(1);
                    c_withoutL.RemoveAt(0);
                    C_corns.Clear();
                    StopCoroutine("Husking");
                    StartCoroutine(Husking(2));
                }
                else if (bowl.Find("Allgrain").childCount == 117 && cobsToHusk == 1)
                {
                    cobsToHusk--;
                    c_withoutL[0].DOLocalMoveX(-1000, 1).SetDelay(1);
                    c_withoutL.RemoveAt(0);
                    C_corns.Clear();
                    StopCoroutine("Husking");
                    StartCoroutine(Husking(1));
                }
            }
        }

        public void Choosecorn()
        {
            // Cleared at once so that tapping the basket again cannot pick a second cob while this
            // one is being peeled.
            basket.GetComponent<Button>().onClick.RemoveAllListeners();
            HideHandTip();
            AudioManager.Instance.PlaySoundEffect("Sounds/corn");
            // The cob's Button is cached here because PeelOff1, CornToPlate and the rotate
            // callback all rebind its listener.
            cornBtn = corns[0].GetComponent<Button>();
            // Reparenting with worldPositionStays keeps the cob where it is on screen, so the move
            // to (0, -900) starts from its spot in the basket.
            corns[0].SetParent(step1, true);
            corns[0].DOLocalMove(new Vector3(0, -900, 0), 0.5f);
            corns[0].DOLocalRotate(Vector3.zero, 0.5f);
            // Drawn last so the cob appears in front of the basket and plate.
            corns[0].SetAsLastSibling();
            basket.DOLocalMove(new Vector3(188, -738, 0), 1);
            basket.DOScale(0.5f, 1);
            // The plate's world position is stored only after its 1 second slide ends, so it
            // records where the plate came to rest.
            plate.DOLocalMoveX(-223, 1).SetEase(Ease.OutBack).OnComplete(() =>
            {
                initalPlatePos = plate.position;
            }
                );
            // The swipe tip and the peel listener wait until the plate has finished scaling, so
            // taps on the cob during that second do nothing.
            plate.DOScale(Vector3.one * 0.5f, 1).OnComplete(() =>
            {
                ShowUITips(corns[0].position + Vector3.up * 2, corns[0].position - Vector3.up * 2, 2);
                cornBtn.onClick.AddListener(() =>
                    {
                        PeelOff1();
                    }
                );
            }
                );
        }

        public void PeelOff1()
        {
            HideUITips();
            AudioManager.Instance.PlaySoundEffect("Sounds/leaf");
            // replacePic must hold at least seven sprites, since peeltime runs from 0 to 6 before
            // it is reset.
            corns[0].GetComponent<Image>().sprite = replacePic[peeltime];
            corns[0].GetComponent<Image>().SetNativeSize();
            // The swapped sprite has a different native size, so position and scale are reset to
            // keep the cob in place.
            corns[0].localPosition = new Vector3(0, -950, 0);
            corns[0].localScale = Vector3.one;
            peeltime++;
            // The seventh tap finishes peeling. The Button is disabled for the 2 second quarter
            // turn so extra taps cannot call PeelOff1 again, then its listener is swapped to
            // CornToPlate.
            if (peeltime == 7)
            {
                peeltime = 0;
                cornBtn.enabled = false;
                corns[0].DOLocalRotate(new Vector3(0, 0, -90), 2).OnComplete(() =>
                {
                    cornBtn.enabled = true;
                    cornBtn.onClick.RemoveAllListeners();
                    cornBtn.onClick.AddListener(() =>
                    {
                        CornToPlate();
                    }
                   );
                }
                    );
            }
        }
        void CornToPlate()
        {
            cornBtn.onClick.RemoveAllListeners();
            // Putting the plate first puts it behind its siblings in step1, so the basket and the
            // next cob draw in front of it.
            plate.SetAsFirstSibling();
            corns[0].DOScale(Vector3.one * 0.75f, 1);
            corns[0].SetParent(plate, true);
            // The count still includes this cob, so the first cob placed goes to (0, 0), the
            // second to (-30, 30) and the third to (-60, 60), stacking them diagonally.
            if (corns.Count == 3)
            {
                corns[0].DOLocalMove(Vector3.zero, 1);
            }
            else if (corns.Count == 2)
            {
                corns[0].DOLocalMove(new Vector3(-30, 30), 0.5f);
            }
            else if (corns.Count == 1)
            {
                corns[0].DOLocalMove(new Vector3(-60, 60), 0.5f);
            }
            // Each new cob becomes the plate's first child, so the most recently placed cob sits
            // at index 0; StartHusking relies on this when it destroys plate.GetChild(0).
            corns[0].SetAsFirstSibling();

            PlateBack();
        }
        void PlateBack()
        {

            // Removes the cob that has just been placed, so corns[0] becomes the next cob in the
            // basket.
            corns.RemoveAt(0);
            // When no cobs are left, the basket slides 1000 units right, the bowl slides in, and
            // Husking(3) starts step2. StartGame must not run after corns is set to null, because
            // it reads corns.Count.
            if (corns.Count == 0)
            {
                plate.DOScale(Vector3.one * 0.5f, 2).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    basket.DOLocalMoveX(basket.localPosition.x + 1000, 2).SetEase(Ease.InBack).OnComplete(() =>
                        {
                            bowl.DOLocalMoveX(0, 1).SetEase(Ease.OutBack);
                            StartCoroutine(Husking(3));
                            corns = null;

                        }
                     );
                }
                    );
            }
            else
            {

                // The basket goes back to full size at (0, -900); StartGame then finds fewer than
                // three cobs and only re-arms the basket.
                basket.DOScale(Vector3.one, 2);
                basket.DOLocalMove(new Vector3(0, -900, 0), 2).OnComplete(() =>
                {
                    StartGame();
                }
                    );
            }
        }

        IEnumerator Husking(int index)
        {
            // Called with 1 only after the third cob's grains are collected. The color board
            // slides in over 3 seconds and the bowl's collider is enabled when it arrives; after 2
            // seconds the plate slides 500 units left, the grain search panel is hidden, and the
            // bottles are armed.
            if (index == 1)
            {
                colorBoard.DOLocalMoveX(-261, 3).OnComplete(() =>
                {
                    bowl.GetComponent<BoxCollider2D>().enabled = true;
                }
                    );
                c_withoutL.Clear();
                yield return new WaitForSeconds(2);
                plate.DOBlendableLocalMoveBy(new Vector3(-500, 0, 0), 1);
                searchGrain.gameObject.SetActive(false);
                GetColor();
                yield return null;
            }
            else
            {
                // The hand tip points at the plate for 2 seconds, then the top button is enabled
                // with StartHusking as its only listener.
                ShowHandClickTip(plate.position);
                yield return new WaitForSeconds(2);
                HideHandTip();
                topBtn.enabled = true;
                topBtn.onClick.RemoveAllListeners();
                topBtn.onClick.AddListener(() =>
                {
                    StartHusking();
                }
                );
            }
        }

        void StartHusking()
        {
            // Disarmed at once so one tap husks exactly one cob.
            topBtn.onClick.RemoveAllListeners();
            topBtn.enabled = false;
            // Removes one cob from the plate per husked cob shown, taking the most recently placed
            // one.
            Destroy(plate.GetChild(0).gameObject);
            if (c_withoutL.Count == 0)
            {
                return;
            }
            else
            {
                c_withoutL[0].gameObject.SetActive(true);
                // The cob and the bowl share step2 as parent, so this places the cob 180 left of
                // and 400 above the bowl.
                c_withoutL[0].localPosition = bowl.localPosition + new Vector3(-180, 400, 0);
                // Each child of the cob's second child holds a grain image as its own first child;
                // those images are collected here.
                for (int i = 0; i < c_withoutL[0].GetChild(1).childCount; i++)
                {
                    C_corns.Add(c_withoutL[0].GetChild(1).GetChild(i).GetChild(0));
                }

                // Collected grains from index 1 on are tagged "Grain" and given an 18 by 18
                // trigger collider. Update then moves on when the bowl's Allgrain holds 39
                // children per finished cob.
                for (int i = 1; i < C_corns.Count; i++)
                {

                    C_corns[i].gameObject.tag = "Grain";
                    C_corns[i].gameObject.AddComponent<BoxCollider2D>().size = new Vector2(18, 18);
                    C_corns[i].gameObject.GetComponent<BoxCollider2D>().isTrigger = true;

                }
                searchGrain.gameObject.SetActive(true);
            }
        }

        void GetColor()
        {
            // Each bottle's hover event is hooked once here, passing the bottle's name and its
            // original parent so it can be put back after pouring.
            foreach (var item in Bottles)
            {
                item.GetComponent<CollisionTriggerTool>().onHoverCollisionsEvt.AddListener(() =>
                    {
                        PutColorIn(item.GetComponent<CollisionTriggerTool>(), item.name, item.parent);
                    }
                    );
            }
        }
        void PutColorIn(CollisionTriggerTool tool, string name, Transform parent)
        {
            // Stays white unless the name is Green, Red or Blue.
            var cor = Color.white;

            // Dragging is off while the pour animation plays and is turned back on after the
            // bottle has left and returned.
            tool.SetDragEnable(false);
            Transform go = null;
            switch (name)
            {
                case "Green":
                    go = colorBoard.Find("Water").Find("Green");
                    cor = Color.green;
                    break;
                case "Red":
                    go = colorBoard.Find("Water").Find("Red");
                    cor = Color.red;
                    break;
                case "Blue":
                    go = colorBoard.Find("Water").Find("Blue");
                    cor = Color.blue;
                    break;

            }
            go.position = tool.transform.position;
            go.gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/add_color");
            // The water image fades out and sinks 400 units over 4 seconds, then the bottle slides
            // out and is snapped back to its parent's position.
            go.GetComponent<Image>().DOFade(0, 4);
            go.DOLocalMoveY(-400, 4).OnComplete(() =>
            {
                go.gameObject.SetActive(false);
                tool.transform.DOLocalMoveX(-800, 2).OnComplete
                (() =>
                {
                    tool.SetDragEnable(true);
                    tool.transform.position = parent.position;
                    tool.transform.Rotate(Vector3.one);
                    nextBtn.SetActive(true);
                    // Clearing before adding means only the most recently poured color is carried
                    // to StirColor.
                    nextBtn.GetComponent<UITouchScale>().onTouchClick.RemoveAllListeners();
                    nextBtn.GetComponent<UITouchScale>().onTouchClick.AddListener(() =>
                    {
                        StirColor(cor);
                    }
                    );
                }
                 );
            }
                );
        }

        void StirColor(Color cor)
        {
            nextBtn.SetActive(false);
            colorBoard.DOLocalMoveX(-500, 2);
            mix.DOLocalMoveX(-150, 2);
            // Each hover of the stirring stick calls ChangeColor again, starting another 4 second
            // tint and another WaitStirFinish.
            mix.GetComponent<CollisionTriggerTool>().onHoverCollisionsEvt.AddListener(() =>
            {
                ChangeColor(mix.GetComponent<CollisionTriggerTool>(), cor);
            }
                );
        }

        void ChangeColor(CollisionTriggerTool tool, Color cor)
        {
            // Tints every collected grain in the bowl to the chosen color over 4 seconds, which
            // matches the wait in WaitStirFinish.
            for (int i = 0; i < bowl.Find("Allgrain").childCount; i++)
            {
                bowl.Find("Allgrain").GetChild(i).GetComponent<Image>().DOColor(cor, 4);
            }
            AudioManager.Instance.PlaySoundEffect("Sounds/stir");
            StartCoroutine(WaitStirFinish());
        }
        IEnumerator WaitStirFinish()
        {
            // Waits for the same 4 seconds as the tint, so the next button appears only after the
            // grains have finished changing color.
            yield return new WaitForSeconds(4);
            nextBtn.SetActive(true);
            nextBtn.GetComponent<UITouchScale>().onTouchClick.RemoveAllListeners();
            nextBtn.GetComponent<UITouchScale>().onTouchClick.AddListener(() =>
            {
                MachineIn();
            }
            );
        }
        void MachineIn()
        {
            // Moved to step3 keeping its screen position, so it stays visible when HideUseLess
            // later hides step2, and drawn last so it is in front of the machine.
            bowl.SetParent(step3, true);
            bowl.SetAsLastSibling();
            mix.DOLocalMoveX(-1000, 2);
            machine.DOLocalMoveX(0, 2).OnComplete(() =>
            {
                // The bowl has no Button of its own; one is added at runtime once the machine has
                // finished its 2 second slide in.
                bowl.gameObject.AddComponent<Button>().onClick.AddListener(() =>
                    {
                        CornsOperation();
                    }
                    );
            }
                );
        }
        void CornsOperation()
        {

            bowl.GetComponent<Button>().onClick.RemoveAllListeners();
            bowl.DOScale(Vector3.one * 0.5f, 2);
            // The bowl rises to y = 300 over 3 seconds, moves behind its siblings, then tips 120
            // degrees to pour.
            bowl.DOLocalMoveY(300, 3).OnComplete(() =>
            {
                bowl.SetAsFirstSibling();
                bowl.DOLocalRotate(new Vector3(0, 0, 120), 2).OnComplete(() =>
                {
                    // Moving the grain container under the machine's "Full" object keeps it
                    // visible after the bowl leaves; MachineOn later hides Full and those grains
                    // with it.
                    bowl.Find("Allgrain").SetParent(machine.Find("Full"), true);
                    bowl.DOLocalMoveX(500, 2).SetDelay(1);
                    oil.DOLocalMoveX(0, 3).SetDelay(1).OnComplete(() =>
                    {
                        ShowHandClickTip(oil.position);
                    }
                    );
                    // This listener is added as soon as the pour ends, before the oil bottle's 1
                    // second delay and 3 second slide, so the bottle can be tapped while it is
                    // still moving in.
                    oil.gameObject.AddComponent<Button>().onClick.AddListener(() =>
                       {
                           OilOperation();
                       }
                        );
                }
                 );
            }
                );
        }

        void OilOperation()
        {
            oil.GetComponent<Button>().onClick.RemoveAllListeners();
            HideHandTip();
            var flowOil = oil.Find("FlowOil");
            oil.DOLocalMoveY(480, 2).OnComplete(() =>
            {
                flowOil.gameObject.SetActive(true);
                // Reparented to step3 so the pouring stream stays upright while the bottle tilts.
                flowOil.SetParent(step3, true);
                flowOil.GetComponent<Image>().DOFade(0, 3);
                // Vector3.back times 120 is a -120 degree turn on z, tilting the bottle clockwise
                // while its contents fade over 4 seconds.
                oil.DOLocalRotate(Vector3.back * 120, 4);
                oil.Find("Content").GetComponent<Image>().DOFade(0, 4).OnComplete(() =>
                {
                    flowOil.gameObject.SetActive(false);
                    oil.DOLocalMoveX(500, 2);
                    sugar.DOLocalMoveX(0, 2).SetDelay(1).OnComplete(() =>
                    {
                        ShowHandClickTip(sugar.position);
                    }
                    );
                    // The sugar Button is added at once, before the sugar has finished its 1
                    // second delay and 2 second slide.
                    sugar.gameObject.AddComponent<Button>().onClick.AddListener(() =>
                       {
                           SugarOperation();
                       }
                        );
                }
                       );
            }
               );
        }

        void SugarOperation()
        {
            sugar.GetComponent<Button>().onClick.RemoveAllListeners();
            HideHandTip();
            sugar.DOLocalMoveY(480, 2).OnComplete(() =>
            {
                sugar.DOLocalRotate(Vector3.forward * 120, 2).OnComplete(() =>
                       {
                           sugarParticle.gameObject.SetActive(true);
                           // Simulate(3) advances the particle system 3 seconds at once, so the
                           // falling sugar is already showing when the 3 second shake begins.
                           sugarParticle.Simulate(3);
                           sugar.DOShakePosition(3, 3, 10).OnComplete(() =>
                         {
                             sugarParticle.gameObject.SetActive(false);
                             sugar.DOLocalMoveX(500, 2);
                             ShowHandClickTip(machine.Find("MachineBtn").position);
                             // Looks up the same object that the machineBtn field refers to;
                             // SwitchOn and FinishPop read this Button back through machineBtn.
                             machine.Find("MachineBtn").gameObject.AddComponent<Button>().onClick.AddListener(() =>
                                 {
                                     SwitchOn();
                                 }
                                 );
                         }
                          );
                       }
                      );
            }
               );
        }

        void SwitchOn()
        {
            machineBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            // Hidden so the next button cannot be used while grains are popping.
            nextBtn.SetActive(false);
            StartCoroutine(MachineOn());
        }

        IEnumerator MachineOn()
        {
            HideHandTip();
            // Spawns 40 grains 0.05 seconds apart, about 2 seconds in all. Each one takes the
            // machine button's sprite and flies over 3 seconds to a random point within 100 units
            // of the Full_Body center.
            for (int i = 0; i < 40; i++)
            {
                GameObject grain = Instantiate(t_Grains, machine.Find("M_Edge_b").position, Quaternion.identity, machine.Find("Full_Body"));
                grain.GetComponent<Image>().sprite = machineBtn.GetComponent<Image>().sprite;
                grain.GetComponent<Image>().SetNativeSize();
                Vector2 randomPos = Random.insideUnitCircle * 100;
                grain.transform.DOLocalMove(new Vector3(randomPos.x, randomPos.y, 0), 3);
                yield return new WaitForSeconds(0.05f);
            }

            // Hides the colored raw grains moved under Full in CornsOperation, leaving only the
            // popped ones.
            machine.Find("Full").gameObject.SetActive(false);
            FinishPop();
        }
        void FinishPop()
        {
            // A blendable move adds 2 world units up on top of any other move tween rather than
            // replacing it.
            machine.DOBlendableMoveBy(new Vector3(0, 2, 0), 2).SetEase(Ease.OutBack).OnComplete(() =>
            {
                // A second Button is added here; GetComponent still returns the one added in
                // SugarOperation, whose SwitchOn listener SwitchOn has removed.
                machineBtn.gameObject.AddComponent<Button>();
                // Puts the button at the center of the machine, where the new hand tip points.
                machineBtn.localPosition = Vector3.zero;
                ShowHandClickTip(machine.position);
                machineBtn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OpenAndCornOut();
                }
                );
            }
                 );
        }

        void OpenAndCornOut()
        {
            machineBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            HideHandTip();
            machine.Find("Glass").DOLocalMoveX(1000, 2);
            // Lines the front layer up with the purple bowl's position before the bowl slides in;
            // Decleration later parents that layer to the bowl.
            step3.Find("PB_Forward").position = p_bowl.position;
            p_bowl.DOLocalMoveX(0, 2).OnComplete(() =>
            {
                p_bowl.Find("Coll").gameObject.SetActive(true);
                scoop.DOLocalMoveX(0, 2).OnComplete(() =>
                {
                    // The next button turns on dragging for the scoop, shows an ad unless ads were
                    // removed by purchase, and starts decoration.
                    NextBtnReset(() =>
                    {
                        scoop.GetComponent<UGUIDrag>().enabled = true;
                        scoop.GetComponent<UGUIDrag>().OnBeginDragAction += HoldCorn;
                        scoop.GetComponent<UGUIDrag>().OnEndDragAction += ReleaseCorn;
                        if (!PluginManager.Instance.IsAdRemovedByIAP)
                        {
                            PluginManager.Instance.adsPlugin.ShowAd(AdPos.game_vibe_details);
                        }
                        Decleration();
                    });

                }
                     );
            }
                     );
        }

        /// <summary>
        /// Both generic handlers ignore their arguments; DOLocalRotate goes to an absolute angle,
        /// so holding tilts the scoop to -60 degrees on z.
        /// </summary>
        void HoldCorn<T1, T2>(T1 drag, T2 eventData)
        {

            scoop.DOLocalRotate(Vector3.back * 60, 2);

        }

        void ReleaseCorn<T1, T2>(T1 drag, T2 eventData)
        {

            // Releasing turns the scoop to +60 degrees on z, not back to zero.
            scoop.DOLocalRotate(Vector3.forward * 60, 2);

        }

        /// <summary>
        /// The top button is destroyed outright, so nothing may read topBtn after this.
        /// </summary>
        void HideUseLess()
        {
            Destroy(topBtn.gameObject);
            step1.gameObject.SetActive(false);
            step2.gameObject.SetActive(false);
            step3.gameObject.SetActive(false);
        }
        void Decleration()
        {
            HideUseLess();

            // The popped grains and the bowl's front layer move into the purple bowl, keeping
            // their screen positions, before the machine leaves.
            machine.Find("Full_Body").SetParent(p_bowl, true);
            step3.Find("PB_Forward").SetParent(p_bowl, true);
            scoop.DOLocalMoveX(800, 1);
            machine.DOLocalMoveX(1000, 2).OnComplete(() =>
            {
                p_bowl.gameObject.SetActive(false);
                box.DOLocalMoveX(0, 2);
                // Hooks the icon listeners on all six bars. It is called only from here, so each
                // icon gets one listener.
                FindBarsChild();
                nextBtn.SetActive(false);
                // Shows the first bar (index 0) and advances barIndex to 1; ResetPreBar shows each
                // later bar.
                LevelPageManager.Instance.uiController.ShowBottomSecondBar(barIndex);
                barIndex++;
            }
             );
        }
        void FindBarsChild()
        {
            // Every icon child of every bar is hooked, whether or not its bar is showing yet.
            for (int j = 0; j < bars.Length; j++)
            {
                for (int i = 0; i < bars[j].childCount; i++)
                {
                    Addlistener(bars[j].GetChild(i), bars[j].name);
                }
            }

        }

        void Addlistener(Transform trans, string barName)
        {
            trans.GetComponent<ToolIconButton>().onClickEvent.AddListener(() =>
             {
                 // SendMessage looks up a method by name on this GameObject's components, so a bar
                 // named, for example, "BoxIcons" reaches ChangeBoxIcons, with the tapped icon as
                 // the argument.
                 SendMessage("Change" + barName, trans);
             }
              );
        }

        void ChangeBoxIcons(Transform trans)
        {
            GamePageManager.gamePageInstance.PlayRandomSound();
            // Icon and full-size sprites pair up by the part of their names left after removing a
            // fixed-length prefix: 9 characters from the icon name and 4 from each box sprite
            // name. Both names must be at least that long, or String.Remove throws.
            var childText = trans.GetComponent<Image>().sprite.name;
            childText = childText.Remove(0, 9);
            for (int i = 0; i < boxTexture.Length; i++)
            {
                var bigText = boxTexture[i].name;
                bigText = bigText.Remove(0, 4);
                if (bigText.Equals(childText))
                {
                    if (box == null)
                    {
                        Debug.Log("null");
                    }
                    // Only the first sprite whose name matches is applied, because of the break.
                    box.Find("Forward").GetComponent<Image>().sprite = boxTexture[i];
                    box.Find("Forward").GetComponent<Image>().SetNativeSize();
                    break;
                }
            }
            // The next button is armed only on the first pick after a bar appears, because
            // PreBarHide hides it; later picks in the same bar only swap the sprite.
            if (!nextBtn.activeSelf)
            {
                NextBtnReset(() =>
                {
                    PreBarHide();
                });
            }
        }

        void ChangeFlagIcons(Transform trans)
        {
            GamePageManager.gamePageInstance.PlayRandomSound();
            // The flag slides in on every pick; once it has arrived, the repeated tween does not
            // move it.
            flag.DOLocalMoveX(0, 1);
            var childText = trans.GetComponent<Image>().sprite.name;
            // Flag icons lose 10 characters and flag sprites 5 before the names are compared.
            childText = childText.Remove(0, 10);
            for (int i = 0; i < flagTexture.Length; i++)
            {
                var bigText = flagTexture[i].name;
                bigText = bigText.Remove(0, 5);
                if (bigText.Equals(childText))
                {
                    if (box == null)
                    {
                        Debug.Log("null");
                    }
                    flag.GetComponent<Image>().sprite = flagTexture[i];
                    flag.GetComponent<Image>().SetNativeSize();
                    break;
                }
            }
            if (!nextBtn.activeSelf)
            {
                NextBtnReset(() =>
                {
                    PreBarHide();
                });
            }
        }

        void ChangePasterIcons(Transform trans)
        {
            GamePageManager.gamePageInstance.PlayRandomSound();
            paster.DOLocalMoveX(0, 1);
            var childText = trans.GetComponent<Image>().sprite.name;
            // Paster icons lose 12 characters and paster sprites 7 before the names are compared.
            childText = childText.Remove(0, 12);
            for (int i = 0; i < pasterTexture.Length; i++)
            {
                var bigText = pasterTexture[i].name;
                bigText = bigText.Remove(0, 7);
                if (bigText.Equals(childText))
                {
                    paster.GetComponent<Image>().sprite = pasterTexture[i];
                    paster.GetComponent<Image>().SetNativeSize();
                    break;
                }
            }
            if (!nextBtn.activeSelf)
            {
                NextBtnReset(() =>
                {
                    PreBarHide();
                });
            }
        }

        void ChangeSodaIcons(Transform trans)
        {
            GamePageManager.gamePageInstance.PlayRandomSound();
            soda.DOLocalMoveX(0, 1);
            var childText = trans.GetComponent<Image>().sprite.name;
            // Soda icons lose 10 characters and soda sprites 5 before the names are compared.
            childText = childText.Remove(0, 10);
            for (int i = 0; i < sodaTexture.Length; i++)
            {
                var bigText = sodaTexture[i].name;
                bigText = bigText.Remove(0, 5);
                if (bigText.Equals(childText))
                {
                    soda.GetComponent<Image>().sprite = sodaTexture[i];
                    soda.GetComponent<Image>().SetNativeSize();
                    break;
                }
            }
            if (!nextBtn.activeSelf)
            {
                NextBtnReset(() =>
                {
                    PreBarHide();
                });
            }
        }

        void ChangeToysIcons(Transform trans)
        {
            GamePageManager.gamePageInstance.PlayRandomSound();
            toys.DOLocalMoveX(0, 1);
            var childText = trans.GetComponent<Image>().sprite.name;
            // Toy icons lose 10 characters and toy sprites 5 before the names are compared.
            childText = childText.Remove(0, 10);
            for (int i = 0; i < toysTexture.Length; i++)
            {
                var bigText = toysTexture[i].name;
                bigText = bigText.Remove(0, 5);
                if (bigText.Equals(childText))
                {
                    toys.GetComponent<Image>().sprite = toysTexture[i];
                    toys.GetComponent<Image>().SetNativeSize();
                    break;
                }
            }
            if (!nextBtn.activeSelf)
            {
                NextBtnReset(() =>
                {
                    PreBarHide();
                });
            }
        }

        void ChangeCandyIcons(Transform trans)
        {
            GamePageManager.gamePageInstance.PlayRandomSound();
            candy.DOLocalMoveX(0, 1);
            var childText = trans.GetComponent<Image>().sprite.name;
            // Candy icons lose 11 characters, but candy sprite names are compared whole, so each
            // candy sprite must be named exactly like its icon's tail.
            childText = childText.Remove(0, 11);
            for (int i = 0; i < candyTexture.Length; i++)
            {
                var bigText = candyTexture[i].name;

                if (bigText.Equals(childText))
                {
                    candy.GetComponent<Image>().sprite = candyTexture[i];
                    candy.GetComponent<Image>().SetNativeSize();
                    break;
                }
            }
            if (!nextBtn.activeSelf)
            {
                NextBtnReset(() =>
                {
                    PreBarHide();
                });
            }
        }

        void PreBarHide()
        {
            // Hiding the bar and the next button means the next bar's first pick arms the next
            // button again.
            LevelPageManager.Instance.uiController.HideBottomSecondBar(false);
            nextBtn.SetActive(false);
            // Trace: Decleration shows bar 0 and sets barIndex to 1; each PreBarHide then lets
            // ResetPreBar show bars 1 to 5, raising barIndex to 6. The PreBarHide after the sixth
            // bar sees 6 and finishes decoration.
            if (barIndex > 5)
            {
                DecoratComplete();
            }
            else
            {
                StartCoroutine(ResetPreBar());
            }
        }

        void DecoratComplete()
        {
            // The share button appears with the finished treat, and the next button leads to
            // eating.
            LevelPageManager.Instance.uiController.ShowShareBtn();
            NextBtnReset(() =>
            {
                PrepareEat();
            });
        }

        void PrepareEat()
        {
            StartCoroutine(StartEating());
        }
        IEnumerator StartEating()
        {
            // Timed sequence: the decoration root is hidden and the container's Decoration shown,
            // a pop-up appears after 1.5 seconds, tap-to-eat after another 0.2, and the
            // container's Decoration is hidden 0.2 later.
            decoration.gameObject.SetActive(false);
            Debug.Log("showsprite");

            container.Find("Decoration").gameObject.SetActive(true);
            BlockLayer.Show("BlockLayer2");
            yield return new WaitForSeconds(1.5f);
            eatPicPop.SetActive(true);

            yield return new WaitForSeconds(0.2f);
            tapToEat.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            container.Find("Decoration").gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("Vo/taptoeat");
            // Tap-to-eat grows to scale 90, then pulses between 90 and 110 forever until
            // tapToEatButton kills the tween.
            tapToEat.transform.DOScale(90, 1).OnComplete(() =>
            {
                tapToEat.transform.DOScale(110, 1).SetLoops(-1, LoopType.Yoyo);
                eatPicPop.SetActive(false);
                BlockLayer.Remove(0);
            });
        }
        void BtnToMap()
        {
            if (!PluginManager.Instance.IsAdRemovedByIAP)
            {
                AdsManager.Instance.ShowAds(AdType.game_win_icon_details);
            }
            // Starts loading the map scene, then counts the play and saves completion.
            Loading.Create("MapPageChoose", 0f);
            AddPlayLvTimes();
            AudioManager.Instance.PlaySoundEffect("UI/button_close");
            UnlockManager.instance.SaveLvCompleteCount();
        }
        /// <summary>
        /// Public entry point that is given a painter. It clears that painter's canvas and plays
        /// the full-screen particles, then after 1 second arms the next button to return to the map
        /// and brings back the pulsing tap-to-eat. After another 0.5 seconds it resets eatPic's own
        /// checker and painter.
        /// </summary>
        public void Eating(RenderTexturePainter painter)
        {
            BlockLayer.Show("BlockLayer2");
            BlockLayer.Remove(1);
            painter.ClearCanvas();
            e_Botton.gameObject.SetActive(false);
            LevelPageManager.Instance.quanpingParticle.transform.position = Vector3.zero;
            LevelPageManager.Instance.quanpingParticle.Play();
            BlockLayer.Show("BlockLayer2");
            StartCoroutine(DelayCallBack(1, () =>
            {
                StartCoroutine(DelayCallBack(0.5f, () =>
                {
                    eatPic.GetComponent<PaintCompleteChecker>().Reset();
                    eatPic.GetComponent<RenderTexturePainter>().ResetCanvas();
                }));

                BlockLayer.Remove(0);
                NextBtnReset(() =>
                {
                    BtnToMap();
                });
                tapToEat.gameObject.SetActive(true);
                tapToEat.transform.GetChild(0).gameObject.SetActive(false);
                // Starts from zero scale so the grow to 90 shows as a pop-in.
                tapToEat.transform.localScale = Vector3.zero;
                eatPic.transform.GetChild(0).gameObject.SetActive(false);
                tapToEat.transform.DOScale(90, 1).OnComplete(() =>
                {
                    tapToEat.transform.DOScale(110, 1.5f).SetLoops(-1, LoopType.Yoyo);
                });
                LevelPageManager.Instance.quanpingsmallParticle.transform.position = tapToEat.transform.position;
                LevelPageManager.Instance.quanpingsmallParticle.Play();

                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                // Selects frame 1 of tap-to-eat's sprite frames for this second showing.
                tapToEat.GetComponent<DisplaySpriteFrames>().displayIndex = 1;
            }));
        }

        public void tapToEatButton()
        {
            e_Botton.gameObject.SetActive(true);
            tapToEat.transform.GetChild(0).gameObject.SetActive(false);
            // After the 1 second shrink, DOKill stops the endless pulse tween so it no longer
            // drives the hidden object's scale, then the eating picture's first child is shown.
            tapToEat.transform.DOScale(0, 1).OnComplete(() =>
            {
                tapToEat.transform.DOKill(false);
                tapToEat.gameObject.SetActive(false);
                AudioManager.Instance.PlaySoundEffect("UI/button_close");
                eatPic.transform.GetChild(0).gameObject.SetActive(true);
            });
        }
        IEnumerator ResetPreBar()
        {
            // The 1 second pause keeps the next bar from appearing while the previous one hides.
            yield return new WaitForSeconds(1);
            LevelPageManager.Instance.uiController.ShowBottomSecondBar(barIndex);
            // PreBarHide calls this only while barIndex is 5 or less, so barIndex reaches at most
            // 6.
            if (barIndex <= 5)
            {
                barIndex++;
            }
        }
        /// <summary>
        /// The helpers from here to NextBtnReset only pass calls on to the level's UI controller.
        /// </summary>
        void ShowHandClickTip(Vector3 handpos)
        {
            LevelPageManager.Instance.uiController.ShowHandClickTip(handpos);
        }
        void HideHandTip()
        {
            LevelPageManager.Instance.uiController.HideHandClickTip();
        }
        void ShowUITips(Vector3 start, Vector3 end, float during)
        {
            LevelPageManager.Instance.uiController.ShowHandTip(start, end, during);
        }
        void HideUITips()
        {
            LevelPageManager.Instance.uiController.HideHandTip();
        }
        /// <summary>
        /// The next button is shared by many stages; clearing its listeners first makes sure one
        /// click runs only the latest stage's action.
        /// </summary>
        void NextBtnReset(System.Action fun)
        {
            nextBtn.SetActive(true);
            nextBtn.GetComponent<UITouchScale>().onTouchClick.RemoveAllListeners();
            nextBtn.GetComponent<UITouchScale>().onTouchClick.AddListener(() =>
            {
                fun();
            });
        }

        protected override void OnAllToolsDone()
        {
            
        }

        protected override void OnGameDone()
        {
            base.OnGameDone();
        }

        public void AddPlayLvTimes()
        {
            // Reads the stored count (0 if the key is missing), adds one and writes it back; Save
            // writes PlayerPrefs to storage right away.
            PlayerPrefs.SetInt("play_lv_times", GetPlayLvTimes() + 1);
            PlayerPrefs.Save();
        }

        public int GetPlayLvTimes()
        {
            return PlayerPrefs.GetInt("play_lv_times", 0);
        }
    }
}
