/*
 * Rate-us popup: the rate button records the rating and opens the rating flow through the plugin
 * SDK, while the why button closes the popup and then asks for confirmation.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsPopUp : BasePopUp
{

    public Image bg;
    public Image btnRateus;
    public Image btnNotNow;
    public Image btnClose;

    static UnityEngine.Events.UnityAction onRateUsCallback;
    static System.Action<bool> onConfirmEvent;
    protected override void OnStart()
    {
        base.OnStart();

    }
    public void OnClickRateUs()
    {
        if (enabled)
        {
            UnlockManager.instance.SaveRateused();
            PluginManager.Instance.internalSDk.rateUs();
        }
    }
    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// The listener is added before base.Close so the confirm popup opens after this one closes.
    /// Confirming rates; declining resets the level-complete count.
    /// </summary>
    public void OnClickWhy()
    {
        //Feedback
        onCloseEvent.AddListener(() =>
        {
            ConfirmPopUpController confirmPopup = BasePopUp.Show<ConfirmPopUpController>("ReteUsSecondPopUp");
            confirmPopup.Show("Your suggestion and comments will be taken into consideration for our next app.", (bool confirmed) =>
            {
                if (confirmed)
                {
                    UnlockManager.instance.SaveRateused();
                    PluginManager.Instance.internalSDk.rateUs();
                }
				else {
					 UnlockManager.instance.ResetLvCompleteCount();
				}
            });
        });
        
        base.Close();
    }
}
