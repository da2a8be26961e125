/*
 * Drives a map screen where horse sprites tween in and pulse in turn, and picking one loads a
 * level scene; role icons can also open a ring of step buttons. Awake sets role visuals from
 * unlock progress and wires up the step-button clicks. Init or ShowAnim starts the horse intro,
 * depending on whether the page was entered from the home page. Choose and OnStepClick both end in
 * LoadNextLv, which turns the shared m_NextLv into a scene name, and BlockLayer is shown to block
 * input during these transitions.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using Bone2D;
public class MapPageViewController3016 : MonoBehaviour
{
    public Transform container, rolesContainer;
    public SpriteRenderer bg;
    public Transform buttonsParent;

    private int m_CurrentLv;
    private bool m_HaveUnlockMap = false;
    private int m_CurrentUnlockMap = 0;
    private int m_NextLv;

    private List<Transform> m_PathNodes = new List<Transform>();
    private string[] names = { "Vo/5", "Vo/5_1", "Vo/5_2"};
    private Vector3 cacheRolePosition;
    public GameObject[] horse;
    public GameObject choosePartical;
    /// <summary>
    /// While true, LoopHorse keeps chaining pulses; Choose clears it so the cycle stops after the
    /// current pulse.
    /// </summary>
    private bool _isNext = true;
    private int rateusCount = 0;

    void Awake()
    {
        m_CurrentLv = UnlockManager.currentLv;           

        // Every role starts at zero scale, so it stays invisible until something scales it up.
        foreach (var item in rolesContainer)
        {
            (item as Transform).localScale = Vector3.zero;
        }

        // The unlock index acts as a count here: with an index of 3, the first three children of
        // rolesContainer hide child 0 and show child 1.
        int roleIndex = UnlockManager.instance.GetUnlockRoleIndex();
        for (int i = 0; i < roleIndex; i++)
        {
            var role = rolesContainer.GetChild(i);
            if (roleIndex >= 1)
            {
                role.GetChild(0).gameObject.SetActive(false);
                role.GetChild(1).gameObject.SetActive(true);
            }
        }

        foreach (var item in buttonsParent)
        {
            var btn = item as Transform;
            var touch = btn.GetComponent<UITouchScale>();
            // foreach gives a fresh touch variable on each pass, so each listener passes its own
            // button to OnStepClick.
            touch.onTouchClick.AddListener(() =>
            {
                OnStepClick(touch);

            });
        }
    }

    public void Init() {
        // Only one of Init and ShowAnim runs the intro for a given value of isEnterFromHomePage,
        // so the horses are not tweened in twice.
        if (!RoleManager.Instance.isEnterFromHomePage)
        {
            AudioManager.Instance.PlaySoundEffect("Vo/3", 1);
            HorseMoveIn();
            _isNext = true;
        }
    }
        
    public IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(0.2f);
        if (RoleManager.Instance.isEnterFromHomePage)
        {
            HorseMoveIn();
            _isNext = true;
        }
        yield break;
    }
    /// <summary>
    /// A chain of completion callbacks that uses horse[0] to horse[4], so at least five horses are
    /// required. Touch scaling on every horse stays off until horse[4] has arrived, and only then
    /// does LoopHorse start.
    /// </summary>
    private void HorseMoveIn() {
        horse[0].transform.DOLocalJump(new Vector3(-207,250,0),30,5,1.5f).OnComplete(delegate {
            horse[1].transform.DOLocalMoveY(242f,1.5f).SetEase(Ease.InOutBack).OnComplete(delegate {
                // Spins 1080 degrees relative to the current rotation over three yoyo loops, while
                // the scale tween below gates the next step.
                horse[2].transform.DOLocalRotate(new Vector3(0f,0f,1080f),0.5f,RotateMode.FastBeyond360).SetRelative().SetLoops(3,LoopType.Yoyo);
                horse[2].transform.DOScale(1f,1.5f).OnComplete(delegate {
                    horse[3].transform.DOScale(0.6f, 1.5f);
                    horse[3].transform.DOLocalMove(new Vector3(-207, -147f, 0), 1.5f).OnComplete(delegate {
                        horse[3].transform.DOScale(1f, 1f).OnComplete(delegate {
                        });
                    });
                    horse[4].transform.DOScale(0.6f,1.5f);
                    horse[4].transform.DOLocalMove(new Vector3(202f,-174f, 0), 1.5f).OnComplete(delegate {
                        horse[4].transform.DOScale(1f, 1f).OnComplete(delegate {
                        });

                        for (int i = 0; i < horse.Length; i++)
                        {
                            horse[i].GetComponent<UITouchScale>().enabled = true;
                        }
                        LoopHorse(0);
                    });
                });
            });
        });
    }
    /// <summary>
    /// Each horse scales to 0.8 and back through four yoyo loops, an even count that ends at the
    /// starting scale, before the next horse takes over. The index wraps from 4 to 0, giving 3, 4,
    /// 0, 1 and so on.
    /// </summary>
    private void LoopHorse(int index) {
        if (_isNext)
        {
            horse[index].transform.DOScale(0.8f, 1f).SetLoops(4, LoopType.Yoyo).OnComplete(delegate {
                index++;
                if (index == 5)
                {
                    index = 0;
                }
                LoopHorse(index);
            });
        }
    }
    private void OnStepClick(UITouchScale touch)
    {
        BlockLayer.Show("BlockLayer2");

        // The clicked button's sibling index becomes the step the game starts from.
        RoleManager.Instance.gameStartStep = touch.transform.GetSiblingIndex();

        var tween = buttonsParent.DOLocalRotate(new Vector3(0, 0, -360), 2).SetRelative();

        // index starts at 1 and is incremented once per button, on its second tween, so the delays
        // are 0.2 s, 0.4 s, 0.6 s and so on, and both tweens of one button share a delay.
        int index = 1;
        foreach (var item in buttonsParent)
        {
            var btn = item as Transform;
            
                btn.DOScale(Vector3.zero, 0.5f).SetDelay(0.2f * index).SetEase(Ease.InBack);
                btn.DOLocalMove(Vector3.zero, 0.5f).SetDelay(0.2f * index++).SetEase(Ease.InBack).OnStart(()=> {
                });
        }

        // The 3 s wait covers the 2 s rotation and the staggered collapse before the load, and
        // LoadNextLv then waits a further 2.5 s.
        StartCoroutine(DelayCallBack(3f, () =>
        {
            BlockLayer.Remove();
            StartCoroutine(LoadNextLv());
        }));
    }

    IEnumerator DelayCallBack(float delay, System.Action callback)
    {
        yield return new WaitForSeconds(delay);
        if (null != callback)
            callback();
        yield break;
    }

    /// <summary>
    /// The mode depends on whether buttonsParent is active. If it is active, a role is already
    /// zoomed in with its step ring open, and the tap closes it. Otherwise the tap selects a role.
    /// </summary>
    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {

        BlockLayer.Show("BlockLayer2");

        if (buttonsParent.gameObject.activeSelf)
        {

            foreach (var item in rolesContainer)
            {
                var role = item as Transform;
                if (role.gameObject != evt.pointerOnObject)
                {
                    BaseGameUIController.ShowTransform(role.transform);
                }
                else
                {
                    // cacheRolePosition holds the world position saved when this role was zoomed
                    // in, so this returns the role to its place.
                    role.DOMove(cacheRolePosition, 0.5f).SetEase(Ease.OutBack);
                    role.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

                    buttonsParent.DOLocalRotate(new Vector3(0, 0, -360), 2).SetRelative().SetDelay(0.1f).OnComplete(()=> {
                        buttonsParent.gameObject.SetActive(false);
                        BlockLayer.Remove();
                    });

                    int index = 1;
                    foreach (var _item in buttonsParent)
                    {
                        // The local position is captured before the tween and restored in
                        // OnComplete, so the ring layout survives the buttons flying to the role.
                        var position = (_item as Transform).localPosition;

                        var btn = _item as Transform;

                        btn.DOScale(Vector3.zero, 0.5f).SetDelay(0.1f + 0.2f * index).SetEase(Ease.InOutSine);
                        btn.DOMove(cacheRolePosition, 0.5f).SetDelay(0.1f + 0.2f * index++).SetEase(Ease.OutBack).OnComplete(() =>
                        {
                            btn.localPosition = position;
                          }).OnStart(()=> { });
                    }   
                }
            }
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/level_button");
            m_NextLv = evt.pointerOnObject.transform.GetSiblingIndex();

            int unlockIndex = UnlockManager.instance.GetUnlockRoleIndex();

            // Sibling indexes start at 0, while currentRoleIndex is stored starting at 1: the
            // third child gives m_NextLv 2 and currentRoleIndex 3.
            if (m_NextLv <= unlockIndex)
            {
                AudioManager.Instance.StopAll();
                Debug.Log("进入小马：" + (m_NextLv + 1));
                RoleManager.Instance.currentRoleIndex = m_NextLv + 1;

                // Child 1 being active is the unlocked look set by Awake or OnUnlockAllLevel. Such
                // roles open the step ring, and the others start at step 0 and load directly.
                if (evt.pointerOnObject.transform.GetChild(1).gameObject.activeSelf)
                {
                    foreach (var item in rolesContainer)
                    {
                        var role = item as Transform;
                        if (role.gameObject != evt.pointerOnObject)
                        {
                            BaseGameUIController.HideTransform(role.transform);
                        }
                        else
                        {
                            cacheRolePosition = role.position;

                            role.DOScale(Vector3.one * 2, 1);
                            // The target keeps the role's own z, so only x and y move to the world
                            // origin.
                            Vector3 target = Vector3.zero;
                            target.z = role.transform.position.z;
                            role.transform.DOMove(target, 1);

                            buttonsParent.gameObject.SetActive(true);
                            buttonsParent.DOLocalRotate(new Vector3(0, 0, 360), 2).SetRelative().SetDelay(0.3f).OnComplete(()=> {
                                BlockLayer.Remove();
                            });

                            int index = 1;
                            foreach (var _item in buttonsParent)
                            {
                                var btn = _item as Transform;
                                var position = btn.localPosition;

                                // Each button starts at the ring centre and moves back out to its
                                // saved local position.
                                btn.localPosition = Vector3.zero;

                                btn.DOScale(Vector3.one, 0.1f).SetDelay(0.2f * index).SetEase(Ease.OutSine);
                                btn.DOLocalMove(position, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f * index++).OnStart(()=> { });
                            }
                        }
                    }
                }
                else
                {
                    RoleManager.Instance.gameStartStep = 0;
                    StartCoroutine(LoadNextLv());
                }
            }
            else
            {
                Debug.Log("小马未解锁");


               
                // Sibling index 4 gets a different voice clip from the other locked roles.
                if (m_NextLv == 4)
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/17");
                }
                else
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/16");
                }

                var egg = evt.pointerOnObject.transform.GetComponentInChildren<Armature>();
                
                // BlockLayer is removed in the animation callback, after "2work1" finishes and
                // "1standby" starts.
                if (egg.gameObject.activeSelf)
                {
                    egg.PlayAnimation("2work1", () =>
                    {
                        egg.PlayAnimation("1standby");
                        BlockLayer.Remove();
                    });
                }
            }
        }
    }

    /// <summary>
    /// Maps the tapped horse's GameObject name to m_NextLv, and any other name leaves m_NextLv as
    /// it was. For example, "horse2" sets 8, which LoadNextLv turns into "Level8".
    /// </summary>
    public  void Choose(GameObject go) {
        choosePartical.SetActive(true);
        choosePartical.transform.position = go.transform.position;
        _isNext = false;
        if (go.name == "horse1")
        {
            m_NextLv = 2;
        }
        if (go.name == "horse2")
        {
            m_NextLv = 8;
        }
        if (go.name == "horse3")
        {
            m_NextLv = 6;
        }
        if (go.name == "horse4")
        {
            m_NextLv = 5;
        }
        if (go.name == "horse5")
        {
            m_NextLv = 4;
        }
        // Touch is turned off on every horse so that a second pick cannot start another load.
        for (int i = 0; i < horse.Length; i++)
        {
            horse[i].GetComponent<UITouchScale>().enabled =false;
        }
        AudioManager.Instance.PlaySoundEffect("Vo/choose");
        BlockLayer.Show("BlockLayer2");
        StartCoroutine(LoadNextLv());
    }
    IEnumerator LoadNextLv()
    {
        yield return new WaitForSeconds(2.5f);
        string levelName = "Level2";
        // Any m_NextLv without a branch, including the 2 set for "horse1", keeps the default
        // "Level2".
        if (m_NextLv == 3)
        {
            levelName = "Level3";
        }else if (m_NextLv == 4)
        {
            levelName = "Level4";
        }else if (m_NextLv == 5)
        {
            levelName = "Level5";
        }else if (m_NextLv == 6)
        {
            levelName = "Level6";
        }else if (m_NextLv == 8)
        {
            levelName = "Level8";
        }
        BlockLayer.Remove();
        var loading = Loading.Create(levelName,1f);
        // The ad is shown when loading starts, unless ads were removed by an in-app purchase.
        loading.OnLoadStart += obj => {
            if (!PluginManager.Instance.IsAdRemovedByIAP)
            {
                PluginManager.Instance.adsPlugin.ShowAd(AdPos.game_vibe_details);
            }
        };

    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled controller does not react to unlock
        // events.
        Messenger.AddListener("event_unlock_level", OnUnlockAllLevel);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("event_unlock_level", OnUnlockAllLevel);
    }

    /// <summary>
    /// Counts calls and shows the rate popup on every fifth one, then resets, so it appears at
    /// calls 5, 10 and so on.
    /// </summary>
    public void rateus() {
        rateusCount++;
        if (rateusCount == 5)
        {
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
            rateusCount=0;
        }
    }

    /// <summary>
    /// Repeats the role-visual step from Awake with the current unlock index, so newly unlocked
    /// roles switch their look without a reload.
    /// </summary>
    void OnUnlockAllLevel()
    {
        int index = UnlockManager.instance.GetUnlockRoleIndex();
        for (int i = 0; i < index; i++)
        {
            var role = rolesContainer.GetChild(i);
            if (index >= 1)
            {
                role.GetChild(0).gameObject.SetActive(false);
                role.GetChild(1).gameObject.SetActive(true);
            }
        }
    }
}
