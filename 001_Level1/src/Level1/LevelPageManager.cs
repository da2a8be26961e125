/*
 * Manages the page for the first level. In Awake it registers itself as the static Instance and
 * takes the concrete UI and view controllers from the base class's references. Once the loading
 * screen is removed it starts the game: it shows a block layer, activates the view and preloads
 * it. When preload finishes the block is removed, the UI appears after 0.5 s and the view's game
 * begins. Unlock callbacks forward to the UI controller.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Level1
{
    public class LevelPageManager: GamePageManager
    {
        public static LevelPageManager Instance;
        [Space]
        public GameUIController uiController;
        public GameViewController gameViewController;

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            uiController = baseGameUIController.GetComponent<GameUIController>();
            gameViewController = baseGameViewController.GetComponent<GameViewController>();
        }

        protected override void Init()
        {

        }

        protected override int GetLevelIndex()
        {
            // The index is the last character of this type's namespace, so Level1 gives 1; a
            // namespace ending in a non-digit makes int.Parse throw.
            var currentLevelName = System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Namespace;
            Debug.Log("currentLevelName: " + currentLevelName);
            return int.Parse(currentLevelName.Substring(currentLevelName.Length - 1, 1));
        }

        protected override void PreLoadComplete()
        {
            base.PreLoadComplete();
        }

        protected override void OnLoadingRemoved()
        {
            base.OnLoadingRemoved();
            string name = Application.loadedLevelName;
            if(name == "Level1")
            {
                StartGame();
            }
            else
            {
                StartGame();
            }
        }

        #region Game Logic
        public void StartGame()
        {
            BlockLayer.Show("BlockLayer2");
            gameViewController.gameObject.SetActive(true);
            // The handler is subscribed before StartPreLoad so that a preload finishing
            // immediately still reaches it; each StartGame call adds one more handler.
            gameViewController.OnPreloaded += () => {
                BlockLayer.Remove(0f);
                uiController.StartCoroutine(uiController.ShowUI(0.5f));
                gameViewController.StartGame();
            };
            gameViewController.StartPreLoad();
        }
        #endregion

        protected override void OnUnlockContents3013()
        {
            uiController.UnlockToolsAndDecoras3013();
        }

        protected override void OnUnlockContents()
        {
            uiController.UnlockToolsAndDecoras();
        }

        protected override void OnUnlockLevels()
        {
            uiController.UnlockLevels();
        }
    }
}
