/*
 * Paints foam onto a set of check points as the tool is dragged, and lets a cleaning tool remove
 * it again. Init takes the check points from a ScribbleCheckData and clears the record of foam.
 * Each drag step then creates at most one foam object per nearby point, keyed by its coordinates
 * in foamsDictionary. Once the share of covered points reaches addFoamCompleteRate, the drag is
 * ended, the tool is returned, and onComplete fires after the return tween. RemoveFoam and
 * IsCleanOver read the same dictionary, so adding and cleaning share one state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Sprite刷子，可以将指定的node刷出来的工具
/// 刷出后，需要判断是否被刷满，刷满就结束
/// 刷的方式用sprite替换，添加sprite
/// </summary>
public class SpriteFoamTool : MonoBehaviour
{

    protected SpriteDrag m_Drager = null;
    public Sprite used = null;
    /// <summary>
    /// Maximum offset, in container local units, added to each foam's x and y so the foam does not
    /// line up on the check points.
    /// </summary>
    public float randomOffset = 0.25f;   //乱排的参数
    /// <summary>
    /// Maximum amount added to or taken from the prefab's x scale for each foam.
    /// </summary>
    public float randomScale = 0.5f;
    [Range(0, 1)]
    public float addFoamCompleteRate = 0.9f;    // 添加泡沫完成的情况

    public Transform foamPrefab;    // 泡沫预制件
    public Transform foamAddContainer = null;	// 产生泡沫的容器


    public ScribbleCheckData checkData = null;  // 检查数据

    /// <summary>
    /// Holds the checkData list itself, not a copy; the points are in the foam container's local
    /// coordinates.
    /// </summary>
    private List<Vector2> foamZonePoints = null;  // 泡沫点的数据，用于计算是否已经清理完成
    /// <summary>
    /// Keys are "x-y" strings built from a point's coordinates, so two points with equal
    /// coordinates share one key and get at most one foam between them.
    /// </summary>
    private Dictionary<string, Transform> foamsDictionary;  //所有生成的泡沫点的信息

    private bool m_isOver = false;

    public Action onComplete;
    public Action<float> onProgress;

    // 检查用的具体数据
    private ScribbleCheckData m_checkData = null;

    [Header("Sound Effect")]
    public string addFoamSoundPath;
    public string removeFoamSoundPath;
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string startDragSoundTipPath;

    public GameObject tip = null;
    public GameObject draggingTip = null;

    private Sprite m_default = null;
    private SpriteRenderer m_render = null;

    private void Start()
    {
        m_Drager = GetComponent<SpriteDrag>();

        m_Drager.OnBeginDragAction += OnBeginDragAction;
        m_Drager.OnDragAction += OnDragAction;
        m_Drager.OnEndDragAction += OnEndDragAction;
        m_Drager.OnTweenBackAction += OnTweenBackAction;

        if (m_Drager.dragTarget)
        {
            m_render = m_Drager.dragTarget.GetComponent<SpriteRenderer>();
        }
        else
        {
            m_render = transform.GetComponent<SpriteRenderer>();
        }

        m_default = m_render.sprite;

        // Without checkData, Init must be called from outside before any drag, since the point
        // list and the dictionary stay null until then.
        if (checkData)
        {
            Init(checkData);
        }
    }

    /// <summary>
    /// 拖放结束后，检查是否结束了
    /// </summary>
    /// <param name="drag"></param>
    private void OnTweenBackAction(SpriteDrag drag)
    {
        if (m_isOver)
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }

        m_render.sprite = m_default;
    }

    /// <summary>
    /// Uses m_Drager, so a call from outside must come after Start has run.
    /// </summary>
    public void Init(ScribbleCheckData data)
    {
        m_checkData = data;

        foamZonePoints = m_checkData.checkPoints;
        foamsDictionary = new Dictionary<string, Transform>();

        m_isOver = false;
        m_Drager.canDrag = true;
    }

    private void OnBeginDragAction(SpriteDrag drag)
    {
        if (!string.IsNullOrEmpty(startDragSoundPath)) {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath)) {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, true);

        }

        if (!string.IsNullOrEmpty(startDragSoundTipPath)) {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath, 1, false, false);
        }

        if (used)
        {
            m_render.sprite = used;
        }

        if (tip) {
            tip.SetActive(false);
        }

        if (draggingTip) {
            draggingTip.SetActive(true);
        }
    }

    private void OnDragAction(SpriteDrag drag)
    {

        if (!m_isOver)
        {
			Transform triggerPos = (drag.triggerPos ? drag.triggerPos : drag.dragTarget);
			AddFoam(triggerPos.position);
        }
    }

    private void OnEndDragAction(SpriteDrag drag) {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }

        m_render.sprite = m_default;

        if (draggingTip) {
            draggingTip.SetActive(false);
        }
    }

    /// <summary>
    /// 添加泡沫
    /// </summary>
    private void AddFoam(Vector3 worldPos)
    {
        if (foamAddContainer == null) {
            return;
        }

        // Check points are in the container's local space, so the trigger position is converted
        // before comparing.
        Vector2 localPos = foamAddContainer.InverseTransformPoint(worldPos);

        // 根据检查数据，补充泡沫
        if (!m_isOver) {
            for (int i = 0; i < foamZonePoints.Count; i++) {
                Vector2 foamPoint = foamZonePoints[i];
                string key = foamPoint.x + "-" + foamPoint.y;
                if (!foamsDictionary.ContainsKey(key) &&
                    Vector2.Distance(localPos, foamPoint) < m_checkData.gridSize.x * 0.01f) {
                    Transform foam = Instantiate(foamPrefab);
                    foam.parent = foamAddContainer;
                    foam.localScale = Vector3.zero;
                    foam.localPosition = new Vector3(foamPoint.x + UnityEngine.Random.Range(-randomOffset, randomOffset),
                                                     foamPoint.y + UnityEngine.Random.Range(-randomOffset, randomOffset),
                                                     -foamAddContainer.childCount * 0.01f);

                    // A single float scales all axes alike, growing the foam from zero over 0.3
                    // seconds.
                    foam.DOScale(foamPrefab.localScale.x + UnityEngine.Random.Range(-randomScale, randomScale), 0.3f);

                    foamsDictionary[key] = foam;

                    if (!string.IsNullOrEmpty(addFoamSoundPath)) {
                        AudioManager.Instance.PlaySoundEffect(addFoamSoundPath);
                    }

                    // 避免动态增加到数量不足时，调用不到
                    float progress = foamsDictionary.Count * 1.0f / m_checkData.checkPoints.Count;
                    if (progress >= addFoamCompleteRate) {
                        if (!string.IsNullOrEmpty(dragingToolSoundPath))
                        {
                            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
                        }

                        m_Drager.canDrag = false;
                        m_Drager.transform.localScale = Vector3.one;
                        m_isOver = true;
                        m_render.sprite = m_default;

                        if (draggingTip) {
                            draggingTip.SetActive(false);
                        }

                        m_Drager.EndDragAndBackPosition();
                        // Returning here skips the onProgress call below for the completing step.
                        return;
                    }
                }
            }
        }

        if (onProgress != null) {
            // Shifting by 1 - addFoamCompleteRate makes the reported value reach 1 at the
            // completion threshold: with 9 of 20 points covered and a rate of 0.9, it reports 0.45
            // + 0.1 = 0.55. It is sent on every drag step, even one that adds no foam.
            onProgress(foamsDictionary.Count * 1.0f / m_checkData.checkPoints.Count + (1 - addFoamCompleteRate));
        }
    }

    /// <summary>
    /// 在世界坐标下某位置，移除radius设定范围内的泡沫
    /// </summary>
    public void RemoveFoam(Vector3 worldPos, float radius)
    {
        // radius is compared in container local units, unlike the grid-based distance used when
        // adding foam.
        Vector2 localPos = foamAddContainer.InverseTransformPoint(worldPos);

        for (int i = 0; i < foamZonePoints.Count; i++)
        {
            Vector2 foamPoint = foamZonePoints[i];
            string key = foamPoint.x + "-" + foamPoint.y;
            if (foamsDictionary.ContainsKey(key) &&
                Vector2.Distance(localPos, foamPoint) < radius)
            {
                RemoveFoarmAnim(foamsDictionary[key]);
                // The entry is removed at once while the shrink animation still runs, so
                // IsCleanOver can turn true before the last foam disappears.
                foamsDictionary.Remove(key);
            }
        }

        if (onProgress != null)
        {
            // Reports the cleared share: with 20 points and 18 foams left, it reports 1 - 0.9 =
            // 0.1.
            onProgress(1 - foamsDictionary.Count * 1.0f / foamZonePoints.Count);
        }
    }

    /// <summary>
    /// 移除泡沫的动画
    /// </summary>
    /// <param name="foam"></param>
    private void RemoveFoarmAnim(Transform foam)
    {
        if (!string.IsNullOrEmpty(removeFoamSoundPath)) {
            AudioManager.Instance.PlaySoundEffect(removeFoamSoundPath);
        }

        // Shrinks the foam to zero over 0.25 seconds and destroys its GameObject when the tween
        // completes.
        foam.DOScale(0, 0.25f).OnComplete(() =>
        {
            Destroy(foam.gameObject);
        }
        );
    }

    public bool IsCleanOver()
    {
        return foamsDictionary.Count == 0;
    }
}
