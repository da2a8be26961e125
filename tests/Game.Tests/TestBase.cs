using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Every test starts on a fresh engine with an empty save folder, the host's scenes and prefabs registered.</summary>
    public abstract class TestBase
    {
        protected readonly string DataFolder;

        protected TestBase()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Host.GameScenes.RegisterAll();
            Engine.TraceToConsole = false;
            Engine.Reset(DataFolder);
        }

        /// <summary>Loads a scene and runs a few frames.</summary>
        protected static void Load(string scene, float seconds = 0.1f)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            Engine.RunFor(seconds);
        }

        /// <summary>Runs until no BlockLayer covers the screen (an intro or a transition is over).</summary>
        protected static bool Unblocked(float seconds = 10f) => Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<BlockLayer>() == null, seconds);

        protected static bool Traced(string text) => Engine.TraceLog.Exists(l => l.Contains(text));
    }
}
