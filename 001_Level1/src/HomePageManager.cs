/*
 * Runs the home screen. Init hides and disables the play button. When the loading screen is
 * removed, ShowAnim plays a timed intro of voice clips, logo sounds, the river and the logo
 * particle, then shows the side buttons. Finally it grows the play button in, enables it and
 * pulses it without end. Click handlers load the map page, with an interstitial ad unless ads were
 * bought away. They also confirm a progress reset, open the rate-us popup, or open a privacy URL
 * chosen by platform. Update turns Escape into a quit confirmation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using DG.Tweening;
using Bone2D;

public class HomePageManager : GamePageManager {

    [Space]
    public RawImage btnPrivacy;      
    [Space]
    public RawImage btnRateUs;  
    [Space]
    public RawImage btnPlay;      
    [Space]
    public RawImage btnStore;
    [Space]
    public RawImage btnReset;
    [Space]
    public RawImage btnMore;

    public SpriteRenderer bg;

    public string iosPrivacyUrl;
    public string androidPrivacyUrl;

    public GameObject logo;
    Texture m_logoTex;
    Texture m_cacheStartpageTex;

    public Armature mainAnimation;
    public Transform logoPartical;
    public ParticleSystem tuPartical;
    public ParticleSystem ponyPartical;

    public GameObject river;

    protected override void Init()
    {
        // Play starts at scale zero with its Button off, so it cannot be pressed until ShowAnim
        // finishes growing it.
        btnPlay.transform.localScale = Vector3.zero;

        btnPlay.GetComponent<Button>().enabled = false;
    }

    public void SetAnchorPosOffset(RectTransform rt, Vector2 offset)
    {

        // Offset is added to the current position: (10,20) plus (5,-5) gives (15,15).
        var anchoredPos = rt.anchoredPosition;
        anchoredPos = anchoredPos + offset;
        rt.anchoredPosition = anchoredPos;
    }

    public void displayTextures()
    {
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    protected override void OnLoadingRemoved()
    {
        // Starting here keeps the intro from running while the loading screen still covers the
        // page.
        StartCoroutine(ShowAnim());

    }

    IEnumerator ShowAnim()
    {
        AudioManager.Instance.PlaySoundEffect("Vo/hill");
        AudioManager.Instance.PlaySoundEffect("Vo/lollipop", 1, 2);
        AudioManager.Instance.PlaySoundEffect("Vo/pony2", 1, 3);
        AudioManager.Instance.PlaySoundEffect("Vo/pony1", 1, 4);
        // Waits add up: 3 + 2 + 2 + 1 + two frames + 3.5 is about 11.5s before the side buttons
        // appear, then 1.5s more and a 0.5s grow, so play is enabled after about 13.5s.
        yield return new  WaitForSeconds(3);
        
        AudioManager.Instance.PlaySoundEffect("Sounds/Home/logo", 1, 6);
        AudioManager.Instance.PlaySoundEffect("Sounds/Home/logo1", 1, 6);
        yield return new WaitForSeconds(2);
       

        yield return new WaitForSeconds(2);
        river.SetActive(true);
        yield return new WaitForSeconds(1);


        logoPartical.DOLocalMoveX(5, 1);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(3.5f);
        btnPrivacy.GetComponent<UIEffect>().show();
        btnReset.GetComponent<UIEffect>().show();
        btnRateUs.GetComponent<UIEffect>().show();
        btnStore.GetComponent<UIEffect>().show();
        btnMore.GetComponent<UIEffect>().show();
        yield return new WaitForSeconds(1.5f);

        // Yielding on WaitForCompletion keeps the Button disabled until the OutBack grow has fully
        // finished.
        yield return btnPlay.transform.DOScale(Vector3.one  *1, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        
        btnPlay.GetComponent<Button>().enabled = true;

        // Pulses between scale 1 and 1.1, 0.8s each way, looping forever; nothing here kills this
        // tween.
        btnPlay.transform.DOScale(Vector3.one * 1.1f, 0.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    public void OnClickPlay()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Home/play");
        AudioManager.Instance.StopMusicByPath("Vo/make");
        btnPlay.GetComponentInChildren<ParticleSystem>().Play();
        river.SetActive(false);
        RoleManager.Instance.isEnterFromHomePage = true;
        Loading.Create("MapPageChoose", 1.2f);
        // The interstitial is requested only when no in-app purchase has removed ads, after the
        // scene load has been started.
        if (!PluginManager.Instance.IsAdRemovedByIAP)
        {
            AdsManager.Instance.ShowAds(AdType.interstitial);
        }
    }

    public void OnClickReset()
    {
        ConfirmPopUpController confirmAlert = ConfirmPopUpController.CreateAlert();
        // Only this alert instance is affected, since a new one is created per click.
        confirmAlert.txtInfo.fontSize += 5;
        confirmAlert.Show("Reset all progress?", confirmed => {
            if (confirmed)
            {
                // Cancelling leaves progress untouched; only a confirmed answer resets the unlock
                // index.
                UnlockManager.instance.ResetUnlockRoleIndex();
            }
        });
    }

    public void OnClickRateus()
    {
        BasePopUp.Show<RateUsPopUp>("RateUsPopUp", null);
    }

    public void OnClickPrivacy()
    {
        // Every platform other than the iPhone player, the editor included, opens the Android URL.
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? iosPrivacyUrl : androidPrivacyUrl);
    }

    void OnDisable()
    {
    }

    void Update()
    {
        // Escape is ignored while a Loading is current.
        if (Loading.current == null && Input.GetKeyDown(KeyCode.Escape))
        {
            // The instance check prevents a second quit alert from stacking on an open one.
            if (ConfirmPopUpController.instance == null)
            {
                ConfirmPopUpController confirmAlert = ConfirmPopUpController.CreateAlert();
                confirmAlert.Show("Are you sure you want to quit this game?", delegate (bool result) {
                    if (result)
                    {
                        PluginManager.Instance.QuitGame();
                    }
                });
            }
        }
    }
}
