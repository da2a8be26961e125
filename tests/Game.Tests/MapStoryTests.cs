/*
 * Loads the map scenes and the story scene through the test host and drives them with taps, clicks
 * and direct event calls. The checks cover which scene became active or was requested, which
 * sounds and animations were traced, and what the pages wrote to PlayerPrefs. Objects in the world
 * are hit with mouse presses projected through the camera (Tap), UI with Pointer (Click), and
 * horse roles by invoking SpriteLayerInputManager's onClick directly. Asked accepts either the
 * active scene or a trace line, so a level that the host refuses to load still counts as
 * requested. Several tests seed PlayerPrefs or UnlockManager before Load, because the cases show
 * the pages act on those values when they start.
 */
using Bone2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The map pages (MapPageChoose, MapPage, MapPage3016) and the story page, as the host builds them.</summary>
    public class MapStoryTests : TestBase
    {
        static string Active => SceneManager.GetActiveScene().name;

        /// <summary>The code asked for the scene: it loaded, or (not registered yet) the load was refused as Unity does.</summary>
        static bool Asked(string scene) => Active == scene || Traced("scene: " + scene) || Traced("Scene '" + scene + "' couldn't be loaded");

        /// <summary>
        /// Sends a mouse down and then an up at the object's projected screen point, with no
        /// Engine.Step in between or after. Callers wait with RunFor themselves. GameObject.Find
        /// returns null for an inactive object, and the transform access then throws.
        /// </summary>
        static void Tap(string worldObject)
        {
            Vector3 s = Camera.main.WorldToScreenPoint(GameObject.Find(worldObject).transform.position);
            Host.InputScript.Mouse(s, "down");
            Host.InputScript.Mouse(s, "up");
        }

        static void Click(string name)
        {
            // Unlike the Level 2 helper, this one does not assert a missed click. Tests check the
            // outcome instead.
            Pointer.Click(GameObject.Find(name));
            Engine.Step();
        }

        static bool RateUsShown => Object.FindObjectOfType<RateUsPopUp>() != null;

        // ---- MapPageChoose ----

        [Theory]
        [InlineData("1", "MapPage")]
        [InlineData("2", "MapPage3016")]
        public void ChooseMap_TappingAStageAfterTheIntroLoadsItsMap(string stage, string map)
        {
            Load("MapPageChoose");
            // The stage only responds after the 4.5 s intro. The tapped stage's map is still not
            // active 2 s after the tap, and has become active by 3.5 s.
            Engine.RunFor(4.5f);
            Tap(stage);
            Engine.RunFor(2f);
            Assert.Equal("MapPageChoose", Active);
            Engine.RunFor(1.5f);
            Assert.Equal(map, Active);
        }

        [Fact]
        public void ChooseMap_StagesIgnoreTapsDuringTheIntro()
        {
            Load("MapPageChoose");
            Engine.RunFor(1f);
            // A tap 1 s in falls inside the intro and is dropped. Four seconds later the scene has
            // not changed and Vo/4 has not been traced.
            Tap("1");
            Engine.RunFor(4f);
            Assert.Equal("MapPageChoose", Active);
            Assert.False(Traced("sound: Vo/4"));
        }

        [Fact]
        public void ChooseMap_OpenRateUsPopUpTakesTheStageTapUntilClosed()
        {
            // A completed count of 3 makes the rate-us popup appear on load, as the Theory below
            // shows. While the popup is up the stage tap does not load the map. After btnClose the
            // same tap does.
            PlayerPrefs.SetInt("lv_complete_count", 3);
            Load("MapPageChoose");
            Engine.RunFor(5f);
            Tap("1");
            Engine.RunFor(4f);
            Assert.Equal("MapPageChoose", Active);
            Click("btnClose");
            Engine.RunFor(2f);
            Tap("1");
            Engine.RunFor(4f);
            Assert.Equal("MapPage", Active);
        }

        [Fact]
        public void ChooseMap_PropsPlayTheirArmatureAnimation()
        {
            Load("MapPageChoose");
            Engine.RunFor(4.5f);
            // Prop 4 starts its armature animation "1" along with the toss voice. Prop 5 is tapped
            // during that animation and is ignored. After 1.2 s prop 4 is back on "0", and the
            // same tap on prop 5 then plays its sound.
            Click("4");
            Assert.True(Traced("sound: Vo/toss"));
            Assert.Equal("1", GameObject.Find("4").GetComponentInChildren<Armature>().currentAnimation);
            // A tap while the animation runs is ignored.
            Click("5");
            Assert.False(Traced("sound: Vo/rainbows"));
            Engine.RunFor(1.2f);
            Assert.Equal("0", GameObject.Find("4").GetComponentInChildren<Armature>().currentAnimation);
            Click("5");
            Assert.True(Traced("sound: Vo/rainbows"));
            Assert.NotNull(GameObject.Find("morph31"));
        }

        [Theory]
        [InlineData(3, false, true)]
        [InlineData(6, false, true)]
        [InlineData(4, false, false)]
        [InlineData(0, false, false)]
        [InlineData(3, true, false)]
        public void ChooseMap_RateUsAfterEveryThirdCompletedLevelUntilRated(int completed, bool rated, bool shown)
        {
            // The popup is shown for counts 3 and 6 but not for 0 or 4, and not at all once a
            // rating is saved. Each case fits a count that is a positive multiple of three with no
            // saved rating.
            PlayerPrefs.SetInt("lv_complete_count", completed);
            if (rated) UnlockManager.instance.SaveRateused();
            Load("MapPageChoose", 0.5f);
            Assert.Equal(shown, RateUsShown);
        }

        [Fact]
        public void ChooseMap_SoundToggleMutesAndUnmutes()
        {
            // The volume starts at 1, so the first toggle mutes: audio is stored as 0 and the
            // volume drops to 0. The second press stores 1 and restores the volume to 1. Each
            // GetInt uses the opposite default, so each check fails if the key was never written.
            AudioListener.volume = 1;
            Load("MapPageChoose", 0.5f);
            Assert.True(Unblocked());
            Click("btnSound");
            Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
            Assert.Equal(0f, AudioListener.volume);
            Click("btnSound");
            Assert.Equal(1, PlayerPrefs.GetInt("audio", 0));
            Assert.Equal(1f, AudioListener.volume);
        }

        // ---- MapPage ----

        [Theory]
        [InlineData("Common", "Level1")]
        [InlineData("Rainbow", "Level3")]
        public void Map_ChoiceStoresChooseTypeAndLoadsItsLevelWithTheAd(string choice, string level)
        {
            Load("MapPage", 0.5f);
            Assert.True(Unblocked());
            Click(choice);
            // The choice name is stored in ChooseType straight away. The level is not yet
            // requested after 2 s but is by 3.5 s, and the AdsManager ShowAds line is traced with
            // it.
            Assert.Equal(choice, PlayerPrefs.GetString("ChooseType"));
            Engine.RunFor(2f);
            Assert.False(Asked(level));
            Engine.RunFor(1.5f);
            Assert.True(Asked(level));
            Assert.True(Traced("AdsManager---> ShowAds"));
        }

        [Fact]
        public void Map_NoAdWhenAdsWereRemovedByPurchase()
        {
            // The flag is set before Load, so the same Common choice requests Level1 without the
            // ad trace.
            PluginManager.Instance.IsAdRemovedByIAP = true;
            Load("MapPage", 0.5f);
            Assert.True(Unblocked());
            Click("Common");
            Engine.RunFor(3.5f);
            Assert.True(Asked("Level1"));
            Assert.False(Traced("AdsManager---> ShowAds"));
        }

        [Fact]
        public void Map_IntroRunsOnce()
        {
            Load("MapPage", 0.5f);
            Assert.True(Unblocked());
            Engine.RunFor(2f);
            // Assert.Single requires that BlockLayer2 and each of the two intro sounds appear
            // exactly once in the whole trace log.
            Assert.Single(Engine.TraceLog, l => l == "instantiate: BlockLayer2");
            Assert.Single(Engine.TraceLog, l => l == "sound: Sounds/drop");
            Assert.Single(Engine.TraceLog, l => l == "sound: voice/3");
        }

        [Theory]
        [InlineData(5, true)]
        [InlineData(4, false)]
        [InlineData(6, false)]
        public void Map_RateUsWhenPlayTimesIsFive(int times, bool shown)
        {
            // Only a count of exactly 5 shows the popup, and it then resets the stored count to 0.
            // Counts of 4 and 6 leave the stored value unchanged. The -1 default makes a deleted
            // key fail the check.
            PlayerPrefs.SetInt("play_lv_times", times);
            Load("MapPage", 0.5f);
            Assert.Equal(shown, RateUsShown);
            Assert.Equal(shown ? 0 : times, PlayerPrefs.GetInt("play_lv_times", -1));
        }

        // ---- MapPage3016 ----

        [Theory]
        [InlineData("horse1", "Level2")]
        [InlineData("horse2", "Level8")]
        public void Horses_ChosenHorseLoadsItsLevel(string horse, string level)
        {
            Load("MapPage3016");
            // After 7 s of intro, clicking the horse plays the choose voice, and its level is
            // requested within the next 4 s.
            Engine.RunFor(7f);
            Click(horse);
            Assert.True(Traced("sound: Vo/choose"));
            Engine.RunFor(4f);
            Assert.True(Asked(level));
        }

        /// <summary>The role picked by the scene's SpriteLayerInputManager, as its onClick reports it.</summary>
        static void PickRole(string role)
        {
            // Builds a TouchEvent with only pointerOnObject set and invokes onClick on the scene's
            // SpriteLayerInputManager. This skips the manager's own hit test, so the listeners
            // receive the role as if it had been tapped.
            var evt = new SpriteLayerInputManager.TouchEvent { pointerOnObject = GameObject.Find(role) };
            Object.FindObjectOfType<SpriteLayerInputManager>().onClick.Invoke(evt);
            Engine.Step();
        }

        [Fact]
        public void Horses_UnlockedRoleSetsTheRoleAndLoadsItsLevel()
        {
            Load("MapPage3016", 0.5f);
            // role1 is open, so currentRoleIndex becomes 1 and Level2 is requested.
            PickRole("role1");
            Assert.Equal(1, RoleManager.Instance.currentRoleIndex);
            Engine.RunFor(4f);
            Assert.True(Asked("Level2"));
        }

        [Fact]
        public void Horses_LockedRolePlaysItsLockedVoiceAndTheEgg()
        {
            Load("MapPage3016", 0.5f);
            // role2 is locked. The locked voice and the 2work1 animation play, and the index still
            // becomes 2, but no level is requested even after 4 s.
            PickRole("role2");
            Assert.True(Traced("sound: Vo/16"));
            Assert.Equal("2work1", GameObject.Find("role2").GetComponentInChildren<Armature>().currentAnimation);
            Engine.RunFor(4f);
            Assert.False(Asked("Level2"));
            Assert.Equal(2, RoleManager.Instance.currentRoleIndex);
        }

        [Fact]
        public void Horses_AllLevelPurchaseOpensEveryPony_AtOnceAndOnTheNextLoad()
        {
            Load("MapPage3016", 0.5f);
            // SaveUnlockAllLevel stores the purchase, and dispatching event_unlock_level updates
            // the page that is already open. The test takes an active second child on each role to
            // mean the role is open. The second Load checks that the stored purchase is read on
            // start, after which role3 is picked without the locked voice.
            UnlockManager.instance.SaveUnlockAllLevel();
            Messenger.DispatchEvent("event_unlock_level");
            for (int i = 1; i <= 5; i++) Assert.True(GameObject.Find("role" + i).transform.GetChild(1).gameObject.activeSelf, "role" + i);

            Load("MapPage3016", 0.5f);
            Assert.True(GameObject.Find("role5").transform.GetChild(1).gameObject.activeSelf);
            PickRole("role3");
            Assert.False(Traced("sound: Vo/16"));
            Assert.Equal(3, RoleManager.Instance.currentRoleIndex);
        }

        // ---- StoryPage ----

        [Fact]
        public void Story_CaptionsPlayWithTheirVoicesThenTheMapLoads()
        {
            // At 4.5 s the first caption and Vo/story_1 are up. Six seconds later the third voice
            // has been traced and the map is the active scene.
            Load("StoryPage", 4.5f);
            Assert.True(Traced("sound: Vo/story_1"));
            Assert.Equal("A pony lived by the river.", GameObject.Find("SummaryDisplay/BG/Text").GetComponent<UnityEngine.UI.Text>().text);
            Engine.RunFor(6f);
            Assert.True(Traced("sound: Vo/story_3"));
            Assert.Equal("MapPage", Active);
        }

        [Fact]
        public void Story_SkipLoadsTheMap()
        {
            Load("StoryPage", 4f);
            // Pressing skip at 4 s makes MapPage active within 0.2 s, before the second voice is
            // traced.
            Click("SkipNextBtn");
            Engine.RunFor(0.2f);
            Assert.Equal("MapPage", Active);
            Assert.False(Traced("sound: Vo/story_2"));
        }

        [Fact]
        public void Story_DialoguePlaysTheCsvLinesAndNextAdvancesToTheEnd()
        {
            Load("StoryPage", 0.5f);
            // Passing true to GetComponentInChildren also finds an inactive LevelStartStory.
            // OnStoryEnd is subscribed before StartStory is called, so the end cannot be missed.
            StoryPage1.LevelStartStory story = GameObject.Find("GameView").GetComponentInChildren<StoryPage1.LevelStartStory>(true);
            bool ended = false;
            story.OnStoryEnd += () => ended = true;
            story.StartStory();
            Engine.RunFor(2f);
            Assert.True(Traced("sound: Story/line1"));
            Assert.True(Traced("sound: Sounds/pop"));
            Assert.Equal("Once upon a time there was a pony.", GameObject.Find("BottomText/text").GetComponent<UnityEngine.UI.Text>().text);
            // Each btnNext plays the next CSV line's voice after a 2.5 s wait. After line3, one
            // more btnNext ends the story at once, with no wait.
            Click("btnNext");
            Engine.RunFor(2.5f);
            Assert.True(Traced("sound: Story/line2"));
            Click("btnNext");
            Engine.RunFor(2.5f);
            Assert.True(Traced("sound: Story/line3"));
            Assert.False(ended);
            Click("btnNext");
            Assert.True(ended);
        }
    }
}
