using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>Registers every scene and prefab the game's code names, in build order.</summary>
    public static partial class GameScenes
    {
        static bool registered;

        public static void RegisterAll()
        {
            if (registered) return;
            registered = true;
            // The project's own layers (Unity's tag manager).
            string[] layers = { "captrue", "loliip", "other", "rainBow", "Ray" };
            for (int i = 0; i < layers.Length; i++) Engine.DefineLayer(layers[i], 8 + i);
            SceneManager.RegisterScene("Launch", Launch);
            RegisterHome();
            RegisterMaps();
            RegisterStory();
            RegisterLevel1();
            RegisterLevel2();
            RegisterPopups();
            RegisterStore();
        }

        // Each part registers its scenes and prefabs in its own file (host/Scenes, host/Prefabs).
        static partial void RegisterHome();
        static partial void RegisterMaps();
        static partial void RegisterStory();
        static partial void RegisterLevel1();
        static partial void RegisterLevel2();
        static partial void RegisterPopups();
        static partial void RegisterStore();

        /// <summary>Launch: LaunchPageManager and the global managers the code finds by name.</summary>
        static void Launch()
        {
            B.Camera();
            B.Go("LaunchPageManager", null, typeof(LaunchPageManager));
            B.Go("[GlobalManager]", null, typeof(GlobalManager));
            B.Go("[AudioManager]", null, typeof(AudioManager));
            B.Go("[AdsManager]", null, typeof(AdsManager));
            B.Go("[PluginManager]", null, typeof(PluginManager));
        }
    }
}
