/*
 * Builds popups, dialogs and small UI widgets, either from prefabs through their Show or Create
 * calls or by hand from objects the test creates. It then drives them with pointer clicks,
 * Messenger events and fixed engine waits. Hand-built components are assembled on inactive objects
 * and only activated once their fields are set, so their start-up code sees every reference it
 * needs. Captures are checked by reading the screenshot file in persistentDataPath back through
 * Saved. Several tests set LevelPageManager statics by hand, because the code under test reaches
 * the page through them.
 */
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Host;

namespace Game.Tests
{
    /// <summary>Share and menu popups, dialogs, jigsaw, messages, hidden objects, indicators, captions, Level3's older controller.</summary>
    public class PopupTests : TestBase
    {
        /// <summary>What a game scene carries for popups: a camera and the root "Canvas" tagged Canvas.</summary>
        static GameObject Rig()
        {
            B.Camera();
            GameObject canvas = B.Canvas("Canvas");
            canvas.tag = "Canvas";
            return canvas;
        }

        /// <summary>
        /// Searches inactive children as well and returns the first Button with exactly that name,
        /// or null. Callers then read .gameObject, so a wrong name fails with a
        /// NullReferenceException.
        /// </summary>
        static Button Btn(GameObject popup, string name) =>
            System.Array.Find(popup.GetComponentsInChildren<Button>(true), b => b.name == name);

        static string Shot => Application.persistentDataPath + "/screenshot.png";

        static Texture2D Saved()
        {
            // LoadImage resizes the 2 x 2 texture to the file's own size, so its width and height
            // can be compared with the screen.
            Texture2D t = new Texture2D(2, 2);
            Assert.True(t.LoadImage(File.ReadAllBytes(Shot)));
            return t;
        }

        // ---- 1. photo and share ----

        [Fact]
        public void SharePopUp_CapturesTheScreenSavesItAndSharesTheFile()
        {
            Rig();
            BasePopUp.Show<SharePopUp>("SharePopUp");
            Engine.RunFor(2f);   // captured, and the flash over it is gone

            SharePopUp popup = Object.FindObjectOfType<SharePopUp>();
            Assert.True(Traced("instantiate: SharePopUp"));
            Texture2D saved = Saved();
            // Both the saved file and the popup's picture match the screen size, which shows the
            // capture is full-screen.
            Assert.Equal(Screen.width, saved.width);
            Assert.Equal(Screen.height, saved.height);
            Assert.Equal(Screen.width, popup.pic.texture.width);

            // The FB click traces the screenshot path. The Twitter, Email and Ins buttons are only
            // clicked, with no check other than that the test carries on.
            Assert.True(Pointer.Click(Btn(popup.gameObject, "FB").gameObject));
            Assert.True(Traced("m_tempPath: " + Shot));
            Pointer.Click(Btn(popup.gameObject, "Twitter").gameObject);
            Pointer.Click(Btn(popup.gameObject, "Email").gameObject);
            Pointer.Click(Btn(popup.gameObject, "Ins").gameObject);

            Pointer.Click(Btn(popup.gameObject, "Close").gameObject);
            Engine.RunFor(1f);
            Assert.Null(GameObject.Find("SharePopUp(Clone)"));
        }

        [Fact]
        public void SharePopUp_ShareButtonsDoNothingBeforeTheCaptureIsSaved()
        {
            Rig();
            BasePopUp.Show<SharePopUp>("SharePopUp");
            Engine.Step();
            Btn(Object.FindObjectOfType<SharePopUp>().gameObject, "FB").onClick.Invoke();   // under the capture flash: no tap reaches it
            // The traced line ends straight after the prefix, and no file exists yet, so a share
            // pressed before the capture has nothing to send.
            Assert.Contains("log: m_tempPath: ", Engine.TraceLog);
            Assert.False(File.Exists(Shot));
        }

        [Fact]
        public void ShareButtonInLevel1_OpensSharePopUp1_HidesTheEaterAndCloseLeavesItAsItWas()
        {
            Load("Level1", 0.5f);
            // A new CommUIButtonController on a fresh object is enough to call OnClickShareButton.
            // In Level1 this opens shareAddClose and hides the eater's first child.
            new GameObject("Share", typeof(CommUIButtonController)).GetComponent<CommUIButtonController>().OnClickShareButton();
            Engine.RunFor(2f);

            shareAddClose popup = Object.FindObjectOfType<shareAddClose>();
            Assert.NotNull(popup);
            GameObject eatChild = Level1.LevelPageManager.Instance.gameViewController.eatPic.transform.GetChild(0).gameObject;
            Assert.False(eatChild.activeSelf);
            Assert.Equal(Screen.width, Saved().width);
            Assert.True(Traced("sound: Vo/camera"));

            Pointer.Click(Btn(popup.gameObject, "Close").gameObject);
            Engine.RunFor(1f);
            Assert.False(eatChild.activeSelf);   // before Tap to eat the dish is not edible
            Assert.Null(Object.FindObjectOfType<shareAddClose>());
        }

        [Fact]
        public void SharePopUp1InLevel2_SavesThePhotoAndPutsTheHorseBack()
        {
            Load("Level2", 0.5f);
            BasePopUp.Show<SharePopUp>("SharePopUp1");
            Engine.RunFor(2f);
            GameControl game = Level2.LevelPageManager.Instance.gameController;
            Assert.False(game.eatPic.transform.GetChild(0).gameObject.activeSelf);
            Assert.Equal(Screen.width, Saved().width);
            // While the popup is up, the horse sits at (-0.67, 0.29, 0) in local space. Closing
            // the popup makes eatPic's first child active again.
            Assert.Equal(new Vector3(-0.67f, 0.29f, 0f), game.horse.localPosition);

            Pointer.Click(GameObject.Find("SharePopUp1(Clone)/Container/Close"));
            Engine.RunFor(1.5f);
            Assert.True(game.eatPic.transform.GetChild(0).gameObject.activeSelf);
            Assert.Null(Object.FindObjectOfType<shareAddClose1>());
        }

