/*
 * Drives a stage-selection map. Awake slides two stage markers into place and wires stage taps to
 * OnStepClick and tool-button taps to clickAni. ShowAnim, run as a coroutine, scrolls the map to
 * 700 over 4 s, then turns on scrolling, starts the repeating cart nudge in doscale and enables
 * the buttons. Picking a stage shows the choose particle, freezes the drift, disables stage taps,
 * shakes the tapped stage and loads the chosen scene 2.5 s later. Meanwhile FixedUpdate scrolls
 * the map between 1 and 699 whenever auto-drift is on and the mouse is not held.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using Bone2D;

public class MapPageViewControllerChoose : MonoBehaviour
{

    public Transform content;

    private int m_CurrentLv = 0;

    private int m_NextLv = 0;

    public GameObject choosePartical;

    /// <summary>
    /// Parsed from the tapped stage's name; 1 loads MapPage and any other value loads MapPage3016.
    /// </summary>
    private int chooseName = 1;

    public GameObject morph31;

    private Vector3 cacheRolePosition;

    string[] names = { "Vo/5", "Vo/5_1", "Vo/5_2" };

    /// <summary>
    /// False while a tool animation plays, so clickAni ignores taps until it finishes.
    /// </summary>
    bool _isAni = true;

    int i = 0;

    /// <summary>
    /// Whether auto-drift is on. The 8 s tick or the Q key sets it, and any mouse press clears it.
    /// </summary>
    bool _start = false;

    /// <summary>
    /// Drift per fixed step, +3 or -3. It starts at 0, so nothing moves until the content first
    /// reaches one of the two bounds.
    /// </summary>
    float speed;

    double roundedTime = 0;

    int driftFactor = 1;

    /// <summary>
    /// Accumulated seconds of fixed steps; rounded, this value turns drift on at multiples of 8.
    /// </summary>
    float times = 0;

    void Awake ()
    {
        // The markers are the first children of the content children named "1" and "2"; the second
        // arrives a second after the first.
        content.Find ("1").GetChild (0).DOLocalMove (new Vector3 (122, -788, 0), 1).SetEase (Ease.OutBack).SetDelay (0.5f);
        content.Find ("2").GetChild (0).DOLocalMoveY (-236, 1).SetEase (Ease.OutBack).SetDelay (1.5f);

        foreach (SpriteTouch item in content.GetComponentsInChildren<SpriteTouch> ()) {
            // Each closure captures its own foreach item, so every stage reports itself.
            item.onClick.AddListener (() => {
                OnStepClick (item.gameObject);
            });

        }

        foreach (ToolIconButton item in content.GetComponentsInChildren<ToolIconButton> ()) {
            item.onClickEvent.AddListener (() => {
                clickAni (item.transform);
            });
        }
    }

    public void Init ()
    {

    }

    public IEnumerator ShowAnim ()
    {
        yield return new WaitForSeconds (0.2f);
        BlockLayer.Show ("BlockLayer2");
        BlockLayer.Remove (4);
        // Input stays blocked while the map scrolls. On completion the ScrollRect two levels up is
        // turned on, together with the stage and tool buttons.
        content.GetComponent<RectTransform> ().DOAnchorPosY (700, 4).OnComplete (() => {
            content.parent.parent.GetComponent<ScrollRect> ().enabled = true;
            doscale ();
            foreach (SpriteTouch item in content.GetComponentsInChildren<SpriteTouch> ()) {
                item.enabled = true;
            }
            foreach (ToolIconButton item in content.GetComponentsInChildren<ToolIconButton> ()) {
                item.enabled = true;
            }
        });
    }


    private void OnStepClick (GameObject go)
    {
        // Stage objects need integer names, or int.Parse throws.
        chooseName = int.Parse (go.name);
        Debug.Log (chooseName);
        choosePartical.SetActive (true);
        if (chooseName == 2) {
            choosePartical.transform.localPosition = new Vector3 (236, -1123, 0);
        } else {
            choosePartical.transform.localPosition = new Vector3 (256, -440, 0);
        }
        AudioManager.Instance.PlaySoundEffect ("UI/level_button");

        BlockLayer.Show ("BlockLayer2");
        // driftFactor multiplies the auto-scroll step in FixedUpdate, so 0 freezes the map once a stage is
        // picked.
        driftFactor = 0;
        foreach (SpriteTouch item in content.GetComponentsInChildren<SpriteTouch> ()) {
            item.enabled = false;
        }
        AudioManager.Instance.PlaySoundEffect ("Vo/4");

        StartCoroutine (LoadNextLv ());
        _start = false;
        // Restarts the drift clock below zero: the rounded time reaches -8, the next multiple of
        // 8, after about 1.4 s.
        times = -9.9f;
        go.transform.DOKill ();
        Shake (go.transform, null, 0.15f, 1);
    }

    void doscale ()
    {
        SpriteTouch[] stages = content.GetComponentsInChildren<SpriteTouch> ();
        for (int i = 0; i < stages.Length; i++) {
            Transform item = stages [i].transform;
            AudioManager.Instance.PlaySoundEffect ("Vo/cart", 1f, 1.5f * i);

            // Each stage moves 100 right and back, 0.5 s each way, starting 1.5 s after the
            // previous one, with its cart sound. With three stages the last ends at 4.0 s, before
            // the 4.5 s repeat.
            item.DOLocalMoveX (item.localPosition.x + 100, 0.5f).SetDelay (1.5f * i).SetLoops (2, LoopType.Yoyo).SetEase (Ease.Linear).OnComplete (() => {


            });
        }

        // Schedules itself again every 4.5 s, so the nudge cycle repeats for as long as this
        // component runs coroutines.
        StartCoroutine (DelayCallBack (4.5f, () => {
            doscale ();
        }));
    }

    private IEnumerator DelayCallBack (float delay, System.Action callback)
    {
        yield return new WaitForSeconds (delay);
        if (callback != null) {
            callback ();
        }
    }

    private void OnClick (SpriteLayerInputManager.TouchEvent evt)
    {

    }

    private IEnumerator LoadNextLv ()
    {
        // The 2.5 s wait outlasts the 0.83 s shake before input is unblocked and the scene loads.
        yield return new WaitForSeconds (2.5f);
        string levelName = "Level2";

        levelName = chooseName == 1 ? "MapPage" : "MapPage3016";

        Debug.Log (levelName);

        BlockLayer.Remove ();
        Loading loading = Loading.Create (levelName);
        loading.OnLoadStart += (obj) => {

        };
    }

    void clickAni (Transform go)
    {
        if (_isAni) {
            _isAni = false;
            if (go.name == "4") {
                AudioManager.Instance.PlaySoundEffect ("Vo/toss");
            } else {
                AudioManager.Instance.PlaySoundEffect ("Vo/rainbows");
                morph31.gameObject.SetActive (true);
            }
            // The animation index is the button's name minus 3, so button "4" plays index 1. When
            // it finishes, taps reopen, morph31 hides, and the index named by the first child
            // plays.
            go.GetComponentInChildren<Armature> ().PlayAnimationByIndex (int.Parse (go.name) - 3, () => {
                _isAni = true;
                morph31.gameObject.SetActive (false);
                go.GetComponentInChildren<Armature> ().PlayAnimationByIndex (int.Parse (go.GetChild (0).name));
            });
        }
    }

    void OnEnable ()
    {
        Messenger.AddListener ("event_unlock_level", OnUnlockAllLevel);
    }

    void OnDisable ()
    {
        Messenger.RemoveListener ("event_unlock_level", OnUnlockAllLevel);
    }

    public void rateus ()
    {
    }

    private Transform currentShakeTarget;

    private void Shake (Transform target, System.Action callBack = null, float changeScale = 0.15f, float during = 1f)
    {
        // CurrentShakeTarget is never cleared, so a target shakes only once until some other
        // target has been shaken.
        if (currentShakeTarget == target) {
            return;
        }
        else {
            currentShakeTarget = target;
        }

        Vector3 scale = target.localScale;
        Sequence mySequence = DOTween.Sequence();

        // Same-sign scales mean unmirrored, so the target squashes wide and then stretches tall.
        // With one axis mirrored, both axes shrink and then grow instead.
        if (scale.x * scale.y > 0)
        {
            mySequence.Append(target.DOScale(new Vector3(scale.x + changeScale, scale.y - changeScale, scale.z), during / 4));
            mySequence.Append(target.DOScale(new Vector3(scale.x - changeScale, scale.y + changeScale, scale.z), during / 4));
        }
        else
        {
            mySequence.Append(target.DOScale(new Vector3(scale.x - changeScale, scale.y - changeScale, scale.z), during / 4));
            mySequence.Append(target.DOScale(new Vector3(scale.x + changeScale, scale.y + changeScale, scale.z), during / 4));
        }

        // With during = 1, the steps take 0.25 + 0.25 + 0.33 ≈ 0.83 s and end at the original
        // scale.
        mySequence.Append(target.DOScale(new Vector3(scale.x, scale.y, scale.z), during / 3));
        mySequence.Play();
        mySequence.OnComplete(() => {if (callBack != null) {callBack();}});
    }



    void FixedUpdate ()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step.
        times += Time.deltaTime;

        roundedTime = System.Math.Round (times);

        // Math.Round gives 0, 8, 16 and so on for about a second around each multiple of 8, so
        // drift turns on every 8 s, or at once with Q.
        if (Input.GetKeyDown (KeyCode.Q) || roundedTime % 8 == 0) {
            _start = true;
        }
        // A held or just-pressed mouse button cancels drift until the next trigger.
        if (Input.GetMouseButton (0) || Input.GetMouseButtonDown (0) || !_start) {
            _start = false;
        } else {
            // The bounds reverse direction. Starting from 700 after ShowAnim, speed becomes -3 and
            // the map moves 3 units per step toward 1, then back.
            if (content.localPosition.y >= 699) {
                speed = -3;
            }

            if (content.localPosition.y <= 1) {
                speed = 3;//这个地方要改变移动的方向
            }

            content.localPosition += new Vector3 (0, speed * 1 * driftFactor, 0);
        }
    }

    void OnUnlockAllLevel ()
    {
    }
}
