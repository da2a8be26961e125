/*
 * Exercises the tool components by building small object trees with ToolRig and stepping the
 * engine once so they set up. Input is then fed in two ways: Pointer drags and clicks for UI tools
 * on the canvas, and mouse down, move and up events at screen points from ToolRig.Screen for
 * world-sprite tools. Results are read from tool state, transforms, saved prefs, callback counters
 * and the trace log. A few tests load real level scenes. Others cover painting progress, tilt
 * input, culture-dependent parsing and screen captures.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The tool kit: UI tools in the tool bar and world-sprite tools, each through its own code on input.</summary>
    public class ToolTests : TestBase
    {
        // ---------- UI tools ----------

        [Fact]
        public void UiToolDraggedOntoItsTargetIsMarkedDoneAndTheNextToolOpens()
        {
            // Both tools sit under one canvas: the cup targets the bowl at screen 700,500, and the
            // spoon comes next in the tool order.
            GameObject canvas = ToolRig.Canvas();
            BoxCollider2D bowl = ToolRig.UiTarget("Bowl", canvas, 700, 500);
            CollisionTriggerTool cup = ToolRig.UiTool<CollisionTriggerTool>("CupTool", canvas, 100, 100, t => t.colliders = new Collider2D[] { bowl });
            UIToolCompleteCheck cupCheck = cup.gameObject.AddComponent<UIToolCompleteCheck>();
            // The cup's done marker is its own child image, checked afterwards for being shown and
            // scaled up.
            cupCheck.doneImage = Host.B.Ui("Done", cup.gameObject, 0, 0, 50, 50, typeof(Image)).GetComponent<Image>();
            CollisionTriggerTool spoon = ToolRig.UiTool<CollisionTriggerTool>("SpoonTool", canvas, 100, 250);
            UIToolCompleteCheck spoonCheck = spoon.gameObject.AddComponent<UIToolCompleteCheck>();
            // The spoon starts untouchable; with useToolInOrder the view must open it once the cup
            // is done.
            spoonCheck.touchEnable = false;
            RigViewController view = Host.B.Go("GameView", null, typeof(RigViewController)).GetComponent<RigViewController>();
            view.useToolInOrder = true;
            view.checkTools = new List<UIToolCompleteCheck> { cupCheck, spoonCheck };
            view.doneOnHover = cup;
            // A persistent call, like an inspector wiring, routes the cup's hover to OnToolHover,
            // which marks the cup done.
            cup.onHoverCollisionsEvt.AddPersistentCall(view, "OnToolHover");
            // One step lets the components set up before any input arrives.
            Engine.Step();

            Pointer.DragTo(cup.gameObject, new Vector2(100, 100), new Vector2(700, 500));
            // The 1.5 seconds cover the done image's appear animation, which should end at scale
            // 1.
            Engine.RunFor(1.5f);

            Assert.True(cupCheck.Complete);
            Assert.True(cupCheck.doneImage.gameObject.activeSelf);
            Assert.Equal(1f, cupCheck.doneImage.transform.localScale.x, 2);
            Assert.Same(bowl, cup.currentCollider);
            Assert.True(spoonCheck.touchEnable);

            // A done tool refuses the next drag and stays where it was dropped.
            Vector3 at = cup.transform.position;
            // The drag starts from where the cup now lies; a done tool must not move, so it stays
            // at that point within 0.01.
            Pointer.DragTo(cup.gameObject, at, new Vector2(300, 300));
            Engine.RunFor(0.6f);
            ToolRig.Near(at, cup.transform.position);
        }

        [Fact]
        public void VideoLockedToolOffersTheVideoPopupAndOpensOnceUnlockManagerSavesIt()
        {
            GameObject canvas = ToolRig.Canvas();
            Sprite video = Host.B.Blank("ad_lock");
            CollisionTriggerTool tool = ToolRig.UiTool<CollisionTriggerTool>("BrushTool", canvas, 100, 100, t =>
            {
                // A video lock with its sprite set gives the tool a lock image and a disabled
                // dragger after setup.
                t.lockType = BaseTool.LockType.Video;
                t.adUnlockSprite = video;
            });
            Engine.Step();

            Assert.NotNull(tool.lockImg);
            Assert.False(tool.drager.enabled);
            Pointer.DragTo(tool.gameObject, new Vector2(100, 100), new Vector2(500, 500));
            // The drag is refused, so the tool stays at 100,100 even with no time run.
            ToolRig.Near(new Vector3(100, 100, 0), tool.transform.position);

            // A tap on the lock offers the video popup, which unlocks nothing by itself.
            Pointer.Click(tool.gameObject);
            // Half a second lets the button sound play and the mini popup be made.
            Engine.RunFor(0.5f);
            Assert.True(Traced("sound: UI/button_common"));
            Assert.True(Traced("instantiate: MiniIapPopup"));
            Assert.NotNull(Object.FindObjectOfType<IapPopUp>());
            // The unlock is keyed by the tool's name, "unlock_id_tool_" followed by BrushTool, and
            // stays 0 after the popup is only offered.
            Assert.Equal(0, PlayerPrefs.GetInt("unlock_id_tool_BrushTool", 0));
            Assert.NotNull(tool.lockImg);

            // The unlock (the popup's reward callback or the unlock event) saves it and opens the drag.
            tool.Unlock();
            // The popup is closed after the unlock; up to five seconds are allowed for it to be
            // destroyed.
            Object.FindObjectOfType<IapPopUp>().Close();
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<IapPopUp>() == null, 5));
            // Now the key reads 1, the lock image is gone and the dragger works.
            Assert.Equal(1, PlayerPrefs.GetInt("unlock_id_tool_BrushTool", 0));
            Assert.Null(tool.lockImg);
            Assert.True(tool.drager.enabled);
            Pointer.DragTo(tool.gameObject, new Vector2(100, 100), new Vector2(500, 500));
            // Any move right of 100 shows the drag was taken.
            Assert.True(tool.transform.position.x > 100);
        }

        [Fact]
        public void LockedToolStartsOpenWhenItsUnlockIsSavedOrAllContentIsBought()
        {
            // The pref is set before the tool exists, so its set-up finds the saved unlock for the
            // name SavedTool.
            PlayerPrefs.SetInt("unlock_id_tool_SavedTool", 1);
            GameObject canvas = ToolRig.Canvas();
            Sprite video = Host.B.Blank("ad_lock");
            CollisionTriggerTool saved = ToolRig.UiTool<CollisionTriggerTool>("SavedTool", canvas, 100, 100, t => { t.lockType = BaseTool.LockType.Video; t.adUnlockSprite = video; });
            CollisionTriggerTool other = ToolRig.UiTool<CollisionTriggerTool>("OtherTool", canvas, 100, 300, t => { t.lockType = BaseTool.LockType.Video; t.adUnlockSprite = video; });
            Engine.Step();
            Assert.Null(saved.lockImg);
            Assert.True(saved.drager.enabled);
            // OtherTool has no saved key and stays locked, which shows the key is per tool name.
            Assert.NotNull(other.lockImg);

            // All content is bought after the first two tools are set up; a tool made later must
            // start open even without its own key.
            UnlockManager.instance.SaveUnlockAllContent();
            CollisionTriggerTool later = ToolRig.UiTool<CollisionTriggerTool>("LaterTool", canvas, 100, 500, t => { t.lockType = BaseTool.LockType.Video; t.adUnlockSprite = video; });
            Engine.Step();
            Assert.Null(later.lockImg);
            Assert.True(later.drager.enabled);
        }

        [Fact]
        public void IapLockedToolInAGroupLocksItsPartnersUntilUnlocked()
        {
            GameObject canvas = ToolRig.Canvas();
            GameObject bar = Host.B.Ui("FirstBar", canvas, 100, 300, 100, 600);
            Sprite iap = Host.B.Blank("iap_lock");
            // RedTool is IAP-locked in group "color"; BlueTool has no lock of its own but shares
            // the group.
            CollisionTriggerTool locked = ToolRig.UiTool<CollisionTriggerTool>("RedTool", bar, 0, 0, t => { t.lockType = BaseTool.LockType.Iap; t.iapUnlockSprite = iap; t.groupId = "color"; });
            CollisionTriggerTool partner = ToolRig.UiTool<CollisionTriggerTool>("BlueTool", bar, 0, 150, t => t.groupId = "color");
            Engine.Step();

            Assert.False(locked.drager.enabled);
            // The partner is disabled along with the locked tool until that one is unlocked.
            Assert.False(partner.drager.enabled);
            locked.Unlock();
            Assert.True(locked.drager.enabled);
            Assert.True(partner.drager.enabled);
            // Unlock also records the tool as unlocked in UnlockManager.
            Assert.True(UnlockManager.instance.GetToolUnlockStatus(locked));
        }

        [Fact]
        public void DragVetoRefusesADisabledToolAndTurnsAClickToolsDragIntoItsClick()
        {
            GameObject canvas = ToolRig.Canvas();
            CollisionTriggerTool off = ToolRig.UiTool<CollisionTriggerTool>("OffTool", canvas, 100, 100);
            // touchEnable false makes the tool refuse the drag outright.
            off.gameObject.AddComponent<UIToolCompleteCheck>().touchEnable = false;
            CollisionTriggerTool click = ToolRig.UiTool<CollisionTriggerTool>("ClickTool", canvas, 100, 300);
            UIToolCompleteCheck clickCheck = click.gameObject.AddComponent<UIToolCompleteCheck>();
            // A click tool turns a drag on it into one click instead of a tool start.
            clickCheck.clickTool = true;
            int clicks = 0;
            clickCheck.OnClickToolClick.AddListener(() => clicks++);
            int starts = 0;
            off.onToolStart.AddListener(() => starts++);
            click.onToolStart.AddListener(() => starts++);
            Engine.Step();

            Pointer.DragTo(off.gameObject, new Vector2(100, 100), new Vector2(600, 400));
            Pointer.DragTo(click.gameObject, new Vector2(100, 300), new Vector2(600, 400));
            Engine.RunFor(0.6f);

            // Neither drag starts a tool, the click tool's drag counts as one click, and both
            // tools stay where they were.
            Assert.Equal(0, starts);
            Assert.Equal(1, clicks);
            ToolRig.Near(new Vector3(100, 100, 0), off.transform.position);
            ToolRig.Near(new Vector3(100, 300, 0), click.transform.position);
        }

        [Fact]
        public void ReleasedUiToolTweensBackToItsPlaceAndHoversNoInactiveTarget()
        {
            GameObject canvas = ToolRig.Canvas();
            BoxCollider2D bowl = ToolRig.UiTarget("Bowl", canvas, 700, 500);
            // The target is inactive, so dragging onto it must neither hover nor record a
            // collider.
            bowl.gameObject.SetActive(false);
            CollisionTriggerTool cup = ToolRig.UiTool<CollisionTriggerTool>("CupTool", canvas, 100, 100, t => t.colliders = new Collider2D[] { bowl });
            int hovers = 0, ends = 0;
            cup.onHoverCollisionsEvt.AddListener(() => hovers++);
            cup.onToolEnd.AddListener(() => ends++);
            bool back = false;
            Engine.Step();
            // The tween-over handler is added after setup and flags the return to the start point.
            cup.drager.OnTweenOverAction += d => back = true;

            Pointer.DragTo(cup.gameObject, new Vector2(100, 100), new Vector2(700, 500));
            // onToolEnd fires on release within the drag call, before any time passes, while the
            // tool is still away from its place.
            Assert.Equal(1, ends);
            Assert.NotEqual(new Vector3(100, 100, 0), cup.transform.position);
            Engine.RunFor(0.5f);

            // After half a second the tool is back at 100,100 with no hover recorded.
            Assert.Equal(0, hovers);
            Assert.Null(cup.currentCollider);
            Assert.True(back);
            ToolRig.Near(new Vector3(100, 100, 0), cup.transform.position);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]   // a tool that would take an upward drag
        public void DraggingAToolThatDoesNotTakeTheDragTurnsThePageView(bool touchEnable)
        {
            GameObject canvas = ToolRig.Canvas();
            // A 400-wide bar shows one page at a time of an 800-wide content that holds two
            // 400-wide pages.
            GameObject bar = Host.B.Ui("ScrollBar", canvas, 512, 100, 400, 150);
            PageView pages = bar.AddComponent<PageView>();
            GameObject content = Host.B.Ui("Content", bar, 0, 0, 800, 150);
            pages.content = (RectTransform)content.transform;
            GameObject page0 = Host.B.Ui("Page0", content, 0, 0, 400, 150);
            Host.B.Ui("Page1", content, 400, 0, 400, 150);
            CollisionTriggerTool tool = ToolRig.UiTool<CollisionTriggerTool>("CupTool", page0, 0, 0);
            // Both values are tried; a leftward drag turns the page in either case.
            tool.gameObject.AddComponent<UIToolCompleteCheck>().touchEnable = touchEnable;
            Engine.Step();

            Vector3 start = tool.transform.position;
            // A 200-pixel drag to the left is half a page, enough to turn to page 1.
            Pointer.DragTo(tool.gameObject, start, (Vector2)start + new Vector2(-200, 0));
            Engine.RunFor(0.5f);

            Assert.Equal(1, pages.currentPage);
            // Page 1 puts the content at -400, one page width, within 0.1.
            Assert.Equal(-400f, pages.content.anchoredPosition.x, 1);
        }

        // ---------- world-sprite tools ----------

        [Fact]
        public void SpriteDraggedOntoItsTriggerFiresItsHoverAndGoesBack()
        {
            Host.B.Camera();
            // The mouth is at world 3,0 and the candy at -3,-2; at ToolRig's 76.8 pixels a unit
            // the mouth falls at screen 742.4,384.
            GameObject mouth = Host.B.Sprite("Mouth", null, 3, 0, 1, 1);
            GameObject candy = Host.B.Sprite("Candy", null, -3, -2, 1, 1);
            SpriteDrag drag = candy.AddComponent<SpriteDrag>();
            // backOnEndDrag sends the candy back to its start after release.
            drag.backOnEndDrag = true;
            SpriteCollisionTriggerTool tool = candy.AddComponent<SpriteCollisionTriggerTool>();
            tool.cols = new Collider2D[] { mouth.GetComponent<Collider2D>() };
            int hovers = 0;
            Collider2D hovered = null;
            tool.onHover.AddListener(() => { hovers++; hovered = tool.hoverCollider2D; });
            Engine.Step();
            // The mouth's collider is off after setup, yet the hover below still reports it
            // through cols.
            Assert.False(mouth.GetComponent<Collider2D>().enabled);

            Host.InputScript.Mouse(ToolRig.Screen(new Vector3(-3, -2, 0)), "down");
            // The pointer moves in quarters from the candy to the mouth, and the candy follows it
            // to x 3.
            foreach (float t in new[] { 0.25f, 0.5f, 0.75f, 1f })
                Host.InputScript.Mouse(ToolRig.Screen(Vector3.Lerp(new Vector3(-3, -2, 0), new Vector3(3, 0, 0), t)), "move");
            Assert.True(hovers > 0);
            Assert.Same(mouth.GetComponent<Collider2D>(), hovered);
            Assert.Equal(3f, candy.transform.position.x, 2);

            // Release clears the hovered collider and leaves the mouth's collider off, and the
            // candy tweens back within 0.5 seconds.
            Host.InputScript.Mouse(ToolRig.Screen(new Vector3(3, 0, 0)), "up");
            Assert.Null(tool.hoverCollider2D);
            Assert.False(mouth.GetComponent<Collider2D>().enabled);
            Engine.RunFor(0.5f);
            ToolRig.Near(new Vector3(-3, -2, 0), candy.transform.position);
        }

        [Fact]
        public void StickerDragStaysWhereDroppedAndAPressOffItsColliderDragsNothing()
        {
            Host.B.Camera();
            GameObject sticker = Host.B.Sprite("Sticker", null, 0, 0, 1, 1);
            sticker.AddComponent<SpriteDrag>();
            Engine.Step();

            // The press at 2,2 misses the 1x1 sticker at the origin, so nothing moves.
            ToolRig.Swipe(new Vector3(2, 2, 0), new Vector3(3, 3, 0));
            ToolRig.Near(Vector3.zero, sticker.transform.position);

            // Pressed at 0.2,0.2 and moved by 2,-2, the sticker keeps its grab offset: it ends at
            // 2,-2 rather than under the pointer at 2.2,-1.8, and stays there.
            ToolRig.Swipe(new Vector3(0.2f, 0.2f, 0), new Vector3(2.2f, -1.8f, 0));
            Engine.RunFor(0.5f);
            Assert.Equal(2f, sticker.transform.position.x, 3);
            Assert.Equal(-2f, sticker.transform.position.y, 3);
        }

        [Fact]
        public void SpriteHoverListenerReportsEnterExitAndDropOnItsTargets()
        {
            Host.B.Camera();
            GameObject plate = Host.B.Sprite("Plate", null, 2, 0, 1, 1);
            GameObject cake = Host.B.Sprite("Cake", null, -2, 0, 1, 1);
            cake.AddComponent<SpriteDrag>();
            SpriteDragHoverListener listener = cake.AddComponent<SpriteDragHoverListener>();
            // The plate is the only named target.
            listener.AddSpecifiedTarget(plate.GetComponent<Collider2D>());
            var seen = new List<string>();
            listener.callBack.OnHoverEnterEvent.AddListener((a, b) => seen.Add("enter " + b.name));
            listener.callBack.OnHoverExitEvent.AddListener((a, b) => seen.Add("exit " + b.name));
            listener.callBack.OnDropInEvent.AddListener((a, b) => seen.Add("drop " + b.name));
            Engine.Step();

            // The path crosses onto the plate, leaves it upward to 2,2, comes back and releases on
            // it, giving enter, exit, enter and drop in that order.
            ToolRig.Swipe(new Vector3(-2, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 2, 0), new Vector3(2, 0, 0));

            Assert.Equal(new[] { "enter Plate", "exit Plate", "enter Plate", "drop Plate" }, seen);
        }

        [Fact]
        public void ScribbleToolPaintsItsAreaToNinetyPercentThenCompletesAndGoesBack()
        {
            Host.B.Camera();
            // The area is 2x2 and centred at 1,0, painted on a 200 by 200 canvas.
            GameObject area = Host.B.Sprite("Area", null, 1, 0, 2, 2, false);
            area.AddComponent<RenderTexturePainter>();
            area.AddComponent<PaintCompleteChecker>();
            RenderTexturePainter painter = area.GetComponent<RenderTexturePainter>();
            painter.canvasWidth = 200;
            painter.canvasHeight = 200;
            GameObject brush = Host.B.Sprite("Brush", null, -4, -3, 1, 1);
            SpriteDrag drag = brush.AddComponent<SpriteDrag>();
            drag.backOnEndDrag = true;
            // isDragOriginPoint together with backOnEndDrag makes the brush return to -4,-3 after
            // release.
            drag.isDragOriginPoint = true;
            SpriteScribbleTool tool = brush.AddComponent<SpriteScribbleTool>();
            tool.painters = new[] { painter };
            int completes = 0;
            float lastProgress = 0;
            Engine.Step();
            // Handlers are added after the step, once the tool has set up.
            tool.onComplete += () => completes++;
            tool.onProgress += p => lastProgress = p;

            var path = new List<Vector3> { new Vector3(-4, -3, 0) };
            // Six rows with half size 0.9 around 1,0 run at y -0.9, -0.54, -0.18, 0.18, 0.54 and
            // 0.9 and sweep x between 0.1 and 1.9, covering nearly all the area.
            path.AddRange(ToolRig.Scrub(new Vector3(1, 0, 0), 0.9f, 6));
            ToolRig.Swipe(path.ToArray());
            Engine.RunFor(0.5f);

            // Completion fires once, and the brush can no longer be dragged and is back at its
            // start.
            Assert.Equal(1, completes);
            Assert.True(lastProgress > 0.1f);
            Assert.True(area.GetComponent<PaintCompleteChecker>().Progress >= 0.9f);
            Assert.False(drag.canDrag);
            ToolRig.Near(new Vector3(-4, -3, 0), brush.transform.position);
        }

        static SpriteFoamTool FoamRig(out GameObject sponge, out Transform container)
        {
            Host.B.Camera();
            container = Host.B.Go("FoamContainer").transform;
            container.position = new Vector3(1, 0, 0);
            // The check points form a 4 by 4 grid at -0.6, -0.2, 0.2 and 0.6 on each axis, 16
            // points; 90 percent of 16 is 14.4, so at least 15 must be covered.
            ScribbleCheckData data = new ScribbleCheckData(); // the level's check-data asset
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 4; x++)
                    data.checkPoints.Add(new Vector2(-0.6f + 0.4f * x, -0.6f + 0.4f * y));
            data.gridSize = new Vector2(30, 30);
            // The foam prefab lies far off at 20,20, out of the way of the scrubbing.
            Transform foam = Host.B.Sprite("Foam", null, 20, 20, 1, 1, false).transform;
            sponge = Host.B.Sprite("Sponge", null, -4, -3, 1, 1);
            SpriteDrag drag = sponge.AddComponent<SpriteDrag>();
            drag.backOnEndDrag = true;
            drag.isDragOriginPoint = true;
            SpriteFoamTool tool = sponge.AddComponent<SpriteFoamTool>();
            tool.foamPrefab = foam;
            tool.foamAddContainer = container;
            tool.checkData = data;
            Engine.Step();
            return tool;
        }

        [Fact]
        public void FoamToolCoversNinetyPercentOfItsPointsThenCompletesAfterGoingBack()
        {
            SpriteFoamTool tool = FoamRig(out GameObject sponge, out Transform container);
            int completes = 0;
            tool.onComplete += () => completes++;

            var path = new List<Vector3> { new Vector3(-4, -3, 0) };
            // Four rows with half size 0.6 around 1,0 run at y -0.6, -0.2, 0.2 and 0.6, over the
            // grid's rows, and sweep x from 0.4 to 1.6.
            path.AddRange(ToolRig.Scrub(new Vector3(1, 0, 0), 0.6f, 4));
            ToolRig.Swipe(path.ToArray());
            Engine.RunFor(0.5f);

            Assert.Equal(1, completes);
            // The container must hold at least 15 foam children.
            Assert.True(container.childCount >= 15);
            // Foaming alone does not count as cleaning.
            Assert.False(tool.IsCleanOver());
            Assert.False(sponge.GetComponent<SpriteDrag>().canDrag);
            ToolRig.Near(new Vector3(-4, -3, 0), sponge.transform.position);
        }

        [Fact]
        public void CleanToolWipesEveryFoamThenCompletesAfterGoingBack()
        {
            SpriteFoamTool foam = FoamRig(out GameObject sponge, out Transform container);
            var path = new List<Vector3> { new Vector3(-4, -3, 0) };
            path.AddRange(ToolRig.Scrub(new Vector3(1, 0, 0), 0.6f, 4));
            ToolRig.Swipe(path.ToArray());
            Engine.RunFor(0.5f);

            // The shower starts at -4,3 and scrubs the same rows to wipe the foam.
            GameObject shower = Host.B.Sprite("Shower", null, -4, 3, 1, 1);
            SpriteDrag drag = shower.AddComponent<SpriteDrag>();
            drag.backOnEndDrag = true;
            drag.isDragOriginPoint = true;
            SpriteFoamCleanTool clean = shower.AddComponent<SpriteFoamCleanTool>();
            clean.foamTool = foam;
            // The scrub rows pass through every check-point row, so a radius of 0.3 reaches the
            // foam along them.
            clean.triggerRadius = 0.3f;
            clean.maxY = 10;
            int completes = 0;
            Engine.Step();
            clean.onComplete += () => completes++;

            path = new List<Vector3> { new Vector3(-4, 3, 0) };
            path.AddRange(ToolRig.Scrub(new Vector3(1, 0, 0), 0.6f, 4));
            ToolRig.Swipe(path.ToArray());
            Engine.RunFor(0.5f);

            // Every foam piece is gone, completion fires once, and the shower loses its collider
            // and returns to -4,3.
            Assert.True(foam.IsCleanOver());
            Assert.Equal(1, completes);
            Assert.Equal(0, container.childCount);
            Assert.Null(shower.GetComponent<Collider2D>());
            ToolRig.Near(new Vector3(-4, 3, 0), shower.transform.position);
        }

        [Fact]
        public void LeanToolTurnsWithTheTiltToItsEndAngleAndStops()
        {
            Host.B.Camera();
            GameObject bottle = Host.B.Sprite("Bottle", null, 0, 0, 1, 2);
            GravityLeanTool lean = bottle.AddComponent<GravityLeanTool>();
            // An end angle of -30 degrees reads back as 330, since Unity reports localEulerAngles
            // between 0 and 360.
            lean.endEulerAngles = -30;
            int finished = 0;
            Engine.Step();
            lean.onFinished += () => finished++;
            // begin is called after the handler is added so that the finish is counted.
            lean.begin();

            // A tilt to the negative side leaves the bottle at 0.
            Input.SetAcceleration(new Vector3(-0.5f, 0, 0));
            Engine.RunFor(0.5f);
            Assert.Equal(0f, bottle.transform.localEulerAngles.z, 1);

            // Tilt toward the end angle; the extra half second after finishing shows the bottle
            // stays put and finishes only once.
            Input.SetAcceleration(new Vector3(0.5f, 0, 0));
            Engine.RunUntil(() => finished > 0, 2f);
            Engine.RunFor(0.5f);

            Assert.Equal(1, finished);
            Assert.True(Mathf.Abs(bottle.transform.localEulerAngles.z - 330f) < 1f);
        }

        [Theory]
        [InlineData(45f)]
        [InlineData(47.5f)]   // no whole number of 5-degree frame steps away
        public void LeanToolTappedSpinsToItsEndAngleOnItsOwn(float end)
        {
            Host.B.Camera();
            GameObject bottle = Host.B.Sprite("Bottle", null, 0, 0, 1, 2);
            SpriteTouch touch = bottle.AddComponent<SpriteTouch>();
            // The mask holds only the Default layer, the bottle's layer, so the tap reaches it.
            touch.layerMask = 1 << LayerMask.NameToLayer("Default");
            GravityLeanTool lean = bottle.AddComponent<GravityLeanTool>();
            lean.endEulerAngles = end;
            int finished = 0;
            Engine.Step();
            lean.onFinished += () => finished++;
            lean.begin();

            // One tap and no tilt: the tool must spin on its own to the end angle, within 2
            // degrees.
            ToolRig.Tap(Vector3.zero);
            Engine.RunFor(1f);

            Assert.Equal(1, finished);
            Assert.True(Mathf.Abs(bottle.transform.localEulerAngles.z - end) < 2f);
        }

        [Fact]
        public void ClickToolWithNoTriggerToolInTheFirstBarLeavesTheOtherToolsSetUp()
        {
            // Level2 is loaded without running a frame, so the added spoon is in place before the
            // level sets up.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Level2");
            GameObject spoon = Host.B.Ui("SpoonTool", GameObject.Find("FirstBar"), 0, 300, 120, 120, typeof(Image), typeof(BaseTool), typeof(UIToolCompleteCheck));
            spoon.GetComponent<UIToolCompleteCheck>().clickTool = true;
            // First sibling puts the click spoon at the head of FirstBar.
            spoon.transform.SetAsFirstSibling();
            Engine.RunFor(0.1f);

            GameControl gc = Object.FindObjectOfType<GameControl>();
            // The horn tool's check must still be in checkTools.
            Assert.Contains(gc.hornTool.GetComponent<UIToolCompleteCheck>(), gc.checkTools);
        }

        [Fact]
        public void SlideInHiddenMidwayWithItsPulseOnSlidesOut()
        {
            Host.B.Camera();
            // The sign starts at x -10, beyond the left edge of the view, whose half width is
            // about 6.7 units (512 over 76.8).
            GameObject sign = Host.B.Sprite("Sign", null, -10, 0, 3, 1, false);
            AppearInOutScreen slide = sign.AddComponent<AppearInOutScreen>();
            slide.appearIndicate = true;
            Engine.Step();

            // Hide comes 0.2 seconds into the slide-in, while the indicator pulse is on; a second
            // later the sign must be out and inactive.
            slide.show();
            Engine.RunFor(0.2f);
            slide.hide(false);
            Engine.RunFor(1f);

            Assert.False(slide.isShowing);
            Assert.False(sign.activeSelf);
        }

        [Fact]
        public void SpoonFollowsTheHeldPointerInsideItsBox()
        {
            // Orthographic size 300 gives 1.28 pixels a unit on a 768-pixel-high screen, so
            // 200,-250 falls at screen 768,64.
            Host.B.Camera().orthographicSize = 300;
            GameObject spoon = Host.B.Go("Spoon", null, typeof(SpoonPos));
            Host.InputScript.Mouse(ToolRig.Screen(new Vector3(50, 100, 0)), "down");
            // The spoon jumps to the pressed point within 0.5.
            ToolRig.Near(new Vector3(50, 100, 0), spoon.transform.position, 0.5f);

            Host.InputScript.Mouse(ToolRig.Screen(new Vector3(200, -250, 0)), "move");
            // Beyond its box the spoon stops at 97,-180.
            ToolRig.Near(new Vector3(97, -180, 0), spoon.transform.position, 0.5f);
            Host.InputScript.Mouse(ToolRig.Screen(new Vector3(200, -250, 0)), "up");
        }

        [Fact]
        public void TweezerHoldsEachScaledItemAtItsOwnScale()
        {
            GameObject canvas = ToolRig.Canvas();
            TweezerLogic tweezer = Host.B.Go("Tweezer", canvas, typeof(TweezerLogic)).GetComponent<TweezerLogic>();
            tweezer.tweezerItemImage = Host.B.Ui("Item", tweezer.gameObject, 0, 0, 50, 50, typeof(Image)).GetComponent<Image>();
            Engine.Step();

            // Both items use scale 2; after clearing, the second must be shown at 2 as well.
            tweezer.AddItem(Host.B.Blank("Candy"), 2f, false);
            Engine.RunFor(0.1f);
            tweezer.ClearItem();
            tweezer.AddItem(Host.B.Blank("Gem"), 2f, false);
            Engine.RunFor(0.1f);

            Assert.Equal(2f, tweezer.tweezerItemImage.transform.localScale.x, 3);
        }

        [Fact]
        public void SpriteTouchLockHeldLongEndsItsPressWithNoClick()
        {
            Host.B.Camera();
            GameObject gem = Host.B.Sprite("Gem", null, 0, 0, 1, 1);
            SpriteTouchLock touch = gem.AddComponent<SpriteTouchLock>();
            touch.layerMask = 1 << LayerMask.NameToLayer("Default");
            int ups = 0, clicks = 0;
            touch.onUp.AddListener(() => ups++);
            touch.onClick.AddListener(() => clicks++);
            Engine.Step();

            // Held for 0.6 seconds, the press ends with an up but no click.
            Host.InputScript.Mouse(ToolRig.Screen(Vector3.zero), "down");
            Engine.RunFor(0.6f);
            Host.InputScript.Mouse(ToolRig.Screen(Vector3.zero), "up");
            Assert.Equal(1, ups);
            Assert.Equal(0, clicks);

            // A tap with no time between down and up counts as both an up and a click.
            ToolRig.Tap(Vector3.zero);
            Assert.Equal(2, ups);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void EyeUnderAMovedParentLooksTowardTheHeldPointer()
        {
            Host.B.Camera();
            GameObject head = Host.B.Go("Head");
            // The head sits at 3,0 so that the eye's world and local positions differ.
            head.transform.position = new Vector3(3, 0, 0);
            GameObject eye = Host.B.Go("Eye", head, typeof(EyeFollowMouse));
            Engine.Step();

            // The pointer is held straight above the head, so the eye moves up in local space with
            // no sideways shift.
            Host.InputScript.Mouse(ToolRig.Screen(new Vector3(3, 2, 0)), "down");
            Engine.RunFor(2f);

            Assert.Equal(0f, eye.transform.localPosition.x, 2);
            Assert.True(eye.transform.localPosition.y > 0.9f);
        }

        [Fact]
        public void TimelineDelaysWithDotsReadTheSameUnderACommaCulture()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, so "1.5" must still be read as 1.5.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // The sound effects cell is quoted because it holds a comma between the delay 0.25
                // and the file.
                var rows = SoundTimeLinePlayer.Instance.ReadVoiceData("direction,role,delay,file,text,animation,endanimation,interaction,soundeffects\n"
                    + "a,Pony,1.5,Vo/a,Hello,idle,idle,,\"0.25,UI/pop\"");
                Assert.Equal(1.5f, rows[0].delay);
                Assert.Equal(0.25f, rows[0].soundEffects[0].delay);
            }
            finally
            {
                // Restores the culture so later tests run under the usual one.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TapToEatPaintsTheDishUntilNinetyPercentThenHandsItToTheLevelsEating()
        {
            Load("Level1");
            // Allows up to five seconds for the level manager to exist.
            Assert.True(Engine.RunUntil(() => Level1.LevelPageManager.Instance != null, 5));
            Level1.GameViewController view = Level1.LevelPageManager.Instance.gameViewController;
            PaintCompleteChecker checker = view.eatPic.GetComponent<PaintCompleteChecker>();
            GameObject eat = view.eatPic.transform.GetChild(0).gameObject;
            // The test activates tapToEat itself before clicking it.
            view.tapToEat.SetActive(true);
            Pointer.Click(view.tapToEat);
            Assert.True(Engine.RunUntil(() => eat.activeSelf, 3));

            int taps = 0;
            // A 7 by 7 grid from -2.4 to 2.4 in steps of 0.8 gives 49 taps at most; the 2.41 bound
            // keeps the last row despite float rounding, and both loops stop once the eat object
            // goes inactive.
            for (float y = -2.4f; y <= 2.41f && eat.activeSelf; y += 0.8f)
                for (float x = -2.4f; x <= 2.41f && eat.activeSelf; x += 0.8f)
                {
                    // The eat-again voice must not play before the dish is finished.
                    Assert.False(Traced("sound: voice/eatagain"));
                    ToolRig.Tap(new Vector3(x, y, 0));
                    taps++;
                }

            Assert.False(eat.activeSelf);
            // More than 20 taps shows the dish was not finished early.
            Assert.True(taps > 20);
            Assert.True(checker.Progress >= 0.9f);
            Assert.True(Traced("sound: Vo/eat"));
            Assert.True(Traced("sound: voice/eatagain"));
            // The level clears the dish and offers another helping.
            Engine.RunFor(2f);
            // Two seconds later tapToEat is back and progress starts again from 0.
            Assert.True(view.tapToEat.activeSelf);
            Assert.Equal(0f, checker.Progress);
        }

        [Fact]
        public void SpriteTouchSeesOnlyCollidersOnItsLayerMask()
        {
            Host.B.Camera();
            GameObject gem = Host.B.Sprite("Gem", null, 0, 0, 1, 1);
            GameObject cloud = Host.B.Sprite("Cloud", null, 0, 0, 3, 3);
            // At z -1 the cloud is nearer the camera at z -10 than the gem at 0.
            cloud.transform.position = new Vector3(0, 0, -1);
            cloud.layer = LayerMask.NameToLayer("UI");
            SpriteTouch touch = gem.AddComponent<SpriteTouch>();
            touch.layerMask = 1 << LayerMask.NameToLayer("Default");
            int downs = 0, clicks = 0;
            touch.onDown.AddListener(() => downs++);
            touch.onClick.AddListener(() => clicks++);
            Engine.Step();

            // With only Default in the mask, the UI-layer cloud is ignored and the gem gets both
            // the down and the click.
            ToolRig.Tap(Vector3.zero);
            Assert.Equal(1, downs);
            Assert.Equal(1, clicks);

            // With the cloud's layer in the mask the cloud, nearer the camera, takes the tap.
            touch.layerMask = touch.layerMask | (1 << LayerMask.NameToLayer("UI"));
            ToolRig.Tap(Vector3.zero);
            Assert.Equal(1, downs);

            // A press held too long is no click.
            touch.layerMask = 1 << LayerMask.NameToLayer("Default");
            Host.InputScript.Mouse(ToolRig.Screen(Vector3.zero), "down");
            // Held for 0.6 seconds, the press gives a down but no click.
            Engine.RunFor(0.6f);
            Host.InputScript.Mouse(ToolRig.Screen(Vector3.zero), "up");
            Assert.Equal(2, downs);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void PaintCheckerCountsEachCellOnceAndErasesAndResets()
        {
            Host.B.Camera();
            GameObject area = Host.B.Sprite("Area", null, 0, 0, 2, 2, false);
            RenderTexturePainter painter = area.AddComponent<RenderTexturePainter>();
            painter.canvasWidth = 200;
            painter.canvasHeight = 200;
            // brushScale 0.5 sets the brush size that the estimate below relies on.
            painter.brushScale = 0.5f;
            PaintCompleteChecker checker = area.AddComponent<PaintCompleteChecker>();
            Vector3 centre = ToolRig.Screen(Vector3.zero);

            checker.ClickDraw(centre);
            float one = checker.Progress;
            // A 32-pixel brush on a 200-pixel canvas of 50x50 cells covers about pi*8^2 of 2500 cells.
            Assert.InRange(one, 0.07f, 0.09f);
            // A second stamp at the same point covers the same cells, so progress is unchanged.
            checker.ClickDraw(centre);
            Assert.Equal(one, checker.Progress);

            // 0.5 world units to the right is 50 canvas pixels on this 2-unit, 200-pixel area;
            // this stamp partly overlaps the first, so progress lies between one stamp and two.
            checker.ClickDraw(ToolRig.Screen(new Vector3(0.5f, 0, 0)));
            Assert.True(checker.Progress > one);
            Assert.True(checker.Progress < 2 * one);

            // The third argument true erases; erasing both stamps brings progress back to exactly
            // 0.
            checker.ClickDraw(ToolRig.Screen(new Vector3(0.5f, 0, 0)), null, true);
            checker.ClickDraw(centre, null, true);
            Assert.Equal(0f, checker.Progress);

            // A point at 5,5 lies off the area and paints nothing.
            checker.ClickDraw(ToolRig.Screen(new Vector3(5, 5, 0)));
            Assert.Equal(0f, checker.Progress);

            // Drawing from -0.7 to 0.7 strokes the whole span between, covering more than two
            // stamps.
            checker.Drawing(ToolRig.Screen(new Vector3(-0.7f, 0, 0)));
            checker.Drawing(ToolRig.Screen(new Vector3(0.7f, 0, 0)));
            Assert.True(checker.Progress > 2 * one);
            checker.Reset();
            Assert.Equal(0f, checker.Progress);
        }

        [Fact]
        public void ScoopOverGrainFadesItsPieceInToFullAlpha()
        {
            Host.B.Camera();
            GameObject scoop = Host.B.Go("Scoop");
            GameObject piece = Host.B.Go("Piece", scoop, typeof(Image));
            // The piece starts fully transparent.
            piece.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            GameObject tri = Host.B.Sprite("Tri", scoop, 0, 0, 1, 1);
            tri.GetComponent<BoxCollider2D>().isTrigger = true;
            // The trigger child carries CornInScoop and sits at the scoop's origin.
            tri.AddComponent<CornInScoop>();
            GameObject grain = Host.B.Sprite("Grain", null, 3, 0, 0.5f, 0.5f);
            // The grain is tagged "Grain" and starts at 3,0, outside the trigger, so the piece's
            // alpha stays 0.
            grain.tag = "Grain";
            Engine.Step();

            Engine.RunFor(0.2f);
            Assert.Equal(0f, piece.GetComponent<Image>().color.a);

            // Once the grain is in the trigger the piece fades in: partway after 0.25 seconds and
            // at full alpha after 0.75.
            grain.transform.position = new Vector3(0.2f, 0, 0);
            Engine.RunFor(0.25f);
            float mid = piece.GetComponent<Image>().color.a;
            Assert.InRange(mid, 0.1f, 0.95f);
            Engine.RunFor(0.5f);
            Assert.InRange(piece.GetComponent<Image>().color.a, 0.99f, 1f);
        }

        // ---------- capture tools ----------

        [Fact]
        public void ScreenCaptureRectRepeatedCheckShowsEachNewShotOnEveryOutputAndFreesTheOneBefore()
        {
            ToolRig.Canvas();
            ScreenCaptureRect sc = Host.B.Go("Capture", null, typeof(ScreenCaptureRect)).GetComponent<ScreenCaptureRect>();
            sc.renderCamera = Camera.main;
            sc.captureList = new[] { Host.B.Sprite("Dish", null, 0, 0).transform };
            SpriteRenderer shown = Host.B.Sprite("Shown", null, 3, 0, 1, 1, false).GetComponent<SpriteRenderer>();
            sc.outPutSprites = new[] { shown };
            Engine.Step();

            // The first check returns 1 and puts its shot on the output sprite.
            Assert.Equal(1f, sc.CaculateTransparentPercent("dish"));
            Texture2D first = shown.sprite.texture;
            // A second check must give the output a new texture.
            sc.CaculateTransparentPercent("dish");
            Engine.Step();
            Assert.NotSame(first, shown.sprite.texture);
            Assert.True(shown.sprite.texture != null);
            // Unity's == reports a destroyed texture as null, so this requires the first shot to
            // have been destroyed.
            Assert.True(first == null, "the earlier shot is never freed");
        }

        [Fact]
        public void JieTuOnACanvasLowerThanItsFrameShotsOnlyThePartTheCanvasHas()
        {
            GameObject canvas = ToolRig.Canvas();   // 1024x768, the frame is 768x1136
            // The photo root is made inactive so that its fields are set before it wakes.
            GameObject photo = Host.B.Ui("JieTu", canvas);
            photo.SetActive(false);
            jieTu jt = photo.AddComponent<jieTu>();
            jt.pic = Host.B.Ui("Pic", photo, 0, 0, 100, 100, typeof(RawImage), typeof(AspectRatioFitter)).GetComponent<RawImage>();
            jt.photoIn = (RectTransform)Host.B.Ui("PhotoIn", photo).transform;
            jt.eatPic = Host.B.Go("EatPic", null, typeof(RenderTexturePainter));
            jt.captruCamers = Camera.main;
            // Activation starts the capture, and 0.3 seconds let it finish.
            photo.SetActive(true);
            Engine.RunFor(0.3f);

            Texture2D shot = (Texture2D)jt.pic.texture;
            // The shot is 768 by 768, bounded by the canvas height.
            Assert.Equal((768, 768), (shot.width, shot.height));
            // The same texture becomes the source of the eat picture's painter.
            Assert.Same(shot, jt.eatPic.GetComponent<RenderTexturePainter>().sourceTexture);
        }
    }
}
