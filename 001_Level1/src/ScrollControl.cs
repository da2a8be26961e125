/*
 * Keeps a horizontal strip looping by moving items from one end to the other when content scrolls
 * past set limits.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class scrollControl : MonoBehaviour, IPointerDownHandler
{

    public RectTransform content;

    public int index = 0;

    public void OnPointerDown(PointerEventData eventData)
    {
    }

   public void slideJugg()
    {
        int x = Mathf.CeilToInt(content.anchoredPosition.x / 104);
        // At x of 198 or less, the first item of child index moves to the end; at 486 or more,
        // item 5 moves to the front. Either way x snaps to 352, e.g. x=190 becomes 352.
        if (Mathf.CeilToInt(content.anchoredPosition.x)<=198 )
        {
            content.GetChild(index).GetChild(0).SetAsLastSibling();
            content.anchoredPosition3D=new Vector3(352, content.anchoredPosition.y,0);
        }
        if (Mathf.CeilToInt(content.anchoredPosition.x) >= 390+96)
        {
            content.GetChild(index).GetChild(5).SetAsFirstSibling();
            content.anchoredPosition3D = new Vector3(352,  content.anchoredPosition.y, 0);
        }
    }
   
    IEnumerator DelayCallBack(float delay,System.Action callBack)
    {
        yield return new WaitForSeconds(delay);

        if (callBack!=null)
        {
            callBack();
        }
    }
}
