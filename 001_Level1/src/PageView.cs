using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Horizontal paged scroll: the pages are the children of content, each pageWidth wide (this
/// element's width when 0). A drag moves content with the pointer; on release it snaps to the
/// nearest page, or to the next one when the swipe went farther than a fifth of a page.
/// </summary>
public class PageView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform content;
    public float pageWidth = 0f;
    public float tweenTime = 0.3f;

    private int m_currentPage = 0;
    private float m_dragStartX;
    private bool m_isDragging = false;

    public int currentPage
    {
        get { return m_currentPage; }
    }

    private float PageWidth
    {
        get
        {
            if (pageWidth > 0f)
            {
                return pageWidth;
            }
            return ((RectTransform)transform).rect.width;
        }
    }

    public void GotoPage(int page, bool tween)
    {
        if (!content)
        {
            return;
        }
        m_currentPage = Mathf.Clamp(page, 0, Mathf.Max(0, content.childCount - 1));
        float x = -m_currentPage * PageWidth;
        content.DOKill(false);
        if (tween)
        {
            content.DOAnchorPosX(x, tweenTime);
        }
        else
        {
            content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!content)
        {
            return;
        }
        content.DOKill(false);
        m_dragStartX = content.anchoredPosition.x - (eventData.position.x - eventData.pressPosition.x);
        m_isDragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
        {
            return;
        }
        float x = m_dragStartX + (eventData.position.x - eventData.pressPosition.x);
        content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
        {
            return;
        }
        m_isDragging = false;
        float width = PageWidth;
        float move = eventData.position.x - eventData.pressPosition.x;
        int page = m_currentPage;
        if (width > 0f && Mathf.Abs(move) > width * 0.2f)
        {
            page = move < 0f ? m_currentPage + 1 : m_currentPage - 1;
        }
        GotoPage(page, true);
    }
}
