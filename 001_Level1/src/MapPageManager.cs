/*
 * Runs the map page: Init readies the view and UI controllers, and once loading is removed rateus
 * starts both controllers' intro coroutines and may show the rate-us popup. Awake sets the static
 * Instance so other code can reach this page.
 */
using UnityEngine;

public class MapPageManager : GamePageManager
{
	public static MapPageManager Instance;

	[Space]
	public MapPageViewController viewController;
	public MapUIController uiController;
   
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
		// Entry point once loading is removed. rateus below starts the intro and UI animations.
        rateus();

    }
    public  int GetPlayLvTimes()
    {
        // Returns 0 when the key has never been written.
        return PlayerPrefs.GetInt("play_lv_times", 0);
    }

    public void ResetPlayLvTimes()
    {
        PlayerPrefs.SetInt("play_lv_times", 0);
        PlayerPrefs.Save();
    }
    public void rateus() {
        int playTimes = GetPlayLvTimes();
        viewController.StartCoroutine(viewController.ShowAnim());
        uiController.StartCoroutine(uiController.ShowUI());
            // The popup appears only when the count is exactly 5. A stored count above 5 never
            // matches, and resetting it to 0 after the popup restarts the cycle.
            if (playTimes == 5) {
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp",null);
            ResetPlayLvTimes();
        }
    }
   
}