        [Fact]
        public void SharePopUp1InLevel1_ClosesWithoutLevel2()
        {
            Level2.LevelPageManager.Instance = null;   // Level2 not played in this run
            // With Level2's Instance cleared, closing SharePopUp1 in Level1 still reactivates
            // Level1's eater child and removes the popup.
            Load("Level1", 0.5f);
            BasePopUp.Show<SharePopUp>("SharePopUp1");
            Engine.RunFor(2f);
            Pointer.Click(GameObject.Find("SharePopUp1(Clone)/Container/Close"));
            Engine.RunFor(1.5f);
            Assert.True(Level1.LevelPageManager.Instance.gameViewController.eatPic.transform.GetChild(0).gameObject.activeSelf);
            Assert.Null(Object.FindObjectOfType<shareAddClose1>());
        }

        [Fact]
        public void CaptureCamera_HandsThePhotoToThePreviewAndTheEatingPainter()
        {
            GameObject canvas = Rig();
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(768, 1136);
            // EatPic starts inactive. The capture is expected to activate it and give its painter
            // the same texture that the preview shows.
            GameObject eat = B.Go("EatPic", null, typeof(RenderTexturePainter));
            eat.SetActive(false);
            GameObject popup = B.Ui("Photo", canvas);
            popup.SetActive(false);
            // Captrue is added to the inactive popup, and its fields are filled in before the
            // popup is activated.
            Captrue cap = popup.AddComponent<Captrue>();
            cap.photoIn = (RectTransform)B.Ui("PhotoIn", popup, 0, 0, 20, 20).transform;
            cap.pic = B.Ui("Pic", cap.photoIn.gameObject, 0, 0, 100, 100, typeof(RawImage), typeof(AspectRatioFitter)).GetComponent<RawImage>();
            cap.eatPic = eat;
            cap.captruCamers = Camera.main;
            popup.SetActive(true);
            Engine.RunFor(0.3f);

            Texture2D shot = (Texture2D)cap.pic.texture;
            // The shot is expected at 768 x 1136, the size given to the canvas above.
            Assert.Equal(768, shot.width);
            Assert.Equal(1136, shot.height);
            Assert.True(eat.activeSelf);
            Assert.Same(shot, eat.GetComponent<RenderTexturePainter>().sourceTexture);
            // photoIn ends up 20 larger than the shot in each direction: 768 + 20 = 788 and 1136 +
            // 20 = 1156.
            Assert.Equal(new Vector2(788, 1156), cap.photoIn.sizeDelta);
        }

        [Fact]
        public void MenuPopup_ShowsItsBackground_DownloadCapturesAndSavesIt()
        {
            Rig();
            // ShowMenu is given the Resources path of the background sprite. After 3 s the sprite
            // carries that name.
            MenuPopup menu = MenuPopup.ShowMenu("Menu/bg");
            Engine.RunFor(3f);
            Assert.Equal("Menu/bg", menu.bg.GetComponent<SpriteRenderer>().sprite.name);

            Pointer.Click(Btn(menu.gameObject, "Down").gameObject);
            Engine.RunFor(1.5f);
            Assert.True(Traced("sound: UI/button_camera"));
            Assert.Equal(Screen.width, Saved().width);

            Pointer.Click(Btn(menu.gameObject, "Close").gameObject);
            Engine.RunFor(1f);
            // Unity's overloaded == makes a destroyed popup compare equal to null, so this checks
            // that Close destroyed it.
            Assert.True(menu == null);
        }

        [Fact]
        public void MenuPopup_GoneLeavesTheProjectsResourcesSpriteAlive()
        {
            Rig();
            MenuPopup menu = MenuPopup.ShowMenu("Menu/bg");
            Engine.RunFor(3f);
            // The popup is destroyed directly. Resources.Load converts to true only when it
            // returns a live sprite.
            Object.Destroy(menu.gameObject);
            Engine.Step();
            Assert.True(Resources.Load<Sprite>("Menu/bg"));     // shared: the next user still has it
        }

        // ---- 2. dialogs ----

        [Fact]
        public void CongratulationPopUp_YesClosesAndCallsBackTrue()
        {
            Rig();
            bool? result = null;
            CongratulationPopUpController pop = CongratulationPopUpController.Create();
            // Show sets the text and the callback. After 1.5 s the container has scaled up to one.
            // Yes passes true, clears the static instance and destroys the clone.
            pop.Show("Well done!", r => result = r);
            Engine.RunFor(1.5f);
            Assert.Equal("Well done!", pop.txtInfo.text);
            Assert.Equal(Vector3.one, pop.container.localScale);

            Pointer.Click(Btn(pop.gameObject, "Yes").gameObject);
            Engine.RunFor(2f);
            Assert.True(result);
            Assert.Null(CongratulationPopUpController.instance);
            Assert.Null(GameObject.Find("CongratulationPopUp(Clone)"));
        }

        [Fact]
        public void CongratulationPopUp_NoCallsBackFalse()
        {
            Rig();
            bool? result = null;
            CongratulationPopUpController.Create().Show("", r => result = r);
            Engine.RunFor(1.5f);
            // Found by name, as the only active object called No in this scene.
            Pointer.Click(GameObject.Find("No"));
            Engine.RunFor(2f);
            Assert.False(result);
        }

