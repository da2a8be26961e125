/*
 * Listens for the "event_unlock_level" message while enabled and calls Unlock(false) on every
 * direct child that has a ToolIconButton.
 */
using UnityEngine;

public class UnlockLevelIconList : MonoBehaviour 
{	
	void Start () 
	{
	
	}

	void OnEnable()
	{
		// Paired with the removal in OnDisable, so a disabled list does not react.
		Messenger.AddListener("event_unlock_level", OnUnlockLevels);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
	}

	private void OnUnlockLevels()
	{
		for (int i = 0; i < transform.childCount; i++) 
		{
			Transform trans = transform.GetChild (i);
			ToolIconButton icon = trans.GetComponent<ToolIconButton> ();
			if (icon != null)
            {
				icon.Unlock (false);
			}
		}
	}
}
