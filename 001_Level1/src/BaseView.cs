/*
 * StartPreLoad launches one LoadAsset coroutine per entry of preLoadTextures. Resources entries
 * load through the Resources API, and all others download with WWW from
 * ResManager.streamingAssetPath plus the entry's path. Each coroutine adds one to a shared counter
 * whether it loaded, skipped or failed. The coroutine that brings the counter to the total waits
 * 0.1 seconds and raises completion. Separate helpers let subclasses download a single texture or
 * delay a callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;

/// <summary>
/// Preloads the assets in preLoadTextures into path-keyed caches, raises OnPreloaded when every
/// asset is counted, and destroys the cached objects made from downloads when it is destroyed.
/// </summary>
public class BaseView : MonoBehaviour
{
    public event Action OnPreloaded;
    [Header("预加载的资源")]
    public BasePageManager.Asset[] preLoadTextures;
    /// <summary>
    /// Number of LoadAsset coroutines that have finished, compared against m_loadTotal, which
    /// StartPreLoad sets to the array length; both are shared by all coroutines running at once.
    /// </summary>
    int m_loadIndex;
    int m_loadTotal;
    /// <summary>
    /// Single sprites are keyed by asset path; sprites from a Sprites entry are keyed "path/name".
    /// </summary>
    public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
    public Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();

    bool m_IsPreLoaded = false;
    public bool isPreloaded
    {
        get { return m_IsPreLoaded; }
    }

    public virtual void StartPreLoad()
    {
        // With a null or empty array, completion is raised synchronously inside this call, so
        // subscribe to OnPreloaded before calling it.
        if (preLoadTextures != null && preLoadTextures.Length > 0)
        {
            m_loadTotal = preLoadTextures.Length;
            foreach (var asset in preLoadTextures)
            {
                StartCoroutine(LoadAsset(asset));
            }
        }
        else
        {
            PreLoadComplete();
        }
    }


    IEnumerator LoadAsset(BasePageManager.Asset asset)
    {
        if (asset.folder == BasePageManager.AssetPath.Resources)
        {
            switch (asset.type)
            {
                case BasePageManager.AssetType.Sprite:
                    // A path already cached is not loaded again, but the entry still counts toward
                    // the total below.
                    if (!loadedSprite.ContainsKey(asset.path))
                    {
                        var r = Resources.LoadAsync<Sprite>(asset.path);
                        yield return r;
                        // If nothing exists at the path, the cast yields null and null is cached
                        // under the path.
                        if (r.isDone)
                        {
                            loadedSprite[asset.path] = r.asset as Sprite;
                        }
                    }
                    break;
                case BasePageManager.AssetType.Sprites:
                    // A Sprites entry is recognised as cached by its bare path in loadedTexture2D,
                    // not in loadedSprite.
                    if (!loadedTexture2D.ContainsKey(asset.path))
                    {
                        // Loads synchronously. Each sprite is keyed "path/name", and the first
                        // sprite's texture is stored under the bare path (none when no sprite).
                        var allSprite = Resources.LoadAll<Sprite>(asset.path);
                        for (int i = 0; i < allSprite.Length; i++)
                        {
                            loadedSprite[asset.path + "/" + allSprite[i].name] = allSprite[i];
                        }
                        if (allSprite.Length > 0) loadedTexture2D[asset.path] = allSprite[0].texture;
                    }
                    break;
                case BasePageManager.AssetType.Texture2D:
                    if (!loadedTexture2D.ContainsKey(asset.path))
                    {
                        var r = Resources.LoadAsync<Texture2D>(asset.path);
                        yield return r;
                        if (r.isDone)
                        {
                            loadedTexture2D[asset.path] = r.asset as Texture2D;
                        }
                    }
                    break;
            }

            m_loadIndex++;
        }
        else
        {
            // Only Texture2D and Sprite entries are checked against the caches; any other type is
            // always downloaded, and the switch below stores nothing for it.
            bool download = true;
            if (asset.type == BasePageManager.AssetType.Texture2D)
            {
                if (loadedTexture2D.ContainsKey(asset.path))
                {
                    download = false;
                }
            }
            else if (asset.type == BasePageManager.AssetType.Sprite)
            {
                if (loadedSprite.ContainsKey(asset.path))
                {
                    download = false;
                }
            }
            if (download)
            {
                var www = new WWW(ResManager.streamingAssetPath + asset.path);
                yield return www;
                if (www.error == null || www.error.Length == 0)
                {
                    switch (asset.type)
                    {
                        case BasePageManager.AssetType.Texture2D:
                        case BasePageManager.AssetType.Sprite:

                            Texture2D r = null;
                            // readable picks the texture copy that stays readable from scripts;
                            // otherwise textureNonReadable is used.
                            if (asset.readable)
                            {
                                r = www.texture;
                            }
                            else
                            {
                                r = www.textureNonReadable;
                            }
                            // Clamp maps to Clamp; any other warpMode value gives Repeat.
                            r.wrapMode = asset.warpMode == BasePageManager.AssetWarpMode.Clamp ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
                            r.filterMode = FilterMode.Bilinear;
                            loadedTexture2D[asset.path] = r;
                            if (asset.type == BasePageManager.AssetType.Sprite)
                            {
                                // The sprite covers the whole texture at 100 pixels per unit with
                                // no extrusion, so OnDestroy treats it as a full-rect sprite and
                                // destroys it.
                                var sp = Sprite.Create(r, new Rect(0, 0, r.width, r.height), asset.pivot, 100, 0, asset.meshType);
                                loadedSprite[asset.path] = sp;
                            }
                            break;
                    }

                }
                else
                {
                    // A failed download is only logged; m_loadIndex is still incremented, so
                    // preloading completes without this asset.
                    print(www.error);
                }
                www.Dispose();
            }
            m_loadIndex++;
        }

        // For example, with three entries, the coroutine whose increment brings m_loadIndex to 3
        // fires completion; the increment and this check run with no yield between them.
        if (m_loadIndex == m_loadTotal)
        {
            yield return new WaitForSeconds(0.1f);
            PreLoadComplete();
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
    }

    protected virtual void PreLoadComplete()
    {
        // The flag is set before the event fires, so handlers already see isPreloaded as true.
        m_IsPreLoaded = true;
        if (OnPreloaded != null)
        {
            OnPreloaded();
        }
    }


    /// <summary>
    /// Runs in Unity's destroy callback, so the cached sprites and textures are freed when the view
    /// goes away. What came from Resources is a project asset that others may share: it is only
    /// dropped from the cache, for Resources.UnloadUnusedAssets; what the downloads made is
    /// destroyed.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (preLoadTextures != null)
        {
            foreach (var asset in preLoadTextures)
            {
                // Removing these entries first keeps the loops below from destroying Resources
                // textures.
                if (asset.folder == BasePageManager.AssetPath.Resources) loadedTexture2D.Remove(asset.path);
            }
        }
        foreach (var item in loadedSprite.Values)
        {
            // Sprites whose texture is not cached here, such as single sprites from Resources, are
            // skipped.
            if (item != null && loadedTexture2D.ContainsValue(item.texture))
            {
                // Only sprites that cover their whole texture are destroyed. Sub-rect sprites are
                // left alone, and their texture is freed through loadedTexture2D.
                if (item.textureRect.width == item.texture.width)
                {
                    if (item.textureRect.height == item.texture.height)
                    {
                        DestroyImmediate(item);
                    }
                }
            }
        }
        foreach (var item in loadedTexture2D.Values)
        {
            if (item != null)
            {
                DestroyImmediate(item);
            }
        }
        // Clearing both maps leaves no references to destroyed objects.
        loadedSprite.Clear();
        loadedTexture2D.Clear();
    }





    /// <summary>
    /// Loads the sprite and replace.
    /// </summary>
    /// <returns>The sprite and replace.</returns>
    /// <param name="url">URL.</param>
    /// <param name="sr">Sr.</param>
    /// <param name="callBack">Call back.</param>
    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        // The URL is the streaming assets path followed directly by url, with no separator added.
        var www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (sr)
            {
                // An unpacked sprite and its texture are destroyed before the error check, so a
                // failed download still releases the old image and the callback then gets null.
                if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
                {
                    DestroyImmediate(sr.sprite.texture, false);
                    DestroyImmediate(sr.sprite, false);
                }
                else
                {
                    sr.sprite = null;
                }
            }
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D r = www.textureNonReadable;
                r.wrapMode = TextureWrapMode.Clamp;
                if (sr)
                {
                    // The new sprite is centred, at 100 pixels per unit, with a full-rect mesh.
                    sr.sprite = Sprite.Create(r, new Rect(0, 0, r.width, r.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
                }
                r.name = url;
                if (callBack != null)
                {
                    callBack(r);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }

        www.Dispose();
    }

    protected IEnumerator LoadTexture(string url, Action<Texture2D> callBack = null)
    {
        // Unlike preloaded assets, the returned texture is not cached, so OnDestroy does not free
        // it and whoever receives it in the callback owns it.
        var www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D r = www.textureNonReadable;
                r.wrapMode = TextureWrapMode.Clamp;
                r.name = url;
                if (callBack != null)
                {
                    callBack(r);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }

        www.Dispose();
    }

    /// <summary>
    /// Delayeds the call back.
    /// </summary>
    /// <returns>The call back.</returns>
    /// <param name="delay">Delay.</param>
    /// <param name="callBack">Call back.</param>
    protected IEnumerator DelayCallBack(float delay, Action callBack)
    {
        // WaitForSeconds uses scaled time, so Time.timeScale stretches the delay; a null callback
        // makes this only a wait.
        yield return new WaitForSeconds(delay);
        if (callBack != null)
        {
            callBack();
        }
    }
}
