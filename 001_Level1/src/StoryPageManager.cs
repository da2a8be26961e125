/*
 * Controls the story page: once loading is removed it shows the UI after a delay and plays the
 * summary display, and whether the summary finishes or is skipped, the page tears down audio and
 * loads the map page. The skip button starts hidden and only accepts clicks once its scale-in
 * animation has completed. A helper coroutine can load an image from streaming assets into a
 * RawImage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

#pragma warning disable CS0693 // 类型参数与外部类型中的类型参数同名


public class StoryPageManager : GamePageManager
{
	#region	view

	[Space]
	public Transform gameView;
	public UnityEngine.UI.Image btnSkip;
	public StoryUIController uiController;
	public static StoryPageManager Instance;
	#endregion

	#region	core

	public SummaryDisplayUI prevSmDisplay;

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
	}

	protected override void Init()
	{
		btnSkip.transform.localScale = Vector3.zero;
	}

	protected override void PreLoadComplete()
	{
		base.PreLoadComplete();
	}

	protected override void OnLoadingRemoved()
	{
		StartCoroutine(uiController.ShowUI(3f));
		StartPrevSmDisplay();
	}

	void StartPrevSmDisplay()
	{
        // Both events route to the same handler, so a finished summary and a skipped one leave the
        // page the same way.
        prevSmDisplay.OnFinished += OnStoryEnd;
        prevSmDisplay.OnSkiped += OnStoryEnd;
		prevSmDisplay.gameObject.SetActive(true);
		prevSmDisplay.Show();
	}

	void OnStoryEnd(){
		Skip();
	}

	void ShowSkip(){
		//显示跳过
		btnSkip.gameObject.SetActive(true);
		btnSkip.DOKill();
		// Clicks are blocked until the scale-in tween completes, then re-enabled in OnComplete.
		btnSkip.raycastTarget = false;
		btnSkip.transform.localScale = Vector3.zero;
		btnSkip.transform.DOScale(1,0.5f).SetEase (Ease.OutBack).OnComplete(()=>{
			btnSkip.raycastTarget = true;
		});
	}

	void HideSkipAndText(){
		btnSkip.DOKill();
		btnSkip.transform.localScale = Vector3.zero;
		btnSkip.gameObject.SetActive(false);
	}

	public void OnClickSkip(){
		// Turning raycasts off right away keeps repeated clicks from queueing more Skip calls
		// during the 0.6 s wait.
		btnSkip.raycastTarget = false;
		Invoke("Skip", 0.6f);		
	}

	void Skip(){
		//跳过
		StopAllCoroutines();
		// The AudioHelper object is destroyed before the map page is loaded, so the voice-playback
		// object is not carried over from this page.
		Destroy(AudioHelper.Instance.gameObject);
		Loading.Create("MapPage", 0f);
	}

	protected override void OnDestroy(){
		base.OnDestroy();
	}

	void OnDisable () {
	}

	protected IEnumerator LoadSpriteAndReplace(string url, UnityEngine.UI.RawImage sr,Action<Texture2D> callBack=null){
		WWW www = new WWW(ResManager.streamingAssetPath + url);
		yield return www;

		if (www.isDone)
		{
			// The old texture is destroyed only when the new one downloaded, so a failed load keeps
			// the image's previous texture.
			if (sr && string.IsNullOrEmpty(www.error)) {
				if(sr.texture)
					UnityEngine.Object.DestroyImmediate(sr.texture, false);
			}

			if (string.IsNullOrEmpty(www.error))
			{
				Texture2D file = www.textureNonReadable;
				file.wrapMode = TextureWrapMode.Clamp;
				sr.texture = file;
				// The texture takes the url as its name; on error the callback receives null
				// instead.
				file.name = url;
				if(callBack!=null)
					callBack(file);
			}else{
				if(callBack!=null)
					callBack(null);
			}
		}
		www.Dispose();
	}
	#endregion
}
#pragma warning restore CS0693 // 类型参数与外部类型中的类型参数同名
