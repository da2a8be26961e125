/*
 * Keeps one persistent manager alive across scenes that reacts to ad plugin events: non-banner ads
 * pause the audio object, full-screen ad types also freeze game time, and removing the ad reverses
 * both. Instance creates the manager on first access if none exists, and Awake makes the first
 * copy the singleton and discards later ones. Awake also applies the frame-rate and multi-touch
 * settings, and finds the ads and audio objects by name when they aren't assigned.
 */
using UnityEngine;
using UnityEngine.Events;


//全局管理器，负责全局消息监听和事件分发. 
//可以挂载到场景中的某一个节点处.  添加到新的场景后往往需要重新设置.
public class GlobalManager : MonoBehaviour
{
    //单例
    static GlobalManager m_instance;
    public static GlobalManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                // AddComponent runs Awake at once, so m_instance is already set by the time this
                // returns.
                return new GameObject("[GlobalManager]").AddComponent<GlobalManager>();
            }
            return m_instance;
        }
    }

    void Awake() {
		// A second manager, for example one placed in a newly loaded scene, destroys itself so the
		// existing one keeps its references and settings.
		if (m_instance) {
			Destroy (gameObject);
		} else {
            gameObject.name = "[GlobalManager]";
			m_instance = this;
			DontDestroyOnLoad (gameObject);
			Application.targetFrameRate = frameRate;
            Input.multiTouchEnabled = multiTouchEnabled;

            if (adsManager == null)
            {
                adsManager = GameObject.Find("[AdsManager]");
            }

            if(adsManager == null && !Application.isEditor)
            {
                Debug.LogError("adsManager is null");
            }

            if(audioManager == null)
            {
                audioManager = GameObject.Find("[AudioManager]");
            }
		}
	}

    public UnityEvent onAppResume;

    //使用asmdef引用adsmanager,但却找不到，反而会导致编辑器启动时playerprefs会被上次存储的数据覆盖问题，问题很大暂时将其引入改回用find实现...
    public GameObject adsManager;
    public GameObject audioManager;
    public  int frameRate = 60;
    public bool multiTouchEnabled = false;
    private float _timeSinceAdClosed = 10f;

  

    void OnEnable()
    {
        // Handlers are removed again in OnDisable, so a disabled or destroyed manager no longer
        // receives ad events.
        PluginManager.Instance.OnAdsShowHandler += OnAdsShow;
        PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemoved;
    }

    void OnDisable()
    {
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShow;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemoved;
    }

    private void OnAdsShow(AdType type)
    {
        if(type != AdType.AdTypeBannerAds)
        {
            if (audioManager != null)
            {
                audioManager.SendMessage("Pause");
            }
        }
        if (type == AdType.AdTypeCrosspromoAds || type == AdType.AdTypeBannerAds)
        {

        }
        else
        {
            // Interstitial-style ads freeze game time; banner and cross-promo ads leave the game
            // running.
            Time.timeScale = 0;
        }
    }

    private void OnAdsRemoved(AdType type)
    {
        if (type != AdType.AdTypeBannerAds)
        {
            if (audioManager != null)
            {
                audioManager.SendMessage("Resume");
            }
        }

        if (type == AdType.AdTypeCrosspromoAds || type == AdType.AdTypeBannerAds)
        {

        }
        else
        {
            Time.timeScale = 1;
        }

        // Only non-banner closes restart the elapsed-time counter that Update advances each frame.
        if(type != AdType.AdTypeBannerAds)
        {
            //不是banner时重置计时
            _timeSinceAdClosed = 0;
        }
    }

    private void OnApplicationWillEnterForeground()
    {
        onAppResume.Invoke();
    }

	void Update(){
        _timeSinceAdClosed += Time.deltaTime;
        if(_timeSinceAdClosed > float.MaxValue)
        {
            _timeSinceAdClosed = 10;
        }
	}
}
