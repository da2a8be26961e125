/*
 * Shows one sprite from displaySpriteList on this object's SpriteRenderer and/or Image, selected
 * by displayIndex. Update, which also runs in the editor, applies index changes. It also fetches
 * the components again if they are missing.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DisplaySpriteFrames : MonoBehaviour {
	public Sprite[] displaySpriteList;
	private SpriteRenderer displayRender;
	private Image displayImage;
	private int m_currentDisplayIndex = 0;
	public int displayIndex = 0;
	// Use this for initialization
	void Start () {
		displayRender = GetComponent<SpriteRenderer> ();
		displayImage = GetComponent<Image> ();
		// Frame 0 is shown first; a different displayIndex set in the inspector then differs from
		// m_currentDisplayIndex and is applied on the first Update.
		changeDisplayWithIndex (0);
	}

	public void RefreshDisplay()
	{
		changeDisplayWithIndex (displayIndex);
	}
	void Update()
	{
		if (m_currentDisplayIndex != displayIndex) {
			m_currentDisplayIndex = displayIndex;
			changeDisplayWithIndex (displayIndex);
		}
		if (displayRender == null) {
			displayRender = GetComponent<SpriteRenderer> ();
		}
		if (displayImage == null) {
			displayImage = GetComponent<Image> ();
		}
	}

	void changeDisplayWithIndex(int index)
	{
		// A null or empty list leaves the current sprite and indices untouched.
		if (displaySpriteList == null) {
			return;
		}
		if (displaySpriteList.Length == 0) {
			return;
		}
		// With three sprites, an index of 3 or -1 clears both sprites and resets both indices to
		// -1.
		if (index > displaySpriteList.Length - 1 || index < 0) {
			if (displayRender) {
				displayRender.sprite = null;
			}
			if (displayImage) {
				displayImage.sprite = null;
			}
			m_currentDisplayIndex = -1;
			displayIndex = -1;
		} else {
			if (displayRender) {
				displayRender.sprite = displaySpriteList [index];
			}
			if (displayImage) {
				displayImage.sprite = displaySpriteList [index];
				// Resizes the Image to the new sprite's pixel size.
				displayImage.SetNativeSize ();
			}
			m_currentDisplayIndex = index;
		}
}
}