        [Fact]
        public void CheckListPopup_HidesItsStepsAndShowsTheOpenBookFromStreamingAssets()
        {
            GameObject canvas = Rig();
            GameObject pop = B.Ui("CheckListPopup", canvas);
            GameObject container = B.Ui("Container", pop);
            CheckListPopup list = pop.AddComponent<CheckListPopup>();
            list.container = (RectTransform)container.transform;
            list.mask = B.Ui("Mask", pop, 0, 0, 100, 100, typeof(Image)).GetComponent<Image>();
            list.bg = B.Ui("bg", container, 0, 0, 100, 100, typeof(Image)).GetComponent<Image>();
            list.step1 = B.Ui("step1", container, 0, 0, 100, 100, typeof(Image)).GetComponent<Image>();
            // The 2.5 s wait covers the popup's opening: step1 is expected at zero scale, the
            // container at full scale, and bg given a sprite loaded from the streaming file.
            Engine.RunFor(2.5f);

            Assert.Equal(Vector3.zero, list.step1.transform.localScale);
            Assert.NotNull(list.bg.sprite);
            Assert.Equal(4, list.bg.sprite.texture.width);          // the 4 x 4 placeholder file
            Assert.Equal(Vector3.one, list.container.localScale);
        }

        [Fact]
        public void GameTipAlert_ShowsTheTip_CloseCallsBack()
        {
            Rig();
            bool called = false;
            GameTipPopUpController tip = GameTipPopUpController.CreateAlert();
            // Show puts the tip into the word text. Close runs the callback passed here and then
            // destroys the popup.
            tip.Show("Drag the spoon", () => called = true);
            Engine.RunFor(1f);
            Assert.Equal("Drag the spoon", tip.word.text);

            Pointer.Click(Btn(tip.gameObject, "Close").gameObject);
            Engine.RunFor(1f);
            Assert.True(called);
            Assert.Null(GameObject.Find("GameTipAlertPop(Clone)"));
        }

        [Fact]
        public void RestartPopUp_AsksAndNoCallsBackFalse()
        {
            Rig();
            bool? result = null;
            // CreateRestart instantiates RestartPopUp but returns ConfirmPopUpController, the same
            // type the Level 2 clear-all dialog uses. btnNo passes false and removes the clone.
            ConfirmPopUpController pop = ConfirmPopUpController.CreateRestart();
            pop.Show("Restart the level?", r => result = r);
            Engine.RunFor(1.5f);
            Assert.True(Traced("instantiate: RestartPopUp"));
            Assert.Equal("Restart the level?", pop.txtInfo.text);
            Pointer.Click(Btn(pop.gameObject, "btnNo").gameObject);
            Engine.RunFor(2f);
            Assert.False(result);
            Assert.Null(GameObject.Find("RestartPopUp(Clone)"));
        }

        [Fact]
        public void PresentPopup_ABoxOpensOnAReward_SavesItAndGoesToTheMap()
        {
            Rig();
            PresentPopupController p = BasePopUp.Show<PresentPopupController>("PresentPopup");
            Engine.RunFor(3f);
            // After 3 s, one entry in the popup's datas is already saved as unlocked, found by its
            // id through UnlockManager.
            string saved = System.Array.Find(p.datas, d => UnlockManager.instance.GetIDUnlockStatus(d.id))?.id;
            Assert.NotNull(saved);
            // Index 1 takes the second UITouchScale under the armature as the box, and the box
            // must be enabled before it is clicked.
            UITouchScale box = p.animArmature.GetComponentsInChildren<UITouchScale>()[1];
            Assert.True(box.enabled);

            Pointer.Click(box.gameObject);
            // The click immediately scales the choose title to zero and starts the box's 1open
            // animation. Within 2 s the reward sound plays and the reward display turns white, and
            // MapPage loads within 8 s more.
            Assert.Equal(Vector3.zero, p.chooseTitle.localScale);
            Assert.Equal("1open", box.GetComponentInChildren<Bone2D.Armature>().currentAnimation);
            Engine.RunFor(2f);
            Assert.True(Traced("sound: UI/reward"));
            Assert.Equal(Color.white, p.rewardDisplay.color);
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapPage", 8f));
        }

        [Fact]
        public void FinishRewardSpin_StopsOnARewardAndShowsIt()
        {
            GameObject canvas = Rig();
            GameObject root = B.Ui("FinishReward", canvas, 512, 384, 1024, 768);
            root.SetActive(false);
            FinishRewardPopUp f = root.AddComponent<FinishRewardPopUp>();
            f.mask = B.Ui("Mask", root, 0, 0, 1024, 768, typeof(Image)).GetComponent<Image>();
            f.container = (RectTransform)B.Ui("Container", root, 0, 0, 800, 600).transform;
            f.spinContent = B.Ui("Wheel", f.container.gameObject, 0, 0, 400, 400, typeof(Image)).GetComponent<Image>();
            f.content = f.spinContent.transform;
            // Six rewards sit on the wheel, 150 above its centre. After the spin one of them moves
            // to the finish mask, leaving five on the wheel for the last assertion.
            for (int i = 0; i < 6; i++) B.Ui("Reward" + i, f.spinContent.gameObject, 0, 150, 80, 80, typeof(Image));
            // B.Button wires the button's click to the popup's OnClickSpin by method name.
            f.btnSpin = B.Button("Spin", f.container.gameObject, f, "OnClickSpin", 0, -250).GetComponent<Image>();
            f.finishMask = B.Ui("FinishMask", root, 0, 0, 1024, 768).transform;
            f.finishMask.gameObject.SetActive(false);
            f.lightImage = B.Ui("Light", f.finishMask.gameObject, 0, 100).transform;
            f.particles = new[] { B.Particle("Confetti", root) };
            // The spin is eased with a straight line from (0, 0) to (1, 1).
            f.spineCurveEase = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            root.SetActive(true);
            Engine.RunFor(2.5f);

            Pointer.Click(f.btnSpin.gameObject);
            // Once Spin is pressed its Image no longer takes raycasts, so a second tap during the
            // spin does not reach it. The confetti is already playing.
            Assert.False(f.btnSpin.raycastTarget);
            Assert.True(f.particles[0].isPlaying);
            Engine.RunFor(10f);
            Assert.True(f.finishMask.gameObject.activeSelf);
            // Light is the finish mask's first child, so the reward is child 1. It is expected to
            // be placed at the light's position.
            Transform reward = f.finishMask.GetChild(1);
            Assert.StartsWith("Reward", reward.name);
            Assert.Equal((Vector2)f.lightImage.position, (Vector2)reward.position);
            Assert.Equal(5, f.content.childCount);
        }

