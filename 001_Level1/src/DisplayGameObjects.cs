/*
 * Keeps at most one child of this object active, chosen by displayIndex, which can be set from the
 * inspector or through ChangeDisplayWithIndex. Update also runs in the editor and applies changes
 * to displayIndex.
 */
using UnityEngine;
[ExecuteInEditMode]
public class DisplayGameObjects : MonoBehaviour {
	public int displayIndex = 0;
	private int _displayIndex = 0;
	// Use this for initialization
	void Start () {
		// Takes the first active child as the starting index; with none active, both indices stay
		// 0.
		for (int i = 0; i < transform.childCount; i++) {
			if (transform.GetChild (i).gameObject.activeSelf) {
				displayIndex = _displayIndex = i;
				break;
			}
		}
	}

	public void ChangeDisplayWithIndex(int index)
	{
		if (index >= 0 && index < transform.childCount) {
			_displayIndex =  displayIndex = index;
			for (int i = 0; i < transform.childCount; i++) {
				Transform child = transform.GetChild (i);
				child.gameObject.SetActive (index == i);
			}
		}else{
			_displayIndex =  displayIndex = index;
			for (int i = 0; i < transform.childCount; i++) {
				Transform child = transform.GetChild (i);
				child.gameObject.SetActive (false);
			}
		}
	}
	public static int GetIndexInParent(GameObject go)
	{
		return go.transform.GetSiblingIndex ();
	}

	void Update()
	{
		if (_displayIndex != displayIndex) {
			ChangeDisplayWithIndex (displayIndex);
		}
	}
}
