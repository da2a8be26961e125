/*
 * Prepares the game at launch. It sets the frame rate, turns off multi-touch and loads the iOS
 * purchase ids into UnlockManager's static fields. On Android it replaces those ids with the
 * Google Play or Amazon set, according to a code read from the Java side. After a short wait it
 * applies the saved audio setting and music volume, requests the all-content unlock state and
 * starts loading the home page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LaunchPageManager : MonoBehaviour {
    [Header("ios iap id")]
    public string ios_full_version = "";
    public string ios_all_content = "";
    public string ios_no_ads = "";

    [Header("google play iap id")]
    public string gp_full_version = "";
    public string gp_all_content = "";
    public string gp_no_ads = "";

    [Header("amazon iap id")]
    public string amazon_full_version = "";
    public string amazon_all_content = "";
    public string amazon_no_ads = "";

    [Header("Other")]
    [Range(0.1f, 1.0f)]
    public float bgVolume = 1.0f;

    // Use this for initialization
    IEnumerator Start () {
        Application.targetFrameRate = 60;

        //disable multi touch
        Input.multiTouchEnabled = false;

        UnlockManager.full_version = ios_full_version.Trim();
        UnlockManager.all_content = ios_all_content.Trim();
        UnlockManager.no_ads = ios_no_ads.Trim();
        // Init runs while the iOS ids are set; on Android they are replaced only after this call.
        UnlockManager.instance.Init();

        if (Application.platform == RuntimePlatform.Android)
        {
            int platformCode = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            // A platform code of 32 selects the Google Play ids; any other value selects the
            // Amazon ids.
            if (platformCode == 32)
            {
                UnlockManager.full_version = gp_full_version.Trim();
                UnlockManager.all_content = gp_all_content.Trim();
                UnlockManager.no_ads = gp_no_ads.Trim();
            }
            else
            {
                UnlockManager.full_version = amazon_full_version.Trim();
                UnlockManager.all_content = amazon_all_content.Trim();
                UnlockManager.no_ads = amazon_no_ads.Trim();
            }
        }

        yield return new WaitForSeconds(0.12f);

        // The saved "audio" flag defaults to 1, full volume; a stored 0 mutes all audio.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        AudioManager.Instance.bgMusicVolume = bgVolume;

        UnlockManager.instance.GetUnlockAllContent();

        Loading loading = Loading.Create("HomePage", 0);
        // These options are set on the Loading after Create has returned it.
        loading.isLaunchLoading = true;
        loading.nextDelay = 2.0f;
    }
}