        /// <summary>A jigsaw popup as a level would carry it: parts with drag tools, their slots, counters.</summary>
        class JigsawDone : BaseGameViewController
        {
            public bool done;
            /// <summary>
            /// Nothing in this file calls this method. The test still waits for done to become true
            /// after both parts are placed, so the jigsaw reaches it through this view.
            /// </summary>
            void OnJigsawDone(JigsawSecondPopController p) { done = true; }
            /// <summary>
            /// Left empty, so finishing the tools has no effect of its own in this test.
            /// </summary>
            protected override void OnAllToolsDone() { }
        }

        [Fact]
        public void Jigsaw_PiecesSnapToTheirSlots_AllPlacedFinishes()
        {
            GameObject canvas = Rig();
            GameObject view = B.Go("GameView", null, typeof(JigsawDone));
            GameObject page = new GameObject("Page");
            page.SetActive(false);
            // The page stays inactive and is registered as gamePageInstance with JigsawDone as its
            // view, so the jigsaw has a page and a view to report to.
            page.AddComponent<Level2.LevelPageManager>().baseGameViewController = view.GetComponent<JigsawDone>();
            GamePageManager.gamePageInstance = page.GetComponent<Level2.LevelPageManager>();

            GameObject root = B.Ui("JigsawPopup", canvas, 512, 384, 1024, 768);
            root.SetActive(false);
            JigsawSecondPopController jig = root.AddComponent<JigsawSecondPopController>();
            jig.mask = B.Ui("Mask", root, 0, 0, 1024, 768, typeof(Image)).GetComponent<Image>();
            jig.container = (RectTransform)B.Ui("Container", root, 0, 0, 800, 600).transform;
            GameObject c = jig.container.gameObject;
            jig.doneImage = B.Ui("Done", c, 0, 0, 400, 400, typeof(Image)).GetComponent<Image>();
            jig.topPartsPoints = B.Ui("TopPoints", c).transform;
            B.Ui("P", jig.topPartsPoints.gameObject, 0, 200);
            jig.bottomPartsPoints = B.Ui("Points", c).transform;
            jig.topParts = B.Ui("Parts", c).transform;
            jig.currentText = B.Ui("Current", c, 0, 0, 50, 50, typeof(Text)).GetComponent<Text>();
            jig.totalText = B.Ui("Total", c, 0, 0, 50, 50, typeof(Text)).GetComponent<Text>();
            jig.doneParticle = B.Particle("DoneParticle", c);
            GameObject slots = B.Ui("Slots", c);
            for (int i = 0; i < 2; i++)
            {
                // Parts are 300 apart: x is -150 for i = 0 and 150 for i = 1. The start points are
                // at y -200, while the slots and the parts begin at y 150.
                B.Ui("Part" + i, jig.bottomPartsPoints.gameObject, -150 + 300 * i, -200, 100, 100);
                GameObject slot = B.Ui("Slot" + i, slots, -150 + 300 * i, 150, 100, 100);
                slot.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
                GameObject part = B.Ui("Part" + i, jig.topParts.gameObject, -150 + 300 * i, 150, 100, 100, typeof(Image), typeof(UGUIDrag), typeof(CollisionTriggerTool));
                CollisionTriggerTool tool = part.GetComponent<CollisionTriggerTool>();
                tool.colliders = new Collider2D[] { slot.GetComponent<BoxCollider2D>() };
                // Connects each tool's hover event to the popup's OnPartHover with the tool as the
                // argument, as an inspector binding would.
                tool.onHoverCollisionsEvt.AddPersistentCall(jig, "OnPartHover", tool);
            }
            root.SetActive(true);
            Engine.RunFor(5f);   // intro, the picture cracks into the points below, drag enabled
            // The total of 2 matches the number of parts, and Part0 has moved down to its start
            // point at y -200.
            Assert.Equal("2", jig.totalText.text);
            Assert.Equal(-200f, jig.topParts.Find("Part0").localPosition.y, 1);

            for (int i = 0; i < 2; i++)
            {
                GameObject part = jig.topParts.Find("Part" + i).gameObject;
                Vector3 slot = slots.transform.Find("Slot" + i).position;
                // Each dropped part snaps to its slot and adds one to current, so it reads 1 after
                // the first part and 2 after the second.
                Pointer.DragTo(part, part.transform.position, slot);
                Engine.RunFor(3f);
                Assert.Equal((Vector2)slot, (Vector2)part.transform.position);
                Assert.Equal((i + 1).ToString(), jig.currentText.text);
            }
            // Once everything is placed, done becomes true within 6 s, and 3 s later the popup has
            // destroyed itself.
            Assert.True(Engine.RunUntil(() => view.GetComponent<JigsawDone>().done, 6f));
            Engine.RunFor(3f);
            Assert.True(jig == null);
        }

