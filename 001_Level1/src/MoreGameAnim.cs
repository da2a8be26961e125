/*
 * Pulses this object's scale and plays a click sound when a mouse press (with fewer than two
 * touches) lands on its 2D collider and not on UI.
 */
using DG.Tweening;
using UnityEngine;

public class MoreGameAnim : MonoBehaviour {
    private float _baseScale = 0;

    public float changeScale = 0.07f;
    public float during = 0.4f;

    void Update () {
        if (Input.touchCount < 2) {
            if (Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI() && IsInputHitMoregame())
            {
                AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
                // Zero means the base scale has not been captured yet. Capturing it only once
                // keeps a click during a running pulse from using the enlarged scale.
                if(_baseScale == 0)
                {
                    _baseScale = transform.localScale.x;
                }
                // With base 1, changeScale 0.07 and during 0.4, the object grows to 1.07 in 0.2 s
                // and then returns to 1 in 0.2 s.
                transform.DOKill(false);
                Sequence seq = DOTween.Sequence();
                seq.Append(transform.DOScale(_baseScale * (1 + changeScale), during / 2));
                seq.Append(transform.DOScale(new Vector3(_baseScale, _baseScale, 1), during / 2));
                seq.Play();
            }
        }
    }

    /// <summary>
    /// 输入点击是否点击到当前UI
    /// </summary>
    /// <returns></returns>
    private bool IsInputHitMoregame()
    {
        // A zero-length cast at the click's world point returns the colliders overlapping that
        // point.
        var hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0, LayerMask.NameToLayer("Everything"));
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i] && hits[i].collider.gameObject == this.gameObject)
            {
                return true;
            }
        }

        return false;
    }
} 
