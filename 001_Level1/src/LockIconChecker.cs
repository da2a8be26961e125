/*
 * Batch-configures icon buttons under each configured parent. For every Data entry it walks the
 * parent's direct children in order. Each odd-indexed child becomes a video-locked item with a
 * numbered id, and the other children are cleared. Every child is then renamed to the name prefix
 * plus its one-based position.
 */
using System;
using UnityEngine;
using DG.Tweening;

[ExecuteInEditMode]
public class LockIconChecker : MonoBehaviour
{
    [Serializable]
    public class Data
    {
        public GameObject iconsParent;
        public string lockIDPrefix;
        public string iconNamePrefix = "item_";
    }

    [Space]
    [Header("【批量设置icon列表解锁id以及重命名。id在reward.csv里面获取】")]
    [Header("【先点搜索icons，然后在上面的Datas里面确认需要设置的icon列表，id填好，然后点击设置】")]
    public Data[] datas;
    private int lockIndex;

    /// <summary>
    /// 开始检查
    /// </summary>
    public void StartCheck()
    {
        if (datas == null)
        {
            return;
        }

        foreach (var data in datas)
        {
            // The counter restarts for each entry, so every parent's ids begin again at prefix
            // plus 1.
            lockIndex = 1;
            for (int i = 0; i < data.iconsParent.transform.childCount; ++i)
            {
                //取个物品节点
                Transform tarEquip = data.iconsParent.transform.GetChild(i);
                ToolIconButton iconItem = tarEquip.GetComponent<ToolIconButton>();

                // With four children, children 1 and 3 get ids prefix1 and prefix2. All four are
                // named item_1 to item_4.
                if ((i % 2) == 1)
                {
                    iconItem.lockType = ToolIconButton.LockType.Video;
                    iconItem.id = data.lockIDPrefix + (lockIndex++);
                }
                else
                {
                    iconItem.lockType = ToolIconButton.LockType.None;
                    iconItem.id = "";
                }
                iconItem.name = data.iconNamePrefix + (i + 1);
            }
            Debug.Log("设置完成");
        }


    }

    private void Start()
    {
        name = "[LockIconChecker]";
    }
}
