/*
 * Extends the base game UI so that unlocking also covers the tools in toolList, which sit outside
 * the layout group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
namespace Level1
{
    public class GameUIController : BaseGameUIController
    {
        [Header("#不在LayoutGroup中但有锁的道具")]
        public List<RectTransform> toolList = new List<RectTransform>();

        protected override void Awake()
        {
            base.Awake();

        }

        public override void UnlockToolsAndDecoras()
        {
            Debug.Log("inunlock");
            // Base unlocking runs first, then the extra tools are unlocked.
            base.UnlockToolsAndDecoras();
            foreach (var item in toolList)
            {
                UnlockTool(item);
            }
        }

        /// <summary>
        /// Either component may be missing; each one is unlocked only if it is found on the tool.
        /// </summary>
        void UnlockTool(RectTransform tool)
        {
            Debug.Log("222222222222222222222");
            BaseTool baseTool = tool.GetComponent<BaseTool>();
            ToolIconButton toolIconButton = tool.GetComponent<ToolIconButton>();
            if (toolIconButton != null)
                toolIconButton.Unlock(false);
            if (baseTool != null)
                baseTool.Unlock();
        }
    }
}
