/*
 * Tests the app's start by driving the engine through TestBase helpers (Load, Engine.RunUntil and
 * RunFor, Traced), then checking the active scene, callback order, the trace and saved settings.
 * The first test checks that Launch hands on to HomePage with the saved sound setting applied. The
 * second checks that a Loading object raises its start event before the new page exists and is
 * removed once that page is up. The others cover Messenger dispatch to listeners added and removed
 * by event name, and an UnlockManager purchase that is read back after an engine reset on the same
 * save folder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start: Launch scene, loading screen, and the rules it rests on.</summary>
    public class LaunchTests : TestBase
    {
        [Fact]
        public void LaunchAppliesSavedSoundAndLoadsHomePage()
        {
            // The sound setting is stored before the scene loads, and the volume check below
            // expects exactly 0f after launch.
            PlayerPrefs.SetInt("audio", 0);
            Load("Launch");
            Assert.NotNull(Object.FindObjectOfType<LaunchPageManager>());

            // The result of RunUntil is asserted, so a launch that never reaches HomePage within
            // the limit of 5 fails here.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "HomePage", 5));
            Assert.Equal(0f, AudioListener.volume);
            // Expects the scene switch to have been recorded in the trace under this exact text.
            Assert.True(Traced("scene: HomePage"));
        }

        [Fact]
        public void LoadingRaisesLoadStartThenLoadsAndIsRemovedByTheNewPage()
        {
            var order = new List<string>();
            // The 0.5f is a wait before loading starts, which is why nothing has fired after 0.4 s
            // of running.
            Loading loading = Loading.Create("HomePage", 0.5f);
            // Each handler records whether a HomePageManager exists at that moment, so the
            // expected list fixes the order: the start event comes before the page is up, and
            // removal comes after.
            loading.OnLoadStart += l => order.Add("start, page up: " + (Object.FindObjectOfType<HomePageManager>() != null));
            loading.OnRemoved += l => order.Add("removed, page up: " + (Object.FindObjectOfType<HomePageManager>() != null));
            // The new Loading is registered as Loading.current until it removes itself.
            Assert.Same(loading, Loading.current);

            Engine.RunFor(0.4f);                                    // the delay has not passed
            Assert.Empty(order);
            Assert.True(Engine.RunUntil(() => order.Count == 2, 10));
            Assert.Equal(new[] { "start, page up: False", "removed, page up: True" }, order);
            Assert.Equal("HomePage", SceneManager.GetActiveScene().name);
            Assert.Null(Loading.current);
            // Assert.False on the object uses Unity's bool conversion, which is false once the
            // object has been destroyed.
            Assert.False(loading);
        }

        [Fact]
        public void MessengerDeliversTypedArgumentsOnlyToCurrentListeners()
        {
            var got = new List<string>();
            System.Action<int, string> two = (n, s) => got.Add(s + n);
            System.Action none = () => got.Add("none");

            Messenger.DispatchEvent("test_event");                 // no listener: nothing happens
            Messenger.RemoveListener("test_event", none);          // never added: silent
            Messenger.AddListener("test_event", none);
            Messenger.AddListener("test_event2", two);
            Messenger.DispatchEvent("test_event");
            // The arguments follow the Action<int, string> signature, so the listener gets n = 3
            // and s = "x" and records "x3".
            Messenger.DispatchEvent("test_event2", 3, "x");
            Messenger.RemoveListener("test_event", none);
            Messenger.RemoveListener("test_event2", two);
            // Both listeners are removed by now, so these two dispatches add nothing and the list
            // keeps exactly two entries.
            Messenger.DispatchEvent("test_event");
            Messenger.DispatchEvent("test_event2", 4, "y");

            Assert.Equal(new[] { "none", "x3" }, got);
        }

        [Fact]
        public void UnlockManagerKeepsAPurchaseOnlyOnceSaved()
        {
            // Both values are set before any UnlockManager call below.
            UnlockManager.full_version = "full";
            UnlockManager.all_content = "content";
            Assert.False(UnlockManager.instance.GetUnlockAllContent());
            Assert.False(UnlockManager.instance.GetMapRoleUnlockStatus("horse2"));

            UnlockManager.instance.SaveUnlockAllContent();
            // This writes PlayerPrefs to disk, so the run after the reset can read the saved
            // purchase.
            PlayerPrefs.Save();
            Engine.Reset(DataFolder);                               // a new run on the same save folder
            Assert.True(UnlockManager.instance.GetUnlockAllContent());
            // Only the all-content purchase was saved, so the full-version check stays false after
            // the reset.
            Assert.False(UnlockManager.instance.GetUnlockFullVersion());
        }
    }
}
