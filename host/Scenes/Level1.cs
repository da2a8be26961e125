/*
 * Builds Level1 and Level3 from one method, and a flag adds the level-three pieces, picks the
 * dish's parts and reorders the decoration bars. Registration also adds the Grain and Gem prefabs,
 * so Gem exists before any level scene is loaded. The builder fills GameViewController's fields
 * with a tree of named placeholder images, particle systems, drag tools and colliders. It then
 * builds a separate HUD canvas whose nine toggle bars are handed back to the same controller. Img,
 * Blanks and DragTool keep each piece's sprite named after the piece.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Scenes "Level1" and "Level3" (the popcorn level: Level1.LevelPageManager, Level1.GameUIController,
    /// Level1.GameViewController; Level3 with level3fu set) and the "Grain" prefab. GameView stands for a
    /// camera canvas: scale 0.01, so its local units are the code's canvas units and its world units the
    /// camera's. Draggable tools are plain transforms so their drag goes through the camera.
    /// </summary>
    public static partial class GameScenes
    {
        static partial void RegisterLevel1()
        {
            // Each lambda captures its flag, and the whole level is rebuilt each time the scene
            // loads.
            SceneManager_Register("Level1", () => Level(false));
            SceneManager_Register("Level3", () => Level(true));
            Resources.RegisterPrefab("Grain", go =>
            {
                // A Rigidbody2D added with default settings is dynamic, so a grain falls under
                // gravity once instantiated.
                go.AddComponent<Image>().sprite = B.Blank("grain");
                go.AddComponent<Rigidbody2D>();
            });
            // The gem prefab EatCotton (Level1, Level3) and EatCottons (Level2) reference: ten gems and a coin.
            Resources.RegisterPrefab("Gem", go =>
            {
                // gem_0 shows until DisplaySpriteFrames swaps in another frame from its list.
                go.AddComponent<SpriteRenderer>().sprite = B.Blank("gem_0");
                go.AddComponent<DisplaySpriteFrames>().displaySpriteList = Blanks("gem_0", "gem_1", "gem_2", "gem_3", "gem_4", "gem_5", "gem_6", "gem_7", "gem_8", "gem_9", "coin");
            });
            // Fallback for the input blocker the level shows; the popups helper's registration (later) replaces it.
        }

        static void SceneManager_Register(string name, System.Action build) =>
            UnityEngine.SceneManagement.SceneManager.RegisterScene(name, build);

        /// <summary>
        /// Returns one sprite per name, in the order given, so an index into the result matches the
        /// name's position.
        /// </summary>
        static Sprite[] Blanks(params string[] names)
        {
            Sprite[] s = new Sprite[names.Length];
            for (int i = 0; i < names.Length; i++) s[i] = B.Blank(names[i]);
            return s;
        }

        /// <summary>
        /// Every piece gets a 100 x 100 rect and the sprite named after it. The sprite is set
        /// before SetActive, so even an inactive piece carries its art.
        /// </summary>
        static GameObject Img(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
        {
            GameObject go = B.Ui(name, parent, x, y, 100, 100, typeof(Image));
            go.GetComponent<Image>().sprite = B.Blank(name);
            go.SetActive(active);
            return go;
        }

        /// <summary>A draggable tool (plain transform, dragged through the camera) aimed at the given colliders.</summary>
        static CollisionTriggerTool DragTool(string name, GameObject parent, float x, float y, params Collider2D[] targets)
        {
            // Both components sit on an object without a RectTransform. CollisionTriggerTool's
            // colliders field gets the targets array as passed.
            GameObject go = B.Go(name, parent, typeof(UGUIDrag), typeof(CollisionTriggerTool));
            go.transform.localPosition = new Vector3(x, y, 0);
            CollisionTriggerTool t = go.GetComponent<CollisionTriggerTool>();
            t.colliders = targets;
            return t;
        }

        static void Level(bool level3)
        {
            B.Camera();
            B.Go("LevelPageManager", null, typeof(Level1.LevelPageManager));
            B.Particle("leveldone");
            B.Particle("tooldone_fullscreen");
            B.Particle("tool_small");

            // ---- the game view (a camera canvas)
            GameObject view = B.Go("GameView", null, typeof(RectTransform), typeof(Canvas));
            // Worked example: the bowl at canvas x -1000 lies at world x -10. With orthographic
            // size 5, the camera sees world y from -5 to 5, which is canvas y -500 to 500. So
            // parts at y -1500 start well below the view.
            view.transform.localScale = Vector3.one * 0.01f;
            view.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            Level1.GameViewController g = view.AddComponent<Level1.GameViewController>();
            g.bg = Img("Bg", view).transform;
            g.bg.GetComponent<Image>().raycastTarget = false;   // decorates: a tap on the dish over it eats
            // Only Level3 gets an FU here; in Level1, level3fu is never assigned.
            if (level3) g.level3fu = B.Go("FU", view, typeof(FU)).GetComponent<FU>();
            g.sugarParticle = B.Particle("SugarParticle", view);
            g.sugarParticle.gameObject.SetActive(false);
            g.chooseStar = B.Particle("ChooseStar", view);
            g.colorfstart = B.Particle("ColorfulStar", view);
            g.smallstar = B.Particle("SmallStar", view);
            g.star = B.Particle("Star", view);

            GameObject make = B.Ui("Make", view);
            g.make = make.transform;
            GameObject step1 = B.Ui("Step1", make);
            GameObject step2 = B.Ui("Step2", make);
            GameObject step3 = B.Ui("Step3", make);
            // TopBtn is built with no target or method, so it has no persistent call.
            B.Button("TopBtn", make, null, null, 0, 300);

            // step1: plate, basket with three corns (buttons)
            Img("Plate", step1, -600, -300);
            GameObject basket = Img("Basket", step1, 0, 600);
            basket.AddComponent<Button>();
            for (int i = 0; i < 3; i++)
            {
                // The three corns sit at x -60, 0 and 60 in the basket, and they go into g.corns
                // in that order (Corn1 to Corn3).
                GameObject corn = Img("Corn" + (i + 1), basket, -60 + 60 * i, 0);
                corn.AddComponent<Button>();
                g.corns.Add(corn.transform);
            }
            g.replacePic = Blanks("corn_0", "corn_1", "corn_2", "corn_3", "corn_4", "corn_5", "corn_6");

            // step2: three husk layers of 40 kernels (holder i / kernel "i"), the searcher, the bowl
            for (int l = 0; l < 3; l++)
            {
                // Each layer has 40 holders, where holder k sits at x 40 + 6k, from 40 for k 0 to
                // 274 for k 39. The kernel image is named only by its index, "0" to "39".
                GameObject layer = B.Ui("Layer" + (l + 1), step2);
                Img("Cob", layer);
                GameObject holders = B.Ui("Kernels", layer);
                for (int k = 0; k < 40; k++)
                {
                    GameObject holder = B.Ui("Holder" + k, holders, 40 + 6 * k, 0);
                    Img(k.ToString(), holder);
                }
            }
            // The collider is sized in the object's local units, so 10 x 10 under the 0.01 view
            // scale is 0.1 x 0.1 world units.
            GameObject search = B.Go("SearchGrain", step2, typeof(SearchGrain), typeof(BoxCollider2D));
            search.GetComponent<BoxCollider2D>().size = new Vector2(10, 10);
            search.GetComponent<BoxCollider2D>().isTrigger = true;
            // The child's name follows the flag ("Game3" or "Level1"), and its FU goes into
            // SearchGrain's isinlevel3 field.
            GameObject searchFu = B.Go(level3 ? "Game3" : "Level1", search, typeof(FU));
            SearchGrain sg = search.GetComponent<SearchGrain>();
            sg.isinlevel3 = searchFu.GetComponent<FU>();
            List<string> rain = new List<string>();
            // Names rainbow_grain_0 to rainbow_grain_39, one sprite per kernel index.
            for (int k = 0; k < 40; k++) rain.Add("rainbow_grain_" + k);
            sg.rainFourty = Blanks(rain.ToArray());

            GameObject bowl = Img("Bowl", step2, -1000, -200);
            bowl.tag = "Bowl";
            BoxCollider2D bowlCol = bowl.AddComponent<BoxCollider2D>();
            bowlCol.size = new Vector2(200, 200);
            // Tagged "Bowl" and 200 x 200, the bowl's collider starts disabled, so nothing
            // collides with it until code enables it. The bottles and the mix stick both aim at
            // it.
            bowlCol.enabled = false;
            B.Ui("Allgrain", bowl);
            B.Ui("full", bowl);
            Img("B_shadow", bowl);

            // the colour board and its four bottles
            GameObject board = Img("ColorBoard", view, 1500, 100);
            g.colorBoard = board.transform;
            board.GetComponent<Image>().raycastTarget = false;   // decorates: StirColor leaves it over the dish
            GameObject water = B.Ui("Water", board);
            foreach (string c in new[] { "Green", "Red", "Blue", "Purple" })
            {
                // One hidden water image per colour under the board.
                Img(c, water, 0, 0, false);
                // Count is read before Add, so Green lands at -150, Red at -50, Blue at 50 and
                // Purple at 150.
                g.Bottles.Add(DragTool(c, board, -150 + 100 * g.Bottles.Count, 0, bowlCol).transform);
            }
            g.colorCornSprite = Blanks("corn_green", "corn_red", "corn_blue", "corn_purple");
            // The two lists run in opposite colour orders: index 0 is green in colorCornSprite and
            // purple in rb_Popcorn.
            g.rb_Popcorn = Blanks("popcorn_purple", "popcorn_blue", "popcorn_red", "popcorn_green");

            // step3: machine, oil, sugar, mixing stick, scoop, purple bowl
            GameObject machine = Img("Machine", step3, 1500, 0);
            machine.tag = "Machine";
            foreach (string e in new[] { "M_Edge_r", "M_Edge_l", "M_Edge_b" })
            {
                BoxCollider2D ec = Img(e, machine).AddComponent<BoxCollider2D>();
                // The machine's three edge colliders start disabled.
                ec.enabled = false;
            }
            Img("Cover", machine, 0, 200);
            B.Ui("Full", machine);
            B.Ui("Full_Body", machine);
            Img("Glass", machine);
            Img("MachineBtn", machine, 0, -200);   // after the popcorn: the code brings it to the machine's centre over it
            GameObject pot = Img("Pot", machine, 0, -300);
            // The scoop drag tool targets this 300 x 300 pot collider.
            pot.AddComponent<BoxCollider2D>().size = new Vector2(300, 300);
            B.Ui("back", machine);
            GameObject boxPiece = B.Ui("Piece", pot);
            foreach (string c in new[] { "green", "red", "blue", "purple" }) Img(c, boxPiece);
            Img("BtnRed", step3);
            GameObject oil = Img("OilBottle", step3, 1500, 0);
            Img("FlowOil", oil, 0, 0, false);
            Img("Content", oil);
            Img("Sugar", step3, 1500, 0);
            DragTool("MixStick", step3, 1500, 0, bowlCol);
            CollisionTriggerTool scoop = DragTool("Scoop", step3, 1500, 0, pot.GetComponent<BoxCollider2D>());
            // The scoop's UGUIDrag starts disabled, so it can't be dragged until something enables
            // it.
            scoop.GetComponent<UGUIDrag>().enabled = false;
            GameObject piece = Img("Piece", scoop.gameObject);
            foreach (string c in new[] { "green", "red", "blue", "purple" }) Img(c, piece);
            B.Ui("Tri", scoop.gameObject);
            Img("PurpleBowl", step3, 600, -300);

            // decoration parts (the box first) and the rainbow parts
            GameObject deco = B.Ui("Decoration", view);
            g.decoration = deco.transform;
            // At canvas x -1500 (world -15) the box waits far to the left of the view.
            GameObject box = Img("Box", deco, -1500, 0);
            Img("Forward", box);
            // in the bars' order, which the dish copies by child index. Flag and Toys come in along y; Paster,
            // Soda and Candy only along x, so they wait at table height
            Img("Flag", deco, 0, -1500);
            Img("Paster", deco, 1500, 0);
            Img("Soda", deco, 1500, -100);
            Img("Toys", deco, 0, -1500);
            Img("Candy", deco, 1500, 100);
            GameObject rainbowDec = B.Ui("RainbowDec", view);
            g.RainbowDec = rainbowDec.transform;
            // Ears, Eyes and Horn all wait at canvas y -1500, below the view.
            foreach (string p in new[] { "Ears", "Eyes", "Horn" }) Img(p, rainbowDec, 0, -1500);
            g.boxTexture = Blanks("box_0", "box_1", "box_2");
            g.flagTexture = Blanks("flag_1", "flag_2");
            g.pasterTexture = Blanks("paster_1", "paster_2");
            g.sodaTexture = Blanks("soda_1", "soda_2");
            g.toysTexture = Blanks("toys_1", "toys_2");
            g.candyTexture = Blanks("1", "2");
            g.earTexture = Blanks("ear_1", "ear_2");
            g.eyeTexture = Blanks("eye_1", "eye_2");
            g.hornTexture = Blanks("horn_1", "horn_2");
            // BoxFront is a world SpriteRenderer, not a UI Image, placed at local y -800 under the
            // view.
            GameObject boxFront = B.Sprite("BoxFront", view, 0, -800, 1, 1, false);
            g.boxFront = boxFront.transform;
            g.flagFront = Img("FlagFront", view, 0, -900).transform;
            g.BtnChose = Img("BtnChose", view, 0, -1000).transform;
            g.GreenBtn = Img("GreenBtn", view, 0, -1000).transform;
            g.shopBtn = Img("ShopBtn", view, 0, -1000).transform;
            // These four stay visible but are not raycast targets, so taps pass through them.
            foreach (Transform mark in new[] { g.flagFront, g.BtnChose, g.GreenBtn, g.shopBtn }) mark.GetComponent<Image>().raycastTarget = false;

            // the next and back buttons of the view's own steps
            g.nextBtn = Img("GameNextBtn", view, 400, -300, false);
            g.nextBtn.AddComponent<UITouchScale>();
            g.backBtn = Img("BackBtn", view, -400, -300, false).transform;
            g.backBtn.gameObject.AddComponent<UITouchScale>();

            // the finished dish (container) and the eating page
            GameObject container = B.Ui("Container", view);
            g.container = container.transform;
            // This object shares the name "Decoration" with the parts tray; the two are told apart
            // only by their parents.
            GameObject dish = B.Ui("Decoration", container);
            dish.SetActive(false);
            B.Sprite("Plate", dish, 0, 0, 1, 1, false);
            GameObject dishBox = B.Sprite("Box", dish, 0, 0, 1, 1, false);
            GameObject corns = B.Ui("corns", dishBox);
            foreach (string c in new[] { "green", "red", "blue", "purple" }) B.Sprite(c, corns, 0, 0, 1, 1, false);
            // Level3's dish gets Inside and Front under the box plus the three rainbow parts.
            // Level1's dish gets the five other parts.
            if (level3)
            {
                B.Ui("Inside", dishBox);
                B.Sprite("Front", dishBox, 0, 0, 1, 1, false);
                foreach (string p in new[] { "Ears", "Eyes", "Horn" }) B.Sprite(p, dish, 0, 0, 1, 1, false);
            }
            else
            {
                foreach (string p in new[] { "Flag", "Paster", "Soda", "Toys", "Candy" }) B.Sprite(p, dish, 0, 0, 1, 1, false);
            }

            g.e_Botton = Img("EatBottom", view, 0, -300, false).transform;
            // the code scales Tap to eat up 80 to 110 times: it sits in a holder scaled down as much
            GameObject tapHolder = B.Ui("TapToEatHolder", view);
            // Worked example: at the code's scale of 100, the holder's 0.01 brings TapToEat back
            // to scale 1 relative to the view.
            tapHolder.transform.localScale = Vector3.one * 0.01f;
            GameObject tap = Img("TapToEat", tapHolder, 0, 0, false);
            tap.AddComponent<DisplaySpriteFrames>().displaySpriteList = Blanks("tap_0", "tap_1");
            Img("Glow", tap);
            // A click on the tap image calls GameViewController.tapToEatButton through a
            // persistent call.
            tap.AddComponent<Button>().onClick.AddPersistentCall(g, "tapToEatButton");
            g.tapToEat = tap;
            g.eatPicPop = B.Particle("EatPicPop", view).gameObject;
            g.eatPicPop.SetActive(false);
            // the dish to eat: a 512 x 512 canvas at 100 pixels a unit, centred on the camera
            GameObject eatPic = B.Go("EatPic", null, typeof(RenderTexturePainter), typeof(PaintCompleteChecker));
            g.eatPic = eatPic;
            // The eater starts inactive, and it paints through the single RenderTexturePainter on
            // EatPic.
            GameObject eater = B.Go("Eat", eatPic, typeof(EatCotton));
            eater.SetActive(false);
            EatCotton ec2 = eater.GetComponent<EatCotton>();
            ec2.painterCanvas = new[] { eatPic.GetComponent<RenderTexturePainter>() };
            ec2.click = B.Particle("Click", eater);
            ec2.boom = B.Particle("Boom", eater);
            ec2.parent = B.Go("Gems", eater).transform;
            ec2.botton = B.Go("GemTarget", eater).transform;
            ec2.lizi = B.Go("Lizi", eater);
            ec2.rainBow = B.Sprite("RainBow", eater, 0, 0, 1, 1, false);
            ec2.rainBow1 = B.Sprite("RainBow1", eater, 0, 0, 1, 1, false);
            ec2.rainBow2 = B.Sprite("RainBow2", eater, 0, 0, 1, 1, false);
            ec2.rainBow3 = B.Sprite("RainBow3", eater, 0, 0, 1, 1, false);
            ec2.rainBow4 = B.Sprite("RainBow4", eater, 0, 0, 1, 1, false);
            // Gem was registered in RegisterLevel1, which runs before any scene loads, so this
            // load finds the prefab.
            ec2.gem = Resources.Load<GameObject>("Gem");

            // ---- the level HUD
            GameObject canvas = B.Canvas("Canvas", typeof(Level1.GameUIController), typeof(CommUIButtonController));
            canvas.tag = "Canvas";
            CommUIButtonController comm = canvas.GetComponent<CommUIButtonController>();
            // the top buttons wait above the screen; ShowUI drops them to 70 below the top edge
            GameObject top = B.Ui("Top_Anchor", canvas, 0, 384);
            B.Button("HomeBtn", top, comm, "OnClickHomeButton", -400, 100);
            B.Button("StoreBtn", top, comm, "OnClickStore", -300, 100);
            B.Button("MoreBtnInGame", top, null, null, 300, 100).gameObject.AddComponent<MoreGameButton>();
            B.Button("ShareBtn", top, comm, "OnClickShareButton", 400, 100).gameObject.AddComponent<UITouchScale>();
            B.Button("NextBtn", canvas, null, null, 400, -300).gameObject.AddComponent<UITouchScale>();
            GameObject hand = B.Ui("HandUITip", canvas);
            Img("Hand", hand).GetComponent<Image>().raycastTarget = false;   // decorates: a drag begun on the item goes past it
            hand.SetActive(false);
            Img("HandClickTip", canvas, 0, 0, false);
            GameObject bottom = B.Ui("Bottom_Anchor", canvas);
            GameObject second = B.Ui("SecondBar", bottom);
            B.Ui("Content", B.Ui("Viewport", B.Ui("ScrollBar", second)));
            B.Ui("CloseBtn", second);
            GameObject icons = B.Ui("SecondIcons", bottom);
            // Bars are created in this order, so their child index under SecondIcons follows the
            // array. Level3 moves Ears, Eyes and Horn right after Box.
            string[] bars = level3 ? new[] { "Box", "Ears", "Eyes", "Horn", "Flag", "Paster", "Soda", "Toys", "Candy" }
                                   : new[] { "Box", "Flag", "Paster", "Soda", "Toys", "Candy", "Ears", "Eyes", "Horn" };
            Dictionary<string, string> prefix = new Dictionary<string, string>
            {
                { "Box", "box_icon_" }, { "Flag", "flag_icon_" }, { "Paster", "paster_icon_" }, { "Soda", "soda_icon_" },
                { "Toys", "toys_icon_" }, { "Candy", "candy_icon_" }, { "Ears", "ear_icon_" }, { "Eyes", "eye_icon_" }, { "Horn", "horn_icon_" }
            };
            Dictionary<string, Transform> barOf = new Dictionary<string, Transform>();
            foreach (string b in bars)
            {
                GameObject bar = B.Ui(b + "Icons", icons, 0, 0, 600, 100, typeof(HorizontalLayoutGroup), typeof(ToggleGroup));
                barOf[b] = bar.transform;
                string[] items = { "None", "1", "2" };
                // Each bar holds None, 1 and 2 at x -150, 0 and 150. Each item's icon sprite is
                // the bar's prefix plus the item, e.g. "box_icon_None".
                for (int n = 0; n < items.Length; n++)
                {
                    string item = items[n];
                    GameObject it = B.Ui(item, bar, -150 + 150 * n, 0, 100, 100, typeof(Image), typeof(Toggle), typeof(ToolIconButton));
                    it.GetComponent<Image>().sprite = B.Blank(prefix[b] + item);
                    it.GetComponent<Toggle>().isOn = false;
                    // All three toggles in a bar share its ToggleGroup and start off.
                    it.GetComponent<Toggle>().group = bar.GetComponent<ToggleGroup>();
                    if (item == "2")
                    {
                        // the second item of each bar is sold with the decorations (IAP lock)
                        ToolIconButton lockBtn = it.GetComponent<ToolIconButton>();
                        lockBtn.lockType = ToolIconButton.LockType.Iap;
                        // Worked example: the second Horn item in Level3 gets the id
                        // "Level3_Horn_2".
                        lockBtn.id = (level3 ? "Level3_" : "Level1_") + b + "_2";
                        lockBtn.iapUnlockSprite = B.Blank("lock_iap");
                    }
                }
            }
            // The fields are filled by name from barOf, so the bar order chosen above does not
            // change which bar each field gets.
            g.boxBar = barOf["Box"]; g.flagBar = barOf["Flag"]; g.pasterBar = barOf["Paster"]; g.sodaBar = barOf["Soda"];
            g.toysBar = barOf["Toys"]; g.candyBar = barOf["Candy"]; g.earBar = barOf["Ears"]; g.eyesBar = barOf["Eyes"]; g.hornBar = barOf["Horn"];
        }
    }
}
