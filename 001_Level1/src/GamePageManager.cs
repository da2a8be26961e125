/*
 * Abstract base for each game scene's page manager, run in Unity's lifecycle order. Awake looks up
 * particle systems and the view and UI controllers by GameObject name and stores itself in the
 * static gamePageInstance. Start begins the preload, and PreLoadComplete then subscribes the
 * unlock events, runs the subclass's Init, and removes the loading screen before OnLoadingRemoved
 * fires. The class also plays voice clips through one lazily added AudioSource, with a counter
 * that spaces out random clips. Level completion saves unlock progress, plays effects, then opens
 * either the map or a present popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// 管理每个游戏模块的场景
/// </summary>
public abstract class GamePageManager : BasePageManager
{
    /// <summary>
    /// These fields are filled at runtime, not in the Inspector; fingerTip, togetherParticle and
    /// currentLevelIndex are not set here, and the finger-tip methods do nothing while fingerTip is
    /// null.
    /// </summary>
    [HideInInspector]
    public ParticleSystem levelfinishParticle;
    [HideInInspector]
    public ParticleSystem togetherParticle;
    [HideInInspector]
    public ParticleSystem quanpingParticle;
    [HideInInspector]
    public ParticleSystem quanpingsmallParticle;
    [HideInInspector]
    public Transform fingerTip;
    [HideInInspector]
    public BaseGameViewController baseGameViewController;
    [HideInInspector]
    public BaseGameUIController baseGameUIController;
    [HideInInspector]
    public int currentLevelIndex;

    /// <summary>
    /// Resources paths of the default random voice clips; SetSounds replaces the whole array.
    /// </summary>
    protected string[] sounds = new string[] { "Vo/makeanother", "Vo/surprise", "Vo/itisamazing" };
    /// <summary>
    /// A value of -1 means no clip has been picked yet, so the first random pick is never rejected
    /// as a repeat.
    /// </summary>
    private int m_soundIndex = -1;
    private AudioSource m_soundAudio;

    /// <summary>
    /// randCount sets how often PlayRandomSound actually plays; m_randCount starts equal to it, so
    /// the first call plays.
    /// </summary>
    protected int randCount = 3;
    private int m_randCount = 3;

    public static GamePageManager gamePageInstance;

    protected virtual void Awake()
    {
        gamePageInstance = this;
        // GameObject.Find returns null when no active object has that name, so each cached field
        // stays null for a scene that lacks it.
        GameObject levelfinish = GameObject.Find("leveldone");
        if (levelfinish)
        {
            levelfinishParticle = levelfinish.GetComponent<ParticleSystem>();
        }
        GameObject quanping = GameObject.Find("tooldone_fullscreen");
        if (quanping)
        {
            quanpingParticle = quanping.GetComponent<ParticleSystem>();
        }
        GameObject quanpingsmall = GameObject.Find("tool_small");
        if (quanpingsmall)
        {
            quanpingsmallParticle = quanpingsmall.GetComponent<ParticleSystem>();
        }
        GameObject gameView = GameObject.Find("GameView");
        if (gameView)
        {
            baseGameViewController = gameView.GetComponent<BaseGameViewController>();
        }
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas)
        {
            baseGameUIController = canvas.GetComponent<BaseGameUIController>();
        }
    }

    protected virtual void Start()
    {
        StartPreLoad();
    }

    /// <summary>
    /// A timeScale of 0 freezes scaled time, including the WaitForSeconds delays in this class,
    /// while a rewarded ad shows.
    /// </summary>
    void OnAdsShowHandler(AdType at)
    {
        if (at == AdType.Rewarded)
        {
            Time.timeScale = 0;
        }
    }

    void OnAdsRemoveHandler(AdType at)
    {
        if (at == AdType.Rewarded)
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Listeners are added only once preloading is done, and Init runs after them, so subclass
    /// setup can already receive unlock events before the loading screen goes.
    /// </summary>
    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        Messenger.AddListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
        Messenger.AddListener("event_unlock_horse", OnUnlockContents3013);
        Messenger.AddListener(GameManager.EVENT_UNLOCK_LEVEL, OnUnlockLevels);
        Init();
        Debug.Log("2222233333332222");
        RemoveLoading();
    }

    protected abstract void Init();

    protected override void displayPreLoadTextures()
    {
        base.displayPreLoadTextures();
    }

    ///移除loading
    protected void RemoveLoading()
    {
        // If a loading screen exists, OnLoadingRemoved waits for its OnRemoved event; otherwise it
        // runs at once.
        if (Loading.current)
        {
            Loading.current.OnRemoved += (Loading loading) => {
                OnLoadingRemoved();
            };
            Loading.current.Remove();
        }
        else
        {
            OnLoadingRemoved();
        }
    }

    protected virtual void OnLoadingRemoved() { }

    protected virtual void OnUnlockContents() { }

    protected virtual void OnUnlockContents3013() { }

    protected virtual void OnUnlockLevels() { }

    protected virtual int GetLevelIndex() { return -1; }

    /// <summary>
    /// Added on first use as a non-looping AudioSource; all clips share it, so StopSound cuts off
    /// every one-shot playing on it.
    /// </summary>
    private AudioSource soundAudio
    {
        get
        {
            if (!m_soundAudio)
            {
                m_soundAudio = gameObject.AddComponent<AudioSource>();
                m_soundAudio.loop = false;
                m_soundAudio.playOnAwake = false;
            }
            return m_soundAudio;
        }
    }


    public void SetSounds(string[] snd)
    {
        sounds = snd;
    }

    /// <summary>
    /// Setting the counter to randCount makes the next PlayRandomSound call play, because the
    /// increment pushes it past the limit.
    /// </summary>
    public void ResetSoundRandCount()
    {
        m_randCount = randCount;
    }

    public void PlayRandomSound()
    {
        // With randCount 3: after a play the counter is 0, calls raise it to 1 and 2 and return,
        // and the third call reaches 3, resets it to 0 and plays.
        m_randCount++;
        if (m_randCount >= randCount)
            m_randCount = 0;
        else
            return;

        // Redraws until the index differs from the last one, e.g. with three clips and last index
        // 1, a draw of 1 is rejected and a draw of 0 is kept; with fewer than two clips any draw
        // is taken.
        while (true)
        {
            int r = Random.Range(0, sounds.Length);
            if (m_soundIndex != r || sounds.Length < 2)
            {
                m_soundIndex = r;
                break;
            }
        }
        AudioClip auc = Resources.Load<AudioClip>(sounds[m_soundIndex]);
        soundAudio.PlayOneShot(auc, 1);
    }

    public void PlayRandomSoundImmediately()
    {
        // Plays on every call; the increment only brings the next gated PlayRandomSound closer,
        // without resetting the counter.
        m_randCount++;
        while (true)
        {
            int r = Random.Range(0, sounds.Length);
            if (m_soundIndex != r || sounds.Length < 2)
            {
                m_soundIndex = r;
                break;
            }
        }
        AudioClip auc = Resources.Load<AudioClip>(sounds[m_soundIndex]);
        soundAudio.PlayOneShot(auc, 1);
    }

    /// <summary>
    /// 直接播放配音（排除随机音频的干扰）
    /// </summary>
    public void PlayAudio(string path, bool addRandomCount = true)
    {
        // A direct clip counts as one of the spacing calls, so a random clip is less likely to
        // follow right after it.
        if (addRandomCount)
            m_randCount++;
        AudioClip auc = Resources.Load<AudioClip>(path);
        soundAudio.PlayOneShot(auc, 1);
    }

    public void StopSound()
    {
        soundAudio.Stop();
    }

    /// <summary>
    /// 展示手指
    /// </summary>
    public void ShowFingerTip()
    {
        if (fingerTip == null) return;
        fingerTip.gameObject.SetActive(true);
    }

    /// <summary>
    /// 展示手指
    /// </summary>
    public void ShowFingerTip(Vector3 worldPos)
    {
        if (fingerTip == null) return;
        fingerTip.gameObject.SetActive(true);
        fingerTip.transform.position = worldPos;
    }

    /// <summary>
    /// 隐藏手指
    /// </summary>
    public void HideFingerTip()
    {
        if (fingerTip == null) return;
        fingerTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// An unlocked role calls onLockRemoved at once; otherwise the SceneLocked prefab receives the
    /// role id and callback and is placed on top of the Canvas-tagged object.
    /// </summary>
    public void ShowSceneLock(string roleId, System.Action onLockRemoved)
    {
        bool unlocked = false;

        if (UnlockManager.instance.GetMapRoleUnlockStatus(roleId))
        {
            unlocked = true;
        }

        if (!unlocked)
        {
            Transform lk = Resources.Load<Transform>("SceneLocked");
            Transform t = GameObject.Instantiate<Transform>(lk);
            ScenLockedController controller = t.GetComponent<ScenLockedController>();
            controller.unlockId = roleId;
            controller.removed = onLockRemoved;
            Transform canvas = GameObject.FindWithTag("Canvas").transform;
            // SetParent keeps the world transform by default, so scale and local position are
            // reset afterwards to fit the canvas.
            t.SetParent(canvas);
            t.SetAsLastSibling();
            t.localScale = Vector3.one;
            t.localPosition = Vector3.zero;
        }
        else
        {
            if (onLockRemoved != null)
                onLockRemoved();
        }
    }

    protected override void OnDestroy()
    {
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_LEVEL, OnUnlockLevels);
        Messenger.RemoveListener("event_unlock_horse", OnUnlockContents3013);
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemoveHandler;
        base.OnDestroy();
    }

    public virtual void SetLevelComplete()
    {
        StartCoroutine(ShowLevelComplete());
    }

    IEnumerator ShowLevelComplete()
    {
        // The stored unlock index only moves forward: at level index 2 a stored 2 becomes 3, while
        // a stored 5 is left alone.
        if (UnlockManager.instance.GetUnlockRoleIndex() < currentLevelIndex + 1)
        {
            sharedData["UnlockedMap"] = currentLevelIndex + 1;
            UnlockManager.instance.SetUnlockRoleIndex(currentLevelIndex + 1);
        }

        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/all_done");
        levelfinishParticle.Play();
        // Input stays blocked for two seconds of scaled time while the finish particle plays.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2f);
        BlockLayer.Remove();

        // 已全部解锁或礼物已全部领取则回到地图，否则弹出礼物弹窗
        if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() || PresentPopupController.AllPresentGot)
        {
            Loading.Create("MapPage");
        }
        else
        {
            BasePopUp.Show<PresentPopupController>("PresentPopup", null);
        }
    }
    public void PlayQuanpingsmallParticleAt(Transform t,bool newParticle = false)
    {
        PlayQuanpingsmallParticleAt(t.position,newParticle);
    }

    /// <summary>
    /// With newParticle true a clone plays and is destroyed after its main duration, so bursts can
    /// overlap; otherwise the shared system is moved and restarted.
    /// </summary>
    public void PlayQuanpingsmallParticleAt(Vector3 position,bool newParticle = false)
    {
        if (newParticle)
        {
            ParticleSystem particle = Instantiate(quanpingsmallParticle);
            particle.transform.position = position;
            particle.Play();
            StartCoroutine(DelayCallBack(particle.main.duration, () =>{
                Destroy(particle.gameObject);
            }));
        }
        else
        {
            quanpingsmallParticle.transform.position = position;
            quanpingsmallParticle.Play();
        }
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    /// <summary>
    /// Runs the callback after the delay in scaled time; a null callback is skipped.
    /// </summary>
    IEnumerator DelayCallBack(float delay ,System.Action callback)
    {
        yield return new WaitForSeconds(delay);
        if (callback != null)
            callback();
    }

}
