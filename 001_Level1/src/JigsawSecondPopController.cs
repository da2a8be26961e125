/*
 * Runs a two-stage jigsaw popup. When shown, the pieces fly from their layout under topParts to
 * the matching named slots under bottomPartsPoints, and then dragging is switched on. When a
 * dragged piece meets its target collider, OnPartHover snaps it into place with a spin, puts it
 * back under topParts, re-sorts draw order and bumps the counter. Once the counter equals the
 * number of slots, Complete fades in the finished picture and closes the popup. On close it
 * notifies OnFinished and sends a message named after the popup to the game view controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.Events;

public class JigsawSecondPopController : BasePopUp {

    [Space]
    public Transform topPartsPoints;

    public Transform topParts;
    public Transform bottomPartsPoints;

    public Image part1, part2, part3, part4, part5;
    public Image maskLight;
    public Image[] maskLights;
    private int m_Count;


    public RectTransform handTip;

    public string crackSoundName = "UI/puzzle";
    public string placeSoundName = "";

    //Text
    public Text currentText;
    public Text totalText;
    //Done
    public Image doneImage;
    public ParticleSystem doneParticle;

    List<Transform> m_Childs = new List<Transform>();

    public event Action OnFinished;

    public bool finishShowDoneImage = true;
    public UnityEvent jigsawFinishedEvent = new UnityEvent();

    protected override void OnStart()
    {
        base.OnStart();
        // The total shown is the slot count, and OnPartHover compares its counter against that
        // same number to detect completion.
        totalText.text = bottomPartsPoints.childCount.ToString();

        foreach (Transform t in topParts.transform)
        {
            // Pieces stay undraggable until Init has finished flying them out.
            t.GetComponent<UGUIDrag>().enabled = false;
        }
    }

    protected override void OnShow()
    {
        base.OnShow();

        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.3f);
        AudioManager.Instance.PlaySoundEffect(crackSoundName);
        // Each piece needs a child of the same name under bottomPartsPoints, because it copies
        // that slot's local position, scale and rotation over 2 seconds.
        for (int i = 0; i < topParts.childCount; i++)
        {
            Transform part = topParts.GetChild(i);
            Transform point = bottomPartsPoints.Find(part.name);

            part.DOLocalMove(point.localPosition, 2f).SetEase(Ease.InOutQuart);
            part.DOScale(point.localScale, 2f);
            part.DOLocalRotate(point.localEulerAngles, 2, RotateMode.FastBeyond360);
            part.GetComponent<UGUIDrag>().enabled = false;
            m_Childs.Add(part);
        }

        // This wait matches the 2-second tweens above, so pieces can't be grabbed mid-flight.
        yield return new WaitForSeconds(2);

        for (int i = 0; i < topParts.childCount; i++)
        {
            Transform part = topParts.GetChild(i);
            part.GetComponent<UGUIDrag>().enabled = true;
        }
        yield return new WaitForSeconds(0.3f);

        if (handTip)
        {
            handTip.transform.position = bottomPartsPoints.GetChild(0).position;
            handTip.gameObject.SetActive(true);
            // A loop count of -1 repeats forever, sliding the hint from the first slot to the
            // first top point.
            handTip.DOMove(topPartsPoints.GetChild(0).transform.position, 2f).SetLoops(-1);
        }

    }

    /// <summary>
    /// The tool's currentCollider is the slot the piece landed on. Timeline: move there in 0.5 s,
    /// grow to 1.2 from 0.5 to 0.9 s, then shrink back to 1 while spinning two extra turns to the
    /// slot's rotation from 1 to 2.5 s.
    /// </summary>
    public void OnPartHover(CollisionTriggerTool tool)
    {
        Transform part = tool.transform;
        Transform target = tool.currentCollider.transform;

        part.DOMove(target.position, 0.5f);
        part.DOScale(Vector3.one * 1.2f, 0.4f).SetDelay(0.5f);

        AudioManager.Instance.PlaySoundEffect("UI/Click");
        part.DOScale(Vector3.one, 1.5f).SetDelay(1f).SetEase(Ease.InBack);
        part.DOLocalRotate(target.localEulerAngles + new Vector3(0, 0, 720f), 1.5f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).SetDelay(1).OnComplete(() =>
        {
            // Reparenting before Sort is required, since Sort only reorders pieces whose parent is
            // topParts.
            part.SetParent(topParts);
            Sort();

            if (placeSoundName != "")
            {
                AudioManager.Instance.PlaySoundEffect(placeSoundName);
            }

            doneParticle.transform.position = part.transform.position;
            doneParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            m_Count++;
            currentText.text = m_Count.ToString();

            // Example with 5 slots: the fifth placed piece makes m_Count 5 and starts Complete,
            // with input blocked by the block layer.
            if (m_Count == bottomPartsPoints.childCount)
            {
                BlockLayer.Show("BlockLayer2");
                StartCoroutine(Complete());
            }

        });
        HideLight();

        // Removing the collider, dragger and tool stops this piece from being dragged or matched
        // again. Destroy takes effect at frame end, so the tweens started above keep running.
        Destroy(tool.currentCollider);
        Destroy(tool.drager);
        Destroy(tool);
    }

    void Sort()
    {
        // Pieces are ordered by name with String.Compare, which is culture-sensitive. For example,
        // "part10" sorts between "part1" and "part2".
        m_Childs.Sort(delegate (Transform x, Transform y)
        {
            return String.Compare(x.name, y.name);
        });

        for (int i = 0; i < m_Childs.Count; i++)
        {
            // Sibling index sets UGUI draw order, so later names draw on top. Pieces not yet under
            // topParts keep their place.
            if (m_Childs[i].parent == topParts)
            {
                m_Childs[i].SetSiblingIndex(i);
            }
        }
    }

    IEnumerator Complete()
    {
        if (finishShowDoneImage)
        {
            foreach (Transform t in topParts.transform)
            {
                t.GetComponent<Image>().DOFade(0, 0.3f);
            }
            doneImage.DOFade(1.0f, 1f);
        }

        jigsawFinishedEvent.Invoke();

        yield return new WaitForSeconds(1f);
        doneParticle.transform.position = doneImage.transform.position;
        doneParticle.Play();
        AudioManager.Instance.PlaySoundEffect( "UI/shiny");

        yield return new WaitForSeconds(1.5f);

        // The object's name must contain "Popup". For example, "CatPopup(Clone)" gives jigsawName
        // "Cat" and sends "OnCatDone".
        string jigsawName = name.Substring(0, name.IndexOf("Popup"));
        BlockLayer.Remove(0);
        // The done callbacks are deferred until the popup actually closes.
        onCloseEvent.AddListener(delegate ()
        {
            if (OnFinished != null)
            {
                OnFinished();
            }
            GamePageManager.gamePageInstance.baseGameViewController.SendMessage("On" + jigsawName + "Done", this);
        });

        Close();
    }

    public void ShowLight()
    {
        if (maskLight != null)
        {
            // Killing the running tween first stops a pending fade-out from fighting the fade-in.
            maskLight.DOKill();
            maskLight.DOFade(1, 0.2f);
        }
        if (maskLights != null)
        {
            foreach (Image i in maskLights)
            {
                i.DOKill();
                i.DOFade(1, 0.2f);
            }
        }
    }

    public void HideLight()
    {
        if (maskLight != null)
        {
            maskLight.DOKill();
            // The 0.4-second delay keeps the highlight visible briefly after a piece snaps.
            maskLight.DOFade(0, 0.2f).SetDelay(0.4f);
        }
        if (maskLights != null)
        {
            foreach (Image i in maskLights)
            {
                i.DOKill();
                i.DOFade(0, 0.2f).SetDelay(0.4f);
            }
        }
    }
}
