/*
 * Plays Level 2 from the moment it is opened to the return to the map, using simulated pointer
 * input, and checks the game controller's state after each stage. The helpers build on each other.
 * StartLevel waits for the page, MakeCotton makes one part, MakeAllCotton makes all three in a
 * fixed order, PutPartsOn fits them and moves on, and Decorate picks items across the tabs. Each
 * test starts the level again and replays every earlier stage before checking its own. The fixed
 * RunFor waits let each stage settle before the next input. If a wait is shortened, a later Find
 * or Click can fail on an object that is not yet active.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Level 2 (the pony cotton-candy level) played from its start with the player's input.</summary>
    public class Level2Tests : TestBase
    {
        /// <summary>
        /// Read again on every access, so it follows whichever LevelPageManager instance is
        /// current. It only has a value after StartLevel has returned.
        /// </summary>
        static GameControl Game => Level2.LevelPageManager.Instance.gameController;

        /// <summary>Opens the level as the map does (a Loading overlay the page removes after its preload).</summary>
        static void StartLevel()
        {
            Loading.Create("Level2", 0);
            // Both conditions must hold within 5 seconds: the page's Instance exists and the
            // Loading overlay has gone. The 2.5 seconds after that pass before the first input is
            // sent.
            Assert.True(Engine.RunUntil(() => Level2.LevelPageManager.Instance != null && Loading.current == null, 5));
            Engine.RunFor(2.5f);
        }

        static GameObject Find(string path)
        {
            // GameObject.Find only returns active objects, so this assertion fails when the path
            // is absent or still inactive, and the message names the path.
            GameObject go = GameObject.Find(path);
            Assert.True(go != null, "no active object " + path);
            return go;
        }

        /// <summary>
        /// Turns a transform into the screen point that Pointer uses as a drag target. Inside this
        /// class the name hides UnityEngine.Screen.
        /// </summary>
        static Vector2 Screen(Transform t) => Pointer.ScreenPos(t.gameObject);

        static void Click(string path)
        {
            // A missed click fails the test and names the path. The single Engine.Step lets one
            // frame pass before the caller's next wait or check.
            Assert.True(Pointer.Click(Find(path)), "click missed " + path);
            Engine.Step();
        }

        /// <summary>A first-bar click tool fires when the player starts dragging it.</summary>
        static void PullTool(string path)
        {
            GameObject go = Find(path);
            Vector2 p = go.transform.position;
            // Passes the tool's transform position as the drag start and ends 40 higher. Two steps
            // are enough, because the tool fires as soon as the drag starts.
            Pointer.DragTo(go, p, p + new Vector2(0, 40), 2);
            Engine.Step();
        }

        static void DragOnto(string path, Transform target, int steps = 10)
        {
            GameObject go = Find(path);
            // Drags from the object's own position to the target's screen point in the given
            // number of moves, 10 by default.
            Pointer.DragTo(go, go.transform.position, Screen(target), steps);
            Engine.Step();
        }

        /// <summary>One part of cotton candy: open its sugar, choose a colour, pour the bowl, spin the stick.</summary>
        static void MakeCotton(string part, int colour, bool first)
        {
            // Only the first part goes through HeadTool, waits 1.5 s, and then presses
            // StartButton. Later parts only pull their own first-bar tool, named part + "Tool".
            if (first)
            {
                PullTool("/Canvas/Left_Anchor/FirstBar/HeadTool");
                Engine.RunFor(1.5f);
                Click("StartButton");
            }
            else
            {
                PullTool("/Canvas/Left_Anchor/FirstBar/" + part + "Tool");
            }
            Engine.RunFor(3.5f);
            // The colour button's name is built from the part and the colour, so the first call in
            // MakeAllCotton clicks HeadSugar_2.
            Click(part + "Sugar_" + colour);
            Engine.RunFor(2f);
            // The sugar bowl is dropped on MachineMouth. The 5.5 s wait comes before the stick is
            // looked up under /Canvas/Sticks, where Find would fail if it were not yet active.
            DragOnto(part + "SugarBow", GameObject.Find("MachineMouth").transform);
            Engine.RunFor(5.5f);
            GameObject stick = Find("/Canvas/Sticks/" + part + "Tool");
            Vector2 p = stick.transform.position;
            // The stick moves 60 to the right over 220 steps. This spreads one short move across
            // many pointer updates, so the spin input lasts a long time.
            Pointer.DragTo(stick, p, p + new Vector2(60, 0), 220);
            Engine.RunFor(5f);
        }

        static void MakeAllCotton()
        {
            // Head must come first with first set to true, because it is the only call that
            // presses StartButton. Job1 checks colours 2, 3 and 1 as display indices 1, 2 and 0.
            MakeCotton("Head", 2, true);
            MakeCotton("Hair", 3, false);
            MakeCotton("Horn", 1, false);
        }

        static void PutPartsOn()
        {
            // The head is fitted before the hair and the horn, because Job2 shows the hair is
            // refused until the head is on. The second NextBtn and the 6 s wait lead into the
            // first decoration stage.
            Click("NextBtn");
            Engine.RunFor(2f);
            DragOnto("Head", GameObject.Find("HeadTarget").transform);
            Engine.RunFor(1f);
            DragOnto("Hair", GameObject.Find("HairTarget").transform);
            Engine.RunFor(1f);
            DragOnto("Horn", GameObject.Find("HornTarget").transform);
            Engine.RunFor(2f);
            Click("NextBtn");
            Engine.RunFor(6f);
        }

        static void Decorate()
        {
            // Each tab gets 1.5 s to open before an item is picked. The NextBtn at the end of the
            // first group switches from the eye, lollipop and other tabs to the rainbow, sticker
            // and bow tabs.
            Click("EyeTab");
            Engine.RunFor(1.5f);
            Click("Eye_2");
            Click("LollipopTab");
            Engine.RunFor(1.5f);
            Click("Lollipop_1");
            Click("OtherTab");
            Engine.RunFor(1.5f);
            Click("Other_1");
            Engine.RunFor(1f);
            Click("NextBtn");
            Engine.RunFor(2f);
            Click("RainBow_2");
            Click("StickerTab");
            Engine.RunFor(1.5f);
            Click("Sticker_3");
            Engine.RunFor(1f);
            Click("BowTab");
            Engine.RunFor(1.5f);
            Click("Bow_1");
            Engine.RunFor(1f);
        }

        [Fact]
        public void Job1_MakesCottonCandyForHeadHairAndHorn()
        {
            StartLevel();
            MakeCotton("Head", 2, true);
            // Each display index is one less than the colour number picked: colour 2 gives 1,
            // colour 3 gives 2 and colour 1 gives 0.
            Assert.True(Game.headTool.GetComponent<UIToolCompleteCheck>().Complete);
            Assert.Equal(1, Game.horseHead.displayIndex);
            // The test takes a y scale of at least 1 to mean the head's cotton in the bar has
            // finished growing.
            Assert.True(Game.headCottonInBar.localScale.y >= 1);
            Assert.True(Traced("sound: Vo/add_powder"));

            MakeCotton("Hair", 3, false);
            MakeCotton("Horn", 1, false);
            Assert.True(Game.hairTool.GetComponent<UIToolCompleteCheck>().Complete);
            Assert.True(Game.hornTool.GetComponent<UIToolCompleteCheck>().Complete);
            Assert.Equal(2, Game.horseHair.displayIndex);
            Assert.Equal(0, Game.horseHorn.displayIndex);
            // NextBtn is only expected once all three parts are complete.
            Assert.True(Find("NextBtn").activeSelf);
        }
    

        [Fact]
        public void Job2_PutsHeadHairAndHornOnThePony()
        {
            StartLevel();
            MakeAllCotton();
            Click("NextBtn");
            Engine.RunFor(2f);
            // Hair before head: refused (touch not yet enabled), nothing fitted.
            DragOnto("Hair", GameObject.Find("HairTarget").transform);
            // Finding Hair still in the scene shows the drop did not use up the part.
            Assert.NotNull(GameObject.Find("Hair"));
            DragOnto("Head", GameObject.Find("HeadTarget").transform);
            Engine.RunFor(1f);
            DragOnto("Hair", GameObject.Find("HairTarget").transform);
            Engine.RunFor(1f);
            DragOnto("Horn", GameObject.Find("HornTarget").transform);
            Engine.RunFor(2f);
            // A fitted part has left the scene. Its target sprite is then fully opaque, with alpha
            // 1 to two decimal places.
            Assert.Null(GameObject.Find("Head"));
            Assert.Null(GameObject.Find("Hair"));
            Assert.Null(GameObject.Find("Horn"));
            foreach (string t in new[] { "HeadTarget", "HairTarget", "HornTarget" })
                Assert.Equal(1f, GameObject.Find(t).GetComponent<SpriteRenderer>().color.a, 2);
            Click("NextBtn");
            Engine.RunFor(6f);
            // An x of 90 is where the first decoration UI is expected to sit once it has slid in.
            Assert.Equal(90f, Game.FirstDecorationUI.localPosition.x, 1);
        }

        [Fact]
        public void Job3_DecoratesThePony()
        {
            StartLevel();
            MakeAllCotton();
            PutPartsOn();
            Decorate();
            // Eye_2, Sticker_3 and Bow_1 give indices 1, 2 and 0, one less than the item number.
            // Lollipop_1, Other_1 and RainBow_2 each add one sticker to their own container.
            Assert.Equal(1, Game.eye.displayIndex);
            Assert.Equal(2, Game.stick.displayIndex);
            Assert.Equal(0, Game.bow.displayIndex);
            Assert.Equal(1, Game.lollipopStickerContainer.childCount);
            Assert.Equal(1, Game.otherStickerContainer.childCount);
            Assert.Equal(1, Game.rainBowStickerContainer.childCount);
            Assert.Equal(90f, Game.SecondDecorationUI.localPosition.x, 1);
            Assert.True(Find("NextBtn").activeSelf);
        }

        [Fact]
        public void Job3_StickerDroppedOffThePonyIsRemovedAndAtMost20AreAdded()
        {
            StartLevel();
            MakeAllCotton();
            PutPartsOn();
            Click("LollipopTab");
            Engine.RunFor(1.5f);
            // One sticker dragged off the pony is removed; one dragged on it stays.
            Click("Lollipop_1");
            // This is the screen point of the first sticker. It is reused for the second sticker,
            // which the test expects at the same spot.
            Vector3 at = Camera.main.WorldToScreenPoint(Game.lollipopStickerContainer.GetChild(0).position);
            Host.InputScript.Mouse(at, "down");
            // Releasing at (100, 700) counts as a drop off the pony, so the sticker is removed and
            // the container is empty again.
            Host.InputScript.Mouse(new Vector3(100, 700, 0), "move");
            Host.InputScript.Mouse(new Vector3(100, 700, 0), "up");
            Engine.RunFor(1f);
            Assert.Equal(0, Game.lollipopStickerContainer.childCount);
            Click("Lollipop_2");
            // A move of 10 pixels stays on the pony, so this sticker is kept.
            Host.InputScript.Mouse(at, "down");
            Host.InputScript.Mouse(at + new Vector3(10, 0, 0), "move");
            Host.InputScript.Mouse(at + new Vector3(10, 0, 0), "up");
            Engine.RunFor(1f);
            Assert.Equal(1, Game.lollipopStickerContainer.childCount);

            // Adding 23 more clicks to the one sticker already kept would make 24. The container
            // stops at 20, and the refused clicks trace the UI/Error sound.
            for (int i = 0; i < 23; i++) Click(i % 2 == 0 ? "Lollipop_1" : "Lollipop_2");
            Engine.RunFor(0.5f);
            Assert.Equal(20, Game.lollipopStickerContainer.childCount);
            Assert.True(Traced("sound: UI/Error"));
        }

        [Fact]
        public void Job3_ClearAllAsksFirstThenClearsTheFirstStage()
        {
            StartLevel();
            MakeAllCotton();
            PutPartsOn();
            Click("EyeTab");
            Engine.RunFor(1.5f);
            Click("Eye_2");
            Click("LollipopTab");
            Engine.RunFor(1.5f);
            Click("Lollipop_1");
            // ClearAllBtn only opens a confirm popup. The eye keeps index 1 until YES is chosen.
            Click("ClearAllBtn");
            Engine.RunFor(1.5f);
            ConfirmPopUpController alert = Object.FindObjectOfType<ConfirmPopUpController>();
            Assert.NotNull(alert);
            Assert.Equal("Delete it?", alert.txtInfo.text);
            Assert.Equal(1, Game.eye.displayIndex);
            // OnClickYES is called directly on the popup rather than by a click.
            alert.OnClickYES();
            Engine.RunFor(2f);
            // An index of -1 means the eye is cleared. Once the stickers are gone too, the eye bar
            // is active, which puts the player back on the first decoration stage.
            Assert.Equal(-1, Game.eye.displayIndex);
            Assert.Equal(0, Game.lollipopStickerContainer.childCount);
            Assert.True(Game.eyeBar.gameObject.activeInHierarchy);
        }

        [Fact]
        public void Job4_PhotoOpensTheSharePopupAndCapturesThePony()
        {
            StartLevel();
            MakeAllCotton();
            PutPartsOn();
            Decorate();
            // The NextBtn after decorating goes to the photo stage. The test expects SharePopUp1
            // and the camera voice, a captured texture on eatPic's painter, and the horse's first
            // child hidden.
            Click("NextBtn");
            Engine.RunFor(2f);
            Assert.True(Traced("instantiate: SharePopUp1"));
            Assert.True(Traced("sound: Vo/camera"));
            Assert.NotNull(Game.eatPic.GetComponent<RenderTexturePainter>().sourceTexture);
            Assert.False(Game.horse.GetChild(0).gameObject.activeSelf);
            Assert.NotNull(Object.FindObjectOfType<shareAddClose1>());
        }

        [Fact]
        public void Job5_TapsToEatThenGoesHomeToTheMapWithTheUiAd()
        {
            StartLevel();
            MakeAllCotton();
            PutPartsOn();
            Decorate();
            Click("NextBtn");
            Engine.RunFor(3f);   // the popup's capture flash is over
            Click("Close");
            Engine.RunFor(3f);
            Click("TapToEat");
            Engine.RunFor(1.5f);
            // ReturnToHome cannot be found while the candy is still being eaten.
            Assert.Null(GameObject.Find("ReturnToHome"));
            // Bite all over the candy (a 512-pixel canvas on the picture, 100 pixels a unit).
            for (float x = -2.3f; x <= 2.4f; x += 0.9f)
                for (float y = -2.3f; y <= 2.4f; y += 0.9f)
                {
                    // Both x and y take six values, -2.3, -1.4, -0.5, 0.4, 1.3 and about 2.2, so
                    // up to 36 taps cover the picture. Once Game.botton is inactive, break leaves
                    // only the inner loop. Each later x value then breaks again straight away.
                    if (!Game.botton.gameObject.activeSelf) break;
                    Vector3 s = Camera.main.WorldToScreenPoint(Game.eatPic.transform.position + new Vector3(x, y, 0));
                    Host.InputScript.Mouse(s, "down");
                    Host.InputScript.Mouse(s, "up");
                }
            Assert.False(Game.botton.gameObject.activeSelf);
            Engine.RunFor(1.5f);
            Click("ReturnToHome");
            // ReturnToHome must make MapPageChoose the active scene within 5 s, and ShowAds must
            // be traced along the way.
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapPageChoose", 5));
            Assert.True(Traced("ShowAds"));
        }
    }
}
