/*
 * Gets Android Java objects through Unity's Java bridge and caches them in static fields so later
 * calls reuse the same proxy. Each manager getter wraps a fixed Java class name in an
 * AndroidJavaClass and, on first use, reads that class's static "instance" field. The current
 * activity is read from UnityPlayer's static "currentActivity", either cached through the
 * singleton or read fresh by getObj.
 */
using UnityEngine;
using System;

public class AndroidHelper
{
    private static AndroidHelper _instance;
    /// <summary>
    /// Holds the activity proxy; only the getInstance singleton fills it, so there is in practice
    /// one cached copy.
    /// </summary>
    private AndroidJavaObject _androidJavaObj;

    //common interfaces package name
    private static string _internalPkgName = "com.common.android.InternalInterfaceManager";
    private static string _adsManagerPkgName = "com.common.ads.AdsManager";
    private static string _analyticsManagerPkgName = "com.common.android.analyticscenter.AnalyticsManager";
    private static string _permissionMangerPkgName = "com.common.android.permission.PermissionHelper";
    private static string _iapMangerPkgName = "com.common.android.iap.PelriLorIAPHelper";

    //java object according to package name
    private static AndroidJavaObject _internalJavaObj;
    private static AndroidJavaObject _adsManagerJavaObj;
    private static AndroidJavaObject _analyticsManagerJavaObj;
    private static AndroidJavaObject _permissonManagerJavaObj;
    private static AndroidJavaObject _iapManagerJavaObj;

    /// <summary>
    /// The private constructor leaves getInstance as the only way to obtain an AndroidHelper.
    /// </summary>
    private AndroidHelper() { }

    public static AndroidHelper getInstance()
    {
        if (_instance == null)
        {
            _instance = new AndroidHelper();
        }

        return _instance;
    }

    /// <summary>
    /// 获取当前android java 代理对象
    /// </summary>
    /// <returns>当前android java对象</returns>
    public AndroidJavaObject getAndroidJavaObject()
    {
        // If currentActivity was null when first read, the field stays null and the lookup runs
        // again on the next call.
        if (_androidJavaObj == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _androidJavaObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        return _androidJavaObj;
    }

    public static AndroidJavaObject getObj()
    {
        // Unlike getAndroidJavaObject, this reads currentActivity on every call without caching,
        // so it returns whatever activity is current at call time.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    /// <summary>
    /// 获取一般接口进行的java对象的代理
    /// </summary>
    public static AndroidJavaObject getInternalAndroidObject()
    {
        // The cache is keyed only on null, so a Java "instance" field that is still null is simply
        // read again on the next call.
        if (_internalJavaObj == null)
        {
            AndroidJavaClass _internalJc = new AndroidJavaClass(_internalPkgName);
            _internalJavaObj = _internalJc.GetStatic<AndroidJavaObject>("instance");
        }
        return _internalJavaObj;
    }

    /// <summary>
    /// 获取广告管理的java对象的代理
    /// </summary>
    public static AndroidJavaObject getAdsManagerAndroidObject()
    {
        if (_adsManagerJavaObj == null)
        {
            AndroidJavaClass adsMannagerJc = new AndroidJavaClass(_adsManagerPkgName);
            _adsManagerJavaObj = adsMannagerJc.GetStatic<AndroidJavaObject>("instance");
        }
        return _adsManagerJavaObj;
    }

    /// <summary>
    /// 获取分析管理的java对象的代理
    /// </summary>
    public static AndroidJavaObject getAnalyticsManagerAndroidObject()
    {
        if (_analyticsManagerJavaObj == null)
        {
            AndroidJavaClass analyticsManagerJc = new AndroidJavaClass(_analyticsManagerPkgName);
            _analyticsManagerJavaObj = analyticsManagerJc.GetStatic<AndroidJavaObject>("instance");
        }
        return _analyticsManagerJavaObj;
    }

    /// <summary>
    /// 获取权限管理的java对象的代理
    /// </summary>
    public static AndroidJavaObject getPermissionManagerAndroidObject()
    {
        if (_permissonManagerJavaObj == null)
        {
            AndroidJavaClass managerJc = new AndroidJavaClass(_permissionMangerPkgName);
            _permissonManagerJavaObj = managerJc.GetStatic<AndroidJavaObject>("instance");
        }
        return _permissonManagerJavaObj;
    }

    /// <summary>
    /// Always returns null without touching Java, so callers must handle a null result.
    /// </summary>
    [Obsolete("getMoregamesManagerAndroidObject is deprecated and no-op.")]
    public static AndroidJavaObject getMoregamesManagerAndroidObject()
    {
        return null;
    }

    /// <summary>
    /// Follows the same lazy pattern as the other manager getters, using the class name in
    /// _iapMangerPkgName.
    /// </summary>
    public static AndroidJavaObject getIapManagerAndroidObject()
    {
        if (_iapManagerJavaObj == null)
        {
            AndroidJavaClass c = new AndroidJavaClass(_iapMangerPkgName);
            _iapManagerJavaObj = c.GetStatic<AndroidJavaObject>("instance");
        }
        return _iapManagerJavaObj;
    }
}
