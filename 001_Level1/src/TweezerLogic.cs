using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Holds one picked-up item as a single Image; every AddItem overload funnels into AddItem(Sprite),
/// which resets size and colour.
/// </summary>
public class TweezerLogic : MonoBehaviour
{
    public Image tweezerItemImage;

    void Start()
    {
        // The image stays in the hierarchy but is made invisible by a clear colour until an item
        // is added.
        ClearItem();
    }

    /// <summary>
    /// 从Spriterenderer拖出东西的情况
    /// </summary>
    /// <param name="render"></param>
    /// <param name="scale"></param>
    public void AddItem(SpriteRenderer render, float scale)
    {
        AddItem(render.sprite, scale);
    }

    /// <summary>
    /// 从UI图片拖出东西的情况
    /// </summary>
    /// <param name="img"></param>
    /// <param name="scale"></param>
    public void AddItem(Image img,float scale)
    {
        // Rotation and material are copied before the sprite so the held item looks like its
        // source.
        tweezerItemImage.transform.rotation = img.transform.rotation;
        tweezerItemImage.material = img.material;
        AddItem(img.sprite,scale);
    }

    /// <summary>
    /// 从Sprite拖出东西的情况
    /// </summary>
    /// <param name="spr"></param>
    /// <param name="scale"></param>
    /// <param name="animation"></param>
    public void AddItem(Sprite spr, float scale,bool animation = true)
    {
        AddItem(spr);
        float during = 0.5f;
        if (!animation)
        {
            during = 0f;
        }
        // AddItem(Sprite) has set the local scale back to one, so the item grows to scale.
        tweezerItemImage.rectTransform.DOScale(tweezerItemImage.transform.localScale * scale, during);
    }


    /// <summary>
    /// 从Spriterenderer拖出东西的情况
    /// </summary>
    /// <param name="render"></param>
    public void AddItem(SpriteRenderer render)
    {
        tweezerItemImage.transform.rotation = render.transform.rotation;
        tweezerItemImage.material = render.material;
        AddItem(render.sprite);
    }

    /// <summary>
    /// 从UI图片拖出东西的情况
    /// </summary>
    /// <param name="img"></param>
    public void AddItem(Image img)
    {
        tweezerItemImage.transform.rotation = img.transform.rotation;
        tweezerItemImage.material = img.material;
        AddItem(img.sprite);
    }

    /// <summary>
    /// 从Sprite拖出东西的情况
    /// </summary>
    /// <param name="spr"></param>
    public void AddItem(Sprite spr)
    {
        // oldsize is captured but never read.
        Vector2 oldsize = tweezerItemImage.rectTransform.sizeDelta;

        tweezerItemImage.gameObject.SetActive(true);
        tweezerItemImage.sprite = spr;
        // Native size makes the held sprite take its own pixel size, dropping any earlier size.
        tweezerItemImage.SetNativeSize();
        tweezerItemImage.transform.localScale = Vector3.one;
        tweezerItemImage.color = Color.white;
    }

    public void ClearItem()
    {
        tweezerItemImage.sprite = null;
        tweezerItemImage.color = Color.clear;
    }
} 
