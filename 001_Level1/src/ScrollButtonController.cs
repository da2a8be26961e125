/*
 * Scroll arrow button: each click plays a sound and, if the ScrollRect is assigned and enabled,
 * tweens its normalized position by 0.1 over 0.4 s in the configured direction.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScrollButtonController : MonoBehaviour
{
    public enum Direction
    {
        LeftBtn,
        RightBtn,
        TopBtn,
        DownBtn
    }
    public ScrollRect scrollRect;
    public Direction direction;

    void Start()
    {
        // Needs a Button component on the same object.
        GetComponent<Button>().onClick.AddListener(OnClickBtn);
    }

    void OnClickBtn()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        if (scrollRect && scrollRect.enabled)
        {
            // Each branch moves only when not already at its end; e.g. Left at 0.5 tweens to 0.4,
            // while at 0 it does nothing.
            if (direction == Direction.LeftBtn)
            {
                if (scrollRect.horizontalNormalizedPosition > 0)
                {
                    scrollRect.DOHorizontalNormalizedPos(scrollRect.horizontalNormalizedPosition - 0.1f, 0.4f);
                }
            }
            else if (direction == Direction.RightBtn)
            {
                if (scrollRect.horizontalNormalizedPosition < 1)
                {
                    scrollRect.DOHorizontalNormalizedPos(scrollRect.horizontalNormalizedPosition + 0.1f, 0.4f);
                }
            }
            else if (direction == Direction.TopBtn)
            {
                // TopBtn lowers verticalNormalizedPosition and DownBtn raises it.
                if (scrollRect.verticalNormalizedPosition > 0)
                {
                    scrollRect.DOVerticalNormalizedPos(scrollRect.verticalNormalizedPosition - 0.1f, 0.4f);
                }
            }
            else if(direction == Direction.DownBtn)
            {
                if (scrollRect.verticalNormalizedPosition < 1)
                {
                    scrollRect.DOVerticalNormalizedPos(scrollRect.verticalNormalizedPosition + 0.1f, 0.4f);
                }
            }
        }
    }
}
