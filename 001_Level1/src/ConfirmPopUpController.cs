/*
 * Runs a modal yes/no popup built from a prefab under the "/Canvas" root object. Create a popup
 * with CreateAlert or CreateRestart, then call Show, which pauses the game and animates the popup
 * in. A button press disables the component and its buttons and animates the popup out. When the
 * fade ends, the game resumes, the callback gets the choice, and the object is destroyed. The
 * static instance points at the most recently awakened popup.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class ConfirmPopUpController : MonoBehaviour {
	
	public static ConfirmPopUpController instance;
	
	public Image mask;
	public RectTransform container;
	public Text txtInfo;
	
	public event Action<bool> OnCallBack;
	
	private bool m_result = false;
	
	/// <summary>
	/// Awake starts the popup invisible (mask alpha 0, container scale 0), so the tweens in Show
	/// grow it from nothing.
	/// </summary>
	void Awake()
	{
		ConfirmPopUpController.instance = this;
		var origColor = mask.color;
		origColor.a = 0f;
		mask.color = origColor;
		
		container.localScale = Vector3.zero;
	}

	/// <summary>
	/// The container finishes appearing at 1.2 s (0.5 s delay plus a 0.7 s scale). The callback is
	/// added with +=, so calling Show twice registers it twice.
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

	public void OnClickYES()
	{
		// Close sets enabled to false, so a second click that arrives during the closing animation
		// is ignored.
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
	/// The timing is as follows. The scale-out runs from 0.5 s to 1.2 s, and the mask fade runs
	/// from 1.0 s to 1.3 s. Only at 1.3 s, after EVENT_RESUME, does the callback run with m_result.
	/// The handler list is then cleared and the object destroyed.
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

			OnCallBack = null;
			Destroy(this.gameObject);
		});
	}

    /// <summary>
    /// 确认窗口
    /// </summary>
    /// <returns>The alert.</returns>
	public static ConfirmPopUpController CreateAlert()
	{
		// Returns null when the prefab can't be loaded, so callers that chain Show need it to
		// exist.
		var resConfirmPop = Resources.Load<RectTransform>("ConfirmPopUp");
		if(resConfirmPop)
		{
			var content = GameObject.Instantiate<RectTransform>(resConfirmPop);
			content.SetParent(GameObject.Find("/Canvas").transform);
			content.localScale = Vector3.one;
			content.localPosition = Vector3.zero;
			return content.GetComponent<ConfirmPopUpController>();
		}

		return null;
	}

    /// <summary>
    /// 重开窗口
    /// </summary>
    /// <returns>The restart.</returns>
    public static ConfirmPopUpController CreateRestart()
    {
        var resConfirmPop = Resources.Load<RectTransform>("RestartPopUp");
        if (resConfirmPop)
        {
            var content = GameObject.Instantiate<RectTransform>(resConfirmPop);
            content.SetParent(GameObject.Find("/Canvas").transform);
            content.localScale = Vector3.one;
            content.localPosition = Vector3.zero;
            return content.GetComponent<ConfirmPopUpController>();
        }

        return null;
    }

	void OnDestroy()
	{
		ConfirmPopUpController.instance = null;
	}
}
