/*
 * Runs a reward wheel inside a BasePopUp. A spin picks a random slot, turns the wheel several full
 * turns plus that slot's offset, and then pulses the matching child of content. Finally it lifts
 * that child onto the finish mask and moves it to the light image. The slot index picked in
 * OnClickSpin is the shared state that links the three steps.
 */
using System;
using System.Diagnostics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class FinishRewardPopUp : BasePopUp
{
    public Image bg;
    public Image btnSpin;
    public Image spinContent;
    public Transform content;
    public AnimationCurve spineCurveEase;

    [Space] public ParticleSystem[] particles;


    public Transform finishMask;
    public Transform lightImage;

    [Header("数据")] public TextAsset csv;
    public Data[] datas;
    private int _rewardIndex;

    public Action OnComplete;
    public bool autoMap = true;
    [Serializable]
    public class Data
    {
        public string lv;
        public string id;
        public string img;
    }

    protected override void OnStart()
    {
        base.OnStart();
    }


    public void OnClickSpin()
    {
        if (this.enabled)
        {
            // The integer Range excludes its upper bound, so this yields 0 to 4.
            _rewardIndex = UnityEngine.Random.Range(0, 5);
            // Turning off raycasts on the button keeps it from starting a second spin.
            btnSpin.raycastTarget = false;

            DOTween.Kill(btnSpin.gameObject, false);

            PlayParticles(true);

            // The rotation is relative: -(2160 + 60 × index) degrees over 8 s. For example, index
            // 2 gives -2280°, which is six full turns plus 120°. The child index used later comes
            // from the same value, so content's child order must follow these 60° steps.
            spinContent.transform.DORotate(new Vector3(0, 0, (-6) * 360 - _rewardIndex * 60), 8, RotateMode.Fast)
                .SetRelative().SetEase(this.spineCurveEase).OnComplete(OnSpinComplete);
        }
    }

    private void OnSpinComplete()
    {
        // ReSharper disable once PossibleNullReferenceException
        var target = content.GetChild(_rewardIndex);

        var nScale = Vector3.one;

        var duration = 1f;

        var pulse = DOTween.Sequence();
        float scaleOut = 0.2f;
        // The pulse scales to 1.2 and back to 1 over 0.5 s each, then hands off to the reveal.
        pulse.Append(target.DOScale(nScale * (1 + scaleOut), duration / 2f));
        pulse.Append(target.DOScale(new Vector3(nScale.x, nScale.y, 1), duration / 2f));
        pulse.Play().OnComplete(ShowRewardAnimation);
    }

    private void ShowRewardAnimation()
    {
        var target = content.GetChild(_rewardIndex);
        finishMask.gameObject.SetActive(true);
        // Reparenting under finishMask removes the child from content, which shifts the indices of
        // the later siblings.
        target.SetParent(finishMask);

        target.DOMove(lightImage.position, 0.5f);
        target.DOScale(Vector3.one * 1.2f, 0.5f);
    }

    private void PlayParticles(bool play)
    {
        if (play)
        {
            foreach (var particle in particles)
            {
                particle.Play();
            }
        }
        else
        {
            foreach (var particle in particles)
            {
                particle.Stop();
            }
        }
    }

    public override void Close()
    {
        base.Close();
    }
}