        [Fact]
        public void MessageView_EachTapShowsTheNextLineInItsBubble_AllShownFinishes()
        {
            GameObject canvas = Rig();
            GameObject view = B.Ui("MessageView", canvas, 512, 384, 500, 600);
            view.SetActive(false);
            // The mask is the area clicked once for each message line, and Content under it
            // receives the bubbles.
            GameObject mask = B.Ui("Mask", view, 0, 0, 500, 600, typeof(Image), typeof(UITouchScale));
            B.Ui("Content", mask, 0, 0, 500, 200);
            MessageView mv = view.AddComponent<MessageView>();
            mv.handClickTip = (RectTransform)B.Ui("Hand", view).transform;
            mv.messageCsv = Resources.Load<TextAsset>("Data/LV4Message");
            bool finished = false;
            mv.OnMessageFinished.AddListener(() => finished = true);
            view.SetActive(true);
            Engine.Step();

            mv.StartMessage();
            Engine.RunFor(0.1f);
            Transform content = view.transform.Find("Mask/Content");
            // The bubble prefabs for the three lines go send, receive, send.
            string[] expect = { "MessageSend", "MessageRecieve", "MessageSend" };
            for (int i = 0; i < 3; i++)
            {
                Assert.True(mv.handClickTip.gameObject.activeSelf);
                Pointer.Click(mask);
                Engine.RunFor(2f);
                    Transform bubble = content.GetChild(i);
                Assert.Equal(expect[i] + "(Clone)", bubble.name);
                // The expected text for bubble i is the third comma field of CSV row i + 1, which
                // skips row 0.
                Assert.Equal(Resources.Load<TextAsset>("Data/LV4Message").text.Split('\n')[i + 1].Split(',')[2].Trim(),
                    bubble.GetComponent<NewMessageBox>().messageText.text);
                Assert.True(Traced("Sounds/LV4/msg_" + (i + 1)));
            }
            Assert.True(finished);
            Assert.Equal(3, content.childCount);
        }

        // ---- 3. hidden objects ----

        [Fact]
        public void HiddenSelectUI_HintCoolsDown_TappingItemsCountsThem_AllFoundSlidesOut()
        {
            GameObject canvas = Rig();
            GameObject page = new GameObject("Page");
            page.SetActive(false);
            // Registered as Level2's Instance while its object stays inactive.
            Level2.LevelPageManager lpm = page.AddComponent<Level2.LevelPageManager>();
            Level2.LevelPageManager.Instance = lpm;

            GameObject items = B.Go("Hidden");
            for (int i = 0; i < 2; i++)
            {
                // The items sit at x = -2 + 4i, which is -2 and 2. Each has two frames.
                GameObject item = B.Sprite("Item" + i, items, -2 + 4 * i, 0, 1, 1);
                item.AddComponent<DisplaySpriteFrames>().displaySpriteList = new[] { B.Blank("hidden"), B.Blank("found") };
            }
            GameObject panel = B.Ui("HiddenPanel", canvas, 512, 60, 600, 120);
            panel.SetActive(false);
            HiddenSelectUI ui = panel.AddComponent<HiddenSelectUI>();
            ui.btnPrompt = B.Ui("Hint", panel, 250, 0, 80, 80, typeof(Image), typeof(UITouchScale)).GetComponent<Image>();
            ui.hiddContent = B.Ui("Slots", panel).transform;
            // Each slot is at full scale, and each icon under it starts at zero scale.
            for (int i = 0; i < 2; i++) B.Ui("Slot" + i, ui.hiddContent.gameObject).AddComponent<Image>().transform.localScale = Vector3.one;
            foreach (Transform s in ui.hiddContent) B.Ui("Icon", s.gameObject).transform.localScale = Vector3.zero;
            ui.targetHiddContent = items.transform;
            ui.hintParticle = B.Go("Hint", null, typeof(Particle2DSystem)).GetComponent<Particle2DSystem>();
            ui.countText = B.Ui("Count", panel, 0, 0, 50, 50, typeof(Text)).GetComponent<Text>();
            ui.totalText = B.Ui("Total", panel, 0, 0, 50, 50, typeof(Text)).GetComponent<Text>();
            bool allFound = false;
            ui.OnAllFinished += () => allFound = true;
            SpriteLayerInputManager input = B.Go("Input", null, typeof(SpriteLayerInputManager)).GetComponent<SpriteLayerInputManager>();
            // Clicks on a sprite go to OnClick and clicks on nothing go to OnClickNone.
            input.onClick.AddPersistentCall(ui, "OnClick");
            input.onClickNone.AddPersistentCall(ui, "OnClickNone");
            panel.SetActive(true);
            Engine.Step();
            Assert.Equal("2", ui.totalText.text);

            // Pressing the hint turns off its raycast target for a cooldown. It is still off after
            // 4 s and back on by 5.5 s.
            Pointer.Click(ui.btnPrompt.gameObject);
            Assert.False(ui.btnPrompt.raycastTarget);
            Assert.True(Traced("sound: Sounds/LV4/hint"));
            Engine.RunFor(4f);
            Assert.False(ui.btnPrompt.raycastTarget);
            Engine.RunFor(1.5f);
            Assert.True(ui.btnPrompt.raycastTarget);

            // The point (0, 3) hits no item and traces wrong. The point (-2, 0) is Item0, which
            // counts 1 and traces correct.
            TapWorld(new Vector3(0, 3, 0));
            Assert.True(Traced("sound: Sounds/LV4/wrong"));
            TapWorld(new Vector3(-2, 0, 0));
            Assert.Equal("1", ui.countText.text);
            Assert.True(Traced("sound: Sounds/LV4/correct"));
            Assert.False(allFound);
            Engine.RunFor(1f);
            TapWorld(new Vector3(2, 0, 0));
            Assert.Equal("2", ui.countText.text);
            Assert.True(allFound);
            // After the second find the panel slides down by more than 100 within 1.3 s, and a
            // second later it is destroyed.
            float y = ((RectTransform)panel.transform).anchoredPosition.y;
            Engine.RunFor(1.3f);
            Assert.True(((RectTransform)panel.transform).anchoredPosition.y < y - 100);
            Engine.RunFor(1f);
            Assert.True(ui == null);
        }

