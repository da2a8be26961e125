/*
 * Runs a find-the-hidden-objects panel. Start builds two parallel lists that are matched by
 * position: the panel's slot children, and the scene targets, taken from a HiddenContent array
 * when one exists or else from the target root's children. A found target is removed from both
 * lists at the same index, so the lists stay aligned. The hint button greys itself out when
 * pressed, and Update re-enables it after promptInterval seconds. When the last target is found,
 * OnAllFinished fires and the panel slides away and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Level2;
using UnityEngine.UI;
using Advertisements;

public class HiddenSelectUI : MonoBehaviour
{
    public Image btnPrompt;
    /// <summary>
    /// Cooldown timer. It only grows while the hint button is disabled, and it is reset to zero
    /// when the button comes back.
    /// </summary>
    private float _promptTimeDelta;
    public float promptInterval = 5;

    public Transform hiddContent;
    List<Transform> hiddContentList;

    public Transform targetHiddContent;
    List<Transform> targetHiddContentList;

    public event System.Action OnAllFinished;

    public Particle2DSystem hintParticle;

    public Text countText;
    public Text totalText;
    private int _totalCount;

    private void Start()
    {
        btnPrompt.GetComponent<UITouchScale>().onTouchClick.AddListener(OnPromptClick);

        hiddContentList = new List<Transform>();
        for (int i = 0; i < hiddContent.childCount; i++)
        {
            hiddContentList.Add(hiddContent.GetChild(i));
        }

        targetHiddContentList = new List<Transform>();
        // Targets are read from the HiddenContent array when that component is present, otherwise
        // from the direct children in sibling order. OnClick picks its index lookup by the same
        // test.
        var comp = targetHiddContent.GetComponent<HiddenContent>();
        if (comp != null)
        {
            for (int i = 0; i < comp.hiddenContent.Length; i++)
            {
                targetHiddContentList.Add(comp.hiddenContent[i]);
            }
        }
        else
        {
            for (int i = 0; i < targetHiddContent.childCount; i++)
            {
                targetHiddContentList.Add(targetHiddContent.GetChild(i));
            }
        }

        _totalCount = targetHiddContentList.Count;
        totalText.text = _totalCount.ToString();
    }

    public void OnPromptClick()
    {
        // Turning off raycastTarget is the cooldown flag that Update watches, as well as blocking
        // further taps.
        btnPrompt.raycastTarget = false;
        btnPrompt.color = Color.gray;

        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/hint");

        OnPrompt();
    }

    private void OnPrompt()
    {
        if (hiddContentList.Count == 0)
        {
            return;
        }

        // Random.Range with ints excludes the upper bound, so with 4 targets left this picks 0 to
        // 3. The index is drawn from hiddContentList's count but used on targetHiddContentList,
        // which is fine only because both lists always have the same length.
        var random = Random.Range(0, hiddContentList.Count);

        PromptAnimation(targetHiddContentList[random]);

    }

    /// <summary>
    /// Pulses the target from scale 1 to 1.2 and back over 0.25 s each, ignoring the target's own
    /// scale. With disable set, it then shrinks to zero over another 0.25 s and destroys the
    /// object, 0.75 s in all.
    /// </summary>
    private void PromptAnimation(Transform target, bool disable = false)
    {
        float scaleOffset = 0.2f;
        var scale = Vector3.one;
        float time = 0.5f;
        var s = DOTween.Sequence();
        s.Append(target.DOScale(scale * (1 + scaleOffset), time / 2));
        s.Append(target.DOScale(new Vector3(scale.x, scale.y, 1), time / 2));
        if(disable)
        {
            s.Append(target.DOScale(Vector3.zero, time / 2));
            s.OnComplete(() =>
            {
                Destroy(target.gameObject);
            });
        }

        s.Play();

        hintParticle.transform.position = target.position;
        hintParticle.Play();
    }

    private void Update()
    {
        if(!btnPrompt.raycastTarget)
        {
            _promptTimeDelta += Time.deltaTime;
            // With promptInterval 5, the button returns on the first frame after more than 5
            // seconds have built up.
            if (_promptTimeDelta > promptInterval)
            {
                btnPrompt.raycastTarget = true;
                _promptTimeDelta = 0;

                btnPrompt.color = Color.white;
            }
        }
    }

    private void ClickDone(int index)
    {
        // index is the same position in both lists. Both are removed below, so everything after it
        // shifts down by one in each list.
        var target = hiddContentList[index];
        target.GetChild(0).DOScale(Vector3.one, 0.5f);

        var targetHidd = targetHiddContentList[index];
        targetHidd.GetComponent<DisplaySpriteFrames>().displayIndex++;
        targetHidd.DOLocalMoveZ(-2, 0.1f).SetRelative();
        targetHidd.DORotate(new Vector3(0, 0, 360), 0.5f, RotateMode.Fast).SetRelative();

        PromptAnimation(targetHidd, true);

        hiddContentList.Remove(target);
        targetHiddContentList.Remove(targetHidd);

        // The shown count is the number found: with 6 targets and 5 left, it reads 1.
        countText.text = (_totalCount - targetHiddContentList.Count).ToString();
        totalText.text = _totalCount.ToString();

        LevelPageManager.Instance.HideFingerTip();

        if (targetHiddContentList.Count == 0)
        {
            OnAllFinished();
            Dismiss(1f);
        }
    }

    private void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        if (!targetHiddContentList.Contains(evt.pointerOnObject.transform)) return;

        print("OnClick " + evt.pointerOnObject.name);

        int index = 0;
        // The index is read before the object is unparented, because unparenting removes it from
        // targetHiddContent's children. The remaining siblings then shift down in step with the
        // list removal in ClickDone. The collider is destroyed so later touches no longer hit it.
        if (targetHiddContent.GetComponent<HiddenContent>() == null)
        {
            index = DisplayGameObjects.GetIndexInParent(evt.pointerOnObject);
            Destroy(evt.pointerOnObject.GetComponent<Collider2D>());
            evt.pointerOnObject.transform.parent = null;
        }
        else
        {
            // With HiddenContent, the list position is the index, since list order is not tied to
            // the hierarchy.
            index = targetHiddContentList.IndexOf(evt.pointerOnObject.transform);
        }
        ClickDone(index);

        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/correct");
        LevelPageManager.Instance.PlayRandomSound();
    }

    private void OnClickNone(SpriteLayerInputManager.TouchEvent evt)
    {
        print("OnClickNone ");

        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/wrong");
    }

    private void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
    }

    private void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
    }

    private void Dismiss(float delay)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        RectTransform rect = GetComponent<RectTransform>();
        // Moves the panel 450 units down from where it is. It waits the given delay, then eases
        // out over 0.4 s, and destroys the panel only when the tween completes.
        rect.DOAnchorPosY(-450, 0.4f).SetRelative().SetEase(Ease.InBack)
              .SetDelay(delay).OnComplete(() =>
              {
                  Destroy(gameObject);
              });
    }
}
