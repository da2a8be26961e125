/*
 * Runs a congratulation popup with the same pause, animate-in, click, animate-out, resume and
 * callback cycle as the confirm popup. It is loaded from the CongratulationPopUp prefab under
 * "/Canvas". Clicking the screen or YES reports true, and NO reports false. The static instance
 * tracks the latest popup until it is destroyed.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class CongratulationPopUpController : MonoBehaviour {
	
	public static CongratulationPopUpController instance;
	
	public Image mask;
	public RectTransform container;
	public Text txtInfo;
	
	public event Action<bool> OnCallBack;
	
	private bool m_result = false;
	
	void Awake()
	{
		CongratulationPopUpController.instance = this;
		var origColor = mask.color;
		origColor.a = 0f;
		mask.color = origColor;
		
		container.localScale = Vector3.zero;
	}

	/// <summary>
	/// Empty or null info keeps the prefab text. The pause event is sent before the animation
	/// starts, and the matching resume comes only from Close.
	/// </summary>
	public void Show(string info,Action<bool> callBack)
	{
		if(!string.IsNullOrEmpty(info))
		{
			txtInfo.text = info;
		}
	
		Messenger.DispatchEvent("event_popup");
		Messenger.DispatchEvent(Director.EVENT_PAUSE);

		container.localScale = Vector3.zero;

		OnCallBack += callBack;
		
		mask.DOFade(0.5f,0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1f, 0.5f);
		container.DOScale(Vector3.one,0.7f).SetEase(Ease.OutQuart).SetDelay(0.5f);
	}

	/// <summary>
	/// A tap anywhere counts the same as YES.
	/// </summary>
	public void OnClickScreen()
	{
		if(this.enabled)
		{
			AudioManager.Instance.PlaySoundEffect("UI/button_common");

			m_result = true;
			Close();
		}
	}

	public void OnClickYES()
	{
		if(this.enabled)
		{
			AudioManager.Instance.PlaySoundEffect("UI/button_common");

			m_result = true;
			Close();
		}
	}
	
	public void OnClickNO()
	{
		if(this.enabled)
		{
			AudioManager.Instance.PlaySoundEffect("UI/button_common");
			m_result = false;
			Close();
		}
	}

	/// <summary>
	/// Disabling the component first blocks repeated clicks. After the 1 s delay and 0.3 s fade,
	/// resume is sent, then the callback runs, then the popup is destroyed.
	/// </summary>
	private void Close()
	{
		this.enabled = false;

		var btns = this.GetComponentsInChildren<Button>();
		for(int i=0;i<btns.Length;i++)
		{
			btns[i].enabled = false;
		}

		AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1f, 0.5f);
		container.DOScale(Vector3.zero,0.7f).SetDelay(0.5f).SetEase(Ease.InQuart);
		mask.DOFade(0,0.3f).SetDelay(1).OnComplete(()=>{
			Messenger.DispatchEvent(Director.EVENT_RESUME);
			if (OnCallBack != null)
			{
				OnCallBack(m_result);
			}
			Destroy(this.gameObject);
		});
	}
	
	public static CongratulationPopUpController Create()
	{
		var resConfirmPop = Resources.Load<RectTransform>("CongratulationPopUp");
		if(resConfirmPop)
		{
			var content = GameObject.Instantiate<RectTransform>(resConfirmPop);
			content.SetParent(GameObject.Find("/Canvas").transform);
			content.localScale = Vector3.one;
			content.localPosition = Vector3.zero;
			return content.GetComponent<CongratulationPopUpController>();
		}
		
		return null;
	}

	void OnDestroy()
	{
		CongratulationPopUpController.instance = null;
	}
}