        static void TapWorld(Vector3 world)
        {
            // The press and the release are each followed by their own Step, so they land in
            // separate frames.
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(world));
            Input.PressMouse(0);
            Engine.Step();
            Input.ReleaseMouse(0);
            Engine.Step();
        }

        // ---- 4. indicators and displays ----

        [Fact]
        public void GameIndicatior_ShowsAndHidesItsPrefabsOnMessengerEvents()
        {
            GameIndicatior ind = B.Go("Indicator", null, typeof(GameIndicatior)).GetComponent<GameIndicatior>();
            // The first SHOW_TAP creates TapIndicator as a child at the given position. HIDE
            // deactivates it, and the next SHOW reactivates the same object, so there is still one
            // child.
            Messenger.DispatchEvent(GameIndicatior.EVENT_SHOW_TAP, new Vector3(1, 2, 0));
            Transform tap = ind.transform.Find("TapIndicator(Clone)");
            Assert.Equal(new Vector3(1, 2, 0), tap.position);
            Messenger.DispatchEvent(GameIndicatior.EVENT_HIDE_TAP);
            Assert.False(tap.gameObject.activeSelf);
            Messenger.DispatchEvent(GameIndicatior.EVENT_SHOW_TAP, new Vector3(3, 0, 0));
            Assert.True(tap.gameObject.activeSelf);
            Assert.Equal(1, ind.transform.childCount);

            // The true argument mirrors the lean indicator to an x scale of -1. After 0.25 s its z
            // angle has moved away from 350.
            Messenger.DispatchEvent(GameIndicatior.EVENT_SHOW_LEAN, Vector3.zero, true);
            Transform lean = ind.transform.Find("LeanIndicator(Clone)");
            Assert.Equal(-1, lean.localScale.x);
            Engine.RunFor(0.25f);
            Assert.NotEqual(350f, lean.localEulerAngles.z, 1);
            Messenger.DispatchEvent(GameIndicatior.EVENT_HIDE_LEAN);
            Assert.False(lean.gameObject.activeSelf);

            Messenger.DispatchEvent(GameIndicatior.EVENT_SHOW_STAR, new Vector3(0, 1, 0));
            Assert.True(Traced("sound: Sounds/Magic zing"));
            Assert.True(ind.transform.Find("UGUIStar(Clone)").GetComponentInChildren<ParticleSystem>().isPlaying);
            Messenger.DispatchEvent(GameIndicatior.EVENT_SHOW_EAT_PARTICLE, new Vector3(0, -1, 0));
            Assert.Equal(new Vector3(0, -1, 0), ind.transform.Find("EatParticle(Clone)").position);

            // After the indicator is destroyed, one more dispatch follows. Nothing is checked
            // beyond the test carrying on.
            Object.Destroy(ind.gameObject);
            Engine.Step();
            Messenger.DispatchEvent(GameIndicatior.EVENT_SHOW_TAP, Vector3.zero);   // listeners removed with it
        }

        [Fact]
        public void ProgressIndicator_FillsTowardTheSetPercent_FullHidesAndReports()
        {
            GameObject canvas = Rig();
            GameObject go = B.Ui("Progress", canvas);
            go.SetActive(false);
            ProgressIndicator p = go.AddComponent<ProgressIndicator>();
            p.background = B.Ui("Bg", go, 0, 0, 300, 40, typeof(Image)).GetComponent<Image>();
            p.progress = B.Ui("Fill", p.background.gameObject, 0, 0, 300, 40, typeof(Image)).GetComponent<Image>();
            p.text = B.Ui("Text", p.background.gameObject, 0, 0, 100, 40, typeof(Text)).GetComponent<Text>();
            bool full = false;
            p.OnProgressFillDone += () => full = true;
            go.SetActive(true);
            Engine.Step();

            Messenger.DispatchEvent(ProgressIndicator.EVENT_SHOW_PROGRESS, "clean");
            // Progress is kept per key, here clean. Setting 0.5 fills toward it over a second, and
            // the text shows the truncated percent: a fill of 0.495 gives (int)49.5 = 49, shown as
            // 49%.
            Messenger.DispatchEvent(ProgressIndicator.EVENT_SET_PROGRESS, "clean", 0.5f);
            Engine.RunFor(1f);
            Assert.InRange(p.progress.fillAmount, 0.48f, 0.51f);
            Assert.Equal(((int)(p.progress.fillAmount * 100)) + "%", p.text.text);
            Assert.Equal(0.5f, p.GetProgress("clean"));

            // Setting 1 fills the bar, raises OnProgressFillDone, hides the background and puts
            // the fill back to 0.
            Messenger.DispatchEvent(ProgressIndicator.EVENT_SET_PROGRESS, "clean", 1f);
            Engine.RunFor(2f);
            Assert.True(full);
            Assert.False(p.background.gameObject.activeSelf);
            Assert.Equal(0f, p.progress.fillAmount);
            Messenger.DispatchEvent(ProgressIndicator.EVENT_SHOW_PROGRESS, "clean");   // a finished key is not shown again
            Assert.False(p.background.gameObject.activeSelf);
            Messenger.DispatchEvent(ProgressIndicator.EVENT_RESET_PROGRESS, "clean");  // until it is reset
            Messenger.DispatchEvent(ProgressIndicator.EVENT_SHOW_PROGRESS, "clean");
            Assert.True(p.background.gameObject.activeSelf);
        }

