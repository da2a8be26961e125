/*
 * Runs an in-app purchase popup. On start it subscribes to the PluginManager purchase events and
 * greys out the buttons for items already owned. Each purchase button unlocks directly in the
 * editor; on device it checks ownership and network before calling PurchaseById. A successful
 * purchase or restore comes back through OnPurchaseSuccess or OnRestoreQuerySuccess and is mapped
 * by product id to an Unlock method. That method saves the state, dispatches Messenger events,
 * refreshes the buttons and closes the popup unless shopType is All. A separate video path needs
 * SetVideoUnlockCallback first, then runs the caller's callback after a completed rewarded ad.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Advertisements;

public class IapPopUp : BasePopUp
{

	public enum IapShopType
	{
		All, // 全部
		Full_Level, // 全关卡
		Full_Decora, // 全资源
	}
	/// <summary>
	/// 商店类型,默认全局商店
	/// </summary>
	public IapShopType shopType = IapShopType.All;
	/// <summary>
	/// Set in Awake, so it points at the most recently awoken popup.
	/// </summary>
	public static IapPopUp Instance;
	public Button btnFullVersion;
	public Button btnAllLevel;
	public Button btnAllContent;
	public Button btnNoAds;
	public Button btnRestore;
	public Button btnVideo;
	public Image bg;
	public Image bottomImg;
	public Image centerImg;
	public Image topImg;
	public Image miniMainShop;
	public Image miniLvAndDecoa;
	public Image miniPartTitle;

	/// <summary>
	/// Shown when the video button is pressed without a network connection.
	/// </summary>
	private string m_Alert = "The rewarding ads is not avaliable, please check your network settings & try again later.";

	// 视频解锁需要弹出该界面,视频id
	private string m_videoId;
	/// <summary>
	/// Run once after a video unlock closes the popup, then cleared.
	/// </summary>
	private Action callBack;

	void Awake()
	{
		Instance = this;
	}

	protected override void OnStart()
	{
		base.OnStart();
		AddIapListener();
		InitBtns();
	}

	/// <summary>
	/// Only disables, never re-enables. Owning the full version greys every purchase button,
	/// because each check is ORed with isFullVersion.
	/// </summary>
	void InitBtns()
	{
		bool isFullVersion = UnlockManager.instance.GetUnlockFullVersion();
		Debug.Log(isFullVersion);
		if (isFullVersion)
		{
			// Disabling the Button component stops its clicks. DOKill also stops any tween running
			// on this button's transform.
			btnFullVersion.enabled = false;
			btnFullVersion.GetComponent<Image>().color = Color.gray;
			btnFullVersion.transform.DOKill();
		}

		if (isFullVersion || UnlockManager.instance.GetUnlockAllLevel())
		{
			btnAllLevel.enabled = false;
			btnAllLevel.GetComponent<Image>().color = Color.gray;
		}

		if (isFullVersion || UnlockManager.instance.GetUnlockAllContent())
		{
			btnAllContent.enabled = false;
			btnAllContent.GetComponent<Image>().color = Color.gray;
		}

		if (isFullVersion || PluginManager.Instance.IsAdRemovedByIAP)
		{
			btnNoAds.enabled = false;
			btnNoAds.GetComponent<Image>().color = Color.gray;
		}
	}

	public void OnClickGetFullVersion()
	{
		if (!enabled) return;
		if (Application.isEditor)
		{
			UnlockedFullVersion();
			return;
		}
		// Checks in order: already owned, then network, then purchase. The result arrives later
		// through OnPurchaseSuccess, not from this call.
		if (UnlockManager.instance.GetUnlockFullVersion())
		{
			PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
		}
		else if (PluginManager.netAvailable)
			PluginManager.Instance.iapPlugin.PurchaseById(UnlockManager.full_version, SkuType.Inapp);
		else PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
	}

	public void OnClickGetAllContent()
	{
		if (!enabled) return;
		if (Application.isEditor)
		{
			UnlockAllContent();
			Debug.Log(232311321312L);
			return;
		}
		// The full version is tested first, so a full-version owner gets the all-items message
		// even when this single item is also owned.
		if (UnlockManager.instance.GetUnlockFullVersion())
		{
			PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
		}
		else if (UnlockManager.instance.GetUnlockAllContent())
		{
			PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
		}
		else if (PluginManager.netAvailable)
			PluginManager.Instance.iapPlugin.PurchaseById(UnlockManager.all_content, SkuType.Inapp);
		else PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
	}

	public void OnClickGetAllLevel()
	{
		if (!enabled) return;
		if (Application.isEditor)
		{
			UnlockAllLevel();
			return;
		}
		if (UnlockManager.instance.GetUnlockFullVersion())
		{
			PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
		}
		else if (UnlockManager.instance.GetUnlockAllLevel())
		{
			PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
		}
		else if (PluginManager.netAvailable)
			PluginManager.Instance.iapPlugin.PurchaseById(UnlockManager.all_level, SkuType.Inapp);
		else PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
	}

	public void OnClickGetNoAds()
	{
		Debug.Log(5555);
		if (!enabled) return;
		if (Application.isEditor)
		{
			UnlockNoAds();
			Debug.Log(222);
			return;
		}
		else
		{
			Debug.Log(123213);
			if (UnlockManager.instance.GetUnlockFullVersion())
			{
				PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
			}
			else if (PluginManager.Instance.IsAdRemovedByIAP)
			{
				PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
			}
			else if (PluginManager.netAvailable)
				PluginManager.Instance.iapPlugin.PurchaseById(UnlockManager.no_ads, SkuType.Inapp);
			else PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
		}
	}


	/// <summary>
	/// Has no editor shortcut, so in the editor it also goes through the plugin. Restored ids come
	/// back through OnRestoreQuerySuccess.
	/// </summary>
	public void OnClickRestore()
	{
		if (!enabled) return;
		if (UnlockManager.instance.GetUnlockFullVersion())
		{
			PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
		}
		else if (PluginManager.netAvailable)
			PluginManager.Instance.iapPlugin.RestoreAllPurchases();
		else PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
	}

	/// <summary>
	/// Must be called before OnClickVideo, which does nothing while the id is null or empty.
	/// </summary>
	public void SetVideoUnlockCallback(string id, Action callBack)
	{
		this.callBack = callBack;

		m_videoId = id;
	}

	public void OnClickVideo()
	{
		if (!enabled) return;
		if (string.IsNullOrEmpty(m_videoId)) return;
		if (Application.isEditor)
		{
			OnUnlocked();
		}
		else
		{
			if (PluginManager.netAvailable)
			{
				// Reward handlers are attached only when the plugin reports that an ad was shown.
				// They are detached again after one reward or ad-removed event.
				if (PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady())
				{
					PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
					PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemovedHandler;
				}
			}
			else
			{
				PluginManager.Instance.internalSDk.popAlertDialog(m_Alert);
			}
		}
	}

	private void OnAdsRewardHandler(string itemName, int amount, bool completed)
	{
		RemoveAllVideoListeners();
		// The listeners are removed first, so an incomplete view still ends this attempt, and
		// another tap is needed to retry.
		if (completed)
		{
			OnUnlocked();
		}
	}


	private void OnAdsRemovedHandler(AdType adType)
	{
		if (adType == AdType.ADS_TYPE_REWARD)
		{
			RemoveAllVideoListeners();
		}
	}

	private void RemoveAllVideoListeners()
	{
		PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
		PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
	}

	private void OnUnlocked()
	{
		// The popup is closed first, and the cleanup runs on the close event. Destroy is deferred
		// to the end of the frame in Unity, so the callback still runs after it in this lambda.
		// Clearing callBack keeps it from running twice.
		onCloseEvent.AddListener(() =>
			{
				Destroy(gameObject);
				if (callBack != null)
				{
					callBack();
				}
				callBack = null;
			});
		Close();
	}

	public void OnClickStore()
	{
		if (!enabled) return;

		onCloseEvent.AddListener(() =>
			{
				Destroy(gameObject);
				// Closes this popup and opens a fresh IapPopUp in its place.
				BasePopUp.Show<IapPopUp>("IapPopUp", null);
			});
		Close();
	}

	/// <summary>
	/// IAP监听
	/// </summary>
	private void AddIapListener()
	{
		PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
		PluginManager.Instance.OnPurchaseFailedEvent += OnPurchaseFailed;
		PluginManager.Instance.OnRestoreFailedEvent += OnRestoreFailed;
		PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;

		PluginManager.Instance.OnPurchaseCancelledEvent += OnPurchaseCancelled;
		PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
		PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
		PluginManager.Instance.OnProductsNotReadyEvent += OnProductsNotReady;
	}

	private void RemoveIapListener()
	{
		PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
		PluginManager.Instance.OnPurchaseFailedEvent -= OnPurchaseFailed;
		PluginManager.Instance.OnRestoreFailedEvent -= OnRestoreFailed;
		PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;

		PluginManager.Instance.OnPurchaseCancelledEvent -= OnPurchaseCancelled;
		PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
		PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
		PluginManager.Instance.OnProductsNotReadyEvent -= OnProductsNotReady;
	}

	private void OnPurchaseSuccess(string iapId)
	{
		if (iapId.Equals(UnlockManager.full_version))
		{
			UnlockedFullVersion();
		}
		else if (iapId.Equals(UnlockManager.all_content))
		{
			UnlockAllContent();
		}
		else if (iapId.Equals(UnlockManager.all_level))
		{
			UnlockAllLevel();
		}
		else if (iapId.Equals(UnlockManager.no_ads))
		{
			UnlockNoAds();
		}
	}

	private void OnPurchaseFailed(string iapId)
	{
	}

	private void OnPurchaseCancelled(string iapId)
	{
	}

	private void OnRestoreFailed(string iapId)
	{
	}

	private void OnRestoreQuerySuccess(string[] iapIds)
	{
		if (iapIds != null && iapIds.Length > 0)
		{
			for (int i = 0; i < iapIds.Length; i++)
			{
				string restoredId = iapIds[i];
				// The full version covers everything, so the loop stops there. For restored ids
				// all_level, full_version, no_ads, this runs UnlockAllLevel and
				// UnlockedFullVersion, then stops; no_ads is already covered because the full
				// version sets IsAdRemovedByIAP. A null or empty array does nothing.
				if (restoredId.Equals(UnlockManager.full_version))
				{
					UnlockedFullVersion();
					break;
				}
				if (restoredId.Equals(UnlockManager.all_content))
				{
					UnlockAllContent();
				}
				else if (restoredId.Equals(UnlockManager.all_level))
				{
					UnlockAllLevel();
				}
				else if (restoredId.Equals(UnlockManager.no_ads))
				{
					UnlockNoAds();
				}
			}
		}
	}

	private void OnProductRequestBegin()
	{
		// Paired with OnProductRequestEnd: shown when the plugin reports that a product request is
		// starting, and removed, with an argument of 0.5f, when it ends.
		BlockLayer.Show("BlockLayer");
	}

	private void OnProductRequestEnd()
	{
		BlockLayer.Remove(0.5f);
	}

	private void OnProductsNotReady()
	{
	}

	// full version
	private void UnlockedFullVersion()
	{
		// The guard keeps a repeat purchase or restore from saving again or re-dispatching the
		// events. The buttons are still refreshed either way.
		if (!UnlockManager.instance.GetUnlockFullVersion())
		{
			UnlockManager.instance.SaveUnlockFullVersion();
			PluginManager.Instance.IsAdRemovedByIAP = true;
			Messenger.DispatchEvent("event_unlock_content");
			Messenger.DispatchEvent("event_unlock_level");
			Messenger.DispatchEvent("event_unlock_horse");
		}

		InitBtns();

		// A narrower shop closes after any unlock. The All shop stays open so the now-greyed
		// buttons are visible.
		if (shopType != IapShopType.All)
		{
			Close();
		}

	}

	// All content
	private void UnlockAllContent()
	{
		if (!UnlockManager.instance.GetUnlockAllContent())
		{
			// Here the horse event is dispatched before the save and the content event after it.
			Messenger.DispatchEvent("event_unlock_horse");
			UnlockManager.instance.SaveUnlockAllContent();
			Messenger.DispatchEvent("event_unlock_content");
		}
		InitBtns();

		if (shopType != IapShopType.All)
		{
			Close();
		}
	}

	//all Level
	private void UnlockAllLevel()
	{
		if (!UnlockManager.instance.GetUnlockAllLevel())
		{
			UnlockManager.instance.SaveUnlockAllLevel();
			Messenger.DispatchEvent("event_unlock_level");
		}
		InitBtns();
		if (shopType != IapShopType.All)
		{
			Close();
		}
	}

	/// <summary>
	/// Unlike the other unlocks, this has no already-owned guard and never closes the popup,
	/// whatever the shop type.
	/// </summary>
	private void UnlockNoAds()
	{
		PluginManager.Instance.IsAdRemovedByIAP = true;
		Debug.Log(333);
		InitBtns();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Unsubscribes both the purchase and video handlers, so the plugin's events no longer hold
		// handlers of this destroyed popup.
		RemoveIapListener();
		RemoveAllVideoListeners();
	}
}
