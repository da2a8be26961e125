/*
 * Shows a chat-style conversation one message at a time from rows in a CSV asset. Awake finds the
 * child views and reads the data. StartMessage turns on tapping, and each tap adds the next
 * bubble, plays its voice clip and types out its text. When a clip ends, tapping is turned back
 * on, or OnMessageFinished fires after the last message.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MessageView : MonoBehaviour {
    [System.Serializable]
    public class MessageData
    {
        public int roleIndex ;
        public string voFileName ;
        public string voText ;
    }

    public RectTransform handClickTip;
    public TextAsset messageCsv;
    public Sprite[] headIconSprites;

    public UnityEvent OnMessageFinished = new UnityEvent();

    private MessageData[] messageDatas;
    private RectTransform _messageContent;
    private Image _messageClickView;
    private float messageContentStartYPos;
    private int _currentMessageIndex;

	void Start () {
		if(_messageContent)
        {
            // Stores the starting Y of the content so that later scrolling is measured from it.
            messageContentStartYPos = _messageContent.anchoredPosition.y;
        }

        if(_messageClickView)
        {
            // Tapping stays off until StartMessage turns it on.
            _messageClickView.raycastTarget = false;
            _messageClickView.GetComponent<UITouchScale>().onTouchClick.AddListener(OnMessageViewClick);
        }

        handClickTip.anchoredPosition = new Vector2(24, 120);
	}
	
	void Awake()
    {
        _messageContent = transform.Find("Mask/Content").GetComponent<RectTransform>();
        _messageClickView = transform.Find("Mask").GetComponent<Image>();

        ReadData();
    }

    void ReadData()
    {
        // Row 0 is a header and is skipped. Columns are role index, voice file and text, and
        // int.Parse throws if the role is not a number. A CSV holding only the header gives an
        // empty array.
        if (messageCsv == null)
            return;

        var lines = CSV.Decode(messageCsv.ToString());

        messageDatas = new MessageData[lines.Count - 1];
        for (int i = 1; i < lines.Count; i++)
        {
            var line = lines[i];
            var data = new MessageData();
            data.roleIndex = int.Parse(line[0]);
            data.voFileName = line[1];
            data.voText = line[2];

            messageDatas[i-1] = data;        
        }

    }

    public void StartMessage()
    {
        StartCoroutine(_StartMessage());
    }

    IEnumerator _StartMessage()
    {
        yield return new WaitForEndOfFrame();
        _messageClickView.raycastTarget = true;
        handClickTip.gameObject.SetActive(true);
    }

    public void OnMessageViewClick()
    {
        // Turns off tapping at once so extra taps cannot skip ahead while a clip is playing.
        _messageClickView.raycastTarget = false;
        handClickTip.gameObject.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/message");
        ShowNextMessage();
    }

    public void ShowNextMessage()
    {
        if (messageDatas == null)
            return;

        if (_currentMessageIndex < messageDatas.Length)
        {
            var data = messageDatas[_currentMessageIndex];
            AddNewMessage(data.roleIndex, data.voText, data.voFileName);
            _currentMessageIndex++;
        }
    }

    void AddNewMessage(int index,string text,string vofName)
    {
        int count = text.Length;
        // Estimates 22 characters per line using integer division. For example, 50 characters
        // gives 50/22+1 = 3 lines, so the height is 82+30 = 112.
        float lineNum = count / 22 + 1;

        float messageBoxHeight = 82 + lineNum *10;

        // Role 1 uses the send bubble; every other role uses the receive bubble.
        var messagePrefabPath = (index == 1) ? "MessageSend" : "MessageRecieve";
        var messageBoxPrefab = Resources.Load<Transform>(messagePrefabPath);
        var messageBox = Instantiate(messageBoxPrefab.transform);
        messageBox.parent = _messageContent;
        messageBox.localScale = Vector3.one;

        var messageBoxRect = messageBox.GetComponent<RectTransform>();
        var size = messageBoxRect.sizeDelta;
        size.y = messageBoxHeight;
        messageBoxRect.sizeDelta = size;

        var newMessageBox = messageBox.GetComponent<NewMessageBox>();
        newMessageBox.messageText.text = "";

        // The text is typed over 80% of the clip length returned here, so it finishes before the
        // voice does. The callback runs when the clip ends.
        var voDuration = AudioManager.Instance.PlaySoundEffectWithCallBack(vofName, 1f, 0f, () =>
        {
            CheckMessageFinished();
        });
        newMessageBox.messageText.DOText(text, voDuration * 0.8f);
        CheckMessageViewDisplay();
    }

    void CheckMessageViewDisplay()
    {
        var viewSize = _messageContent.sizeDelta;

        float childHeight = 0f;
        // Adds up the heights of active bubbles. If they are taller than the content, the content
        // scrolls up by the overflow plus its starting Y. For example, 500 against 400 with a
        // start of 0 scrolls to 100.
        foreach (RectTransform child in _messageContent)
        {
            if(child.gameObject.activeSelf)
            {
                childHeight += child.sizeDelta.y;
            }
        }

        if (childHeight > viewSize.y)
        {
            _messageContent.DOAnchorPosY(childHeight - viewSize.y + messageContentStartYPos, 0.5f);
        }
    }

    void CheckMessageFinished()
    {
        // The index has already been incremented, so it equals the length right after the last
        // message.
        if (_currentMessageIndex == messageDatas.Length)
        {
            OnMessageFinished.Invoke();
        }
        else
        {
            _messageClickView.raycastTarget = true;
            handClickTip.gameObject.SetActive(true);
        }
   
    }
}