        [Fact]
        public void ProgressBar_MovesTheBarAndClampsTheFill()
        {
            GameObject go = B.Ui("Bar", Rig());
            ProgressBar bar = go.AddComponent<ProgressBar>();
            bar.bar = (RectTransform)B.Ui("B", go).transform;
            bar.lights = (RectTransform)B.Ui("L", go).transform;
            bar.probar = (RectTransform)B.Ui("P", go, 0, 0, 30, 20).transform;
            // A progress of 0.5 puts the bar at 335 * 0.5 = 167.5 and the fill width at 367 * 0.5
            // = 183.5. A progress of 2 is clamped back to 1, which gives the full 367.
            bar.progress = 0.5f;
            Engine.RunFor(0.5f);
            Assert.Equal(335 * 0.5f, bar.bar.anchoredPosition.x, 2);
            Assert.Equal(367 * 0.5f, bar.probar.sizeDelta.x, 2);
            bar.progress = 2f;
            Engine.RunFor(0.5f);
            Assert.Equal(1f, bar.progress);
            Assert.Equal(367f, bar.probar.sizeDelta.x, 2);
        }

        [Fact]
        public void CountDownClock_RunsItsClockAndReportsDone()
        {
            Rig();
            CountDownClock clock = CountDownClock.Show();
            Assert.True(Traced("instantiate: CountDownClock"));
            Bone2D.Armature arm = clock.GetComponentInChildren<Bone2D.Armature>();
            // Show instantiates the clock in its 1standby animation. By 1.2 s after StartAnimation
            // it runs 2work, the clock sound plays and the background music is at 0.
            Assert.Equal("1standby", arm.currentAnimation);
            CountDownClock done = null;
            clock.OnCountDownDone += c => done = c;
            clock.StartAnimation();
            Engine.RunFor(1.2f);
            Assert.Equal("2work", arm.currentAnimation);
            Assert.True(Traced("sound: clock"));
            Assert.Equal(0f, AudioManager.Instance.bgMusicVolume);
            Engine.RunFor(4f);
            // The done event passes the clock itself. The music is back at 1 and the armature has
            // scaled to zero.
            Assert.Same(clock, done);
            Assert.Equal(1f, AudioManager.Instance.bgMusicVolume);
            Assert.Equal(Vector3.zero, arm.transform.localScale);
        }

        [Fact]
        public void BottomText_LongCaptionShowsEveryPart_ToItsTail()
        {
            GameObject canvas = Rig();
            GameObject go = B.Ui("Bottom", canvas);
            go.SetActive(false);
            BottomText bt = go.AddComponent<BottomText>();
            bt.bottomText = B.Ui("Text", go, 0, 0, 800, 100, typeof(Text)).GetComponent<Text>();
            bt.bgImage = B.Ui("Bg", go, 0, 0, 900, 120, typeof(Image)).GetComponent<Image>();
            go.SetActive(true);
            Engine.Step();

            // The caption is 130 a's, 130 b's and a 23-character tail, 283 characters in all,
            // shown in parts over 6 s. At 3.5 s the part showing begins with b's, and by 9.5 s
            // only the tail is left.
            string text = new string('a', 130) + new string('b', 130) + "the tail of the caption";
            Messenger.DispatchEvent(BottomText.EVENT_SHOW_TIMELINE_TEXT, text, 6f);
            Engine.RunFor(3.5f);
            Assert.StartsWith("bbb", bt.bottomText.text);
            Engine.RunFor(6f);
            Assert.Equal("the tail of the caption", bt.bottomText.text);
            // While the caption shows, the panel sits at y 50. HIDE empties the text within 0.5 s.
            Assert.Equal(50f, ((RectTransform)go.transform).anchoredPosition.y, 1);

            Messenger.DispatchEvent(BottomText.EVENT_HIDE_TIMELINE_TEXT);
            Engine.RunFor(0.5f);
            Assert.Equal("", bt.bottomText.text);
        }

        [Fact]
        public void Narration_PlayedAgainBeforeItEnds_PlaysAgainAndCallsBack()
        {
            bool called = false;
            AudioHelper.Instance.PlaySoundEffectWithText("Vo/hill", "Hi");
            // The second call starts the same clip before the first has ended. Both plays are
            // traced, and the callback given to the second call runs within 2 s.
            AudioHelper.Instance.PlaySoundEffectWithText("Vo/hill", "Hi", true, () => called = true);
            Engine.RunFor(2f);
            Assert.Equal(2, Engine.TraceLog.FindAll(l => l.Contains("sound: Vo/hill")).Count);
            Assert.True(called);
        }

        // ---- 5. Level 3's older controller ----

