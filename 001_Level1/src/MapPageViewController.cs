/*
 * Animates the map page's two choice sprites and loads a level based on the one picked. ShowAnim,
 * started by the page manager, scales the background, plays button sounds, shows a block layer,
 * then drops both sprites in with a bounce and starts a looping blink. Choose and Choose2 save the
 * picked GameObject's name in PlayerPrefs under ChooseType and slide the other sprite off-screen.
 * After 2.5 seconds they create a Loading for Level1 or Level3, which shows an ad when the load
 * starts unless ads were removed by purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MapPageViewController : MonoBehaviour {
	public Transform container;
	public SpriteRenderer bg;
    public UnityEngine.UI.Image bling;
    public GameObject dropCorn;
    public ParticleSystem chooseStart;
   
	public Transform[] buttons;
  
	public Transform Commom,Rainbow;
    public Transform commomsprite, rainbowsprite;


	private int m_CurrentLv;
	private int m_NextLv;
    
    private bool m_HaveUnlockMap = false;
	private int m_CurrentUnlockMap = 0;

	private List<Transform> m_PathNodes = new List<Transform>();
    private Vector3 cacheRolePosition;
    public GameObject choosePartical;
    
    private void Awake() {
		m_CurrentLv = UnlockManager.currentLv;

		int unlockRoleCount = UnlockManager.instance.GetUnlockRoleIndex();
		for (int i = 0; i < unlockRoleCount; i++)
		{ 
		}
	}

	public void Init()
	{
        
	}

	public IEnumerator ShowAnim()
	{	
		// 背景大小动画
		bg.transform.DOScale(Vector3.one * 1.2f, 3);
    
		yield return new WaitForSeconds(0.2f);
	   
        AudioManager.Instance.PlaySoundEffect("UI/level_button", 1f);
        AudioManager.Instance.PlaySoundEffect("UI/level_button", 1f, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/level_button", 1f, 0.5f);
        BlockLayer.Show("BlockLayer2");
        BlockLayer.Remove(4f);
        yield return new WaitForSeconds(1);
        // The common sprite moves along x for 1 second while rising to local y 300 in 0.5 seconds.
        // It then bounces down to 100 over the next 0.5 seconds, so both axes settle together at 1
        // second.
        commomsprite.DOLocalMoveX(-180, 1);
        commomsprite.DOLocalMoveY(300, 0.5f).OnComplete(()=> {
            commomsprite.DOLocalMoveY(100, 0.5f).SetEase(Ease.OutBounce);
           
        });
        // The rainbow sprite finishes its x move in 0.5 seconds, so its bounce is purely vertical.
        // The blink and coin fade start only after this bounce ends, 0.2 + 1 + 0.5 + 0.5 = 2.2
        // seconds after ShowAnim begins.
        rainbowsprite.DOLocalMoveX(180, 0.5f);
        rainbowsprite.DOLocalMoveY(300, 0.5f).OnComplete(() => {
            AudioManager.Instance.PlaySoundEffect("Sounds/drop");
            rainbowsprite.DOLocalMoveY(100, 0.5f).SetEase(Ease.OutBounce).OnComplete(()=> {
                bling.gameObject.SetActive(true);
                // With SetLoops(-1, Yoyo), alpha fades to 0 and back with no end.
                bling.DOFade(0, 1).SetLoops(-1, LoopType.Yoyo);
                AudioManager.Instance.PlaySoundEffect("voice/3", 1f, 0.5f);

                // dropCorn must have an Image component. Its alpha rises to 1 over 2 seconds.
                dropCorn.GetComponent<UnityEngine.UI.Image>().DOFade(1, 2);
            });
        });
        
          
    }

    void OnStepClick(UITouchScale touch)
	{
        BlockLayer.Show("BlockLayer2");
    }

	/// <summary>
	/// A null callback is allowed, which turns this into a plain delay.
	/// </summary>
	private IEnumerator DelayCallBack(float delay, System.Action callback)
	{
		yield return new WaitForSeconds(delay);
		if (callback != null) callback();
	}

	private void OnClick(SpriteLayerInputManager.TouchEvent evt)
	{
        BlockLayer.Show("BlockLayer2");
    }
    private void PlayRandomSounds(string name)
	{
		AudioManager.Instance.PlaySoundEffect("Vo/" + name,1f,0);
	}
	private string[] decorationSoundName = { "sweet", "yummy", "delicious" };
	int i = 0;

    /// <summary>
    /// Handles picking the common sprite. The star particle plays at its position and the rainbow
    /// sprite exits to x 1000. The common sprite then centres at x 0 and pulses to 1.2 scale and
    /// back. That tween chain takes 1 + 1 + 0.5 = 2.5 seconds, the same as LoadNextLv's wait before
    /// Level1 loads.
    /// </summary>
    public void Choose(GameObject go)
    {
        chooseStart.transform.position = commomsprite.position;
        chooseStart.Play();
        AudioManager.Instance.PlaySoundEffect("Sounds/choosestar", 1);
        // The saved value is the clicked GameObject's scene name, so renaming that object changes
        // what ChooseType stores.
        PlayerPrefs.SetString("ChooseType", go.name);
        rainbowsprite.DOLocalMoveX(1000, 1).OnComplete(()=> {
            commomsprite.DOLocalMoveX(0, 1).OnComplete(()=> {
                commomsprite.DOScale(Vector3.one * 1.2f,0.5f).OnComplete(()=> {
                    commomsprite.DOScale(Vector3.one, 0.5f);
                });
            });
        });

        AudioManager.Instance.PlaySoundEffect("voice/4",1);
        BlockLayer.Show("BlockLayer2");
        StartCoroutine(LoadNextLv());
       
    }
    /// <summary>
    /// Mirrors Choose for the rainbow sprite: the common sprite exits to x -1000, and LoadScene2
    /// loads Level3.
    /// </summary>
    public void Choose2(GameObject go)
    {
        chooseStart.transform.position = rainbowsprite.position;
        chooseStart.Play();
        AudioManager.Instance.PlaySoundEffect("Sounds/choosestar", 1);
        commomsprite.DOLocalMoveX(-1000, 1).OnComplete(() => {
            rainbowsprite.DOLocalMoveX(0, 1).OnComplete(() => {
                rainbowsprite.DOScale(Vector3.one * 1.2f, 0.5f).OnComplete(() => {
                    rainbowsprite.DOScale(Vector3.one, 0.5f);
                });
            });
        });
        PlayerPrefs.SetString("ChooseType", go.name);
        AudioManager.Instance.PlaySoundEffect("voice/4", 1);
        BlockLayer.Show("BlockLayer2");
        StartCoroutine(LoadScene2());


    }
    private bool _isAds = false;
    private IEnumerator LoadScene2()
    {
        yield return new WaitForSeconds(2.5f);
		
        string nextLv = "Level3";
        // Removes the block layer that Choose2 showed, with 0 passed, right before scene loading
        // is created.
        BlockLayer.Remove(0);
        var loading = Loading.Create(nextLv);
		// The handler runs when the load starts and skips the ad when IsAdRemovedByIAP is true.
		loading.OnLoadStart += (obj) =>
        {
            if (!PluginManager.Instance.IsAdRemovedByIAP)
            {
                PluginManager.Instance.adsPlugin.ShowAd(AdPos.game_vibe_details);
            }
        };
    }

    private IEnumerator LoadNextLv()
    {
        yield return new WaitForSeconds(2.5f);
       
        string nextLv = "Level1";
        BlockLayer.Remove(0);
        var loading = Loading.Create(nextLv);
          loading.OnLoadStart += (obj) =>
        {
            if (!PluginManager.Instance.IsAdRemovedByIAP)
            {
                PluginManager.Instance.adsPlugin.ShowAd(AdPos.game_vibe_details);
            }
        };
    }

    /// <summary>
    /// The listener exists only while this view is enabled, so a disabled view ignores
    /// event_unlock_level, which MapUIController.UnlockAllLevel dispatches.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener("event_unlock_level", OnUnlockAllLevel);
    }
	
	void OnDisable()
    {
        Messenger.RemoveListener("event_unlock_level", OnUnlockAllLevel);
    }
    public void rateus() {


    }

    private void OnUnlockAllLevel()
    {
        int unlockRoleCount = UnlockManager.instance.GetUnlockRoleIndex();
        for (int i = 0; i < unlockRoleCount; i++)
        {
        }
    }
}
