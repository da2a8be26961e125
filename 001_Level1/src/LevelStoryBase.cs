/*
 * Plays a scripted dialogue sequence read from a CSV asset. Each row gives a speaker role, a
 * direction, a voice clip with optional text, sound effects, an animation to play and an optional
 * object the player must tap. ReadData runs in Start and preloads head icons, builds a direction
 * list parallel to the rows, and finds, creates and hides the tap objects. Each StartDialogue call
 * takes the front row off the list and plays its audio and text. CheckRoleAnimation shows the one
 * armature or Spine skeleton that owns the row's animation and hides the rest. The bottom text's
 * next button runs Skip to advance. A tap object, revealed when its animation ends, resumes the
 * dialogue through OnInteraction. When no rows remain, OnStoryFinish tears down the UI and raises
 * OnStoryEnd.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LevelStoryBase : MonoBehaviour
{
    public BottomText bottomText;
    public TextAsset dialogueCsv;
    protected enum DD
    {
        NONE = -1,
        LEFT = 0,
        RIGHT = 1
    }

    /// <summary>
    /// Holds the row count at read time and does not shrink as _datas is consumed.
    /// </summary>
    protected int _totalDialogueCount;

    [HideInInspector]
    public Bone2D.Armature mainArmature;
    [HideInInspector]
    public Spine.Unity.SkeletonAnimation mainSkAnimation;

    public event System.Action OnStoryEnd;
    //一个Role切换动画的时候发生的回调，用于获取SpineAnimation的Renderer材质等信息
    public event System.Action<GameObject, string> OnPlayAnimationCallBack;
    /// <summary>
    /// Rows are removed from the front as they play, so _datas.Count is the number still to play.
    /// </summary>
    protected List<SoundTimeLinePlayer.TimeLineData> _datas;
    public Dictionary<string, Sprite> headIconSprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// Kept index-aligned with _datas. StartDialogue removes one entry from each list together.
    /// </summary>
    protected List<DD> _direction = new List<DD>();
    /// <summary>
    /// Maps each interaction name from the CSV to the object the player must tap.
    /// </summary>
    protected Dictionary<string, GameObject> _interactionGo = new Dictionary<string, GameObject>();

    [HideInInspector]
    public List<Bone2D.Armature> _armatures = new List<Bone2D.Armature>();
    [HideInInspector]
    public List<Spine.Unity.SkeletonAnimation> _skAnimations = new List<Spine.Unity.SkeletonAnimation>();
    
    /// <summary>
    /// Original scales, keyed by object name, so a skeleton scaled to zero can be restored later.
    /// Objects sharing a name share one entry.
    /// </summary>
    Dictionary<string, Vector3> _armaturesScale = new Dictionary<string, Vector3>();

    protected virtual void Awake()
    {
        // GetComponent(s)InChildren skips inactive objects by default, so skeletons under inactive
        // children are never driven.
        mainArmature = transform.GetComponentInChildren<Bone2D.Armature>();
        _armatures = transform.GetComponentsInChildren<Bone2D.Armature>().ToList();
        mainSkAnimation = transform.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        _skAnimations = transform.GetComponentsInChildren<Spine.Unity.SkeletonAnimation>().ToList();
    }

    protected virtual void Start()
    {
        // Reading data here, after Awake, means the skeleton lists are already filled.
        ReadData();
        bottomText.OnNextClick += Skip;
    }

    public virtual void StartStory()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 读取数据，预加载
    /// </summary>
    protected virtual void ReadData()
    {
        _datas = SoundTimeLinePlayer.Instance.ReadVoiceData(dialogueCsv.ToString()).ToList();
        _totalDialogueCount = _datas.Count;
        foreach (var data in _datas)
        {
            // Each distinct role's sprite is loaded once and looked up later in
            // CheckRoleAnimation.
            string key = data.role;
            if (key != "")
            {
                if (!headIconSprites.ContainsKey(key))
                {
                    Sprite headIconSprite = SpriteLoader.LoadSprite(key);
                    headIconSprites.Add(key, headIconSprite);
                }
            }

            //方向
            if (data.direction == "None" || data.direction == "")
            {
                _direction.Add(DD.NONE);
            }
            else if (data.direction == "Left")
            {
                _direction.Add(DD.LEFT);
            }
            else if (data.direction == "Right")
            {
                _direction.Add(DD.RIGHT);
            }
            else
            {
                // An unknown direction is logged and taken as NONE, so every line keeps one entry.
                Debug.LogError("无效的方向名字! " + data.direction);
                _direction.Add(DD.NONE);
            }
        }

        //交互在场景大物体上的sprit, 自动生成一个
        foreach (var data in _datas)
        {
            if (data.interaction != "")
            {
                // GameObject.Find only returns active objects, so a tap object that starts
                // inactive ends up with a new one created below.
                GameObject go = GameObject.Find(data.interaction);
                if (go == null)
                {
                    Debug.LogError("缺少交互对象: " + data.interaction);

                    Debug.LogError("已经创建好，编辑器状态下复制保存即可！ ");

                    GameObject g = new GameObject();
                    g.transform.SetParent(transform);
                    g.name = data.interaction;
                    g.transform.localScale = Vector3.one;
                    CircleCollider2D col = g.AddComponent<CircleCollider2D>();
                    col.isTrigger = true;
                    SpriteTouch t = g.AddComponent<SpriteTouch>();
                    t.layerMask = 1;

                    go = g;
                }
                // Dictionary.Add throws on a repeated key, so each interaction name may appear on
                // one row only.
                _interactionGo.Add(data.interaction, go.gameObject);
                // Tap objects stay hidden until their row's animation finishes.
                go.SetActive(false);
                SpriteTouch touch = go.GetComponent<SpriteTouch>();
                if (touch != null)
                {
                    touch.onClick.AddListener(()=>OnInteraction(touch));
                }
            }
        }

        Debug.Log("Data Readed!");
    }

    protected virtual void OnInteraction(SpriteTouch touch)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button");

        // Removing the listeners makes each tap object single-use.
        touch.onClick.RemoveAllListeners();
        touch.gameObject.SetActive(false);
        GamePageManager.gamePageInstance.baseGameUIController.HideHandClickTip();
        StartCoroutine(StartDialogue());
    }

    //循环一个data
    protected virtual IEnumerator StartDialogue()
    {
        // SkipAll stops every coroutine here, this one too, so it ends at the yield below and
        // _datas[0] is never read on an empty list.
        if (_datas.Count == 0)
        {
            SkipAll();
        }

        yield return new WaitForSeconds(0.1f);

        var data = _datas[0];
        _datas.RemoveAt(0);

        // Casting the enum to int and then to bool gives NONE (-1) true, LEFT (0) false and RIGHT
        // (1) true.
        bool leftToRight = System.Convert.ToBoolean((int)_direction[0]);
        _direction.RemoveAt(0);

        CheckRoleAnimation(data);

        //播放配置的音效
        foreach (SoundTimeLinePlayer.SoundEffect se in data.soundEffects)
        {
            AudioHelper.Instance.PlaySoundEffect(se.path, delay: se.delay);
        }

        float duration = 0;
        if (data.filePath != "")
        {
            // With no text, the clip plays with its own delay and duration stays 0, so the
            // coroutine ends after 0.5 s.
            if (data.text == "")
            {
                AudioHelper.Instance.PlaySoundEffect(data.filePath, delay: data.delay);
            }
            else
            {
                // The delay is waited here, before the text call, so the subtitle and voice start
                // together.
                if (data.delay > 0)
                {
                    yield return new WaitForSeconds(data.delay);
                }
                duration = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath,
                    data.text,
                    leftToRight,
                    () =>
                    {
                        // When the voice ends, rows without an interaction offer the next button,
                        // while rows with one hide the text and wait for the tap.
                        if (data.interaction == "")
                        {
                            bottomText.ShowNext();
                        }
                        else
                        {
                            bottomText.HideText();
                        }
                    });
            }
        }
        // Example: a 3-second clip keeps the coroutine alive 3.5 s. A Skip during that time stops
        // it early.
        yield return new WaitForSeconds(duration + 0.5f);
    }
    
    protected virtual void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
    {
        foreach (Bone2D.Armature arm in _armatures)
        {
            foreach(string animName in arm.anims)
            {
                // The scale is cached on the first visit, before any zeroing below, so the stored
                // value is the authored one.
                if (!_armaturesScale.ContainsKey(arm.name))
                {
                    _armaturesScale.Add(arm.name, arm.transform.localScale);
                }

                // Example: with anims ["idle","talk"] and "talk" requested, "idle" first zeroes
                // the scale, then "talk" restores it and plays. An armature with no match stays at
                // zero scale.
                if (animName == data.animation)
                {
                    arm.gameObject.SetActive(true);
                    arm.transform.localScale = _armaturesScale[arm.name];
                    if (OnPlayAnimationCallBack != null)
                    {
                        OnPlayAnimationCallBack(arm.gameObject, animName);
                    }
                    // After the animation, the end animation plays and the row's tap object is
                    // revealed along with a hand hint.
                    arm.PlayAnimation(data.animation, () =>
                     {
                         if (data.endAnimation != "")
                         {
                             arm.PlayAnimation(data.endAnimation);
                         }

                         if (data.interaction != "")
                         {
                             GameObject go = _interactionGo[data.interaction];
                             if (!go.activeSelf)
                             {
                                 go.SetActive(true);
                                 GamePageManager.gamePageInstance.baseGameUIController.ShowHandClickTip(go.transform.position);
                             }
                         }
                     });
                    break;
                }
                else
                {
                    arm.transform.localScale = Vector3.zero;
                }
            }
        }
        foreach(var skArm in _skAnimations)
        {

            foreach(var skAnim in skArm.skeleton.Data.animations)
            {
                if (!_armaturesScale.ContainsKey(skArm.name))
                {
                    _armaturesScale.Add(skArm.name, skArm.transform.localScale);
                }

                if(skAnim.name == data.animation)
                {
                    skArm.gameObject.SetActive(true);
                    // timeScale is reset to 1 in case the skeleton was paused or slowed.
                    skArm.timeScale = 1;
                    skArm.transform.localScale = _armaturesScale[skArm.name];
                    if (OnPlayAnimationCallBack != null)
                    {
                        OnPlayAnimationCallBack(skArm.gameObject, skAnim.name);
                    }
                    skArm.state.SetAnimation(0, data.animation, false);

                    // Spine's SetAnimation is given no completion callback here, so the follow-up
                    // waits for the clip's own duration instead.
                    StartCoroutine(DelayCall(skAnim.duration, ()=> {
                        if (data.endAnimation != "")
                        {
                            skArm.state.SetAnimation(0, data.endAnimation, false);
                        }

                        if (data.interaction != "")
                        {
                            GameObject go = _interactionGo[data.interaction];
                            if (!go.activeSelf)
                            {
                                go.SetActive(true);
                                GamePageManager.gamePageInstance.baseGameUIController.ShowHandClickTip(go.transform.position);
                            }
                        }
                    }));
                    break;
                }
                else
                {
                    skArm.transform.localScale = Vector3.zero;
                }
            }
        }

        //播放旁白的头像
        string role = data.role;
        if(role != "")
        {
            // The role is always in headIconSprites, because ReadData loaded every non-empty role.
            bottomText.headIcon.sprite = headIconSprites[role];
        }
    }



    //一个场景讲完，需要声明一下，用于同步回调
    protected virtual void OnStoryFinish()
    {
        GamePageManager.gamePageInstance.baseGameUIController.HideHandClickTip();
        // Unsubscribing stops further next clicks from restarting dialogue after the story has
        // ended.
        bottomText.OnNextClick -= Skip;
        bottomText.HideNext();
        GameObject skipBtn = GameObject.Find("SkipBtn");
        if(skipBtn != null)
        {
            skipBtn.SetActive(false);
        }
        OnStoryEnd();
    }

    public virtual void Skip()
    {
        // Stopping all coroutines cancels the current row's wait and any pending DelayCall
        // follow-ups before advancing.
        StopAllCoroutines();

        if(_datas.Count == 0)
        {
            OnStoryFinish();
        }
        else
        {
            StartCoroutine(StartDialogue());
        }
    }

    public virtual void SkipAll()
    {
        StopAllCoroutines();

        bottomText.HideText();
        // Broadcasts the skip so other listeners can stop their own text.
        Messenger.DispatchEvent("EVENT_SKIP_TEXT");

        OnStoryFinish();
    }

    /// <summary>
    /// Runs the callback once after the delay. It is stopped along with other coroutines by
    /// StopAllCoroutines.
    /// </summary>
    protected IEnumerator DelayCall(float delay, System.Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }
}
