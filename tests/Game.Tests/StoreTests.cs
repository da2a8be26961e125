/*
 * Drives the game's store, scene lock and ad handling from its real scenes. It checks their
 * effects through saved prefs, the engine's trace log and the objects left in the scene. Purchases
 * and restores are fed in as messages to the plug-in manager object, the way the native billing
 * side would answer, while button clicks alone are shown to start nothing. Home loads Launch, sets
 * the product ids and waits for HomePage, and most tests build on it or on OpenStore. Dispose then
 * clears the static ids so the next test starts without them, and the ad tests call PluginManager
 * and AdsManager directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The store, the scene lock and the ads: purchases and rewards reach the game only through its own callbacks.</summary>
    public class StoreTests : TestBase, IDisposable
    {
        /// <summary>
        /// The real start: Launch, with the product ids its inspector would give LaunchPageManager, then the
        /// home page. Nothing in the game sets all_level (LaunchPageManager has no field for it): the test does.
        /// </summary>
        static void Home()
        {
            // The ids are set on the launch page right after the load and before any frame runs,
            // so it still has them when it hands over to the home page; all_level is static and is
            // set directly.
            SceneManager.LoadScene("Launch");
            LaunchPageManager launch = UnityEngine.Object.FindObjectOfType<LaunchPageManager>();
            launch.ios_full_version = "full";
            launch.ios_all_content = "content";
            launch.ios_no_ads = "noads";
            UnlockManager.all_level = "level";
            // Waits up to five seconds for the switch to HomePage, then half a second more so the
            // home page's buttons are in place before any click.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "HomePage", 5));
            Engine.RunFor(0.5f);
        }

        public void Dispose()
        {
            // These ids are static, so without clearing them here a later test would inherit this
            // test's product ids.
            UnlockManager.full_version = UnlockManager.all_content = UnlockManager.all_level = UnlockManager.no_ads = "";
        }

        /// <summary>Home page, then its store button; runs until the popup's intro is over.</summary>
        static IapPopUp OpenStore()
        {
            Home();
            Pointer.Click(GameObject.Find("btnStore"));
            // The 1.5 seconds cover the popup's intro before any of its buttons are read or
            // clicked.
            Engine.RunFor(1.5f);
            return UnityEngine.Object.FindObjectOfType<IapPopUp>();
        }

        /// <summary>What the billing plug-in sends by UnitySendMessage when a purchase goes through.</summary>
        static void NativeSays(string method, string json)
        {
            // Messages go to the object named "[PluginManager]", which has to exist in the loaded
            // scene; the 0.1 second run lets the handlers finish before anything is asserted.
            GameObject.Find("[PluginManager]").SendMessage(method, json);
            Engine.RunFor(0.1f);
        }

        /// <summary>
        /// Both checks are needed: an owned item is a disabled button tinted gray, and a button
        /// that is only disabled does not count.
        /// </summary>
        static bool Greyed(Button b) => !b.enabled && b.GetComponent<Image>().color == Color.gray;

        /// <summary>
        /// Unlocks are stored as an int of 1; a missing key reads as 0 and so as not saved.
        /// </summary>
        static bool Saved(string key) => PlayerPrefs.GetInt(key, 0) == 1;

        [Fact]
        public void StoreButtonOpensStoreWithOwnedItemsGreyed()
        {
            // Owning all content before the store opens lets the popup grey that one button on
            // opening while the other three stay live.
            UnlockManager.instance.SaveUnlockAllContent();
            IapPopUp store = OpenStore();

            Assert.True(Traced("instantiate: IapPopUp"));
            Assert.NotNull(store);
            Assert.True(Greyed(store.btnAllContent));
            Assert.False(Greyed(store.btnFullVersion));
            Assert.False(Greyed(store.btnAllLevel));
            Assert.False(Greyed(store.btnNoAds));
        }

        [Fact]
        public void BuyAndRestoreButtonsUnlockNothingByThemselvesWithOrWithoutNetwork()
        {
            IapPopUp store = OpenStore();
            // Every button is clicked once with no network and once with a LAN connection; two
            // seconds after each round leave time for any reply.
            foreach (var net in new[] { NetworkReachability.NotReachable, NetworkReachability.ReachableViaLocalAreaNetwork })
            {
                Application.SetInternetReachability(net);
                foreach (string b in new[] { "btnFullVersion", "btnAllContent", "btnAllLevel", "btnNoAds", "btnRestore" })
                    Pointer.Click(GameObject.Find(b));
                Engine.RunFor(2);
            }

            Assert.False(UnlockManager.instance.GetUnlockFullVersion());
            Assert.False(UnlockManager.instance.GetUnlockAllContent());
            Assert.False(UnlockManager.instance.GetUnlockAllLevel());
            // Neither the in-memory flag nor its saved pref may be set, since no purchase answer
            // was ever sent.
            Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
            Assert.False(Saved("IsAdRemovedByIAP"));
            // Assert on a UnityEngine.Object uses its bool conversion, which is false once the
            // object is destroyed.
            Assert.True(store);                                    // no answer came: the store stays open
            Assert.False(Traced("instantiate: BlockLayer"));       // no request began on this platform
        }

        /// <summary>
        /// Each row gives a product id, the pref key its purchase saves, the buttons that end up
        /// greyed and the unlock events in the order raised; "full" saves unlock_full_version,
        /// greys all four buttons and raises content, level and horse, while "noads" raises none.
        /// </summary>
        [Theory]
        [InlineData("full", "unlock_full_version", "btnFullVersion,btnAllContent,btnAllLevel,btnNoAds", "event_unlock_content,event_unlock_level,event_unlock_horse")]
        [InlineData("content", "unlock_all_content", "btnAllContent", "event_unlock_horse,event_unlock_content")]
        [InlineData("level", "unlock_all_level", "btnAllLevel", "event_unlock_level")]
        [InlineData("noads", "IsAdRemovedByIAP", "btnNoAds", "")]
        public void PurchaseSuccessSavesTheUnlockGreysItAndKeepsTheStoreOpen(string productId, string savedKey, string greyed, string events)
        {
            IapPopUp store = OpenStore();
            var heard = new List<string>();
            // Listeners go on before the purchase message so each unlock event is recorded in the
            // order it fires.
            foreach (string e in new[] { "event_unlock_content", "event_unlock_level", "event_unlock_horse" })
                Messenger.AddListener(e, () => heard.Add(e));

            // The JSON mirrors the plug-in's purchase reply; for the "content" row it reads
            // {"product_id":"content","order":"1"}.
            NativeSays("OnPurchaseSuccess", "{\"product_id\":\"" + productId + "\",\"order\":\"1\"}");
            Engine.RunFor(2);

            Assert.True(Saved(savedKey));
            // Ads count as removed only for the full version and no-ads rows; content and level
            // leave the flag false.
            Assert.Equal(savedKey == "unlock_full_version" || savedKey == "IsAdRemovedByIAP", PluginManager.Instance.IsAdRemovedByIAP);
            // RemoveEmptyEntries turns the empty events string of the no-ads row into an empty
            // list rather than one empty entry.
            Assert.Equal(events.Split(',', StringSplitOptions.RemoveEmptyEntries), heard);
            var buttons = new[] { store.btnFullVersion, store.btnAllContent, store.btnAllLevel, store.btnNoAds };
            foreach (Button b in buttons)
                Assert.Equal(greyed.Split(',').Contains(b.name), Greyed(b));
            Assert.True(store);                                    // the main store stays open
            Assert.False(Traced("exception"));
        }

        [Fact]
        public void RestoreUnlocksEachRestoredItemAndAnEmptyRestoreNothing()
        {
            OpenStore();
            // An empty payload is a restore with nothing in it and must unlock nothing.
            NativeSays("OnRestoreQuerySuccess", "");
            Assert.False(UnlockManager.instance.GetUnlockAllContent());

            // Only the two listed ids are restored: content and no-ads become set while level and
            // full version stay locked.
            NativeSays("OnRestoreQuerySuccess", "{\"product_ids\":[\"content\",\"noads\"]}");
            Assert.True(UnlockManager.instance.GetUnlockAllContent());
            Assert.True(Saved("IsAdRemovedByIAP"));
            Assert.False(UnlockManager.instance.GetUnlockAllLevel());
            Assert.False(UnlockManager.instance.GetUnlockFullVersion());
            Assert.False(Traced("exception"));
        }

        [Fact]
        public void NoAdsPurchaseStopsInterstitials()
        {
            OpenStore();
            // The product id alone is enough JSON for the purchase handler here; no order field is
            // sent.
            NativeSays("OnPurchaseSuccess", "{\"product_id\":\"noads\"}");
            Pointer.Click(GameObject.Find("btnClose"));
            // Closing the store runs its outro; up to 20 seconds are allowed for the home page to
            // enable btnPlay again.
            Assert.True(Engine.RunUntil(() => GameObject.Find("btnPlay").GetComponent<Button>().enabled, 20));

            Pointer.Click(GameObject.Find("btnPlay"));
            Engine.RunFor(0.5f);

            // With ads removed, pressing play must not request an interstitial.
            Assert.False(Traced("ShowAds: AdTypeInterstitialAds"));
            Assert.False(Traced("exception"));                     // removing the (never loaded) banner is quiet
        }

        /// <summary>The home page's lock for roleId; returns how many times the removed callback ran.</summary>
        static List<string> ShowLock(string roleId)
        {
            // The callback adds roleId each time it runs, so the list length is the number of
            // runs; two seconds cover the lock's intro.
            var removed = new List<string>();
            GamePageManager.gamePageInstance.ShowSceneLock(roleId, () => removed.Add(roleId));
            Engine.RunFor(2);
            return removed;
        }

        [Fact]
        public void LockedRoleShowsLockAndMiniStoreAndUnlockedRoleGoesOnAtOnce()
        {
            Home();
            UnlockManager.instance.SaveMapRoleUnlocked("role1");
            // role1 is saved as unlocked, so the callback runs at once and no lock controller is
            // made.
            Assert.Equal(new[] { "role1" }, ShowLock("role1"));
            Assert.Null(UnityEngine.Object.FindObjectOfType<ScenLockedController>());

            // role2 was never unlocked: the callback does not run, and the lock with its mini
            // store appears with its lock button enabled.
            Assert.Empty(ShowLock("role2"));
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<ScenLockedController>());
            Assert.True(Traced("instantiate: MiniIapPopup"));
            Assert.True(GameObject.Find("btnLock").GetComponent<Button>().enabled);
        }

        [Fact]
        public void AllLevelPurchaseInTheLockRemovesLockAndClosesMiniStore()
        {
            Home();
            List<string> removed = ShowLock("role2");
            // The mini store is an IapPopUp too, so it is found by the same type as the main
            // store.
            IapPopUp mini = UnityEngine.Object.FindObjectOfType<IapPopUp>();

            // Buying the all-level product while the lock is up must remove the lock for role2,
            // play the unlock sound and save role2 as unlocked.
            NativeSays("OnPurchaseSuccess", "{\"product_id\":\"level\"}");
            Engine.RunFor(3);

            Assert.Equal(new[] { "role2" }, removed);
            Assert.Null(UnityEngine.Object.FindObjectOfType<ScenLockedController>());
            Assert.True(Traced("sound: UI/KeyUnlock"));
            Assert.False(mini);                                    // a product shop closes after the unlock
            Assert.True(UnlockManager.instance.GetMapRoleUnlockStatus("role2"));
        }

        [Fact]
        public void VideoButtonAsksForARewardedAdOnlyWithNetworkAndNoneIsReady()
        {
            Home();
            List<string> removed = ShowLock("role2");

            // Offline, the video button must not ask for a rewarded ad at all.
            Application.SetInternetReachability(NetworkReachability.NotReachable);
            Pointer.Click(GameObject.Find("btnVideo"));
            Engine.RunFor(0.5f);
            Assert.False(Traced("ShowAds: AdTypeRewardedVideoAds"));

            Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            Pointer.Click(GameObject.Find("btnVideo"));
            // Three seconds give the request time to fail; with neither a rewarded nor an
            // interstitial ad ready, no loading layer is left and the lock stays.
            Engine.RunFor(3);
            Assert.True(Traced("ShowAds: AdTypeRewardedVideoAds"));
            Assert.Null(GameObject.Find("[AdsLoadingLayer]"));     // no interstitial to fall back on either

            Assert.Empty(removed);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<ScenLockedController>());
            Assert.False(UnlockManager.instance.GetIDUnlockStatus("role2"));
        }

        [Fact]
        public void FullScreenAdPausesGameAndItsRemovalResumesButBannerDoesNot()
        {
            Load("Launch");
            // Background music is started so the pausing and resuming of its AudioSource can be
            // checked.
            AudioManager.Instance.PlayBgMusic("Music/bg");
            Engine.RunFor(0.1f);
            AudioSource music = GameObject.Find("[AudioManager]").GetComponentInChildren<AudioSource>();
            // The listener volume is noted so its return to exactly this value can be asserted
            // after the ad.
            float volume = AudioListener.volume;
            PluginManager plugins = PluginManager.Instance;

            // A banner expanding must not pause the game or the music.
            plugins.OnAdsExpanded(AdType.AdTypeBannerAds);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(music.isPlaying);

            // A full-screen interstitial stops time and music and mutes the listener while it is
            // marked as showing.
            plugins.OnAdsExpanded(AdType.AdTypeInterstitialAds);
            Assert.Equal(0f, Time.timeScale);
            Assert.False(music.isPlaying);
            Assert.Equal(0f, AudioListener.volume);
            Assert.True(plugins.CheckAdIsShowed(AdType.AdTypeInterstitialAds));

            // Collapsing it restores all three, and the banner stays recorded as showing since
            // only the interstitial was collapsed.
            plugins.OnAdsCollapsed(AdType.AdTypeInterstitialAds);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(music.isPlaying);
            Assert.Equal(volume, AudioListener.volume);
            Assert.False(plugins.CheckAdIsShowed(AdType.AdTypeInterstitialAds));
            Assert.True(plugins.CheckAdIsShowed(AdType.AdTypeBannerAds));

            // A cross-promo ad, through AdsManager's own Chartboost handlers: audio pauses, the game runs on.
            GameObject ads = GameObject.Find("[AdsManager]");
            // Unlike an interstitial, the cross-promo display pauses only the music: timeScale
            // stays at 1.
            ads.SendMessage("cbShouldDisplayInterstitial", ChartboostSDK.CBLocation.Default);
            Assert.False(music.isPlaying);
            Assert.Equal(1f, Time.timeScale);
            ads.SendMessage("cbDidDismissInterstitial", ChartboostSDK.CBLocation.Default);
            Assert.True(music.isPlaying);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BannerWaitsForTheSceneIndexAndNeverComesOnceAdsAreRemoved(bool removedByPurchase)
        {
            // The pref is written before Launch loads, so the saved no-ads purchase is read at
            // startup.
            if (removedByPurchase) PlayerPrefs.SetInt("IsAdRemovedByIAP", 1);
            Load("Launch");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            // Launch is build index 0; the banner check waits for index 1.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1, 5));
            Assert.False(Traced("ShowAds: AdTypeBannerAds"));      // the first check was made in Launch
            // A further 1.6 seconds allow the delayed banner request, which is traced only when
            // ads were not removed.
            Engine.RunFor(1.6f);
            Assert.Equal(!removedByPurchase, Traced("ShowAds: AdTypeBannerAds"));
            Assert.False(Traced("exception"));
        }

        [Fact]
        public void AdsPreloadInTurnAndNoAdEverShowsByItself()
        {
            Load("Launch");
            // Ad networks start one after another: one is traced within 0.3 seconds and the
            // cross-promo one only after about 3.4 seconds in all.
            Engine.RunFor(0.3f);
            Assert.True(Traced("Vungle.VersionInfo"));
            Assert.False(Traced("Error crossprom ads id!"));
            Engine.RunFor(3.1f);
            Assert.True(Traced("Error crossprom ads id!"));       // no cross-promo id off device

            AdsManager ads = AdsManager.Instance;
            // No ad has reported itself ready, so every show call returns false and none leaves a
            // loading layer behind.
            Assert.False(ads.ShowAds(AdType.AdTypeInterstitialAds));
            Assert.False(ads.ShowAds(AdType.AdTypeRewardedVideoAds));
            Assert.False(ads.ShowAds(AdType.AdTypeCrosspromoAds));
            Assert.False(ads.ShowInterstitialWithLoading());
            Assert.False(PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady());
            Engine.RunFor(2.5f);
            Assert.Null(GameObject.Find("[AdsLoadingLayer]"));
            Assert.False(PluginManager.Instance.CheckScreenAdIsShowed());

            // Only the SDK's own report makes an ad ready: a cached cross-promo shows once.
            ads.gameObject.SendMessage("cbDidCacheInterstitial", ChartboostSDK.CBLocation.Default);
            // After the SDK's cache report the cross-promo shows once; the second call finds
            // nothing cached.
            Assert.True(ads.ShowAds(AdType.AdTypeCrosspromoAds));
            Assert.False(ads.ShowAds(AdType.AdTypeCrosspromoAds));
            Assert.False(Traced("exception"));
        }

        [Fact]
        public void BannerVisibilityWithNoBannerYetOrAfterRemoveAllAdsIsIgnored()
        {
            // There are no assertions: the test passes as long as none of the three calls throws,
            // with no banner made yet and after all ads are removed.
            AdsManager ads = AdsManager.Instance;
            ads.SetBannerVisible(false);                            // the preload makes the banner 2.2 s in
            ads.RemoveAllAds();
            ads.SetBannerVisible(true);
        }


        [Fact]
        public void UnlockLevelIconListUnlocksItsLockedIconsOnTheUnlockLevelEvent()
        {
            // The icon list is built by hand with one IAP-locked icon under it, so the list's own
            // start-up locks that icon.
            GameObject canvas = Host.B.Canvas();
            GameObject list = Host.B.Ui("LevelIcons", canvas, 0, 0, 100, 100, typeof(UnlockLevelIconList));
            GameObject iconGo = Host.B.Ui("Level3Icon", list, 0, 0, 100, 100, typeof(Image), typeof(Toggle));
            ToolIconButton icon = iconGo.AddComponent<ToolIconButton>();
            icon.id = "level3";
            icon.lockType = ToolIconButton.LockType.Iap;
            Engine.RunFor(0.1f);
            // While locked, the icon's toggle cannot be used and a lockImg child marks it.
            Assert.False(iconGo.GetComponent<Toggle>().interactable);
            Assert.NotNull(iconGo.transform.Find("lockImg"));

            // The unlock-level event alone must make the toggle usable and remove the lock image.
            Messenger.DispatchEvent("event_unlock_level");
            Engine.RunFor(0.1f);
            Assert.True(iconGo.GetComponent<Toggle>().interactable);
            Assert.Null(iconGo.transform.Find("lockImg"));
        }
    }
}
