/*
 * Sets up a checklist popup on top of BasePopUp. Start shrinks each assigned step image to zero
 * and adds the book background to the preload list before handing over to the base start. OnStart
 * then puts the loaded sprite on the background image.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Bone2D;
using System.Collections.Generic;

public class CheckListPopup : BasePopUp {

	public Image bg;
	
	[Header("完成")]
	public Image step1;
	public Image step2;
	public Image step3;
	public Image step4;
	public Image step5;

	public CheckListPopup()
	{
	}
	
	/// <summary>
	/// The body has no yield, so it runs as soon as Unity calls Start, and the preload array is
	/// replaced before base.Start ever sees it.
	/// </summary>
	protected override System.Collections.IEnumerator Start ()
	{
		// Each step image is null-checked, so any of the five can be left unassigned.
		if (step1)
		{
			step1.transform.localScale = Vector3.zero;
		}
		
		if (step2)
		{
			step2.transform.localScale = Vector3.zero;
		}

		if (step3)
		{
			step3.transform.localScale = Vector3.zero;
		}

		if (step4)
		{
			step4.transform.localScale = Vector3.zero;
		}

		if (step5)
		{
			step5.transform.localScale = Vector3.zero;
		}
		
		var tempPreLoadTextures = new List<BasePageManager.Asset>(this.preLoadTextures);

		var openBook = new BasePageManager.Asset();
		openBook.path = "comm/openBook.png";
		openBook.type = BasePageManager.AssetType.Sprite;
		openBook.meshType = SpriteMeshType.FullRect;
		openBook.pivot = Vector2.one * 0.5f;
		
		tempPreLoadTextures.Add(openBook);

		this.preLoadTextures = tempPreLoadTextures.ToArray();

		return base.Start();
	}

	protected override void OnStart ()
	{
		base.OnStart ();
		// The key has to match the path added in Start.
		bg.sprite = loadedSprite["comm/openBook.png"];
	}

	protected override void OnShow ()
	{
		base.OnShow ();
	}
}
