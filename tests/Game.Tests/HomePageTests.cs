/*
 * Drives the HomePage scene through its buttons, the back key and its popups, and checks the
 * outcome through the active scene's name, objects found by name, PlayerPrefs values and traced
 * messages. Each test loads a scene, sends input with Pointer.Click or Input.PressKey, and then
 * advances the engine with Step, RunFor or RunUntil before asserting, because popups open and
 * close and scenes change only as engine time passes. PlayEnabled marks the end of the intro, and
 * both HomeAfterIntro and the launch test wait for it. The last three tests check BasePopUp,
 * BlockLayer and PluginManager directly, and the last two of them load no scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The home page (HomePage scene as the host builds it), its popups, and the framework rules they rest on.</summary>
    public class HomePageTests : TestBase
    {
        /// <summary>
        /// Lookups go by object name, so renaming btnPlay, a popup button or a clone makes this
        /// null and the test fails.
        /// </summary>
        static GameObject Go(string name) => GameObject.Find(name);

        static bool PlayEnabled()
        {
            GameObject play = Go("btnPlay");
            // Play counts as enabled only once btnPlay is found and its Button component is
            // enabled; one second into HomePage it is still off.
            return play != null && play.GetComponent<Button>().enabled;
        }

        /// <summary>Loads HomePage straight away (no loading screen, so the intro starts at once) and waits for Play.</summary>
        static void HomeAfterIntro()
        {
            Load("HomePage");
            // Fails with "Play never enabled" if the condition is still false when the limit of 20
            // runs out.
            Assert.True(Engine.RunUntil(PlayEnabled, 20), "Play never enabled");
        }

        [Fact]
        public void LaunchGoesToHomePageAndTheIntroEndsWithPlayEnabled()
        {
            // Starts from Launch, which must make HomePage the active scene by itself within a
            // limit of 5.
            Load("Launch", 0);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "HomePage", 5));
            Engine.RunFor(1);
            Assert.False(PlayEnabled());
            Assert.True(Engine.RunUntil(PlayEnabled, 19));
            // This is stricter than the waits above, which together allow up to 5 + 1 + 19 = 25:
            // the whole run from Launch must end with Time.time below 20.
            Assert.True(Time.time < 20, "intro took " + Time.time + " s");
            Assert.Equal(Vector3.one, Go("btnPlay").transform.localScale);
            Assert.True(Go("river").activeSelf);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PlayLoadsMapPageChooseAndAsksForAnInterstitialUnlessAdsWereRemoved(bool adsRemoved)
        {
            if (adsRemoved)
            {
                // Written before HomePage loads; with this value at 1, no interstitial request may
                // be traced.
                PlayerPrefs.SetInt("IsAdRemovedByIAP", 1);
            }
            HomeAfterIntro();

            Pointer.Click(Go("btnPlay"));
            Engine.Step();

            // The interstitial trace must appear exactly when ads were not removed: true is
            // expected for false, and false for true.
            Assert.Equal(!adsRemoved, Traced("AdsManager---> ShowAds: " + AdType.interstitial));
            Assert.True(Traced("sound: Sounds/Home/play"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MapPageChoose", 3));
        }

        [Fact]
        public void ResetAsksAndOnlyYesResetsTheUnlockedRoleIndex()
        {
            // Stored as 3 before loading, so the No branch (still 3) can be told apart from a
            // reset (0).
            UnlockManager.instance.SetUnlockRoleIndex(3);
            Load("HomePage");

            Pointer.Click(Go("btnReset"));
            // 1.3 lets the prompt open before its text is read, and 1.5 after an answer lets it
            // close, as the null check after No shows.
            Engine.RunFor(1.3f);
            Assert.Equal("Reset all progress?", Object.FindObjectOfType<ConfirmPopUpController>().txtInfo.text);
            Pointer.Click(Go("btnNo"));
            Engine.RunFor(1.5f);
            Assert.Null(Object.FindObjectOfType<ConfirmPopUpController>());
            Assert.Equal(3, PlayerPrefs.GetInt("unlock_role_index"));

            Pointer.Click(Go("btnReset"));
            Engine.RunFor(1.3f);
            Pointer.Click(Go("btnYes"));
            Engine.RunFor(1.5f);
            Assert.Equal(0, PlayerPrefs.GetInt("unlock_role_index"));
        }

        [Fact]
        public void RateUsOpensThePopUpAndRateSavesTheRatedFlag()
        {
            Load("HomePage");

            Pointer.Click(Go("btnRateUs"));
            Engine.RunFor(2);
            Assert.NotNull(Object.FindObjectOfType<RateUsPopUp>());
            // btnRateus is the popup's own button; no engine step follows, so rate_used must be
            // stored during the click itself.
            Pointer.Click(Go("btnRateus"));

            Assert.Equal(1, PlayerPrefs.GetInt("rate_used"));
        }

        [Fact]
        public void RateUsNotNowAsksAgainAndItsNoResetsTheLevelCompleteCount()
        {
            // Called twice before loading; after the second popup's No, lv_complete_count must
            // read 0.
            UnlockManager.instance.SaveLvCompleteCount();
            UnlockManager.instance.SaveLvCompleteCount();
            Load("HomePage");
            Pointer.Click(Go("btnRateUs"));
            Engine.RunFor(2);

            Pointer.Click(Go("btnNotNow"));
            // Not Now replaces the first popup with ReteUsSecondPopUp(Clone), found by that name
            // within a limit of 3.
            Assert.True(Engine.RunUntil(() => Go("ReteUsSecondPopUp(Clone)") != null, 3));
            Assert.Null(Object.FindObjectOfType<RateUsPopUp>());
            Engine.RunFor(1.3f);
            Pointer.Click(Go("btnNo"));
            Engine.RunFor(1.5f);

            Assert.Equal(0, PlayerPrefs.GetInt("lv_complete_count"));
            Assert.Equal(0, PlayerPrefs.GetInt("rate_used"));
        }

        [Fact]
        public void BackKeyOpensTheQuitPromptOnce()
        {
            Load("HomePage");

            Input.PressKey(KeyCode.Escape);
            Engine.Step();
            Input.PressKey(KeyCode.Escape);
            Engine.Step();

            ConfirmPopUpController[] prompts = Object.FindObjectsOfType<ConfirmPopUpController>();
            Assert.Single(prompts);
            Assert.Equal("Are you sure you want to quit this game?", prompts[0].txtInfo.text);
        }

        [Fact]
        public void LogoBouncesOnAClick()
        {
            Load("HomePage");
            GameObject logo = Go("logo");

            Pointer.Click(logo);
            // At 0.15 after the click the logo is squashed, wider than 1.01 and lower than 0.99,
            // with its LogoController off; 0.5 later it is back at scale one with the controller
            // on.
            Engine.RunFor(0.15f);
            Assert.True(logo.transform.localScale.x > 1.01f && logo.transform.localScale.y < 0.99f);
            Assert.False(logo.GetComponent<LogoController>().enabled);

            Engine.RunFor(0.5f);
            Assert.Equal(Vector3.one, logo.transform.localScale);
            Assert.True(logo.GetComponent<LogoController>().enabled);
            Assert.True(Traced("sound: button"));
        }

        [Fact]
        public void MoreGamesButtonOpensItsUrl()
        {
            Load("HomePage");
            GameObject more = Go("btnMore");

            Pointer.Click(more);

            // The expected URL comes from the button's own MoreGameButton, so the test holds for
            // whatever URL is set there.
            Assert.True(Traced("url: " + more.GetComponent<MoreGameButton>().androidUrl));
        }

        [Fact]
        public void PrivacyButtonOpensTheAndroidPrivacyUrl()
        {
            Load("HomePage");
            string url = Object.FindObjectOfType<HomePageManager>().androidPrivacyUrl;

            Pointer.Click(Go("btnPrivacy"));

            Assert.False(string.IsNullOrEmpty(url));
            Assert.True(Traced("url: " + url));
        }

        [Fact]
        public void BasePopUpSendsPauseWhenItOpensAndResumeWhenItCloses()
        {
            int pauses = 0, resumes = 0;
            // Hooked before the scene loads, so a pause or resume sent while loading would also
            // count and break the (1, 0) check.
            System.Action onPause = () => pauses++, onResume = () => resumes++;
            Messenger.AddListener(Director.EVENT_PAUSE, onPause);
            Messenger.AddListener(Director.EVENT_RESUME, onResume);
            try
            {
                Load("HomePage");
                RateUsPopUp popup = BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
                Engine.RunFor(2);
                Assert.Equal((1, 0), (pauses, resumes));

                popup.Close();
                Engine.RunFor(2);
                Assert.Equal((1, 1), (pauses, resumes));
                Assert.Null(Object.FindObjectOfType<RateUsPopUp>());
            }
            finally
            {
                // Removed in finally so that a failed assertion does not leave these handlers on
                // Messenger.
                Messenger.RemoveListener(Director.EVENT_PAUSE, onPause);
                Messenger.RemoveListener(Director.EVENT_RESUME, onResume);
            }
        }

        [Fact]
        public void BlockLayerRemovesTheLastShownFirst()
        {
            // Each Remove takes the newest layer, BlockLayer2 first and then BlockLayer, with a
            // Step before each lookup.
            BlockLayer.Show("BlockLayer");
            BlockLayer.Show("BlockLayer2");
            Engine.Step();

            BlockLayer.Remove();
            Engine.Step();
            Assert.NotNull(Go("BlockLayer(Clone)"));
            Assert.Null(Go("BlockLayer2(Clone)"));

            BlockLayer.Remove();
            Engine.Step();
            Assert.Null(Go("BlockLayer(Clone)"));
        }

        [Fact]
        public void PluginManagerParsesTheNativeJsonCallbacks()
        {
            GameObject receiver = PluginManager.Instance.gameObject;
            string purchased = null;
            // Starts as a non-null marker so the last check can tell a null result from the event
            // never being raised.
            string[] restored = { "not called" };
            PluginManager.Instance.OnPurchaseSuccessEvent += id => purchased = id;
            PluginManager.Instance.OnRestoreQuerySuccessEvent += ids => restored = ids;

            // The native side calls back by object name and method name, with a JSON text.
            receiver.SendMessage("OnPurchaseSuccess", "{\"product_id\":\"com.game.noads\"}");
            Assert.Equal("com.game.noads", purchased);

            receiver.SendMessage("OnRestoreQuerySuccess", "{\"product_ids\":[\"com.game.full\",\"com.game.noads\"]}");
            Assert.Equal(new[] { "com.game.full", "com.game.noads" }, restored);

            // An empty text must raise the event with null, not with an empty array.
            receiver.SendMessage("OnRestoreQuerySuccess", "");
            Assert.Null(restored);
        }
    }
}
