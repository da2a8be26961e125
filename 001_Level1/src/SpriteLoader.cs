/*
 * Static helpers that load a texture and either wrap it in a Sprite or hand the texture to a
 * callback. Textures come synchronously from Resources.Load, or asynchronously through WWW from a
 * path built on ResManager.streamingAssetPath. The LoadTexture overloads are iterators and must
 * run as coroutines. Their Resources branch finishes without yielding, while the StreamingAssets
 * branch yields once for the download. Every sprite created here covers the whole texture, with a
 * centered pivot at 100 pixels per unit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Deriving from UnityEngine.Object lets the static methods call DestroyImmediate without
/// qualification.
/// </summary>
public class SpriteLoader : UnityEngine.Object
{
    public enum ResourceType
    {
        Resources = 0,
        StreamingAssets = 1    
    }
    /// <summary>
    /// Returns null when no texture is found at the Resources path. At 100 pixels per unit, a 200
    /// by 100 texture becomes a sprite 2 by 1 world units in size.
    /// </summary>
    public static Sprite LoadSprite(string url)
    {
        Texture2D texture = Resources.Load<Texture2D>(url);
        if (texture)
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100f);
        else
            return null;
    }
    public static IEnumerator LoadTexture(ResourceType type, string url, GameObject gameObject, Action callBack = null)
    {


        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        // Without a SpriteRenderer the coroutine ends at once and callBack is never invoked.
        if (spriteRenderer == null) yield break;
        if (type == ResourceType.Resources)
        {
            Texture2D texture = Resources.Load<Texture2D>(url);
            if (texture)
                spriteRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100f);
            // The callback runs even when the texture was missing, with the renderer's sprite left
            // unchanged.
            if (callBack != null) callBack();

        }
        else if (type == ResourceType.StreamingAssets)
        {
            WWW www = new WWW(ResManager.streamingAssetPath + url);
            yield return www;
            // On a download error the sprite is left as it was, but callBack still runs.
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D texture = www.textureNonReadable;
                spriteRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100f);
            }
            if (callBack != null) callBack();
            www.Dispose();
        }





    }
    public static IEnumerator LoadTexture(ResourceType type, string url, Image iamge, Action callBack = null)
    {
        if (type == ResourceType.Resources)
        {
            Texture2D texture = Resources.Load<Texture2D>(url);
            if (texture)
                iamge.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100f);
            if (callBack != null) callBack();

        }
        else if (type == ResourceType.StreamingAssets)
        {
            WWW www = new WWW(ResManager.streamingAssetPath + url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
				// Before the new sprite is assigned, the previous sprite and its texture are
				// destroyed immediately. This happens only in the StreamingAssets branch and only
				// after a successful download.
				if (iamge.sprite && iamge.sprite.texture)
				{
					DestroyImmediate(iamge.sprite.texture, false);
					DestroyImmediate(iamge.sprite, false);
				}
				Texture2D texture = www.textureNonReadable;
				iamge.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100f);
			}
            if (callBack != null) callBack();
            www.Dispose();
        }
    }
    /// <summary>
    /// Reports the sprite through the callback, which receives null when loading failed.
    /// </summary>
    public static IEnumerator LoadTexture(ResourceType type, string url, Action<Sprite> callBack = null)
    {
        if (type == ResourceType.Resources)
        {
            Texture2D texture = Resources.Load<Texture2D>(url);
            Sprite sp = null;
            if (texture)
                sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100f);
            if (callBack != null) callBack(sp);

        }
        else if (type == ResourceType.StreamingAssets)
        {
            WWW www = new WWW(ResManager.streamingAssetPath + url);
            yield return www;
            Sprite sp = null;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D texture = www.textureNonReadable;
                sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100f);
            }
            if (callBack != null) callBack(sp);
            www.Dispose();
        }
    }
    public static IEnumerator LoadTexture(ResourceType type, string url, Action<Texture2D> callBack = null)
    {
        if (type == ResourceType.Resources)
        {
            Texture2D texture = Resources.Load<Texture2D>(url);
            // Unlike the sprite overload, this one calls back only on success, so a caller waiting
            // on the callback hears nothing when loading fails.
            if (texture)
                if (callBack != null) callBack(texture);

        }
        else if (type ==  ResourceType.StreamingAssets)
        {
            WWW www = new WWW(ResManager.streamingAssetPath + url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D texture = www.textureNonReadable;
                if (callBack != null) callBack(texture);
            }
            www.Dispose();
        }
    }
}
