/*
 * A persistent singleton that connects game code to native plugin wrappers for ads, in-app
 * purchases, rating, news pop-ups, sharing, analytics and runtime permissions. Each wrapper is
 * created lazily on first use and given this object's name, and the native side reports back
 * through the private string-argument methods below. Those callbacks update shared flags (ad
 * visibility per type, reward state, purchase-in-progress, pop-up visibility) and re-raise C#
 * events for game code. Awake must run once for the surviving instance: it loads the ad-removal
 * flag, starts the banner coroutine and notifies the Java activity that Unity is ready.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class PluginManager : MonoBehaviour {
	private bool m_isAdRemovedByIAP;
	private static PluginManager m_instance;
	public int showBannerSceneIdx = 1;
	/// <summary>
	/// PlayerPrefs key whose stored value 1 marks ads as removed; Awake reads it with default 0.
	/// </summary>
	private string keyForAdRemovedByIAP = "IsAdRemovedByIAP";

	public static bool netAvailable {
		get { return (Application.internetReachability != NetworkReachability.NotReachable); }
	}

	public static bool isWifi {
		get { return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork; }
	}

	public bool IsAdRemovedByIAP
	{
		get { return m_isAdRemovedByIAP; }
		// Only true is acted on: the flag is set, saved at once and all ads removed, while
		// assigning false changes nothing, so once stored the flag stays set.
		set {
			if (value) {
				m_isAdRemovedByIAP = value;

				PlayerPrefs.SetInt (keyForAdRemovedByIAP, 1);
				PlayerPrefs.Save();

				//remove all ads
				RemoveAllAds();
			}
		}
	}

	public static PluginManager Instance
	{
		get {
			// AddComponent runs the new component's Awake immediately, and Awake assigns
			// m_instance, so later calls return this same component.
			if (m_instance == null) {
				GameObject pluginMgrObj = new GameObject ("[PluginManager]");
				return pluginMgrObj.AddComponent<PluginManager> ();
			} else {
				return m_instance;
			}
		}
	}

	void Awake () {
		// A second PluginManager, for example one placed in a reloaded scene, destroys itself and
		// returns before notifying the Java side again.
		if (m_instance) {
			Destroy (gameObject);
			return;
		} else {
			// The wrappers created later are given this name, so it must be set before any of them
			// is built.
			gameObject.name = "[PluginManager]";
			m_instance = this;
			DontDestroyOnLoad (gameObject);

			m_isAdRemovedByIAP = PlayerPrefs.GetInt (keyForAdRemovedByIAP, 0) > 0;

			// The banner coroutine only starts when ads were not removed at launch; a purchase
			// made later is still seen by the loop inside it.
			if (!IsAdRemovedByIAP) {
				StartCoroutine ("CheckIfBannerCanShow");
			}
		}

		notifyUnityIsReady ();
	}

	void notifyUnityIsReady () {
		try {
			// The ads wrapper is created before telling the Java side Unity is ready, so ad
			// callbacks already have a named receiver.
			if (m_adsPlugin == null) {
				m_adsPlugin = new AdsManagerScript ();
				m_adsPlugin.SetGameObjectName (gameObject.name);
			}

			AndroidJavaClass aJC = new AndroidJavaClass ("com.common.android.LaunchActivity");
			AndroidJavaObject actInstance = aJC.GetStatic<AndroidJavaObject> ("actInstance");
			actInstance.Call ("unityIsReady");
		} catch (Exception) {
			Debug.Log ("Something is wrong while atempt to notify unity is ready ");
		}
	}

	/// <summary>
	/// Polls every 1.5 seconds; with showBannerSceneIdx 1, it waits while scene 0 is active and
	/// shows the banner within about 1.5 seconds of scene 1 loading, unless ads were removed
	/// meanwhile.
	/// </summary>
	IEnumerator CheckIfBannerCanShow ()
	{
		// remove banner when it's removed by IAP
		while (
				(IsAdRemovedByIAP) ||
				SceneManager.GetActiveScene().buildIndex < showBannerSceneIdx
			) {
			yield return new WaitForSeconds(1.5f);
		}

		// show banner
		Instance.adsPlugin.ShowAd (AdType.AdTypeBannerAds);
	}

	//MoreGame
	private MoreGameManagerScript m_moreGamePage;
	public MoreGameManagerScript moreGame {
		get {
			if (m_moreGamePage == null) {
				m_moreGamePage = new MoreGameManagerScript ();
			}
			return m_moreGamePage;
		}
	}

	//NewsBlast scene
	private NewsBlastScript m_newsBlast;
	/// <summary>
	/// Set by the native news pop-up callbacks below; true only between a show report and a cancel,
	/// OK or not-shown report.
	/// </summary>
	private bool m_newsblastIsShow = false;
	public bool newsblastIsShow {
		get {
			return m_newsblastIsShow;
		}
	}

	public NewsBlastScript newsBlast {
		get {
			if (m_newsBlast == null) {
				m_newsBlast = new NewsBlastScript ();
				m_newsBlast.SetGameObjectNameForNB (gameObject.name);
			}
			return m_newsBlast;
		}
	}

	void NBViewDidShow () {
		m_newsblastIsShow = true;
	}

	void NBViewDidNotShow () {
		m_newsblastIsShow = false;
	}

	void NBViewDidClickCancel() {
		m_newsblastIsShow = false;
	}

	void viewDidClickOK() {
		m_newsblastIsShow = false;
	}


	//Rate
	private bool m_isShowRate = false;
	public bool isShowRate {
		get	{
			return m_isShowRate;
		}
	}

	private RateToolScript m_rateTool;
	public RateToolScript rateTool {
		get {
			if (m_rateTool == null) {
				m_rateTool = new RateToolScript ();
				m_rateTool.SetGameObjectNameForRT (gameObject.name);
			}
			return m_rateTool;
		}
	}

	/// <summary>
	/// Rating goes through the internal SDK wrapper, while HasRated asks the rate tool wrapper.
	/// </summary>
	public void RateUs () {
		Instance.internalSDk.rateUs ();
	}

	public bool HasRated () {
		return rateTool.HasRated ();
	}

	/// <summary>
	/// Store view callbacks keep isShowRate true from the store view appearing until it is
	/// dismissed.
	/// </summary>
	void willShowStoreProductViewController () {
		m_isShowRate = true;
	}

	void dismissedStoreProductViewController () {
		m_isShowRate = false;
	}

	//Internal
	private InternalSDKManagerScript m_internalSDk;
	public InternalSDKManagerScript internalSDk {
		get {
			if (m_internalSDk == null) {
				m_internalSDk = new InternalSDKManagerScript ();
				m_internalSDk.setGameObjectNameForInternal (gameObject.name);
			}
			return m_internalSDk;
		}
	}

	//Ads
	#region Events
	public event Action<AdType> OnAdsLoadedHandler;
	public event Action<AdType> OnAdsFailedHandler;
	public event Action<AdType> OnAdsShowHandler;
	public event Action<AdType> OnAdsRemoveHandler;
	public event Action<string, int, bool> OnAdsRewardHandler;
	#endregion
	private AdsManagerScript m_adsPlugin;
	public AdsManagerScript adsPlugin {
		get {
			if (m_adsPlugin == null) {
				m_adsPlugin = new AdsManagerScript ();
				m_adsPlugin.SetGameObjectName (gameObject.name);
			}
			return m_adsPlugin;
		}
	}

	/// <summary>
	/// Last reported state per ad type: true after an expand, false after a collapse; types never
	/// reported are absent and count as not shown.
	/// </summary>
	Dictionary<AdType, bool> m_adsShowedKV = new Dictionary<AdType, bool>();

	private enum RequestRewardAdStatus
	{
		RequestRewardAdStatusNode = 0,
		RequestRewardAdStatusRewarding = 1,
		RequestRewardAdStatusCrossing = 2,
		RequestRewardAdStatusFailed = 3,
	};

	/// <summary>
	/// Tracks a rewarded request that fell back to an interstitial: Crossing when the fallback is
	/// shown, Failed if that interstitial fails, back to Node once its close grants the reward.
	/// </summary>
	private RequestRewardAdStatus _requestingRewardAdStatus = RequestRewardAdStatus.RequestRewardAdStatusNode;

	// if video not ready, show cross ad. and return true if showed, false if no ad avaliable
	public bool ShowRewardAdOrShowCrossIfRewardNotReady() {
		// A rewarded video that shows needs no state change; its reward comes through OnRewarded.
		if (adsPlugin.ShowAd (AdType.AdTypeRewardedVideoAds)) {
			return true;
		}

		// show cross
		if (adsPlugin.ShowInterstitialWithLoading()) {
			// Marking Crossing makes the closing of this interstitial, in OnAdsCollapsed, pay out
			// a reward.
			_requestingRewardAdStatus = RequestRewardAdStatus.RequestRewardAdStatusCrossing;
			return true;
		} else {
			internalSDk.popAlertDialog("The video clip is not avaliable now. Please try it later! ");
		}

		return false;
	}

	/// <summary>
	/// True if any full-screen (non-banner) type was last reported expanded; banners are ignored.
	/// </summary>
	public bool CheckScreenAdIsShowed () {
		foreach (AdType key in m_adsShowedKV.Keys) {
			if (key != AdType.AdTypeBannerAds && m_adsShowedKV [key]) {
				return true;
			}
		}

		return false;
	}

	public bool CheckAdIsShowed (AdType type) {
		if (m_adsShowedKV.ContainsKey (type) && m_adsShowedKV [type]) {
			return true;
		} else {
			return false;
		}
	}

	public void OnAdsLoaded (AdType adType) {
		if (OnAdsLoadedHandler != null) {
			OnAdsLoadedHandler(adType);
		}
	}

	public void OnAdsFailed (AdType adType) {
		// Only an interstitial failure while Crossing changes the state; other failures just raise
		// the event.
		if (adType == AdType.AdTypeInterstitialAds && _requestingRewardAdStatus == RequestRewardAdStatus.RequestRewardAdStatusCrossing) {
			_requestingRewardAdStatus = RequestRewardAdStatus.RequestRewardAdStatusFailed;
		}

		if (OnAdsFailedHandler != null) {
			OnAdsFailedHandler(adType);
		}
	}

	public void OnAdsCollapsed (AdType adType) {
		Debug.Log ("---OnAdsCollapsed: " + adType);
		m_adsShowedKV [adType] = false;
		// The fallback reward is granted only when a reward handler is attached; without one the
		// state stays Crossing.
		if (adType == AdType.AdTypeInterstitialAds && _requestingRewardAdStatus == RequestRewardAdStatus.RequestRewardAdStatusCrossing && OnAdsRewardHandler != null) {
			OnAdsRewardHandler("RewardCross", 1, true);

			_requestingRewardAdStatus = RequestRewardAdStatus.RequestRewardAdStatusNode;
		}

		// Banners never muted audio, so only full-screen closes restore the volume saved on
		// expand.
		if (adType != AdType.AdTypeBannerAds) {
			AudioListener.volume = m_Vol;
		}

		if (OnAdsRemoveHandler != null) {
			OnAdsRemoveHandler(adType);
		}
	}

	/// <summary>
	/// Volume saved on the last full-screen expand; it starts at 0, so a close reported with no
	/// earlier expand sets the volume to 0.
	/// </summary>
	private float m_Vol = 0;

	public void OnAdsExpanded (AdType adType) {
		Debug.Log ("---OnAdsExpanded: " + adType);
		m_adsShowedKV [adType] = true;

		if (adType != AdType.AdTypeBannerAds) {
			// Saves the current volume before muting so OnAdsCollapsed can restore it; a second
			// full-screen expand before a close would save the muted 0.
			m_Vol = AudioListener.volume;
			AudioListener.volume = 0;
		}
			

		if (OnAdsShowHandler != null) {
			OnAdsShowHandler(adType);
		}
	}

	public void OnAdsClicked (AdType adType) {
	}

	/// <summary>
	/// Reward from a rewarded video, tagged "Reward", while the interstitial fallback uses
	/// "RewardCross"; complete is passed through as reported.
	/// </summary>
	public void OnRewarded (bool complete) {
		if (OnAdsRewardHandler != null) {
			OnAdsRewardHandler ("Reward", 1, complete);
		}
	}

	/// <summary>
	/// Removes the banner, icon, native and rewarded video types; interstitials are not removed
	/// here.
	/// </summary>
	public void RemoveAllAds()
	{
		adsPlugin.RemoveAd(AdType.AdTypeBannerAds);
		adsPlugin.RemoveAd(AdType.AdTypeIconAds);
		adsPlugin.RemoveAd(AdType.AdTypeNativeAds);
		adsPlugin.RemoveAd(AdType.AdTypeRewardedVideoAds);
	}

	//IAP
	#region Event
	public event Action<string[]> OnRestoreQuerySuccessEvent;
	public event Action<string> OnRestoreSuccessEvent;
	public event Action<string> OnRestoreCancelledEvent;
	public event Action<string> OnRestoreFailedEvent;
	public event Action<string> OnPurchaseCancelledEvent;
	public event Action<string> OnPurchaseSuccessEvent;
	public event Action<string> OnPurchaseFailedEvent;
	public event Action OnNoRestoreEvent;
	public event Action OnStartIapEvent;
	public event Action OnEndIapEvent;
	public event Action OnProductsNotReadyEvent;
	#endregion
	/// <summary>
	/// True from a product request beginning until one second after it ends, see
	/// OnProductRequestEnd.
	/// </summary>
	private	bool m_isIap = false;
	public bool isIap {
		get	{
			return m_isIap;
		}
	}

	private	IAPScript m_iapPlugin;
	public IAPScript iapPlugin
	{
		get {
			if (m_iapPlugin == null) {
				m_iapPlugin = new IAPScript ();
				m_iapPlugin.SetGameObjectNameForIAP (gameObject.name);
			}
			return m_iapPlugin;
		}
	}

	void OnPurchaseSuccess (string message) 
	{
		// The string cast gives the bare id (as for restore queries); ToString would give the
		// quoted JSON text, which matches no product id.
		JSONNode rootNode = JSON.Parse (message).AsObject;
		string product_id = (string)rootNode["product_id"];

		if (OnPurchaseSuccessEvent != null) {
			OnPurchaseSuccessEvent (product_id);
		}
	}

	void OnPurchaseFailed (string message) 
	{
		JSONNode rootNode = JSON.Parse (message).AsObject;
		string product_id = rootNode["product_id"].ToString();

		if (OnPurchaseFailedEvent != null) {
			OnPurchaseFailedEvent (product_id);
		}
	}

	void OnPurchaseCancelled (string message) 
	{
		JSONNode rootNode = JSON.Parse (message).AsObject;
		string product_id = rootNode["product_id"].ToString();

		if (OnPurchaseCancelledEvent != null) {
			OnPurchaseCancelledEvent (product_id);
		}
	}

	void OnRestoreFailed (string message) 
	{
		JSONNode rootNode = JSON.Parse (message).AsObject;
		string product_id = rootNode["product_id"].ToString();

		if (OnRestoreFailedEvent != null) {
			OnRestoreFailedEvent (product_id);
		}
	}

	void OnRestoreQuerySuccess (string message) 
	{
		// An empty message means nothing to restore: subscribers get null rather than an empty
		// array, and an alert is shown.
		if (string.IsNullOrEmpty (message)) {
			if (OnRestoreQuerySuccessEvent != null) {
				OnRestoreQuerySuccessEvent (null);
			}

			internalSDk.popAlertDialog ("We could not find any previous purchases. No purchases were restored.");
		} else {
			internalSDk.popAlertDialog ("Restore successfully!");

			JSONNode rootNode = JSON.Parse (message).AsObject;
			JSONArray array = rootNode ["product_ids"].AsArray;

			// The ids are copied in order from the "product_ids" array, and its length sets the
			// result size.
			string[] product_ids = new string[array.Count];
			for (int i = 0; i < array.Count; i++) {
				product_ids [i] = (string)array [i];
			}

			if (OnRestoreQuerySuccessEvent != null) {
				OnRestoreQuerySuccessEvent (product_ids);
			}
		}
	}

	void OnRestoreSuccess (string message)
	{
		internalSDk.popAlertDialog ("Restore successfully!");

		JSONNode rootNode = JSON.Parse (message).AsObject;
		string product_id = rootNode["product_id"].ToString();

		if (OnRestoreSuccessEvent != null) {
			OnRestoreSuccessEvent (product_id);
		}
	}

	void OnRestoreCancelled (string message) 
	{
		JSONNode rootNode = JSON.Parse (message).AsObject;
		string product_id = rootNode["product_id"].ToString();

		if (OnRestoreCancelledEvent != null) {
			OnRestoreCancelledEvent (product_id);
		}
	}

	void OnNoRestore (string message) 
	{
		internalSDk.popAlertDialog ("No purchases were restored.");

		if (OnNoRestoreEvent != null) {
			OnNoRestoreEvent ();
		}
	}

	void OnProductRequestBegin (string message) 
	{
		if (null != OnStartIapEvent) {
			OnStartIapEvent ();
		}

		// Cancelling a pending StopIap keeps isIap true if a new request begins within a second of
		// the previous one ending.
		CancelInvoke ("StopIap");
		m_isIap = true;
	}

	void OnProductRequestEnd (string message)
	{
		if (OnEndIapEvent != null) {
			OnEndIapEvent ();
		}

		// The one-second delay keeps isIap true briefly after the request ends; a new begin in
		// that time cancels the reset.
		Invoke ("StopIap", 1f);
	}

	void StopIap() {
		m_isIap = false;
	}

	void OnProductsNotReady (string message)
	{
		if (OnProductsNotReadyEvent != null) {
			OnProductsNotReadyEvent ();
		}
	}

	//ShareController
	#region Event
	public event Action OnImageSaveSuccessed;
	public event Action OnImageSaveFailed;
	public event Action OnShareDidSuccessed;
	public event Action OnShareDidFailed;
	#endregion
	private	ShareControllerScript m_sharePlugin;
	public ShareControllerScript sharePlugin
	{
		get {
			if (m_sharePlugin == null) {
				m_sharePlugin = new ShareControllerScript ();
				m_sharePlugin.SetGameObjectNameForShare (gameObject.name);
			}
			return m_sharePlugin;
		}
	}

	void OnShareSuccessed (string message) {
		if (OnShareDidSuccessed != null) {
			OnShareDidSuccessed ();
		}
	}

	void OnShareFailed (string message) {
		if (OnShareDidFailed != null) {
			OnShareDidFailed ();
		}
	}

	void OnSaveImageSuccessed (string message) {
		if (OnImageSaveSuccessed != null) {
			OnImageSaveSuccessed ();
		} else {
		}
	}

	void OnSaveImageFailed (string message) {
		if (OnImageSaveFailed != null) {
			OnImageSaveFailed ();
		} else {
		}
	}

	//Analytics
	private	AnalyticsSDKScript m_analyticsPlugin;
	public AnalyticsSDKScript analyticsPlugin
	{
		get {
			if (m_analyticsPlugin == null) {
				m_analyticsPlugin = new AnalyticsSDKScript ();
			}
			return m_analyticsPlugin;
		}
	}

	//Permission
	#region Event
	public Action<bool> OnPermissionAction;
	#endregion
	//Permission
	private	RuntimePermissionScript m_permissiom;
	public RuntimePermissionScript permissiom
	{
		get {
			if (m_permissiom == null) {
				m_permissiom = new RuntimePermissionScript ();
				m_permissiom.setGameObjectName (gameObject.name);
			}
			return m_permissiom;
		}
	}

	/// <summary>
	/// The outcome arrives through onPermissionGranted or onPermissionDenied, which raise
	/// OnPermissionAction.
	/// </summary>
	public void RequestPermission () {
		permissiom.requestRuntimePermissions(100, 8388608L);
	}

	/// <summary>
	/// The request code string is ignored; every grant or denial raises the same action with true
	/// or false.
	/// </summary>
	void onPermissionGranted (string requestCode) {
		if (OnPermissionAction != null) {
			OnPermissionAction (true);
		}
	}

	void onPermissionDenied (string requestCode) {
		if (OnPermissionAction != null) {
			OnPermissionAction (false);
		}
	}

	/// <summary>
	/// Quitting is delegated to the AndroidHelper object's quitGame method rather than done through
	/// Unity.
	/// </summary>
	public void QuitGame() {
		AndroidHelper.getObj().Call ("quitGame");
	}
}
