/*
 * Animates a chat bubble's text background and head icon from zero scale up to full size over 0.5s
 * when it appears.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewMessageBox : MonoBehaviour {

    [HideInInspector]
    public Image headIcon;
    [HideInInspector]
    public Text messageText;

    /// <summary>
    /// The children are found here so that MessageView can set messageText straight after
    /// Instantiate.
    /// </summary>
    void Awake()
    {
        headIcon = transform.Find("HeadIcon").GetComponent<Image>();
        messageText = transform.Find("TextBG").GetComponentInChildren<Text>();

        messageText.transform.parent.localScale = Vector3.zero;
        headIcon.transform.localScale = Vector3.zero;
    }

    void Start()
    {
        messageText.transform.parent.DOScale(Vector3.one, 0.5f);
        headIcon.transform.DOScale(Vector3.one, 0.5f);
    }
}
