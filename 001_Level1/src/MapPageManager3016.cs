/*
 * Runs a variant map page with the 3016 controllers. When loading is removed, it starts their
 * intro coroutines and may show the rate-us popup. Both entry paths clear RoleManager's
 * isEnterFromStoryPage flag.
 */
using UnityEngine;

public class MapPageManager3016 : GamePageManager
{
	public static MapPageManager3016 Instance;
	
	[Space]
	public MapPageViewController3016 viewController;
	public MapUIController3016 uiController;

	protected override void Awake()
	{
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

        int lvCompleteCount = UnlockManager.instance.GetLvCompleteCount();
        // The > 0 test stops a count of 0 from qualifying, since 0 % 3 is 0. Counts of 3, 6 and 9
        // qualify, but only while GetRateused is false.
        if (lvCompleteCount > 0 && lvCompleteCount % 3 == 0 )
        {
            if (!UnlockManager.instance.GetRateused())
            {
                 BasePopUp.Show<RateUsPopUp>("RateUsPopUp", null);
  
            }
        }
        RoleManager.Instance.isEnterFromStoryPage = false;

    }

    /// <summary>
    /// The counter lives only in memory and is never saved, so it starts again at 0 whenever this
    /// page is recreated. The fifth call to rateus shows the popup and resets the counter.
    /// </summary>
    int rateusCount = 0;
    public void rateus() {
        rateusCount++;
        viewController.StartCoroutine(viewController.ShowAnim());
        uiController.StartCoroutine(uiController.ShowUI());

        if (rateusCount == 5)
        {
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp", null);
            rateusCount = 0;
        }
        RoleManager.Instance.isEnterFromStoryPage = false;
    }

}
