/*
 * Shows a countdown clock overlay, loaded from a prefab and placed under the object tagged
 * "Canvas". Awake hides the clock armature and clears the mask. StartAnimation darkens the mask,
 * pops the clock in, and plays its work animation with the clock sound while background music is
 * silenced. When the animation ends, music volume is restored, the clock shrinks away, and
 * OnCountDownDone is raised; the object itself stays alive.
 */
using UnityEngine;
using Bone2D;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class CountDownClock : MonoBehaviour {

	protected Armature clockArmature;
	protected Image bgMask;
	

	public event Action<CountDownClock> OnCountDownDone;
    
    /// <summary>
    /// CountDown 加载
    /// </summary>
    /// <returns>The show.</returns>
	public static CountDownClock Show()
	{
		Transform clock = GameObject.Instantiate(Resources.Load<Transform>("CountDownClock"));
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		clock.SetParent(canvas.transform);
		clock.localScale = Vector3.one;
		clock.localPosition = Vector3.zero;
		return clock.GetComponent<CountDownClock>();
	}

	/// <summary>
	/// This expects one Armature among the children and a child named "Mask" holding an Image;
	/// without either, it throws here.
	/// </summary>
	void Awake()
	{
		clockArmature = this.GetComponentInChildren<Armature>();
		clockArmature.transform.localScale = Vector3.zero;
		clockArmature.PlayAnimation ("1standby");
		bgMask = this.transform.Find("Mask").GetComponent<Image>();
		bgMask.color = Color.clear;
	}
	
	void Start () {
		
	}
    /// <summary>
    /// CountDown 
    /// </summary>
	public void StartAnimation()
	{
        // The steps run in a chain: 0.5 s mask fade to 0.6, then a 0.5 s scale-up of the armature
        // to 100, then the "2work" animation, whose end calls OnClockCountAnimationDone.
        bgMask.DOFade(0.6f, 0.5f).OnComplete(() =>
        {
            clockArmature.transform.DOScale(Vector3.one * 100, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                clockArmature.PlayAnimation("2work", this.OnClockCountAnimationDone);  //时间动画
                AudioManager.Instance.PlayMusic("clock", 1f, true, false);

                AudioManager.Instance.bgMusicVolume = 0;
            });
        });
	}
	
	private void OnClockCountAnimationDone()
	{
		AudioManager.Instance.bgMusicVolume = 1;
		AudioManager.Instance.StopMusicByPath("clock");
        // OnCountDownDone fires when the shrink finishes, at the same moment the mask starts
        // fading out, not after the fade ends.
        clockArmature.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(()=>{
            bgMask.DOFade(0,0.5f);
            if (OnCountDownDone  != null)
            {
                OnCountDownDone(this);
            }
        });
	}
}
