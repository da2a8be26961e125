/*
 * Slides a tray panel in and out along its anchored X and lays sprites onto its child Image slots.
 * Show activates the object and tweens it to endPosX. Hide tweens it back to startPosX and
 * deactivates it once the tween ends. AddSpriteToPlate fills the first child Image that has no
 * sprite, so the slots act as a pool that ClearAllSprite empties again.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TweezerPlate : MonoBehaviour
{

    RectTransform _rectTransform;
    public int startPosX = 190;
    public int endPosX = -180;
    void Awake()
    {
        // The tray starts hidden; Show is what turns it on.
        gameObject.SetActive(false);
        _rectTransform = GetComponent<RectTransform>();
    }
    void Start()
    {
    }

    public void Show(Action callback = null)
    {
        AudioManager.Instance.PlaySoundEffect("UI/tray_in");
        gameObject.SetActive(true);
        // Killing running tweens first lets a Show interrupt a half-finished Hide (or the reverse)
        // without two tweens driving the same position.
        _rectTransform.DOKill(false);
        _rectTransform.DOAnchorPosX(endPosX, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void Hide(Action callback = null)
    {
        AudioManager.Instance.PlaySoundEffect("UI/tray_out");
        _rectTransform.DOKill(false);
        _rectTransform.DOAnchorPosX(startPosX, 0.5f).SetEase(Ease.InBack).OnComplete(() => {
            if (callback != null)
            {
                callback();
            }
            // The callback runs before deactivation, so it still sees the tray active.
            gameObject.SetActive(false);
        });
    }

    public void AddToPlateAndHide(RectTransform transform, Action callback)
    {
        transform.parent = _rectTransform;
        transform.DOAnchorPos(Vector2.zero, 0.5f).OnComplete(() =>
        {
            Hide(callback);
        });
    }

    public void AddImageToPlate(Image img)
    {
        AddSpriteToPlate(img.transform.position, img.sprite);
    }

    public void AddSpriteRendererToPlate(SpriteRenderer render)
    {
        AddSpriteToPlate(render.transform.position, render.sprite);
    }

    public void AddSpriteToPlate(Vector3 position, Sprite spr)
    {
        // GetComponentsInChildren returns only active Images, including one on the tray itself, so
        // inactive slots are never filled. If every returned Image already holds a sprite, the new
        // sprite is dropped.
        Image[] imgs = GetComponentsInChildren<Image>();
        foreach (Image img in imgs)
        {
            if (img.sprite == null)
            {
                img.sprite = spr;
                img.color = Color.white;
                img.transform.position = position;
                img.SetNativeSize();
                // The sprite starts at the source's world position, then hops to a random spot
                // near the slot anchor. For example, x falls in -30..29, because the int overload
                // of Random.Range excludes its maximum.
                img.rectTransform.DOJumpAnchorPos(new Vector2(UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-10, 20)), 30, 1, 0.5f);
                img.rectTransform.DORotate(new Vector3(0, 0, 360), 0.5f).SetRelative();
                break;
            }
        }
    }

    public void ClearAllSprite()
    {
        Image[] imgs = GetComponentsInChildren<Image>();
        foreach (Image img in imgs)
        {
            img.color = Color.clear;
            img.sprite = null;
        }
    }

}
