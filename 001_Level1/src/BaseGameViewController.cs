/*
 * Base for a level view that uses tools. SetToolDone stops a finished tool from being dragged or
 * hit by raycasts, then after 0.2 seconds sends it OnComplete and counts the entries of checkTools
 * whose Complete is set. When every entry is complete, the page manager's registered controller
 * gets OnAllToolsDone; otherwise, in ordered mode, the next tool is unlocked.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class BaseGameViewController : BaseView
{
    [HideInInspector]
    GameObject gameUIControllerObject;
    [Header("是否按顺序使用工具")]
    public bool useToolInOrder = false;
    [Space]
    public Transform container = null;
    public Transform bg = null;
    [Space]
    public Bone2D.Armature mainArmature = null;

    [Space]
    public List<UIToolCompleteCheck> checkTools = new List<UIToolCompleteCheck>();

    [HideInInspector]
    public Dictionary<string, BaseTool> allToolsDic = new Dictionary<string, BaseTool>();

    protected virtual void SetToolDone(GameObject t)
    {
        var ct = t.GetComponent<CollisionTriggerTool>();
        if (ct)
        {
            ct.SetDragEnable(false);
        }

        var image = t.GetComponent<Image>();
        if (image)
        {
            // Raycasts stay off during the 0.2 second delay, so the tool cannot be touched again
            // before OnComplete runs.
            image.raycastTarget = false;
        }


        StartCoroutine(DelayCallBack(0.2f, () =>
        {
            t.SendMessage("OnComplete");//设定工具完成的行为
            if (image)
            {
                image.raycastTarget = true;
            }
            int doneCount = 0;
            foreach (var item in checkTools)
            {
                if (item.Complete)
                {
                    doneCount++;
                }
            }
            if (checkTools.Count == doneCount)
            {
                GamePageManager.gamePageInstance.baseGameViewController.OnAllToolsDone();
            }
            else
            {
                if (useToolInOrder)
                {
                    // doneCount doubles as the index of the next tool, which holds when tools
                    // finish in list order: with 4 tools and 2 done, checkTools[2] is enabled.
                    checkTools[doneCount].SetTouchEnable(true);
                }
            }
        }));
    }


    protected abstract void OnAllToolsDone();


    protected virtual void OnGameDone()
    {
        GamePageManager.gamePageInstance.SetLevelComplete();
    }
}
