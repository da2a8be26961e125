/*
 * Builds the pony cotton-candy level at runtime by registering a builder that creates every scene
 * object in code and fills the fields of GameControl, jieTu and EatCottons with them. The builder
 * works top-down: layers, then camera, page manager and particles, then GameControl on GameView
 * and the UI canvas, then the world objects, then the tool groups. Helpers each build one kind of
 * tool and wire its Unity events by method name to GameControl, passing the tool or toggle as the
 * argument. Order matters: objects another helper reads (the machine mouth, the part targets, the
 * sugar and icon bars) are built before that helper runs.
 */
using System;
using Bone2D;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The "Level2" scene (the pony cotton-candy level): Level2.LevelPageManager, Level2.GameUIController on the
    /// Canvas and GameControl on "GameView", with the objects they read and the inspector wiring of their tools.
    /// </summary>
    public static partial class GameScenes
    {
        static partial void RegisterLevel2()
        {
            // Only records Level2Scene under the "Level2" name; nothing is built until that
            // builder is invoked.
            UnityEngine.SceneManagement.SceneManager.RegisterScene("Level2", Level2Scene);
        }

        static void Level2Scene()
        {
            // The project's user layers the level's stickers and their drop zones use.
            Engine.DefineLayer("captrue", 8);
            Engine.DefineLayer("loliip", 9);
            Engine.DefineLayer("rainBow", 10);
            Engine.DefineLayer("other", 11);

            B.Camera();
            // The page manager sits at the root with no parent, apart from the game view and
            // canvas.
            Level2.LevelPageManager page = B.Go("LevelPageManager", null, typeof(Level2.LevelPageManager)).GetComponent<Level2.LevelPageManager>();
            B.Particle("leveldone");
            B.Particle("tooldone_fullscreen");
            B.Particle("tool_small");

            // GameControl is the target of almost every persistent call wired below, so it is
            // fetched once and passed to each helper.
            GameObject view = B.Go("GameView", null, typeof(GameControl));
            GameControl gc = view.GetComponent<GameControl>();
            GameObject canvas = B.Canvas("Canvas", typeof(Level2.GameUIController), typeof(CommUIButtonController));
            canvas.tag = "Canvas";
            CommUIButtonController comm = canvas.GetComponent<CommUIButtonController>();

            // ---- top buttons, Next, hand tips (BaseGameUIController) ----
            // the top buttons wait above the screen; ShowUI drops them to 70 below the top edge
            GameObject top = B.Ui("Top_Anchor", canvas, 0, 384);
            // The top-bar buttons call CommUIButtonController methods by name; only MoreBtnInGame
            // has no target and gets its behaviour from MoreGameButton.
            B.Button("HomeBtn", top, comm, "OnClickMapButton", -400, 100);
            B.Button("StoreBtn", top, comm, "OnClickStore", 400, 100);
            B.Button("MoreBtnInGame", top, null, null, 300, 100).gameObject.AddComponent<MoreGameButton>();
            Button share = B.Button("ShareBtn", top, comm, "OnClickShareButton", 200, 100);
            share.gameObject.AddComponent<UITouchScale>();
            B.Ui("NextBtn", canvas, 400, -300, 100, 100, typeof(Image), typeof(UITouchScale));
            // Both hand tips are small images; HandUITip's icon ignores raycasts so it never
            // blocks a click on what lies beneath it.
            B.Ui("Icon", B.Ui("HandUITip", canvas), 0, 0, 50, 50, typeof(Image)).GetComponent<Image>().raycastTarget = false;
            B.Ui("HandClickTip", canvas, 0, 0, 50, 50, typeof(Image)).SetActive(false);

            // ---- the world: machine, pony, stickers, eating ----
            GameObject machineRoot = B.Go("MachineRoot", view);
            GameObject machine = B.Sprite("Machine", machineRoot, 0, -2.37f, 1, 1, false);
            machine.AddComponent<Armature>();
            // At scale zero the machine and every child, the cotton frames and the mouth included,
            // draw at no size until something scales the machine up.
            machine.transform.localScale = Vector3.zero;
            gc.machine = machine.transform;
            gc.cottonInMachine = Frames(B.Sprite("CottonInMachine", machine, 0, 0, 1, 1, false));
            gc.cottonInMachine1 = Frames(B.Sprite("CottonInMachine1", machine, 0, 0, 1, 1, false));
            gc.sugarInMachine = Frames(B.Sprite("SugarInMachine", machine, 0, 0, 1, 1, false));
            // Where the bowl is poured and the stick is spun: on the machine, so it goes when the machine is put away.
            GameObject mouth = B.Sprite("MachineMouth", machine, 0, 2.37f, 4, 4);
            gc.shelf = B.Sprite("Shelf", view, 4, 0, 1, 1, false).GetComponent<SpriteRenderer>();
            // The generic Inactive deactivates the object but hands back the Transform, so the
            // field gets the component and the object starts hidden.
            gc.cottonSilkHead = Inactive(Frames(B.Sprite("CottonSilkHead", view, 0, -1, 1, 1, false)).transform);
            gc.cottonSilkHair = Inactive(Frames(B.Sprite("CottonSilkHair", view, 0, -1, 1, 1, false)).transform);
            gc.cottonSilkHorn = Inactive(Frames(B.Sprite("CottonSilkHorn", view, 0, -1, 1, 1, false)).transform);
            gc.sugarPutPartical = Inactive(B.Go("SugarPutPartical", view));
            gc.cottonBarPartical = Inactive(B.Go("CottonBarPartical", view));
            gc.machinePartical = Inactive(B.Go("MachinePartical", view));
            gc.rotatePartical = Inactive(B.Go("RotatePartical", view));
            gc.machineLittlePartical = Inactive(B.Go("MachineLittlePartical", view));
            gc.addPartical = B.Particle("AddPartical", view);

            GameObject horses = B.Go("Horses", view);
            GameObject horse = B.Go("horse1", horses);
            // Plate is a sibling of horse1 rather than its child, so it is not hidden by the
            // horse's zero scale and does not shift the horse's child indices.
            B.Sprite("Plate", horses, 0, -3, 1, 1, false);
            horse.transform.localScale = Vector3.zero;
            gc.horse = horse.transform;
            // Children 0..6 are hidden for the photo.
            B.Sprite("Body", horse, 0, 0, 1, 1, false);
            // The three targets have alpha 0, so they are invisible; their colliders are the drop
            // points the Part tools test against.
            GameObject headTarget = Faded(B.Sprite("HeadTarget", horse, -1.5f, 1.5f, 1.5f, 1.5f));
            GameObject hairTarget = Faded(B.Sprite("HairTarget", horse, 0, 2.5f, 1.5f, 1.5f));
            GameObject hornTarget = Faded(B.Sprite("HornTarget", horse, 1.5f, 3f, 1.5f, 1.5f));
            // Each part's frames sit at the same local point as its target, so a part placed on
            // the pony shows exactly where it was dropped.
            gc.horseHead = Frames(B.Sprite("HorseHead", horse, -1.5f, 1.5f, 1, 1, false));
            gc.horseHair = Frames(B.Sprite("HorseHair", horse, 0, 2.5f, 1, 1, false));
            gc.horseHorn = Frames(B.Sprite("HorseHorn", horse, 1.5f, 3f, 1, 1, false));
            gc.eye = Frames(B.Sprite("Eye", horse, -1, 1, 1, 1, false));
            gc.stick = Frames(B.Sprite("Stick", horse, 0, -1, 1, 1, false));
            gc.bow = Frames(B.Sprite("Bow", horse, 0, 2, 1, 1, false));
            gc.horseSticker = Faded(B.Sprite("HorseSticker", horse, 0, -1, 1, 1, false)).transform;
            gc.lollipopStickerContainer = B.Go("LollipopStickers", horse).transform;
            gc.rainBowStickerContainer = B.Go("RainBowStickers", horse).transform;
            gc.otherStickerContainer = B.Go("OtherStickers", horse).transform;
            // Drop zones: a sticker stays only where its centre is over the zone of its kind.
            Layer(B.Sprite("LollipopZone", horse, 0, 1, 2, 2, true), "loliip");
            Layer(B.Sprite("RainBowZone", horse, 0, 1, 2, 2, true), "rainBow");
            Layer(B.Sprite("OtherZone", horse, 0, 1, 2, 2, true), "other");
            GameObject face = B.Go("Face", view);
            B.Go("FaceMask0", face);
            B.Go("FaceMask1", face);
            gc.face = face;
            // Sticker start points, in world space: top-left (-4, 3), top-right (4, 3) and
            // bottom-centre (0, -4).
            gc.insStickerPos = new[] { B.Go("StickerFrom0", view).transform, B.Go("StickerFrom1", view).transform, B.Go("StickerFrom2", view).transform };
            gc.insStickerPos[0].position = new Vector3(-4, 3, 0);
            gc.insStickerPos[1].position = new Vector3(4, 3, 0);
            gc.insStickerPos[2].position = new Vector3(0, -4, 0);
            // The template is kept inactive; the field holds its GameObject rather than its
            // DisplaySpriteFrames.
            gc.stickerPrefab = Inactive(Frames(B.Sprite("StickerTemplate", view, 0, 0, 1, 1, false))).gameObject;

            // This one object is shared: jieTu.eatPic and EatCottons' painter both point to it,
            // and GameControl keeps it hidden at first.
            GameObject eatPic = B.Sprite("EatPic", view, 0, 0, 1, 1, false);
            eatPic.AddComponent<RenderTexturePainter>();
            eatPic.AddComponent<PaintCompleteChecker>();
            B.Go("EatPicShade", eatPic);
            gc.eatPic = Inactive(eatPic);

            // ---- first bar: the three click tools (head opens the machine, hair and horn their sugar) ----
            GameObject left = B.Ui("Left_Anchor", canvas, -412, 0, 200, 768);
            GameObject firstBar = B.Ui("FirstBar", left, -130, 0, 200, 600);
            GameObject shelfUi = B.Ui("SugarShelf", canvas, 300, 0, 400, 600);
            // The sugar bars are built before the click tools because the hair and horn tools pass
            // their bar as the call argument. The head bar also becomes the scroll content.
            gc.headSugarBar = SugarBar(shelfUi, "HeadSugarIcons", "HeadSugar", gc);
            gc.hairSugarBar = SugarBar(shelfUi, "HairSugarIcons", "HairSugar", gc);
            gc.hornSugarBar = SugarBar(shelfUi, "HornSugarIcons", "HornSugar", gc);
            gc.scrollcontrol = B.Ui("SugarScroll", shelfUi, 0, 0, 100, 100, typeof(scrollControl)).GetComponent<scrollControl>();
            gc.scrollcontrol.content = (RectTransform)gc.headSugarBar;
            // Only the head tool has touchEnable set and calls HeadToolControl with no argument.
            // Hair and horn call LeftToolClick with their own sugar bar, at y 0 and -150.
            gc.headTool = ClickTool(firstBar, "HeadTool", 150, true, gc, "HeadToolControl", null);
            gc.hairTool = ClickTool(firstBar, "HairTool", 0, false, gc, "LeftToolClick", gc.hairSugarBar);
            gc.hornTool = ClickTool(firstBar, "HornTool", -150, false, gc, "LeftToolClick", gc.hornSugarBar);

            GameObject bowls = B.Ui("Bowls", canvas, 0, 0, 10, 10);
            // All three bowls test the same mouth collider, so any bowl dragged over the machine
            // triggers SugarPutIn with itself as the argument.
            gc.headSugarBow = Bowl(bowls, "HeadSugarBow", mouth, gc);
            gc.hairSugarBow = Bowl(bowls, "HairSugarBow", mouth, gc);
            gc.hornSugarBow = Bowl(bowls, "HornSugarBow", mouth, gc);
            GameObject sticks = B.Ui("Sticks", canvas, 0, 0, 10, 10);
            // The out argument writes the cotton child straight into GameControl's field. The
            // sticks reuse the first-bar tool names but live under Sticks.
            gc.makeHeadBar = CottonStick(sticks, "HeadTool", mouth, gc, out gc.headCottonInBar);
            gc.makeHairBar = CottonStick(sticks, "HairTool", mouth, gc, out gc.hariCottonInBar);
            gc.makeHornBar = CottonStick(sticks, "HornTool", mouth, gc, out gc.hornCottonInBar);

            // The start button is wired to GameControl.StartButton before being hidden, so the
            // call survives while it is inactive.
            Button start = B.Button("StartButton", canvas, gc, "StartButton", 0, -100);
            gc.startButton = Inactive(start.gameObject);
            gc.clickHandTip = Inactive(B.Ui("ClickHandTip", canvas, 0, 0, 50, 50, typeof(Image)));
            gc.clickHandTip.GetComponent<Image>().raycastTarget = false;
            gc.rotateHandTip = Inactive(B.Ui("RotateHandTip", canvas, 0, 0, 50, 50, typeof(Image)));

            // ---- putting the parts on the pony ----
            GameObject addUI = B.Ui("AddUI", canvas, 350, 0, 300, 600);
            addUI.transform.localScale = Vector3.zero;
            B.Ui("AddUIBg", addUI, 0, 0, 300, 600, typeof(Image)).GetComponent<Image>().raycastTarget = false;
            B.Ui("AddUITitle", addUI, 0, 250, 300, 80);
            // Each part gets its own invisible target from the horse; only the head part has
            // touchEnable set.
            gc.horseHeadTool = Part(addUI, "Head", 150, headTarget, true, gc, out gc.addHead);
            gc.horseHairTool = Part(addUI, "Hair", 0, hairTarget, false, gc, out gc.addHair);
            gc.horseHornTool = Part(addUI, "Horn", -150, hornTarget, false, gc, out gc.addHorn);
            // AddUI1 is an empty panel at the same spot and also starts at scale zero.
            GameObject addUI1 = B.Ui("AddUI1", canvas, 350, 0, 300, 600);
            addUI1.transform.localScale = Vector3.zero;
            gc.addUI = addUI.transform;
            gc.addUI1 = addUI1.transform;

            // ---- decorating: two tab panels, one shared strip, six icon bars ----
            GameObject downUI = B.Ui("DownUI", canvas, 0, -500, 1024, 200);
            gc.downUI = downUI.transform;
            gc.secondContent = (RectTransform)B.Ui("SecondContent", downUI, 0, 0, 900, 150).transform;
            // The icon bars live under the world GameView, far off at (2000, 2000) and inactive.
            // Lollipop, other and rainbow pass true, so their toggles also carry a sprite child.
            gc.eyeBar = IconBar(view, "EyeIcons", "Eye", false, gc, "ChangeEye");
            RectTransform lollipopBar = IconBar(view, "LollipopIcons", "Lollipop", true, gc, "AddLollipop");
            RectTransform otherBar = IconBar(view, "OtherIcons", "Other", true, gc, "AddOther");
            gc.rainBowBar = IconBar(view, "RainBowIcons", "RainBow", true, gc, "AddRainBow");
            RectTransform stickerBar = IconBar(view, "StickerIcons", "Sticker", false, gc, "ChangeSticker");
            RectTransform bowBar = IconBar(view, "BowIcons", "Bow", false, gc, "ChangeBow");
            // Index order of toggleIcon: 0 eye, 1 lollipop, 2 other, 3 rainbow, 4 sticker, 5 bow.
            // This matches the order the tabs are laid out across the two panels.
            gc.toggleIcon = Array.ConvertAll(new[] { gc.eyeBar, lollipopBar, otherBar, gc.rainBowBar, stickerBar, bowBar },
                b => b.GetComponent<ToggleGroup>());
            // The first panel clears with ClearAll and the second with ClearAll1; each tab shows
            // its own bar through ShowSecondBar.
            gc.FirstDecorationUI = TabPanel(left, "FirstDecorationUI", gc, "ClearAll", ("EyeTab", gc.eyeBar), ("LollipopTab", lollipopBar), ("OtherTab", otherBar));
            gc.SecondDecorationUI = TabPanel(left, "SecondDecorationUI", gc, "ClearAll1", ("RainBowTab", gc.rainBowBar), ("StickerTab", stickerBar), ("BowTab", bowBar));

            // ---- photo and eating ----
            // the code scales Tap to eat up 90 to 110 times: it sits in a holder scaled down as much
            GameObject tapHolder = B.Ui("TapToEatHolder", canvas, 0, -250);
            // A holder scale of 0.01 times a button scale of 90 to 110 gives an on-screen size of
            // 0.9 to 1.1.
            tapHolder.transform.localScale = Vector3.one * 0.01f;
            GameObject tap = B.Button("TapToEat", tapHolder, gc, "tapToEatButton").gameObject;
            tap.AddComponent<DisplaySpriteFrames>();
            B.Ui("TapToEatHand", tap, 0, 0, 50, 50);
            gc.tapToEat = Inactive(tap);
            gc.returnToHome = Inactive(B.Button("ReturnToHome", canvas, gc, "returnHome", -400, -300).gameObject);

            // The photo panel is 768 by 1136, with its mask laid out at 1024 by 768.
            GameObject shot = B.Ui("JieTu", canvas, 0, 0, 768, 1136, typeof(jieTu));
            jieTu jt = shot.GetComponent<jieTu>();
            jt.mask = B.Ui("Mask", shot, 0, 0, 1024, 768, typeof(Image)).GetComponent<Image>();
            jt.container = B.Ui("Container", shot).transform;
            jt.pic = B.Ui("Pic", jt.container.gameObject, 0, 0, 768, 1136, typeof(RawImage), typeof(AspectRatioFitter)).GetComponent<RawImage>();
            jt.photoIn = (RectTransform)B.Ui("PhotoIn", jt.container.gameObject).transform;
            jt.eatPic = eatPic;
            // The capture camera is a world object under GameView, not a UI element; PhotoOut is
            // the sprite it writes to.
            jt.captruCamers = B.Go("CaptureCamera", view, typeof(Camera)).GetComponent<Camera>();
            jt.outPut = B.Sprite("PhotoOut", view, 0, 0, 1, 1, false).GetComponent<SpriteRenderer>();
            gc.jieTu = Inactive(shot);

            // EatCottons gets a one-element painter array holding the same painter added to EatPic
            // above.
            GameObject eat = B.Go("EatArea", view, typeof(EatCottons));
            EatCottons ec = eat.GetComponent<EatCottons>();
            ec.painterCanvas = new[] { eatPic.GetComponent<RenderTexturePainter>() };
            ec.click = B.Particle("EatClick", eat);
            ec.parent = B.Go("Gems", eat).transform;
            // Resources.Load returns null when no "Gem" asset exists under a Resources folder,
            // leaving gem unset.
            ec.gem = Resources.Load<GameObject>("Gem");
            ec.botton = eat.transform;
            ec.boom = B.Particle("GemBoom", eat);
            ec.lizi = B.Go("EatSparks", eat);
            ec.fire = B.Particle("EatFire", eat);
            // The five rainbow sprites are stacked at the same point (0, 3).
            ec.rainBow = B.Sprite("EatRainBow0", eat, 0, 3, 1, 1, false);
            ec.rainBow1 = B.Sprite("EatRainBow1", eat, 0, 3, 1, 1, false);
            ec.rainBow2 = B.Sprite("EatRainBow2", eat, 0, 3, 1, 1, false);
            ec.rainBow3 = B.Sprite("EatRainBow3", eat, 0, 3, 1, 1, false);
            ec.rainBow4 = B.Sprite("EatRainBow4", eat, 0, 3, 1, 1, false);
            // EatArea is deactivated only after all its children and EatCottons' fields are wired;
            // GameControl and EatCottons both refer to this transform.
            gc.botton = Inactive(eat).transform;
        }

        /// <summary>
        /// Gives the object 30 frame sprites named after it, for example "Eye_0" to "Eye_29",
        /// replacing any list the component had.
        /// </summary>
        static DisplaySpriteFrames Frames(GameObject go)
        {
            DisplaySpriteFrames f = go.AddComponent<DisplaySpriteFrames>();
            f.displaySpriteList = new Sprite[30];
            for (int i = 0; i < f.displaySpriteList.Length; i++) f.displaySpriteList[i] = B.Blank(go.name + "_" + i);
            return f;
        }

        /// <summary>
        /// Both overloads hide the object and return their argument, so they can wrap a builder
        /// call inline.
        /// </summary>
        static T Inactive<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }
        static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

        /// <summary>
        /// Sets the tint to white at alpha 0, so the sprite draws nothing but its collider still
        /// works; the object must have a SpriteRenderer.
        /// </summary>
        static GameObject Faded(GameObject go)
        {
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            sr.color = new Color(1, 1, 1, 0);
            return go;
        }

        /// <summary>
        /// Needs the name defined earlier by DefineLayer and a BoxCollider2D on the object; the
        /// trigger flag makes the zone detect overlap rather than block.
        /// </summary>
        static void Layer(GameObject go, string layer)
        {
            go.layer = LayerMask.NameToLayer(layer);
            go.GetComponent<BoxCollider2D>().isTrigger = true;
        }

        /// <summary>
        /// Builds an 80 by 80 toggle that starts off and is added to the group, so at most one
        /// toggle in the group is on at a time.
        /// </summary>
        static Toggle ToggleIcon(GameObject parent, string name, ToggleGroup group, float x, float y)
        {
            GameObject go = B.Ui(name, parent, x, y, 80, 80, typeof(Image), typeof(Toggle), typeof(ToolIconButton));
            Toggle t = go.GetComponent<Toggle>();
            t.isOn = false;
            t.group = group;
            return t;
        }

        /// <summary>A sugar bar (off to the right until shown) with three colour toggles calling ChooseSugar.</summary>
        static Transform SugarBar(GameObject parent, string name, string icon, GameControl gc)
        {
            // The bar starts 1080 to the right. The toggles land at y 50, -50 and -150 (150 - 100
            // * i for i = 1 to 3), and each passes its own GameObject to ChooseSugar.
            GameObject bar = B.Ui(name, parent, 1080, 0, 120, 400, typeof(Image), typeof(ToggleGroup));
            bar.GetComponent<Image>().raycastTarget = false;
            for (int i = 1; i <= 3; i++)
            {
                Toggle t = ToggleIcon(bar, icon + "_" + i, bar.GetComponent<ToggleGroup>(), 0, 150 - 100 * i);
                t.GetComponent<ToolIconButton>().onClickEvent.AddPersistentCall(gc, "ChooseSugar", t.gameObject);
            }
            return bar.transform;
        }

        /// <summary>A first-bar tool: a click tool that fires when the player starts dragging it.</summary>
        static Transform ClickTool(GameObject bar, string name, float y, bool touch, GameControl gc, string method, object arg)
        {
            // clickTool makes the tool fire OnClickToolClick with arg; touch is copied into
            // touchEnable.
            GameObject go = B.Ui(name, bar, 0, y, 120, 120, typeof(Image), typeof(UGUIDrag), typeof(CollisionTriggerTool), typeof(UIToolCompleteCheck));
            Frames(go);
            B.Ui("Icon", go, 0, 0, 100, 100, typeof(Image));
            UIToolCompleteCheck check = go.GetComponent<UIToolCompleteCheck>();
            check.clickTool = true;
            check.touchEnable = touch;
            check.OnClickToolClick.AddPersistentCall(gc, method, arg);
            return go.transform;
        }

        /// <summary>A sugar bowl: dragged over the machine it is poured in (SugarPutIn).</summary>
        static Transform Bowl(GameObject parent, string name, GameObject mouth, GameControl gc)
        {
            // The bowl starts inactive, 1200 to the right. Its only collider target is the mouth,
            // and its hover event passes the tool to SugarPutIn.
            GameObject go = B.Ui(name, parent, 1200, 100, 150, 100, typeof(Image), typeof(UGUIDrag), typeof(CollisionTriggerTool));
            Frames(go);
            go.GetComponent<Image>().raycastTarget = false;
            CollisionTriggerTool tool = go.GetComponent<CollisionTriggerTool>();
            tool.colliders = new Collider2D[] { mouth.GetComponent<BoxCollider2D>() };
            tool.onHoverCollisionsEvt.AddPersistentCall(gc, "SugarPutIn", tool);
            go.SetActive(false);
            return go.transform;
        }

        /// <summary>A cotton stick (named as its part's tool): each drag step over the machine spins cotton on it.</summary>
        static Transform CottonStick(GameObject parent, string name, GameObject mouth, GameControl gc, out Transform cotton)
        {
            // The stick starts at scale zero. Child 0 is the cotton, half transparent at 0.3
            // scale, 100 up the stick; the four stick layers follow as children 1 to 4.
            GameObject go = B.Ui(name, parent, 600, 600, 60, 300, typeof(Image), typeof(UGUIDrag), typeof(CollisionTriggerTool));
            go.GetComponent<Image>().raycastTarget = false;
            go.transform.localScale = Vector3.zero;
            GameObject c = B.Ui("Cotton", go, 0, 100, 200, 200, typeof(Image));
            Frames(c);
            c.GetComponent<Image>().raycastTarget = false;
            c.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            c.transform.localScale = Vector3.one * 0.3f;
            cotton = c.transform;
            B.Ui("StickBody", go);
            B.Ui("StickShine", go);
            B.Ui("StickSugar", go);
            B.Ui("StickCover", go);
            CollisionTriggerTool tool = go.GetComponent<CollisionTriggerTool>();
            tool.colliders = new Collider2D[] { mouth.GetComponent<BoxCollider2D>() };
            tool.onHoverCollisionsEvt.AddPersistentCall(gc, "MakeCotton", tool);
            return go.transform;
        }

        /// <summary>A cotton part to drag onto its place on the pony (SpellBody).</summary>
        static Transform Part(GameObject addUI, string name, float y, GameObject target, bool touch, GameControl gc, out DisplaySpriteFrames frames)
        {
            // A part drives three calls with itself as the argument: start goes to SpellBodyPre,
            // hover over its target to SpellBody, and end to SpellBodyOut.
            GameObject go = B.Ui(name, addUI, 0, y, 120, 120, typeof(Image), typeof(UGUIDrag), typeof(CollisionTriggerTool), typeof(UIToolCompleteCheck));
            frames = Frames(go);
            go.GetComponent<UIToolCompleteCheck>().touchEnable = touch;
            CollisionTriggerTool tool = go.GetComponent<CollisionTriggerTool>();
            tool.colliders = new Collider2D[] { target.GetComponent<BoxCollider2D>() };
            tool.onHoverCollisionsEvt.AddPersistentCall(gc, "SpellBody", tool);
            tool.onToolStart.AddPersistentCall(gc, "SpellBodyPre", tool);
            tool.onToolEnd.AddPersistentCall(gc, "SpellBodyOut", tool);
            return go.transform;
        }

        /// <summary>A decoration bar (kept under the view until shown) of three toggles calling method with the icon.</summary>
        static RectTransform IconBar(GameObject view, string name, string icon, bool sprite, GameControl gc, string method)
        {
            // The toggles sit at x -150, 0 and 150 (-300 + 150 * i). Each icon image uses sprite
            // "icon_i"; with sprite set, a child also gets "iconSticker_i", for example
            // "LollipopSticker_1".
            GameObject bar = B.Ui(name, view, 2000, 2000, 600, 150, typeof(ToggleGroup));
            for (int i = 1; i <= 3; i++)
            {
                Toggle t = ToggleIcon(bar, icon + "_" + i, bar.GetComponent<ToggleGroup>(), -300 + 150 * i, 0);
                B.Ui("Icon", t.gameObject, 0, 0, 80, 80, typeof(Image)).GetComponent<Image>().sprite = B.Blank(icon + "_" + i);
                if (sprite) B.Go("sprite", t.gameObject, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = B.Blank(icon + "Sticker_" + i);
                t.GetComponent<ToolIconButton>().onClickEvent.AddPersistentCall(gc, method, t.gameObject);
            }
            bar.SetActive(false);
            return (RectTransform)bar.transform;
        }

        /// <summary>A decoration tab panel under Left_Anchor (its x measured from the left edge, as FirstBar's):
        /// child 0 the clear button, then one tab a bar, each showing its bar.</summary>
        static Transform TabPanel(GameObject left, string name, GameControl gc, string clear, params (string tab, RectTransform bar)[] tabs)
        {
            // The panel waits at x -700. The clear button takes its name from the panel name. The
            // tabs step down from y 120 by 130 each, to -10 and then -140.
            GameObject panel = B.Ui(name, left, -700, 0, 150, 600, typeof(ToggleGroup));
            B.Button(name == "FirstDecorationUI" ? "ClearAllBtn" : "ClearAll1Btn", panel, gc, clear, 0, 250);
            float y = 120;
            foreach (var (tab, bar) in tabs)
            {
                Toggle t = ToggleIcon(panel, tab, panel.GetComponent<ToggleGroup>(), 0, y);
                t.GetComponent<ToolIconButton>().onClickEvent.AddPersistentCall(gc, "ShowSecondBar", bar);
                y -= 130;
            }
            return panel.transform;
        }
    }
}
