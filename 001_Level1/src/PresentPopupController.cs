/*
 * Runs a gift popup. On wake it filters the serialized datas down to entries whose id
 * UnlockManager reports as not yet unlocked. It picks one of them at random, starts loading its
 * image and saves that id as unlocked. When shown, the armature plays its jump animation, and only
 * then do the box touch targets accept clicks. Clicking a box disables them, opens that box and
 * animates the chosen reward out of it; after a fixed wait, or on close, OnComplete runs and, if
 * autoMap is set, the map page loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PresentPopupController : BasePopUp {

	[Space]
	public Image bg;

	[Space]
	public Image btnSpin;

    [Space]
    public Image spinContent;
    public Transform content;

    public AnimationCurve spineCurveEase;

    public Bone2D.Armature animArmature;
    public Image rewardDisplay;
    public RectTransform chooseTitle;
    public RectTransform getTitle;

    [Space]
    public ParticleSystem[] particles;

    public Transform finishMask;
    public Transform lightImage;
    public Image rewardDirect;

    [Header("数据")]
    public TextAsset csv;

    [System.Serializable]
    public class Data
    {
        public string lv;
        public string id;
        public string img;
    }


    public Data[] datas;
    public static bool AllPresentGot = false;

    public System.Action OnComplete;

    private int _rewardIndex;
    private UITouchScale[] _touches;

    private List<Data> _datas = new List<Data>();
    public bool autoMap = true;

    public override void StartPreLoad()
    {
        // Base preloading is skipped when SetupReward gathered no locked entries, because the
        // popup has then already completed from Awake.
        if (_datas.Count > 0)
            base.StartPreLoad();
    }

    protected override void OnStart()
    {
        base.OnStart();

    }
    protected override void OnShow()
    {
        base.OnShow();
        this.StartBoxJumpAnimation();
    }
    // Use this for initialization
    void Awake () {

        this.rewardDisplay.color = Color.clear;
        this.getTitle.localScale = Vector3.zero;

        SetupReward();
    }

    private void SetupReward() {
        this._touches = this.animArmature.GetComponentsInChildren<UITouchScale>();
        foreach (var touch in this._touches) {
            // Each foreach iteration has its own touch variable, so every listener passes its own
            // box. Touches stay disabled until the jump animation ends.
            touch.onTouchClick.AddListener (()=> { OnClickBox(touch); });
            touch.enabled = false;
        }


        foreach (var l in this.datas) {
            var isGot = UnlockManager.instance.GetIDUnlockStatus (l.id);
            if (!isGot) {
                _datas.Add (l);
            }
        }
        // With nothing left to give, completion runs right here and the rest of setup is skipped,
        // so rewardDisplay gets no sprite.
        if (_datas.Count == 0) {
            if (null != OnComplete)
                OnComplete ();
            if (autoMap)
                Loading.Create ("MapPage", 1);
            return;
        }
        var remain = new List<int>();
        for (int i = 0; i < _datas.Count; i++) {
            remain.Add (i);
        }
        // Builds a random permutation by drawing a random remaining index each time; e.g. with 3
        // entries, remain [0,1,2] might yield 1, then 0, then 2, giving order [1,0,2].
        var order = new List<int>();
        while(remain.Count > 0) {
            var ri = UnityEngine.Random.Range (0, remain.Count);
            order.Add (remain[ri]);
            remain.RemoveAt (ri);
        }

        // The body runs once, so only order[0] is used. Its sprite arrives asynchronously from
        // StreamingAssets under Reward/<img>.png while the image stays transparent.
        for (int i = 0; i < 1; i++) {
            var tdData = _datas[order[i]];
            var imageName = "Reward/" + tdData.img + ".png";
            var img = rewardDisplay;
            img.color = Color.clear;
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, imageName, (spr) => {
                img.sprite = spr;
            }));
        }

        _rewardIndex = 0;
        // The reward is recorded as unlocked during setup, before any box has been opened.
        UnlockManager.instance.SaveById(this._datas[order[this._rewardIndex]].id);
	}

    private void StartBoxJumpAnimation() {
        animArmature.PlayAnimation("1jump", ()=> {
            this.SetBoxTouchEnable(true);
        });
    }

    public void OnClickBox(UITouchScale touch) {
        this.SetBoxTouchEnable(false);
        this.chooseTitle.localScale = Vector3.zero;
        // The reward starts at the clicked box's world position so it appears to come out of that
        // box.
        this.rewardDisplay.transform.position = touch.transform.position;
        var animator = touch.GetComponentInChildren<Bone2D.Armature>();
        animator.PlayAnimation("1open", () => { StartCoroutine(OnBoxAnimComplete()); });
        
    }
    private void SetBoxTouchEnable(bool enable) {
        foreach (var touch in this._touches)  {
            touch.enabled = enable;
        }
    }

    IEnumerator OnBoxAnimComplete() {
        AudioManager.Instance.PlaySoundEffect("UI/reward");
        this.getTitle.DOScale (Vector3.one, 0.7f).SetEase (Ease.OutBack);

        var t = this.rewardDisplay.transform;
        t.localScale = Vector3.zero;
        this.rewardDisplay.color = new Color(1, 1, 1, 1);
        // Relative tween: rises 120 units over 1.5 s, then bobs 20 units down and back with
        // endless yoyo loops.
        this.rewardDisplay.rectTransform.DOAnchorPosY (120, 1.5f).OnComplete (delegate {
            this.rewardDisplay.rectTransform.DOAnchorPosY (-20, 1).SetRelative (true).SetLoops (-1, LoopType.Yoyo);
        }).SetRelative ();

        var targetScale = Vector3.one;
        var Duration = 1f;
        var scaleRate = 0.2f;

        // Scale pops from 0 to 1 in 0.3 s, overshoots to 1.2 in 0.5 s, then settles back to 1 in
        // 0.5 s.
        var seq = DOTween.Sequence();
        seq.Append(t.DOScale(targetScale, 0.3f));
        seq.Append(t.DOScale(targetScale * (1 + scaleRate), Duration/2.0f));
        seq.Append(t.DOScale(new Vector3(targetScale.x, targetScale.y, 1), Duration/2.0f));
        seq.Play().OnComplete(ShowRewardAnimation);
        // The 4 s wait starts together with the tweens, so completion follows about 2.7 s after
        // the 1.3 s pop sequence ends.
        yield return new WaitForSeconds (4);

        if (null != OnComplete)
            OnComplete ();
        if (autoMap)
            Loading.Create ("MapPage", 1);
    }

    private void ShowRewardAnimation() {

    }

    private void PlayParticles(bool play) {
        if (play) {
            foreach (var item in particles) {
                item.Play ();
            }
        } else {
            foreach (var item in particles) {
                item.Stop ();
            }
        }
    }

    /// <summary>
    /// Same completion as the timed path, without waiting for a box to be opened.
    /// </summary>
    public void OnClickClose() {
        if (null != OnComplete)
            OnComplete();
        if (autoMap)
            Loading.Create ("MapPage");
    }
}
