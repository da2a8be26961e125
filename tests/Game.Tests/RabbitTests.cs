/*
 * Builds a rabbit-level scene in code around a Level2.GameViewController and every object its
 * steps read, then drives the controller's public methods and checks active states, frame indexes,
 * child counts and trace-log entries. The constructor registers Rig under a scene name and loads
 * it, then stores the controller in the static V that helpers and tests share. Helpers such as
 * Frames, Tool, Part and Eat build the pieces the controller is wired to, and Drop and SpinEar
 * bundle repeated steps of the main test. One test runs every step in order, from the story to the
 * map scene, and two others cover sticker adding and removal.
 */
using System.Linq;
using Bone2D;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Level2.GameViewController (the rabbit variant): no host scene carries it, so a rig scene built here holds it
    /// under the Level2 page manager and UI, with the objects its steps read; the test calls its public steps in order.
    /// </summary>
    public class RabbitTests : TestBase
    {
        /// <summary>
        /// Set again by each constructor run after the rig scene loads, so every test reads the
        /// controller of its own freshly loaded scene.
        /// </summary>
        static Level2.GameViewController V;
        /// <summary>
        /// Assigned inside Rig and read by the main test as drop targets and for the ear frame
        /// check.
        /// </summary>
        static Transform Ear1Target, Ear2Target, BodyTarget;

        public RabbitTests()
        {
            // Rig is handed over as the builder for the "RabbitRig" name, and Load then brings
            // that scene up.
            UnityEngine.SceneManagement.SceneManager.RegisterScene("RabbitRig", Rig);
            Load("RabbitRig");
            // Must follow Load: the GameView object only exists once Rig has run.
            V = GameObject.Find("GameView").GetComponent<Level2.GameViewController>();
        }

        /// <summary>
        /// Gives an object a DisplaySpriteFrames with 30 blank sprites, so any displayIndex from 0
        /// to 29 the controller picks has a sprite behind it.
        /// </summary>
        static DisplaySpriteFrames Frames(GameObject go)
        {
            DisplaySpriteFrames f = go.AddComponent<DisplaySpriteFrames>();
            // For an object named "Ear" the sprites are named Ear_0 through Ear_29.
            f.displaySpriteList = Enumerable.Range(0, 30).Select(i => B.Blank(go.name + "_" + i)).ToArray();
            return f;
        }

        /// <summary>
        /// Returns the object it just deactivated, so a hidden object can be created and assigned
        /// in one expression.
        /// </summary>
        static GameObject Off(GameObject go) { go.SetActive(false); return go; }

        /// <summary>
        /// Builds a draggable 120x120 tool with an Image, UGUIDrag, CollisionTriggerTool and
        /// UIToolCompleteCheck, plus one 100x100 image child per name in the given order. Child
        /// indexes follow that order, e.g. Tools2 gets Icon 0, Mid 1, Done 2.
        /// </summary>
        static Transform Tool(GameObject parent, string name, float y, params string[] children)
        {
            GameObject go = B.Ui(name, parent, 0, y, 120, 120, typeof(Image), typeof(UGUIDrag), typeof(CollisionTriggerTool), typeof(UIToolCompleteCheck));
            foreach (string c in children) B.Ui(c, go, 0, 0, 100, 100, typeof(Image));
            return go.transform;
        }

        /// <summary>A toolbar part dragged onto its place on the rabbit (MakeEar).</summary>
        static Transform Part(GameObject bar, string name, float y, GameObject target, bool touch, Level2.GameViewController v)
        {
            Transform t = Tool(bar, name, y);
            // Only the body part is passed true here. The two ear parts start with touch off.
            t.GetComponent<UIToolCompleteCheck>().touchEnable = touch;
            CollisionTriggerTool tool = t.GetComponent<CollisionTriggerTool>();
            // The tool's collider list holds just its target's BoxCollider2D, so hovering over
            // that target is what raises the event below.
            tool.colliders = new Collider2D[] { target.GetComponent<BoxCollider2D>() };
            // Registered as a persistent call, so a hover over the target invokes v.MakeEar with
            // this tool as its argument.
            tool.onHoverCollisionsEvt.AddPersistentCall(v, "MakeEar", tool);
            return t;
        }

        /// <summary>
        /// Builds one eat stage with a painter, a completion checker and a mask holding six 4x4
        /// textures, and returns its checker for the eatOver array.
        /// </summary>
        static PaintCompleteChecker Eat(GameObject parent, string name)
        {
            GameObject go = B.Go(name, parent, typeof(RenderTexturePainter), typeof(PaintCompleteChecker), typeof(MaskTexture));
            go.GetComponent<MaskTexture>().textures = Enumerable.Range(0, 6).Select(_ => new Texture2D(4, 4)).ToArray();
            return go.GetComponent<PaintCompleteChecker>();
        }

        static void Rig()
        {
            // Layer 8 is the layer given to StickerZone further down.
            Engine.DefineLayer("captrue", 8);
            B.Camera();
            GameObject pm = B.Go("LevelPageManager", null, typeof(Level2.LevelPageManager));
            // Its start would run GameControl (LevelPageManager.StartGame), which this variant has not.
            pm.GetComponent<Level2.LevelPageManager>().enabled = false;
            B.Particle("tooldone_fullscreen");
            B.Particle("tool_small");
            // The canvas carries the Level2 GameUIController. The buttons and tips below are its
            // children.
            GameObject canvas = B.Canvas("Canvas", typeof(Level2.GameUIController));
            canvas.tag = "Canvas";
            B.Ui("HomeBtn", canvas); B.Ui("StoreBtn", canvas); B.Ui("MoreBtnInGame", canvas);
            // The share button is the only one of these given a size, an Image and UITouchScale.
            B.Ui("ShareBtn", canvas, 200, 300, 100, 100, typeof(Image), typeof(UITouchScale));
            B.Ui("Icon", B.Ui("HandUITip", canvas), 0, 0, 50, 50, typeof(Image));
            B.Ui("HandClickTip", canvas, 0, 0, 50, 50, typeof(Image));
            B.Ui("FirstBar", B.Ui("Left_Anchor", canvas, -412, 0, 200, 768), -130, 0, 200, 600);
            // The ear tools stay active while the first bar is away (ChangeSugar reads them then).
            GameObject firstBar = B.Ui("RabbitTools", canvas, -412, 0, 200, 600);

            GameObject view = B.Go("GameView", null, typeof(Level2.GameViewController));
            var v = view.GetComponent<Level2.GameViewController>();
            // The three ear-making tools are stacked 150 units apart. Tools1 has only Icon and
            // Done, while Tools2 and Tools3 also have Mid.
            v.tools1 = Tool(firstBar, "Tools1", 150, "Icon", "Done");
            v.tools2 = Tool(firstBar, "Tools2", 0, "Icon", "Mid", "Done");
            v.tools3 = Tool(firstBar, "Tools3", -150, "Icon", "Mid", "Done");
            // Only the Icon children of Tools2 and Tools3 get frame lists.
            Frames(v.tools2.GetChild(0).gameObject); Frames(v.tools3.GetChild(0).gameObject);
            // Hides each tool's last child (Done), so the main test's later checks of tools1 child
            // 1 and tools2/tools3 child 2 can only pass once the controller shows them.
            foreach (Transform t in new[] { v.tools1, v.tools2, v.tools3 }) Off(t.GetChild(t.childCount - 1).gameObject);
            v.clickTip = Off(B.Ui("ClickTip", canvas));

            GameObject root = B.Go("MachineRoot", view);
            GameObject machine = B.Sprite("Machine", root, 0, -2.37f, 1, 1, false);
            v.machine = machine.AddComponent<Armature>();
            // The machine starts at zero scale.
            machine.transform.localScale = Vector3.zero;
            v.littleStart = Off(B.Go("LittleStart", view));
            v.StartButtonn = Off(B.Ui("StartButton", canvas));
            v.handRotate = Off(B.Go("HandRotate", view));
            v.caiselizi = Off(B.Go("Caiselizi", view));
            v.barlizi = Off(B.Go("Barlizi", view));
            v.sugarPartical = Off(B.Go("SugarPartical", view));
            v.shelf = B.Sprite("Shelf", view, 4, 0, 1, 1, false).GetComponent<SpriteRenderer>();
            v.sisi = Off(B.Go("Sisi", view)).transform;
            v.sisiEar = Off(B.Go("SisiEar", view)).transform;
            Frames(v.sisiEar.gameObject);
            // These three frame objects are children of the machine.
            v.sisiIn = Frames(B.Go("SisiIn", machine));
            v.sisiIn1 = Frames(B.Go("SisiIn1", machine));
            v.sisiInMachine = Frames(B.Go("SisiInMachine", machine));

            // The sugar shelf: sugarBar's great-grandparent is a RectTransform, its parent the panel hidden at the end.
            GameObject shelfUi = B.Ui("SugarPanel", canvas);
            // The A, B and C levels put the sugar bar three parents below the panel.
            GameObject c = B.Ui("C", B.Ui("B", B.Ui("A", shelfUi)));
            GameObject sugarBar = B.Ui("SugarBar", c, 1080, 0, 120, 400, typeof(ToggleGroup));
            // With i running from 1 to 3 the toggles are named Sugar_2, Sugar_3 and Sugar_4, all
            // in the bar's ToggleGroup. The test picks Sugar_3 by name.
            for (int i = 1; i <= 3; i++)
                B.Ui("Sugar_" + (i + 1), sugarBar, 0, 0, 80, 80, typeof(Image), typeof(Toggle)).GetComponent<Toggle>().group = sugarBar.GetComponent<ToggleGroup>();
            v.sugarBar = sugarBar.transform;
            // The pourable sugar. Its CollisionTriggerTool is what the SugarTool property returns
            // and what the test passes to SugerIn and the spin steps.
            GameObject sugar = B.Ui("Sugar", canvas, 700, 170, 150, 100, typeof(Image), typeof(UGUIDrag), typeof(CollisionTriggerTool));
            Frames(sugar);
            v.sugar = sugar.transform;

            GameObject bar = B.Ui("Bar", canvas, 600, 600, 60, 300, typeof(Image));
            B.Ui("BarSugar", bar);
            v.bar = bar.transform;
            // The candy starts at local y 190 under the bar. The main test calls the spin step
            // until it reaches 203.
            v.cutton = B.Ui("Cutton", bar, 0, 190, 200, 200, typeof(Image)).transform;
            v.earBar = B.Ui("EarBar", canvas, 600, 600, 60, 300, typeof(Image)).transform;
            // The ear starts at local y 150. SpinEar calls the spin step until it reaches 153.
            GameObject ear = B.Ui("Ear", v.earBar.gameObject, 0, 150, 100, 100, typeof(Image));
            Frames(ear);
            v.ear = ear.transform;

            // The rabbit: seven parts hidden at eating, its plate (sibling 1) and the toolbar of parts to put on.
            GameObject rabbitRoot = B.Go("RabbitRoot", view);
            GameObject rabbit = B.Go("Rabbit", rabbitRoot);
            // Created after Rabbit, so the plate is sibling 1 under RabbitRoot.
            B.Go("Plate", rabbitRoot);
            v.rabbit = rabbit.transform;
            // Made before any other child, so the seven parts are rabbit children 0 to 6. The main
            // test checks child 0 after EatScence.
            for (int i = 0; i < 7; i++) B.Go("Part" + i, rabbit);
            BodyTarget = B.Sprite("BodyTarget", rabbit, 0, 0, 1.5f, 1.5f).transform;
            Ear1Target = B.Sprite("Ear1Target", rabbit, -1, 2, 1.5f, 1.5f).transform;
            Ear2Target = B.Sprite("Ear2Target", rabbit, 1, 2, 1.5f, 1.5f).transform;
            Frames(Ear1Target.gameObject); Frames(Ear2Target.gameObject);
            v.stick = Frames(B.Sprite("Stick", rabbit, 0, -1, 1, 1, false));
            v.bow = Frames(B.Sprite("Bow", rabbit, 0, 1, 1, 1, false));
            v.mouth = Frames(B.Sprite("Mouth", rabbit, 0, 0, 1, 1, false));
            v.cheek = Frames(B.Sprite("Cheek", rabbit, 0, 0, 1, 1, false));
            v.eye = Frames(B.Sprite("Eye", rabbit, 0, 0, 1, 1, false));
            v.stickerContainer = B.Go("Stickers", rabbit).transform;
            // A 4x4 zone on layer 8 under the rabbit, larger than the 1.5 targets.
            B.Sprite("StickerZone", rabbit, 0, 0, 4, 4).layer = 8;

            GameObject toolBar = B.Ui("ToolBar", canvas, 350, 0, 300, 600);
            // The parts toolbar starts at zero scale.
            toolBar.transform.localScale = Vector3.zero;
            B.Ui("ToolBarBg", toolBar); B.Ui("ToolBarTitle", toolBar);
            Part(toolBar, "Boddy", 150, BodyTarget.gameObject, true, v);
            Transform e1 = Part(toolBar, "Ear1", 0, Ear1Target.gameObject, false, v);
            Transform e2 = Part(toolBar, "Ear2", -150, Ear2Target.gameObject, false, v);
            foreach (Transform e in new[] { e1, e2 })
            {
                // EarIcon is each ear part's first child, which is why child 0 gets the frames
                // read as ear1 and ear2.
                B.Ui("EarIcon", e.gameObject, 0, 0, 100, 100, typeof(Image));
                B.Ui("Shade", e.gameObject); B.Ui("Shine", e.gameObject, 0, 0, 100, 100, typeof(Image));
            }
            v.ear1 = Frames(e1.GetChild(0).gameObject);
            v.ear2 = Frames(e2.GetChild(0).gameObject);
            v.toolBar = toolBar.transform;
            v.nextButton = Off(B.Ui("NextButton", canvas)).transform;

            // Decoration panels.
            GameObject downUI = B.Ui("DownUI", canvas, 0, -500, 1024, 200);
            v.downUI = downUI.transform;
            v.secondContent = (RectTransform)B.Ui("SecondContent", downUI, 0, 0, 900, 150).transform;
            // The eye and sticker bars start hidden far off-screen under the view. The main test
            // later finds stickerBar active and reparented to secondContent.
            v.eyeBar = (RectTransform)Off(B.Ui("EyeBar", view, 2000, 2000, 600, 150)).transform;
            v.stickerBar = (RectTransform)Off(B.Ui("StickerBar", view, 2000, 2000, 600, 150)).transform;
            v.FirstDecorationUI = B.Ui("FirstDecorationUI", canvas, -700, 0, 150, 600).transform;
            v.SecondDecorationUI = B.Ui("SecondDecorationUI", canvas, -700, 0, 150, 600).transform;
            foreach (Transform p in new[] { v.FirstDecorationUI, v.SecondDecorationUI })
            { B.Ui("Clear", p.gameObject); B.Ui("Tab", p.gameObject, 0, 0, 80, 80, typeof(Image), typeof(Toggle)); }
            v.SecondDecorationBar = Off(B.Ui("SecondDecorationBar", canvas)).transform;
            v.SecondDecorationBar1 = Off(B.Ui("SecondDecorationBar1", canvas)).transform;
            v.closeBtn = (RectTransform)B.Ui("CloseBtn", canvas).transform;
            v.closeBtn1 = (RectTransform)B.Ui("CloseBtn1", canvas).transform;
            v.addPartical = B.Particle("AddPartical", view);
            // An empty array, so no icon toggle groups are wired.
            v.toggleIcon = new ToggleGroup[0];

            // Photo and eating.
            v.jieTu = Off(B.Ui("JieTu", canvas));
            GameObject eatPic = B.Sprite("EatPic", view, 0, 0, 1, 1, false);
            eatPic.AddComponent<RenderTexturePainter>();
            eatPic.AddComponent<PaintCompleteChecker>();
            // EatPicShade is eatPic's child 0. The main test expects it active after
            // tapToEatButton.
            B.Go("EatPicShade", eatPic);
            v.eatPic = Off(eatPic);
            GameObject tap = B.Ui("TapToEat", canvas, 0, -250);
            // This DisplaySpriteFrames gets no sprite list. The main test only reads its
            // displayIndex, expecting 1 after eating.
            tap.AddComponent<DisplaySpriteFrames>();
            B.Ui("TapToEatHand", tap);
            v.tapToEat = Off(tap);
            v.returnToHome = Off(B.Ui("ReturnToHome", canvas));
            GameObject eats = B.Go("EatParts", view);
            // Six eat stages, Eat0 to Eat5, each built by Eat.
            v.eatOver = Enumerable.Range(0, 6).Select(i => Eat(eats, "Eat" + i)).ToArray();
        }

        static CollisionTriggerTool SugarTool => V.sugar.GetComponent<CollisionTriggerTool>();

        /// <summary>
        /// Projects a transform's world position to a screen point through the main camera, for use
        /// as a drag end.
        /// </summary>
        static Vector2 Screen(Transform t) => Camera.main.WorldToScreenPoint(t.position);

        /// <summary>
        /// Finds the named toolbar part and drags it from its own position to the target's screen
        /// point, then runs a second of engine time so the drop can take effect.
        /// </summary>
        static void Drop(string tool, Transform target)
        {
            GameObject go = GameObject.Find(tool);
            Pointer.DragTo(go, go.transform.position, Screen(target), 10);
            Engine.RunFor(1f);
        }

        /// <summary>One ear: open its tool, choose sugar 3, pour it, spin until the ear is full.</summary>
        static void SpinEar()
        {
            V.EarOneButton();
            Engine.RunFor(3f);
            // Chooses the Sugar_3 toggle, which the main test ties to ear frame 1.
            V.ChangeSugar(GameObject.Find("Sugar_3"));
            V.SugerIn(SugarTool);
            Engine.RunFor(8f);
            Assert.True(V.handRotate.activeSelf);
            while (V.ear.localPosition.y < 153f) V.RabbitEra(SugarTool);
            Engine.RunFor(4f);
        }

        [Fact]
        public void RabbitSteps_RunInOrderFromStartToTheMap()
        {
            bool told = false;
            // The story callback sets told, which is checked only after StartGame and 1.5 seconds
            // have run.
            V.ShowStory(() => told = true);
            V.StartGame();
            Engine.RunFor(1.5f);
            Assert.True(told);
            Assert.True(V.clickTip.activeSelf);

            // Pressing the first button hides the click tip and shows both the start button and
            // the little start object.
            V.firstButton();
            Engine.RunFor(1.2f);
            Assert.False(V.clickTip.activeSelf);
            Assert.True(V.StartButtonn.activeSelf && V.littleStart.activeSelf);
            Assert.True(Traced("sound: Vo/movein"));

            V.StartButton();
            Engine.RunFor(2f);
            Assert.False(V.StartButtonn.activeSelf);
            // After the start button, the hand hint is expected to be active.
            Assert.True(GameObject.Find("HandUITip").activeSelf);

            // The body: the sugar is poured, the stick comes in, then each spin step grows the candy to 203.
            V.SugerIn(SugarTool);
            Engine.RunFor(8f);
            Assert.True(V.handRotate.activeSelf);
            Assert.True(Traced("sound: Vo/8"));
            while (V.cutton.localPosition.y < 203f) V.RabbitCuttonCandy(SugarTool);
            Assert.False(V.sisi.gameObject.activeSelf);
            Assert.True(Traced("sound: Vo/welldone"));
            Engine.RunFor(4f);
            // After 4 seconds, Tools1's Done child is shown and Tools2 accepts touch, which opens
            // the ear steps.
            Assert.True(V.tools1.GetChild(1).gameObject.activeSelf);
            Assert.True(V.tools2.GetComponent<UIToolCompleteCheck>().touchEnable);

            // Two ears in the chosen colour (Sugar_3 gives ear frame 1); the second one brings the next button.
            SpinEar();
            Assert.Equal(1, V.ear1.displayIndex);
            Assert.True(V.tools2.GetChild(2).gameObject.activeSelf);
            Assert.True(Traced("sound: Vo/9"));
            SpinEar();
            Assert.Equal(1, V.ear2.displayIndex);
            Assert.True(V.tools3.GetChild(2).gameObject.activeSelf);
            Assert.True(V.nextButton.gameObject.activeSelf);
            Assert.True(Traced("sound: Vo/greatjob"));

            // Putting body and ears on the rabbit.
            V.NextButton();
            Engine.RunFor(1.5f);
            // The machine is inactive once NextButton and 1.5 seconds have run.
            Assert.False(V.machine.gameObject.activeSelf);
            // Each part is dropped on its own target, body first, then the two ears.
            Drop("Boddy", BodyTarget);
            Drop("Ear1", Ear1Target);
            Drop("Ear2", Ear2Target);
            // The second ear's colour carries over to its target as frame 1.
            Assert.Equal(1, Ear2Target.GetComponent<DisplaySpriteFrames>().displayIndex);
            Assert.True(Traced("sound: Vo/12"));
            Engine.RunFor(3f);
            Assert.True(Traced("sound: Vo/award"));

            // Decorating: the face parts bring the first done button, then sticker and bow.
            V.ChangeMouth(new GameObject("Mouth_2"));
            V.ChangeCheek(new GameObject("Cheek_3"));
            Assert.False(V.SecondDecorationBar.gameObject.activeSelf);
            V.ChangeEye(new GameObject("Eye_4"));
            Assert.True(V.SecondDecorationBar.gameObject.activeSelf);
            Assert.Equal(new[] { 1, 2, 3 }, new[] { V.mouth.displayIndex, V.cheek.displayIndex, V.eye.displayIndex });
            V.SecondDecorationBarShow();
            Engine.RunFor(1.5f);
            Assert.False(V.SecondDecorationBar.gameObject.activeSelf);
            Assert.True(V.stickerBar.gameObject.activeSelf && V.stickerBar.parent == V.secondContent);
            // Bow_2 gives bow frame 1 and shows the last decoration bar.
            V.ChangeBow(new GameObject("Bow_2"));
            Assert.Equal(1, V.bow.displayIndex);
            Assert.True(V.SecondDecorationBar1.gameObject.activeSelf);

            // Checks for thrown exceptions before the photo step, where the share popup's
            // exception is expected.
            Assert.DoesNotContain(Engine.TraceLog, l => l.StartsWith("exception"));

            // Photo, eating, home. (SharePopUp1's shareAddClose1 reads GameControl's eatPic, which this variant has not:
            // its NullReferenceException is left out below.)
            V.ShowSharePop();
            Engine.RunFor(1.5f);
            Assert.True(Traced("instantiate: SharePopUp1"));
            Assert.True(V.jieTu.activeSelf);
            // EatScence hides the screenshot object and the rabbit's first part, and shows the eat
            // picture with the tap prompt.
            V.EatScence();
            Engine.RunFor(2.5f);
            Assert.False(V.jieTu.activeSelf);
            Assert.False(V.rabbit.GetChild(0).gameObject.activeSelf);
            Assert.True(V.eatPic.activeSelf && V.tapToEat.activeSelf);
            V.tapToEatButton();
            Engine.RunFor(1.5f);
            Assert.False(V.tapToEat.activeSelf);
            Assert.True(V.eatPic.transform.GetChild(0).gameObject.activeSelf);
            // Passing the eat picture's painter finishes eating. The return-home button then shows
            // and the tap prompt moves to frame 1.
            V.Eating(V.eatPic.GetComponent<RenderTexturePainter>());
            Engine.RunFor(2f);
            Assert.True(V.returnToHome.activeSelf && V.tapToEat.activeSelf);
            Assert.Equal(1, V.tapToEat.GetComponent<DisplaySpriteFrames>().displayIndex);
            V.returnHome();
            // Waits up to 10 for the map scene to become the active one.
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapPageChoose", 10));
            // Any exception except the one from shareAddClose1.Start fails the test.
            Assert.DoesNotContain(Engine.TraceLog, l => l.StartsWith("exception") && !l.Contains("shareAddClose1.Start"));
        }

        [Fact]
        public void AddSticker_StopsAtTwentyWithAnErrorSound()
        {
            // A stand-alone icon named Sticker_1 whose Icon child holds the sprite that AddSticker
            // reads.
            GameObject icon = B.Go("Sticker_1");
            B.Go("Icon", icon, typeof(Image)).GetComponent<Image>().sprite = B.Blank("Sticker_1");
            // Twenty-one adds against a cap of twenty: the container keeps twenty and the error
            // sound is traced exactly once.
            for (int i = 0; i < 21; i++) V.AddSticker(icon);
            Engine.RunFor(0.5f);
            Assert.Equal(20, V.stickerContainer.childCount);
            Assert.Equal(1, Engine.TraceLog.Count(l => l == "sound: UI/Error"));
            // Adding a sticker also shows the last decoration bar.
            Assert.True(V.SecondDecorationBar1.gameObject.activeSelf);
        }

        [Fact]
        public void AddSticker_DraggedOffTheCandy_GreysAndIsRemovedOnRelease()
        {
            GameObject icon = B.Go("Sticker_1");
            B.Go("Icon", icon, typeof(Image)).GetComponent<Image>().sprite = B.Blank("Sticker_1");
            V.AddSticker(icon);
            Engine.RunFor(0.5f);
            Transform sticker = V.stickerContainer.GetChild(0);
            ToolRig.Swipe(sticker.position, new Vector3(1, 0, 0));   // still on the candy: stays
            Assert.Equal(Color.white, sticker.GetComponent<SpriteRenderer>().color);
            // A larger swipe moves the sticker off the candy. It turns grey, and a second later
            // the container is empty.
            ToolRig.Swipe(sticker.position, new Vector3(4, -3, 0));
            Assert.Equal(Color.gray, sticker.GetComponent<SpriteRenderer>().color);
            Engine.RunFor(1f);
            Assert.Equal(0, V.stickerContainer.childCount);
        }
    }
}
