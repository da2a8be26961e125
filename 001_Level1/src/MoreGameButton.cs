/*
 * Turns its Button into a link that opens a store page. If autoShow is set, it also shows its
 * UIEffect after showDelay seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoreGameButton : MonoBehaviour {

    public string iosUrl = "http://www.gamestudio.example/SecretsiOS.html";
    public string androidUrl = "http://www.gamestudio.example/SecretsGoogle.html";

    public bool autoShow;

    public float showDelay;

    Button _button;
	void Start () {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(OnClick);

		if(autoShow)
		{
			StartCoroutine(DelayCallFunc(showDelay, () =>
			   {
				   GetComponent<UIEffect>().show();
			   }));
		}
	}

    IEnumerator DelayCallFunc(float delay, System.Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }

    public void OnClick()
    {
        string url = "";
            // Only androidUrl is used, whatever the platform.
            url = androidUrl;
        // An empty URL skips opening.
        if (url != "")
        {
            Application.OpenURL(url);
        }
    }
}
