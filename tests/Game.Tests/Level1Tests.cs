/*
 * Plays the popcorn level through simulated player input. The helpers load Level1 or Level3, wait
 * for the basket, then carry out each job in turn: peeling, pulling kernels, colouring and
 * stirring, the machine and scoop, decorating and eating. Each helper leaves the scene at the
 * point where the next one starts, and each test chains them up to the job it checks. The tests
 * then assert on scene objects, sprite names, PlayerPrefs counters and lines in the trace. The
 * last section builds the hierarchy that Level3.GameViewController looks up by hand, then drives
 * it from StartGame with taps and direct invocations of its collision events.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The popcorn level (scenes Level1 and Level3), each job from the level's start with input.</summary>
    public class Level1Tests : TestBase
    {
        /// <summary>
        /// Each access goes through LevelPageManager.Instance, so it follows whichever page manager
        /// was last assigned there.
        /// </summary>
        static Level1.GameViewController View => Level1.LevelPageManager.Instance.gameViewController;
        /// <summary>
        /// Child 0 of Make holds the peeling layout with the plate, and child 1 holds the kernel
        /// layers.
        /// </summary>
        static Transform Step(int i) => GameObject.Find("Make").transform.GetChild(i);

        /// <summary>A frame first, so a button just shown has started (as a player's tap comes a frame later at the earliest),
        /// and no block layer over it.</summary>
        static void Click(string name)
        {
            Engine.Step();
            Unblocked();
            Pointer.Click(GameObject.Find(name));
            // This second frame gives the response to the tap a chance to take effect before the
            // caller checks anything.
            Engine.Step();
        }

        /// <summary>Loads the level and waits until the basket takes a tap (preload, loading removed, StartGame).</summary>
        static void StartLevel(string scene = "Level1")
        {
            Load(scene);
            // The basket is taken to be ready once voice/5 is traced, and the ten seconds cover
            // preload and the loading screen.
            Assert.True(Engine.RunUntil(() => Traced("sound: voice/5"), 10), "basket never came down");
        }

        /// <summary>Job 1 by input: basket, six peels and the tap to the plate, three times.</summary>
        static void PeelThreeCorns()
        {
            // c runs from 1 to 3 so that it matches the object names Corn1 to Corn3.
            for (int c = 1; c <= 3; c++)
            {
                // Before each later corn, this waits until the previous corn has left the list and
                // the hand tip is back. The list starts at 3, so the wait is for 4 - c: 2 before
                // the second corn and 1 before the third.
                if (c > 1) Assert.True(Engine.RunUntil(() => View.corns.Count == 4 - c && GameObject.Find("HandClickTip") != null, 10));
                Click("Basket");
                // The 1.1 s gives the picked corn time to arrive before the peel taps begin.
                Engine.RunFor(1.1f);
                // Six taps peel the corn, and after a 0.9 s wait a seventh tap sends it to the
                // plate.
                for (int i = 0; i < 6; i++) Click("Corn" + c);
                Engine.RunFor(0.9f);
                Click("Corn" + c);
            }
        }


        /// <summary>
        /// Converts a world position to screen pixels for the pointer and mouse helpers.
        /// </summary>
        static Vector3 Screen(Transform t) => Camera.main.WorldToScreenPoint(t.position);
        /// <summary>
        /// Each pulled kernel ends up under Allgrain, so its child count measures progress across
        /// all layers.
        /// </summary>
        static Transform Allgrain => GameObject.FindGameObjectWithTag("Bowl").transform.Find("Allgrain");

        /// <summary>Job 2 by input: the top button, then the mouse held and swept along each layer of kernels.</summary>
        static void PullKernels()
        {
            for (int layer = 1; layer <= 3; layer++)
            {
                // The ?. keeps the wait going while TopBtn doesn't exist yet, and == true turns
                // that null into false.
                Assert.True(Engine.RunUntil(() => GameObject.Find("TopBtn")?.GetComponent<UnityEngine.UI.Button>().enabled == true, 10), "no top button for layer " + layer);
                Click("TopBtn");
                Transform kernels = Step(1).Find("Layer" + layer + "/Kernels");
                // The sweep runs along the row of child 1's first child (a.y), from that kernel to
                // child 39's.
                Vector3 a = Screen(kernels.GetChild(1).GetChild(0)), b = Screen(kernels.GetChild(39).GetChild(0));
                // The press starts 3 px left of the first kernel and the release comes 15 px past
                // the last, with a move every 1.5 px in between, so the sweep crosses every kernel
                // on the row.
                Host.InputScript.Mouse(a - new Vector3(3, 0, 0), "down");
                for (float x = a.x - 3; x <= b.x + 15; x += 1.5f) Host.InputScript.Mouse(new Vector3(x, a.y, 0), "move");
                Host.InputScript.Mouse(b + new Vector3(15, 0, 0), "up");
                // Allgrain keeps kernels from earlier layers, so after layer n it must hold 39 ×
                // n: 39, then 78, then 117.
                Assert.True(Engine.RunUntil(() => Allgrain.childCount == 39 * layer, 3), "layer " + layer + ": " + Allgrain.childCount);
            }
        }

        static void Drag(Transform tool, Transform target)
        {
            // The drag goes from the tool's own screen position to the target's, followed by one
            // frame.
            Pointer.DragTo(tool.gameObject, Screen(tool), Screen(target));
            Engine.Step();
        }

        /// <summary>Job 3 (Level1) by input: the green bottle onto the bowl, then the stick stirred in the bowl.</summary>
        static void ColourAndStir()
        {
            Transform bowl = GameObject.FindGameObjectWithTag("Bowl").transform;
            // The bottle is dragged only once the bowl's collider is enabled.
            Assert.True(Engine.RunUntil(() => bowl.GetComponent<BoxCollider2D>().enabled, 5));
            Drag(GameObject.Find("ColorBoard/Green").transform, bowl);
            Assert.True(Engine.RunUntil(() => Traced("sound: voice/10"), 10));
            Drag(GameObject.Find("MixStick").transform, bowl);
            // The stir counts as done when GameNextBtn appears, with 15 s allowed.
            Assert.True(Engine.RunUntil(() => GameObject.Find("GameNextBtn") != null, 15));
        }

        [Fact]
        public void Job1_PickAndPeelThreeCorns()
        {
            StartLevel();
            PeelThreeCorns();
            Assert.True(Engine.RunUntil(() => Traced("sound: voice/8"), 10));
            Transform plate = Step(0).Find("Plate");
            // The plate's children run from the last corn peeled to the first.
            Assert.Equal(new[] { "Corn3", "Corn2", "Corn1" }, Enumerable.Range(0, 3).Select(i => plate.GetChild(i).name));
            Assert.True(Traced("sound: vo/great") && Traced("sound: vo/wonderful") && Traced("sound: vo/welldone"));
            // The basket is hidden once all three corns have been taken.
            Assert.False(Step(0).Find("Basket").gameObject.activeSelf);
        }
    
        [Fact]
        public void Job2_PullKernelsIntoTheBowlLayerByLayer()
        {
            StartLevel();
            PeelThreeCorns();
            PullKernels();
            // the last layer hands on to the colour board, which arms the bowl for a bottle
            Assert.True(Engine.RunUntil(() => Traced("sound: voice/9"), 5));
            Assert.True(Traced("sound: va/cool1") && Traced("sound: va/surprise") && Traced("sound: va/awsome"));
            Assert.Null(GameObject.Find("SearchGrain"));
        }

        [Fact]
        public void Job3_Level1_ColourPouredAndStirred()
        {
            StartLevel();
            PeelThreeCorns();
            PullKernels();
            ColourAndStir();
            // 117 is 3 layers × 39 kernels, and after the stir every one of them must carry the
            // green sprite.
            Assert.All(Enumerable.Range(0, 117), i => Assert.Equal("corn_green", Allgrain.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite.name));
            Assert.Equal("popcorn_green", GameObject.Find("MachineBtn").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.True(Traced("sound: Sounds/add_color") && Traced("sound: va/greatjob"));
        }

        [Fact]
        public void Job3_Level3_RainbowKernelsGoStraightToTheMachine()
        {
            StartLevel("Level3");
            PeelThreeCorns();
            PullKernels();
            // The first kernel may carry either of two rainbow sprites, and the check accepts
            // both.
            Assert.Contains(Allgrain.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite.name, new[] { "rainbow_grain_38", "rainbow_grain_0" });
            Assert.All(Enumerable.Range(0, 117), i => Assert.StartsWith("rainbow_grain_", Allgrain.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite.name));
            // no colour step: the machine comes in and its cover takes a tap
            Assert.True(Engine.RunUntil(() => GameObject.Find("Cover")?.GetComponent<UnityEngine.UI.Button>() != null, 10));
            // In Level1, voice/9 comes with the colour board (see Job2), so its absence here shows
            // that Level3 skips that step.
            Assert.False(Traced("sound: voice/9"));
        }
    
        /// <summary>
        /// This is true only when the object exists, has a Button, and that Button is enabled. Any
        /// missing piece yields false.
        /// </summary>
        static bool Tappable(string name) => GameObject.Find(name)?.GetComponent<UnityEngine.UI.Button>() is UnityEngine.UI.Button b && b.enabled;

        /// <summary>Job 4 by input: cover, bowl, oil, sugar, machine button, then the scoop into the box four times.</summary>
        static void MakePopcorn()
        {
            Click("GameNextBtn");
            // Each step gets up to 15 s to become tappable before it is tapped, so the steps run
            // strictly in this order.
            foreach (string step in new[] { "Cover", "Bowl", "OilBottle", "Sugar", "MachineBtn" })
            {
                Assert.True(Engine.RunUntil(() => Tappable(step), 15), step + " never took a tap");
                Click(step);
            }
            // MachineBtn is found again after popping and tapped once more to bring on the scoop.
            Assert.True(Engine.RunUntil(() => GameObject.Find("MachineBtn") != null, 20), "machine never finished popping");
            Click("MachineBtn");
            Transform scoop = GameObject.Find("Scoop").transform;
            for (int i = 0; i < 4; i++)
            {
                // Each scoop waits until the drag component is both enabled and allows dragging,
                // then waits 1.1 s more before the drag into the pot.
                Assert.True(Engine.RunUntil(() => scoop.GetComponent<UGUIDrag>().enabled && scoop.GetComponent<UGUIDrag>().canDrag, 10), "scoop " + i);
                Engine.RunFor(1.1f);
                Drag(scoop, GameObject.Find("Pot").transform);
            }
            Assert.True(Engine.RunUntil(() => GameObject.Find("GameNextBtn") != null, 10), "no next after scooping");
        }

        [Fact]
        public void Job4_PopcornMachineAndScoop()
        {
            StartLevel();
            PeelThreeCorns();
            PullKernels();
            ColourAndStir();
            MakePopcorn();
            Assert.True(Traced("sound: Sounds/add_oil") && Traced("sound: Sounds/add_salt") && Traced("sound: voice/14"));
            // Full_Body may not exist at this point, and either way the count must be 0.
            Assert.Equal(0, GameObject.Find("Full_Body") == null ? 0 : GameObject.Find("Full_Body").transform.childCount);
            Click("GameNextBtn");
            Assert.True(Traced("sound: voice/17"));
            // the placement 2722 asks the ad manager for an interstitial just before the decoration starts
            int ad = Engine.TraceLog.FindIndex(l => l.Contains("AdsManager---> ShowAds: AdTypeInterstitialAds"));
            // FindIndex returns -1 when nothing matches, so this range requires the ad line to be
            // present and to come no later than voice/17.
            Assert.InRange(ad, 0, Engine.TraceLog.FindIndex(l => l.Contains("sound: voice/17")));
            Assert.True(Engine.RunUntil(() => GameObject.Find("BoxIcons") != null, 5), "decoration bar not shown");
        }

        [Fact]
        public void Job4_NoAdPlacementOnceAdsAreRemovedByPurchase()
        {
            // Set before the level loads, so the purchase flag is in place from the start.
            PlayerPrefs.SetInt("IsAdRemovedByIAP", 1);
            ToDecoration();
            Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
            Assert.DoesNotContain(Engine.TraceLog, l => l.Contains("AdsManager---> ShowAds: AdTypeInterstitialAds"));
        }

        /// <summary>Jobs 1-4 by input, up to the first decoration bar.</summary>
        static void ToDecoration(string scene = "Level1")
        {
            StartLevel(scene);
            PeelThreeCorns();
            PullKernels();
            // Level3 has no colour step, so only Level1 colours and stirs.
            if (scene == "Level1") ColourAndStir();
            MakePopcorn();
            Click("GameNextBtn");
            Assert.True(Engine.RunUntil(() => GameObject.Find("BoxIcons") != null, 5), "decoration bar not shown");
            // The 2.5 s lets the first bar settle before any pick.
            Engine.RunFor(2.5f);
        }

        /// <summary>
        /// Finds a part of the game view's decoration by path, such as "Box/Forward".
        /// </summary>
        static Transform Deco(string part) => View.decoration.Find(part);
        static string SpriteOf(Transform t) => t.GetComponent<UnityEngine.UI.Image>().sprite.name;

        /// <summary>Job 5 by input: from the bar shown on, one item of each bar (the given one) and Next; ends on the eating page.</summary>
        static void Decorate(params string[] picks)
        {
            string[] bars = { "BoxIcons", "FlagIcons", "PasterIcons", "SodaIcons", "ToysIcons", "CandyIcons" };
            // The loop starts at the bar for the first pick. With five picks, i runs from 1 to 5
            // and BoxIcons is skipped, while six picks start at BoxIcons. For example, with five
            // picks, i = 1 gives picks[1 - 6 + 5] = picks[0].
            for (int i = bars.Length - picks.Length; i < bars.Length; i++)
            {
                Assert.True(Engine.RunUntil(() => GameObject.Find(bars[i]) != null, 5), bars[i] + " not shown");
                Engine.RunFor(1f);
                Click(bars[i] + "/" + picks[i - bars.Length + picks.Length]);
                Engine.RunFor(1f);
                Click("GameNextBtn");
            }
        }

        [Fact]
        public void Job5_DecorateEachBarThenBackAndNext()
        {
            ToDecoration();
            Click("BoxIcons/1");
            Engine.RunFor(1f);
            Assert.Equal("box_1", SpriteOf(Deco("Box/Forward")));
            Assert.True(Traced("sound: Sounds/colorfulstar_explode"));
            Click("GameNextBtn");
            Assert.True(Engine.RunUntil(() => GameObject.Find("FlagIcons") != null, 5), "flag bar not shown");
            // Back shows the box bar again; Next goes on to the flag bar
            Engine.RunFor(1f);
            Click("BackBtn");
            Assert.True(Engine.RunUntil(() => GameObject.Find("BoxIcons") != null, 5), "back: box bar not shown");
            Engine.RunFor(1f);
            Click("BoxIcons/None");
            Engine.RunFor(1f);
            Assert.Equal("box_0", SpriteOf(Deco("Box/Forward")));
            Click("GameNextBtn");
            // Five picks start at the flag bar: flag 1, paster 1, soda None, toys 1, candy 1.
            Decorate("1", "1", "None", "1", "1");
            Assert.Equal("flag_1", SpriteOf(Deco("Flag")));
            Assert.Equal("paster_1", SpriteOf(Deco("Paster")));
            Assert.Equal("toys_1", SpriteOf(Deco("Toys")));
            Assert.Equal("1", SpriteOf(Deco("Candy")));
            Assert.True(Deco("Soda").position.x > 4f, "None leaves the soda off the table");
            // the dish takes the chosen parts and the tap-to-eat prompt comes up
            Assert.True(Engine.RunUntil(() => GameObject.Find("TapToEat") != null, 5));
            // The dish in the container must show, on each part's SpriteRenderer, the sprite
            // chosen for that part.
            foreach (string part in new[] { "Flag", "Paster", "Soda", "Toys", "Candy" })
                Assert.Equal(SpriteOf(Deco(part)), View.container.Find("Decoration/" + part).GetComponent<SpriteRenderer>().sprite.name);
            Assert.True(Engine.RunUntil(() => Traced("sound: voice/taptoeat"), 2));
        }

        /// <summary>Job 6 by input: the tap-to-eat prompt, then taps swept over the dish until it is eaten.</summary>
        static void EatAll()
        {
            Assert.True(Engine.RunUntil(() => GameObject.Find("TapToEat") != null, 5), "no tap to eat");
            // Two seconds pass before the tap on the prompt.
            Engine.RunFor(2f);
            Click("TapToEat");
            Assert.True(Engine.RunUntil(() => GameObject.Find("Eat") != null, 3), "the dish never came up");
            // This is the dish centre in screen pixels, and the taps cover a 380 px square around
            // it.
            Vector3 c = Camera.main.WorldToScreenPoint(View.eatPic.transform.position);
            // Taps run on a 15 px grid from -190 to +190 on both axes, and both loops stop as soon
            // as voice/eatagain is traced.
            for (float y = c.y - 190; y <= c.y + 190 && !Traced("sound: voice/eatagain"); y += 15)
                for (float x = c.x - 190; x <= c.x + 190 && !Traced("sound: voice/eatagain"); x += 15)
                {
                    // A press and a release at the same spot count as one tap.
                    Host.InputScript.Mouse(new Vector3(x, y, 0), "down");
                    Host.InputScript.Mouse(new Vector3(x, y, 0), "up");
                }
        }

        [Fact]
        public void Job6_EatUntilNinetyPercentThenBackToTheMap()
        {
            ToDecoration();
            Decorate("1", "1", "1", "1", "1", "1");
            EatAll();
            Assert.True(Traced("sound: voice/eatagain"), "never eaten up");
            Assert.Null(GameObject.Find("Eat"));
            // Waits for the next button and for no BlockLayer2 clone to remain before tapping.
            Assert.True(Engine.RunUntil(() => GameObject.Find("GameNextBtn") != null && GameObject.Find("BlockLayer2(Clone)") == null, 3));
            Click("GameNextBtn");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MapPageChoose", 5));
            // Both counters default to 0 here and must read 1 after a single completed play.
            Assert.Equal(1, PlayerPrefs.GetInt("play_lv_times", 0));
            Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count", 0));
            Assert.True(Traced("sound: UI/button_close"));
            // No exception was traced over the whole run.
            Assert.DoesNotContain(Engine.TraceLog, l => l.StartsWith("exception:"));
        }

        [Fact]
        public void Job7_HudButtonsDropInAndOpenStoreShareAndHome()
        {
            StartLevel();
            Engine.RunFor(1f);
            // The HUD buttons must end at anchored y = -70, checked to one decimal place.
            Assert.Equal(-70f, GameObject.Find("HomeBtn").GetComponent<RectTransform>().anchoredPosition.y, 1);
            Assert.Equal(-70f, GameObject.Find("StoreBtn").GetComponent<RectTransform>().anchoredPosition.y, 1);
            Assert.True(Traced("sound: UI/RopeSwing"));
            Assert.Null(GameObject.Find("NextBtn"));
            Assert.Equal(Vector3.zero, GameObject.Find("ShareBtn").transform.localScale);
            Click("ShareBtn");   // still at scale 0: it shows with Tap to eat
            Assert.False(Traced("instantiate: SharePopUp_1"));
            Click("StoreBtn");
            // The store tap opens an IapPopUp.
            Assert.NotNull(Object.FindObjectOfType<IapPopUp>());
            // The popup is closed by calling Close directly, then the test waits for it to
            // disappear.
            Object.FindObjectOfType<IapPopUp>().Close();
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<IapPopUp>() == null, 5));
            Click("HomeBtn");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "HomePage", 5));
        }

        [Fact]
        public void Job7_UnlockEventOpensTheLockedDecorations()
        {
            ToDecoration();
            UnityEngine.UI.Toggle locked = GameObject.Find("BoxIcons/2").GetComponent<UnityEngine.UI.Toggle>();
            // BoxIcons/2 starts locked: it isn't interactable and has a lockImg child.
            Assert.False(locked.interactable);
            Assert.NotNull(locked.transform.Find("lockImg"));
            Click("BoxIcons/2");
            Assert.True(Traced("instantiate: IapPopUp"));
            // The locked tap opens the store popup but leaves the box sprite unchanged.
            Assert.Equal("Forward", SpriteOf(Deco("Box/Forward")));
            Messenger.DispatchEvent(GameManager.EVENT_UNLOCK_CONTENT);
            // One frame after the unlock event is dispatched, the toggle must be interactable and
            // lockImg gone.
            Engine.Step();
            Assert.True(locked.interactable);
            Assert.Null(locked.transform.Find("lockImg"));
            Assert.True(Traced("log: inunlock"));
        }

        // ---- Level 3's older controller (no scene carries it): its job from StartGame, with a player's taps ----

        /// <summary>The objects Level3.GameViewController looks up, laid out so no image covers the next tap,
        /// under Level1.LevelPageManager's hand tips; the view started.</summary>
        static Level3.GameViewController Level3View()
        {
            // The builder adds a camera, a canvas and UI objects with the given position, size and
            // components.
            Host.B.Camera();
            GameObject canvas = Host.B.Canvas();
            GameObject ui = Host.B.Ui("UI", canvas);
            // The UI object is inactive while components are added and fields set, so Unity runs
            // their Awake only on activation, with handTip and handClickTip already assigned.
            ui.SetActive(false);
            Level1.GameUIController uic = ui.AddComponent<Level1.GameUIController>();
            uic.handTip = (RectTransform)Host.B.Ui("HandUITip", ui, 0, 0, 50, 50, typeof(Image)).transform;
            uic.handClickTip = (RectTransform)Host.B.Ui("HandClickTip", ui).transform;
            ui.SetActive(true);
            // The controller is disabled after activation, so its Awake has run but it gets no
            // further updates.
            uic.enabled = false;
            GameObject page = new GameObject("LevelPage");
            page.SetActive(false);
            // The page object stays inactive, and only its component is made the Instance, with
            // the UI controller attached.
            Level1.LevelPageManager.Instance = page.AddComponent<Level1.LevelPageManager>();
            Level1.LevelPageManager.Instance.uiController = uic;

            GameObject view = Host.B.Ui("GameView", canvas, 0, 0, 1024, 768);
            // The view stays inactive while the controller and its fields are set up, then it is
            // activated further down.
            view.SetActive(false);
            Level3.GameViewController gv = view.AddComponent<Level3.GameViewController>();
            gv.bg = Host.B.Ui("Bg", view).transform;
            GameObject make = Host.B.Ui("Make", view), step1 = Host.B.Ui("Step1", make), step2 = Host.B.Ui("Step2", make), step3 = Host.B.Ui("Step3", make);
            gv.make = make.transform;
            Host.B.Ui("TopBtn", make, 0, 300, 200, 100, typeof(Image), typeof(Button));
            Host.B.Ui("Plate", step1, -600, -700, 200, 100, typeof(Image));
            GameObject basket = Host.B.Ui("Basket", step1, 0, 200, 300, 200, typeof(Image), typeof(Button));
            // Three corns, Corn0 to Corn2, sit 60 px apart in the basket. Each has a matching Bare
            // entry under Step2 with a cob and a slot holding one grain.
            for (int i = 0; i < 3; i++)
            {
                gv.corns.Add(Host.B.Ui("Corn" + i, basket, -60 + 60 * i, 0, 60, 200, typeof(Image), typeof(Button)).transform);
                GameObject bare = Host.B.Ui("Bare" + i, step2);
                Host.B.Ui("Cob", bare);
                Host.B.Ui("Grain", Host.B.Ui("Slot", Host.B.Ui("Grains", bare)), 0, 0, 18, 18, typeof(Image));
            }
            // The bowl sits at (600, -300) with a collider, and its Allgrain child collects the
            // kernels.
            Host.B.Ui("Allgrain", Host.B.Ui("Bowl", step2, 600, -300, 200, 100, typeof(Image), typeof(BoxCollider2D)));
            Host.B.Ui("SearchGrain", step2);
            GameObject board = Host.B.Ui("ColorBoard", step3);
            Host.B.Ui("Green", Host.B.Ui("Water", board), 0, 0, 20, 20, typeof(Image));
            gv.Bottles.Add(Host.B.Ui("Green", board, 0, 0, 80, 80, typeof(Image), typeof(CollisionTriggerTool)).transform);
            Host.B.Ui("MixStick", step3, 0, 0, 20, 20, typeof(CollisionTriggerTool));
            GameObject oil = Host.B.Ui("OilBottle", step3, -600, 150, 80, 80, typeof(Image));
            foreach (string n in new[] { "FlowOil", "Content" }) Host.B.Ui(n, oil, 0, 0, 10, 10, typeof(Image));
            Host.B.Ui("Sugar", step3, -600, -50, 80, 80, typeof(Image));
            GameObject machine = Host.B.Ui("Machine", step3, 600, 0);
            Host.B.Ui("MachineBtn", machine, 0, -200, 80, 80, typeof(Image));
            foreach (string n in new[] { "Full", "Full_Body", "M_Edge_b" }) Host.B.Ui(n, machine, 0, 250);
            Host.B.Ui("Glass", machine);
            foreach (string n in new[] { "PB_Forward", "Scoop" }) Host.B.Ui(n, step3);
            Host.B.Ui("Coll", Host.B.Ui("PurpleBowl", step3));
            gv.decoration = Host.B.Ui("Decoration", view).transform;
            foreach (string n in new[] { "Box", "Flag", "Paster", "Soda", "Toys", "Candy" }) Host.B.Ui(n, gv.decoration.gameObject);
            // GameNextBtn starts hidden.
            gv.nextBtn = Host.B.Ui("GameNextBtn", view, 400, -300, 100, 100, typeof(Image), typeof(UITouchScale));
            gv.nextBtn.SetActive(false);
            gv.sugarParticle = Host.B.Particle("SugarParticle", view);
            // These are seven blank peel sprites, Level3/peel0 to Level3/peel6.
            gv.replacePic = Enumerable.Range(0, 7).Select(i => Host.B.Blank("Level3/peel" + i)).ToArray();
            view.SetActive(true);
            // One frame lets the components start, then StartGame runs and gets 4.2 s for its
            // opening.
            Engine.Step();
            gv.StartGame();
            Engine.RunFor(4.2f);
            return gv;
        }

        /// <summary>Picks the next corn with the given taps on the basket, then peels it with seven taps.</summary>
        static GameObject PeelLevel3Corn(Level3.GameViewController gv, int basketTaps = 1)
        {
            GameObject corn = gv.corns[0].gameObject;
            // Each basket tap is followed by 0.3 s, then 1 s more passes before the seven peel
            // taps.
            for (int i = 0; i < basketTaps; i++) { Pointer.Click(GameObject.Find("Basket")); Engine.RunFor(0.3f); }
            Engine.RunFor(1f);
            for (int i = 0; i < 7; i++) Pointer.Click(corn);
            return corn;
        }

        [Fact]
        public void Level3GameView_BasketTappedTwice_PicksOneCornAndSevenTapsPeelIt()
        {
            GameObject corn = PeelLevel3Corn(Level3View(), 2);
            // corns[0] was taken before the taps, so after two basket taps that same corn is the
            // one peeled, and its seventh tap leaves peel6, the last of the seven sprites.
            Assert.Equal("Level3/peel6", corn.GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void Level3GameView_FromStartGameToThePoppedMachine_ItsButtonOpensTheMachineWithoutPoppingAgain()
        {
            Level3.GameViewController gv = Level3View();
            Transform allgrain = GameObject.Find("Allgrain").transform, machine = GameObject.Find("Machine").transform;
            // For each corn: peel it, wait 2.2 s, tap it to send it on, then wait 2.2 s more.
            for (int c = 0; c < 3; c++)
            {
                GameObject corn = PeelLevel3Corn(gv);
                Engine.RunFor(2.2f);
                Pointer.Click(corn);
                Engine.RunFor(2.2f);
            }
            // each layer: the top button, then 39 kernels pulled into the bowl (SearchGrain's part)
            Button top = GameObject.Find("TopBtn").GetComponent<Button>();
            for (int layer = 0; layer < 3; layer++)
            {
                Assert.True(Engine.RunUntil(() => top.enabled, 10), "no top button for layer " + layer);
                Pointer.Click(top.gameObject);
                // The 39 kernels per layer match the count that Job2 waits for in each layer.
                for (int k = 0; k < 39; k++) Host.B.Ui("Kernel", allgrain.gameObject, 0, 80, 18, 18, typeof(Image));
                Engine.Step();
            }
            Engine.RunFor(3f);
            // the bottle's and then the stick's drag over the bowl (CollisionTriggerTool's part)
            gv.Bottles[0].GetComponent<CollisionTriggerTool>().onHoverCollisionsEvt.Invoke();
            // 6.5 s pass after the bottle before the next button is tapped.
            Engine.RunFor(6.5f);
            Pointer.Click(gv.nextBtn);
            GameObject.Find("MixStick").GetComponent<CollisionTriggerTool>().onHoverCollisionsEvt.Invoke();
            Engine.RunFor(4.5f);
            Pointer.Click(gv.nextBtn);
            Engine.RunFor(2.5f);
            // Each tap then waits its step's time before the next one: 5.5, 6.5, 7.5 and 4.5 s.
            foreach ((string step, float seconds) in new[] { ("Bowl", 5.5f), ("OilBottle", 6.5f), ("Sugar", 7.5f), ("MachineBtn", 4.5f) })
            {
                // Pointer.Click's result is asserted, so a tap that didn't land fails with the
                // step's name.
                Assert.True(Pointer.Click(GameObject.Find(step)), step + " not tapped");
                Engine.RunFor(seconds);
            }
            // After popping, Full_Body holds 40 children.
            Assert.Equal(40, machine.Find("Full_Body").childCount);
            Assert.True(Pointer.Click(GameObject.Find("MachineBtn")));
            Engine.RunFor(2.5f);
            // The count is still 40 after the second tap, so the machine didn't pop again.
            Assert.Equal(40, machine.Find("Full_Body").childCount);
            // The glass has moved past local x 900, which the test takes as the machine having
            // opened.
            Assert.True(machine.Find("Glass").localPosition.x > 900);
        }
    }
}
