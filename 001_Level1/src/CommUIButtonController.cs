/*
 * Handles the shared in-game buttons. Home and map leave the scene through Loading, and map does
 * so only after the player confirms an alert. Share opens a popup whose prefab depends on the
 * scene, and store opens the purchase popup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CommUIButtonController : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}

    public void OnClickHomeButton()
    {
        Loading.Create("HomePage",1.0f);

        AudioManager.Instance.StopMusicByPath("Vo/machine");
    }

    public void OnClickMapButton()
    {
        var popUp = ConfirmPopUpController.CreateAlert();
		// An empty string leaves the prefab's own alert text in place; a declined alert does
		// nothing.
		popUp.Show("",(confirmed)=>{
			if(confirmed)
			{
				AudioManager.Instance.StopMusicByPath("Vo/machine");
                Loading.Create("MapPageChoose",0);   
			}
		});
    }

    public void OnClickShareButton()
    {
        // Level1 and Level3 use SharePopUp_1; every other scene uses SharePopUp.
        if (Application.loadedLevelName == "Level1" || Application.loadedLevelName == "Level3")
        {
            BasePopUp.Show<SharePopUp>("SharePopUp_1");
        }
        else
        {
            BasePopUp.Show<SharePopUp>("SharePopUp");
        }

        AudioManager.Instance.PlaySoundEffect("Vo/camera");
    }

    public void OnClickStore()
    {
		BasePopUp.Show<IapPopUp>("IapPopUp");
    }

}