        [Fact]
        public void Level3GameView_FromStartGame_PeelsThreeCornsOntoThePlate_ThenHuskingBegins()
        {
            GameObject canvas = Rig();
            // Level1.LevelPageManager as the code reaches it: Instance with its UI controller's hand tips.
            GameObject ui = B.Ui("UI", canvas);
            ui.SetActive(false);
            Level1.GameUIController uic = ui.AddComponent<Level1.GameUIController>();
            uic.handTip = (RectTransform)B.Ui("HandUITip", ui, 0, 0, 50, 50, typeof(Image)).transform;
            uic.handClickTip = (RectTransform)B.Ui("HandClickTip", ui, 0, 0, 50, 50, typeof(Image)).transform;
            ui.SetActive(true);
            // The UI controller is activated once and then disabled, so the game view only moves
            // and shows its two hand tips.
            uic.enabled = false;
            GameObject page = new GameObject("LevelPage");
            page.SetActive(false);
            Level1.LevelPageManager lpm = page.AddComponent<Level1.LevelPageManager>();
            lpm.uiController = uic;
            Level1.LevelPageManager.Instance = lpm;

            GameObject view = B.Ui("GameView", canvas, 512, 384, 1024, 768);
            view.SetActive(false);
            Level3.GameViewController gv = view.AddComponent<Level3.GameViewController>();
            gv.bg = B.Ui("Bg", view, 0, 0, 1024, 768, typeof(Image)).transform;
            GameObject make = B.Ui("Make", view);
            gv.make = make.transform;
            GameObject step1 = B.Ui("Step1", make), step2 = B.Ui("Step2", make), step3 = B.Ui("Step3", make);
            B.Ui("TopBtn", make, 0, 300, 200, 100, typeof(Image), typeof(Button));
            // The Plate under Step1 is where a finished corn is moved.
            B.Ui("Plate", step1, -600, -700, 200, 100, typeof(Image));
            GameObject basket = B.Ui("Basket", step1, 0, 200, 300, 200, typeof(Image), typeof(Button));
            for (int i = 0; i < 3; i++)
            {
                GameObject corn = B.Ui("Corn" + i, basket, -60 + 60 * i, 0, 60, 200, typeof(Image), typeof(Button));
                gv.corns.Add(corn.transform);
                GameObject bare = B.Ui("Bare" + i, step2);
                B.Ui("Cob", bare);
                GameObject rows = B.Ui("Grains", bare);
                // Each bare cob has three slots, Slot0 to Slot2, and each slot holds one 18 x 18
                // grain of the same number.
                for (int k = 0; k < 3; k++) B.Ui("Grain" + k, B.Ui("Slot" + k, rows), 0, 0, 18, 18, typeof(Image));
            }
            GameObject bowl = B.Ui("Bowl", step2, 600, -300, 200, 100, typeof(Image));
            // The bowl's collider starts disabled.
            bowl.AddComponent<BoxCollider2D>().enabled = false;
            B.Ui("Allgrain", bowl);
            B.Ui("SearchGrain", step2);
            B.Ui("MixStick", step3);
            foreach (string n in new[] { "ColorBoard", "OilBottle", "Sugar", "Scoop", "PurpleBowl" }) B.Ui(n, step3);
            B.Ui("MachineBtn", B.Ui("Machine", step3));
            GameObject deco = B.Ui("Decoration", view);
            gv.decoration = deco.transform;
            foreach (string n in new[] { "Box", "Flag", "Paster", "Soda", "Toys", "Candy" }) B.Ui(n, deco);
            gv.replacePic = new Sprite[7];
            // The seven peel sprites are named Level3/peel0 to peel6. Seven clicks on a corn take
            // it to peel6.
            for (int i = 0; i < 7; i++) gv.replacePic[i] = B.Blank("Level3/peel" + i);
            view.SetActive(true);
            Engine.Step();

            gv.StartGame();
            // After StartGame and 4.2 s the basket sound has been traced.
            Engine.RunFor(4.2f);
            Assert.True(Traced("sound: Sounds/basket"));
            // There are three rounds, one per corn. The click tip sits on the basket, and a basket
            // click moves corns[0] under Step1 and shows the drag tip. Seven taps peel that corn,
            // and one more tap after 2.2 s moves it to the Plate. corns[0] is read again each
            // round and must be under Step1, so the corn already on the plate is no longer at the
            // front of the list.
            for (int round = 0; round < 3; round++)
            {
                Assert.True(uic.handClickTip.gameObject.activeSelf);
                Assert.Equal(basket.transform.position, uic.handClickTip.position);
                Pointer.Click(basket);
                Engine.RunFor(1.2f);
                Assert.False(uic.handClickTip.gameObject.activeSelf);
                Assert.True(uic.handTip.gameObject.activeSelf);
                GameObject corn = gv.corns[0].gameObject;
                Assert.Same(step1.transform, corn.transform.parent);
                for (int peel = 0; peel < 7; peel++) Pointer.Click(corn);
                Assert.Equal("Level3/peel6", corn.GetComponent<Image>().sprite.name);
                Assert.False(uic.handTip.gameObject.activeSelf);
                Engine.RunFor(2.2f);
                Pointer.Click(corn);
                Assert.Equal("Plate", corn.transform.parent.name);
                Engine.RunFor(2.2f);
            }
            // Five seconds after the third round, TopBtn is enabled and the bowl has slid to a
            // local x of 0.
            Engine.RunFor(5f);
            Button top = make.transform.Find("TopBtn").GetComponent<Button>();
            Assert.True(top.enabled);
            Assert.Equal(0f, bowl.transform.localPosition.x, 1);

            // TopBtn starts the husking: SearchGrain and the first bare cob become active, its
            // grains are tagged Grain, and the button is disabled again.
            Pointer.Click(top.gameObject);
            Engine.Step();
            Assert.True(step2.transform.Find("SearchGrain").gameObject.activeSelf);
            Assert.True(step2.transform.GetChild(0).gameObject.activeSelf);
            Assert.Equal("Grain", step2.transform.GetChild(0).Find("Grains/Slot1/Grain1").tag);
            Assert.False(top.enabled);
        }
    }
}
