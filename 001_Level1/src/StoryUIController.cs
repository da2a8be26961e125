/*
 * Holds the story page's overlay hints: a skip button, a looping drag-hand hint and a static
 * tap-hand hint, all found by child path in Awake. The drag hint runs as one DOTween sequence that
 * is killed before every restart and on hide, so at most one loop plays at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StoryUIController:MonoBehaviour
{
    [HideInInspector]
    public RectTransform btnSkip;
    [HideInInspector]
    public RectTransform handTip;
    [HideInInspector]
    public RectTransform handClickTip;

    Sequence m_HandTipQue;

    public void Init(){
        
    }

    void Awake()
    {
        // Child paths are fixed; if any named child is missing, GetComponent on the null result
        // throws here.
        handTip = transform.Find("HandUITip").GetComponent<RectTransform>();
        handClickTip = transform.Find("HandClickTip").GetComponent<RectTransform>();
        btnSkip = transform.Find("Right_Top_Anchor/btnSkip").GetComponent<RectTransform>();
    }

    /// <summary>
    /// Only waits for the given delay; it shows nothing itself.
    /// </summary>
    public IEnumerator ShowUI(float delay)
    {
        yield return new WaitForSeconds(delay);
    }

    public void ShowSkipBtn()
    {
        // Scale-up starts after a 1 s delay, and raycasts are switched on only when it completes.
        btnSkip.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete
        (
            () => {
                btnSkip.GetComponent<Image>().raycastTarget = true;
            }
        ).SetDelay(1);
    }

    public void HideHandTip()
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);

        handTip.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0);
        handTip.position = startPos;
        // Moving to last sibling draws the hint above the other children of the same parent.
        handTip.transform.SetAsLastSibling();

        // One cycle is fade in 0.2 s, move for during, fade out 0.2 s, pause 0.2 s; with during =
        // 1 a cycle takes 1.6 s, and SetLoops(-1) repeats it until HideHandTip or the next
        // ShowHandTip kills it.
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public void HideHandClickTip()
    {
        handClickTip.gameObject.SetActive(false);
    }

    public void ShowHandClickTip(Vector3 pos)
    {
        handClickTip.transform.position = pos;
        handClickTip.gameObject.SetActive(true);
    }
}
