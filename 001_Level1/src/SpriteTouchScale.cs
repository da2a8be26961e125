/*
 * Enlarges the sprite on press and returns it to baseScale on release; with the defaults it tweens
 * to 1.1 times in 0.15 s. The mouse callbacks need a collider on the object.
 */
using UnityEngine;
using DG.Tweening;

public class SpriteTouchScale : MonoBehaviour {
    public float scale = 0.1f;
    public float during = 0.15f;

    public Vector3 baseScale = Vector3.one;

    // Use this for initialization
    void Start () {
    
	}
	
    public void OnMouseDown()
    {
        if (this.enabled)
        {
            transform.DOScale(baseScale * (1 + scale), during);
        }
    }
    public void OnMouseUp()
    {
        if (this.enabled)
        {
            transform.DOScale(baseScale, during);
        }
    }
}
