/*
 * Level2's page manager exposes itself through a static Instance and caches its UI, view and game
 * controllers from the base class's objects. Once loading is removed, it starts the game through a
 * chain of preload, tip and UI show.
 */
using UnityEngine;

namespace Level2
{
    public class LevelPageManager : GamePageManager
    {
		public static LevelPageManager Instance;
		[Space]
		public GameUIController uiController;

		public GameViewController gameViewController;

        public GameControl gameController;

		protected override void Awake()
		{
			base.Awake();
			// Instance is set only after base.Awake returns, so it is still unset while the base
			// class wakes.
			Instance = this;
			uiController = baseGameUIController.GetComponent<GameUIController>();
			gameViewController = baseGameViewController.GetComponent<GameViewController>();
			gameController = baseGameViewController.GetComponent<GameControl>();
		}

		protected override void Init ()
		{
		}

		protected override int GetLevelIndex ()
		{
			string currentLevelName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Namespace;
			Debug.Log ("currentLevelName: " + currentLevelName);
			// Reads the last character of the declaring namespace, so "Level2" gives 2; only one
			// digit is ever read.
			return int.Parse (currentLevelName.Substring(currentLevelName.Length - 1, 1));
		}

        protected override void OnLoadingRemoved()
        {
            base.OnLoadingRemoved();

            switch (Application.loadedLevelName)
            {
                case "Level3":
                    StartGame();
                    break;
                default:
                    StartGame();
                    break;
            }
        }

        public void StartGame()
        {
            BlockLayer.Show("BlockLayer2");

            gameController.gameObject.SetActive(true);
            // The handler is attached before StartPreLoad, so it is in place whenever preloading
            // finishes.
            gameController.OnPreloaded += delegate ()
            {
                BlockLayer.Remove(0f);
                gameController.ShowSugarAndTip(delegate ()
                {
                    uiController.StartCoroutine(uiController.ShowUI(0.5f));
                });
            };
            gameController.StartPreLoad();
        }

        protected override void OnUnlockContents()
		{
			uiController.UnlockToolsAndDecoras ();
		}

		protected override void OnUnlockLevels()
		{
			uiController.UnlockLevels ();
		}

	}

}
