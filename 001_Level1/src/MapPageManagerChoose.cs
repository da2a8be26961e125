/*
 * Opens the map page as a singleton and starts its view and UI animations once loading is removed.
 * It asks for a rating when the completed-level count is a positive multiple of three and the
 * player has not rated yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapPageManagerChoose : GamePageManager
{
    public static MapPageManagerChoose Instance;
    [Space]
    public MapPageViewControllerChoose viewController;
    public MapUIControllerChoose uiController;

    int rateusCount = 0;

    protected override void Awake()
    {
        // Awake only sets the static Instance and does not call the base Awake.
        Instance = this;
    }

    protected override void Init()
    {
        viewController.Init();
        uiController.Init();
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnLoadingRemoved()
    {
        viewController.StartCoroutine(viewController.ShowAnim());
        uiController.StartCoroutine(uiController.ShowUI());

        int count = UnlockManager.instance.GetLvCompleteCount();
        // A count of 0 is skipped, so the popup shows at 3, 6, 9 and so on.
        if (count > 0 && count % 3 == 0 && !UnlockManager.instance.GetRateused())
        {
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        }
        RoleManager.Instance.isEnterFromStoryPage = false;
    }

    public void rateus() {
        // Each call replays the page animations, and every fifth call also shows the popup and
        // resets the counter.
        rateusCount++;
        viewController.StartCoroutine(viewController.ShowAnim());
        uiController.StartCoroutine(uiController.ShowUI());
        if (rateusCount == 5)
        {
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
            rateusCount=0;
        }
        RoleManager.Instance.isEnterFromStoryPage = false;
    }

    protected override void OnUnlockContents()
    {
        base.OnUnlockContents();
    }
}
