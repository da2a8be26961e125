/*
 * Colours one or more RenderTexturePainter surfaces as a tool is dragged over them. Each drag step
 * converts the trigger point to screen coordinates with Camera.main. It then feeds that point to
 * every painter and to the PaintCompleteChecker held at the same index in m_checkers. When every
 * checker reaches checkOverRate, the tool is locked and sent back, and onComplete fires at once;
 * otherwise the average progress is reported. Each end-drag closes the current stroke on all
 * painters and checkers.
 */
using UnityEngine;

// 用于拖动的方式进行着色的尖兵
public class SpriteScribbleTool : MonoBehaviour {
    protected SpriteDrag m_drag = null;
	public Sprite usedSprite;
	private Sprite m_default = null;
	private SpriteRenderer m_render = null;

	public RenderTexturePainter[] painters;
	/// <summary>
	/// Filled in Start from painters in the same order; a painter without a PaintCompleteChecker
	/// leaves a null entry.
	/// </summary>
	private PaintCompleteChecker[] m_checkers;

	public float checkOverRate = 0.9f;

    // 相对于普通涂色工具，设置成可移动的，因为会有多个校验点
    [Header("Sound Effect")]
    public string startDragSoundPath;
    public string dragingToolSoundPath;

    public GameObject tip = null;
    public GameObject draggingTip = null;

    public System.Action onComplete;
    public System.Action<float> onProgress;

    private void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        // The renderer is read from this GameObject, not from the drag target.
        m_render = GetComponent<SpriteRenderer>();

        m_default = m_render.sprite;

        m_drag.OnDragAction += OnDragAction;
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;

        m_checkers = new PaintCompleteChecker[painters.Length];
        for (int i = 0; i < painters.Length; i++)
        {
            m_checkers[i] = painters[i].GetComponent<PaintCompleteChecker>();
        }
    }

    private void OnBeginDragAction(SpriteDrag drag)
    {
        if (tip) {
            tip.SetActive(false);
        }

        if (draggingTip) {
            draggingTip.SetActive(true);
        }

        if (usedSprite)
        {
            m_render.sprite = usedSprite;
        }

        if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, true);
        }
    }

    private void OnDragAction(SpriteDrag drag)
    {
		Transform triggerPos = (drag.triggerPos ? drag.triggerPos : drag.dragTarget);
        Vector3 cameraPoint = Camera.main.WorldToScreenPoint(triggerPos.position);

        // With an empty painters array the loop never clears allOver, so the first drag step
        // completes the task.
        bool allOver = true;
        float completeRate = 0;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].Drawing(cameraPoint);
            m_checkers[i].Drawing(cameraPoint);

            if (m_checkers[i].Progress < checkOverRate)
            {
                allOver = false;
            }

            completeRate += m_checkers[i].Progress;
        }

        if (allOver)
        {
            OnOver();
        }
        else if (onProgress != null)
        {
            // For example, two painters at 0.5 and 0.8 with a rate of 0.9 report 0.65 + 0.1 =
            // 0.75; the value reaches 1 when the average reaches the threshold.
            onProgress(completeRate / painters.Length + (1-checkOverRate));
        }
    }

    private void OnOver()
    {
        for (int i = 0; i < painters.Length; i++)
        {
            // Closes the current stroke on every painter and checker, just as end-drag does.
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);

        }

        m_drag.canDrag = false;
        m_drag.EndDragAndBackPosition();

        m_drag.transform.localScale = Vector3.one;
        m_render.sprite = m_default;

        if (draggingTip) {
            draggingTip.SetActive(false);
        }

        // Unlike in the foam tools, onComplete fires here rather than after the return tween.
        if (onComplete != null)
        {
            onComplete();
        }
    }

    private void OnEndDragAction(SpriteDrag drag)
    {
        m_render.sprite = m_default;

        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);

        }
    }


}
