/*
 * Pauses the game, fades in a half-transparent mask and keeps the popup container hidden (off the
 * top or at zero scale) until an optional view reports it has preloaded and a list of assets has
 * loaded into two caches. Start drives the opening: after the fade it calls StartPreLoad, whose
 * parallel LoadAsset coroutines each bump a shared counter. The one that reaches the total starts
 * PreLoadComplete, which fires OnStart, animates the container in, re-enables raycasts and fires
 * OnShow. Close plays the reverse animation behind a block layer, resumes the game and destroys
 * the object. OnDestroy then releases cached assets and message listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using UnityEngine.Events;

public class BasePopUp : MonoBehaviour
{
    [Header("预加载的资源")]
    public BaseView checkViewLoaded;
    /// <summary>
    /// Assets for StartPreLoad to fetch, each from Resources or from the streaming assets folder
    /// according to its folder field.
    /// </summary>
    public BasePageManager.Asset[] preLoadTextures;
    /// <summary>
    /// m_loadIndex counts LoadAsset coroutines that have finished, whether they loaded, skipped or
    /// failed. m_loadTotal is the array length. Opening continues when the two are equal.
    /// </summary>
    private int m_loadIndex, m_loadTotal;
    /// <summary>
    /// Keyed by asset path for single sprites, and by "path/name" for sprites cut from a sheet.
    /// </summary>
    public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
    /// <summary>
    /// Keyed by asset path. A sprite sheet's texture sits under the sheet's bare path.
    /// </summary>
    public Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();

    public enum AnimType
    {
        TopToCenter,
        Scale
    }

    /// <summary>
    /// Chooses both the opening and the closing motion. TopToCenter moves the anchored Y between
    /// 1200 and 0; Scale scales between 0 and 1.
    /// </summary>
    public AnimType animType = AnimType.Scale;

    public Graphic mask;
    public RectTransform container;
    /// <summary>
    /// These graphics stop taking raycasts from Start until the opening animation ends, so they
    /// can't be clicked while it runs.
    /// </summary>
    public Graphic[] animDisables;
    public UnityEvent onStartEvent, onShowEvent, onCloseEvent;

    [HideInInspector]
    public Transform scaleCenter;

    protected virtual IEnumerator Start()
    {
        // Paired with the EVENT_RESUME sent in OnClose.
        Messenger.DispatchEvent(Director.EVENT_PAUSE);
        // Taken before the container is moved or scaled; it is the target of the move when scaling
        // out of scaleCenter.
        m_ContainerPos = container.position;

        Graphic[] animDisables = this.animDisables;
        for (int i = 0; i < animDisables.Length; i++)
        {
            Graphic g = animDisables[i];
            if (g != null) g.raycastTarget = false;
        }

        // The mask starts fully transparent and is faded to alpha 0.5 over 0.4 seconds below.
        mask.color = new Color(0, 0, 0, 0);
        if (this.animType == AnimType.TopToCenter) container.anchoredPosition = new Vector2(container.anchoredPosition.x, 1200);
        else container.localScale = Vector3.zero;

        yield return mask.DOFade(0.5f, 0.4f).WaitForCompletion();

        if (this.animType == AnimType.TopToCenter)
        {
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            yield return new WaitForSeconds(0.4f);
        }

        // Polls each frame until the view reports isPreloaded. A null checkViewLoaded skips the
        // wait.
        while (checkViewLoaded && !checkViewLoaded.isPreloaded)
        {
            yield return new WaitForEndOfFrame();
        }

        StartPreLoad();

        // Registered only once preloading has begun; OnDestroy removes all three.
        Messenger.AddListener("event_unlock_horse", OnUnlockContents3013);
        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        Messenger.AddListener("event_unlock_level", OnUnlockLevels);
    }

    /// <summary>
    /// Empty hook for subclasses, called on "event_unlock_content".
    /// </summary>
    protected virtual void OnUnlockContents()
    {

    }

    public virtual void OnUnlockContents3013(){

    }

    protected virtual void OnUnlockLevels()
    {

    }

    /// <summary>
    /// Unlocks every ToolIconButton under icons, inactive ones included, passing false. A null
    /// icons does nothing.
    /// </summary>
    protected void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            foreach (var icon in icons.GetComponentsInChildren<ToolIconButton>(true))
            {
                icon.Unlock(false);
            }
        }
    }

    Vector3 m_ContainerPos;

    /// <summary>
    /// With no assets it goes straight to PreLoadComplete. Otherwise it starts one coroutine per
    /// entry, all running at once, so the order in which they finish is not fixed.
    /// </summary>
    public virtual void StartPreLoad()
    {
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
            StartCoroutine(PreLoadComplete());
        }
    }

    /// <summary>
    /// Loads one asset into the caches, or skips it if its key is already cached. It then counts
    /// itself done even when the load failed, so a failure never stalls the opening.
    /// </summary>
    IEnumerator LoadAsset(BasePageManager.Asset asset)
    {
        if (asset.folder == BasePageManager.AssetPath.Resources)
        {
            switch (asset.type)
            {
                case BasePageManager.AssetType.Texture2D:
                    if (!loadedTexture2D.ContainsKey(asset.path))
                    {
                        var request = Resources.LoadAsync<Texture2D>(asset.path);
                        yield return request;
                        // After the yield, isDone holds. A missing path stores a null entry, which
                        // OnDestroy tolerates.
                        if (request.isDone)
                        {
                            loadedTexture2D[asset.path] = request.asset as Texture2D;
                        }
                    }
                    break;
                case BasePageManager.AssetType.Sprite:
                    if (!loadedSprite.ContainsKey(asset.path))
                    {
                        var request = Resources.LoadAsync<Sprite>(asset.path);
                        yield return request;
                        if (request.isDone)
                        {
                            loadedSprite[asset.path] = request.asset as Sprite;
                        }
                    }
                    break;
                // The Sprites cache check uses loadedTexture2D, so one entry for the sheet path
                // stands for every sub-sprite stored under "path/name". An empty LoadAll result
                // stores no entry and still counts toward m_loadTotal.
                case BasePageManager.AssetType.Sprites:
                    if (!loadedTexture2D.ContainsKey(asset.path))
                    {
                        // LoadAll is synchronous, so this branch doesn't yield before the counter
                        // step.
                        Sprite[] sprites = Resources.LoadAll<Sprite>(asset.path);
                        for (int i = 0; i < sprites.Length; i++)
                        {
                            loadedSprite[asset.path + "/" + sprites[i].name] = sprites[i];
                        }
                        // The sheet texture is stored under the bare path, which marks the sheet
                        // as loaded.
                        if (sprites.Length > 0) loadedTexture2D[asset.path] = sprites[0].texture;
                    }
                    break;
            }
        }
        else
        {
            // A Sprites entry outside Resources still downloads, but it matches no case in the
            // switch below, so nothing is cached for it.
            var loadFile = true;

            if (asset.type == BasePageManager.AssetType.Texture2D)
            {
                if (loadedTexture2D.ContainsKey(asset.path))
                {
                    loadFile = false;
                }
            }
            else if (asset.type == BasePageManager.AssetType.Sprite)
            {
                if (loadedSprite.ContainsKey(asset.path))
                {
                    loadFile = false;
                }
            }

            if (loadFile)
            {
                var request = new WWW(ResManager.streamingAssetPath + asset.path);

                yield return request;

                if (string.IsNullOrEmpty(request.error))
                {
                    switch (asset.type)
                    {
                        case BasePageManager.AssetType.Texture2D:
                        case BasePageManager.AssetType.Sprite:
                            Texture2D texture = null;
                            // readable keeps a CPU-side copy of the pixels; otherwise the texture
                            // lives on the GPU only.
                            if (asset.readable)
                            {
                                texture = request.texture;
                            }
                            else
                            {
                                texture = request.textureNonReadable;
                            }

                            texture.wrapMode = asset.warpMode == BasePageManager.AssetWarpMode.Repeat ? TextureWrapMode.Repeat : TextureWrapMode.Clamp;
                            texture.filterMode = FilterMode.Bilinear;

                            loadedTexture2D[asset.path] = texture;

                            if (asset.type == BasePageManager.AssetType.Sprite)
                            {
                                // The sprite spans the whole texture at 100 pixels per unit with
                                // no extrusion, which is the shape OnDestroy checks for before
                                // destroying sprites.
                                loadedSprite[asset.path] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), asset.pivot, 100, 0, asset.meshType);
                            }
                            break;
                    }
                }
                else
                {
                    // On error nothing is cached, but the asset still counts toward the total
                    // below.
                    print(request.error);
                }

                request.Dispose();
            }
        }

        m_loadIndex++;

        // With three assets, the third to finish sees 3 == 3, waits 0.1 seconds and starts
        // PreLoadComplete. The first two wait one frame and end.
        if (m_loadIndex == m_loadTotal)
        {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(PreLoadComplete());
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator PreLoadComplete()
    {
        // Runs while the container is still hidden, so subclasses can fill in content before it
        // appears.
        OnStart();
        yield return new WaitForSeconds(.05f);

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");

        if (this.animType == AnimType.TopToCenter)
        {
            yield return container.DOAnchorPosY(0, 0.6f).SetEase(Ease.OutBack).WaitForCompletion();
        }
        else
        {
            if (scaleCenter)
            {
                container.position = scaleCenter.position;
                // Not awaited. It runs alongside the 0.8 second scale below, so both finish
                // together.
                container.DOMove(m_ContainerPos, 0.8f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(1, 0.8f).SetEase(Ease.OutQuart).WaitForCompletion();
        }

        // Undoes the raycast block from Start now that the container is in place.
        Graphic[] animDisables = this.animDisables;
        for (int i = 0; i < animDisables.Length; i++)
        {
            Graphic g = animDisables[i];
            if (g != null) g.raycastTarget = true;
        }
        OnShow();
    }

    /// <summary>
    /// Replaces the renderer's sprite with a downloaded image. An unpacked old sprite is destroyed
    /// together with its texture; a packed one is only cleared. On error the renderer is left
    /// without its old sprite, and the callback gets null.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, System.Action<Texture2D> callBack = null)
    {
        var request = new WWW(ResManager.streamingAssetPath + url);

        yield return request;

        if (request.isDone)
        {
            if (sr)
            {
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

            if (string.IsNullOrEmpty(request.error))
            {
                var texture = request.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                if (sr)
                {
                    sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
                }
                // Naming the texture after its url lets callers tell the downloaded textures
                // apart.
                texture.name = url;
                if (callBack != null) callBack(texture);
            }
            else if (callBack != null) callBack(null);
        }

        request.Dispose();
    }

    /// <summary>
    /// Same steps as the SpriteRenderer overload, plus SetNativeSize, which resizes the Image to
    /// the texture's pixel size.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, Image sr, System.Action<Texture2D> callBack = null)
    {
        var request = new WWW(ResManager.streamingAssetPath + url);

        yield return request;

        if (request.isDone)
        {
            if (sr)
            {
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

            if (string.IsNullOrEmpty(request.error))
            {
                var texture = request.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                if (sr)
                {
                    sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
                    sr.SetNativeSize();
                }
                texture.name = url;
                if (callBack != null) callBack(texture);
            }
            else if (callBack != null) callBack(null);
        }

        request.Dispose();
    }

    /// <summary>
    /// The RawImage's current texture is destroyed whatever its origin before the new one is set.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, RawImage sr, System.Action<Texture2D> callBack = null)
    {
        var request = new WWW(ResManager.streamingAssetPath + url);

        yield return request;

        if (request.isDone)
        {
            if (sr)
            {
                if (sr.texture)
                {
                    DestroyImmediate(sr.texture, false);
                }
            }

            if (string.IsNullOrEmpty(request.error))
            {
                var texture = request.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                if (sr)
                {
                    sr.texture = texture;
                }
                texture.name = url;
                if (callBack != null) callBack(texture);
            }
            else if (callBack != null) callBack(null);
        }

        request.Dispose();
    }

    /// <summary>
    /// Downloads a texture only for the callback. It isn't cached, so OnDestroy won't destroy it,
    /// and it belongs to the caller.
    /// </summary>
    protected IEnumerator LoadTexture(string url, System.Action<Texture2D> callBack = null)
    {
        var request = new WWW(ResManager.streamingAssetPath + url);

        yield return request;

        if (request.isDone)
        {
            if (string.IsNullOrEmpty(request.error))
            {
                var texture = request.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                texture.name = url;
                if (callBack != null) callBack(texture);
            }
            else if (callBack != null) callBack(null);
        }

        request.Dispose();
    }

    protected virtual void OnStart()
    {
        onStartEvent.Invoke();
    }

    protected virtual void OnShow()
    {
        onShowEvent.Invoke();
    }

    public virtual void Close()
    {
        StartCoroutine(_Close());
    }

    IEnumerator _Close()
    {
        // Blocks input for the whole closing sequence; removed just before OnClose.
        BlockLayer.Show("BlockLayer2");

        // Waits half a second before the sound and the animation start.
        yield return new WaitForSeconds(.5f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");

        if (this.animType == AnimType.TopToCenter)
        {
            // Slides back up to Y 1200, the same start point Start used.
            yield return container.DOAnchorPosY(1200, 0.6f).SetEase(Ease.InBack).WaitForCompletion();
        }
        else
        {
            if (scaleCenter)
            {
                container.DOMove(scaleCenter.position, 0.6f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(0, 0.6f).SetEase(Ease.OutQuart).WaitForCompletion();
        }

        // The mask fades out only after the container is gone.
        yield return mask.DOFade(0, 0.35f).WaitForCompletion();

        BlockLayer.Remove();
        OnClose();

        // Destroying the object triggers OnDestroy, which frees the caches and removes the
        // listeners.
        Destroy(gameObject);
    }

    protected virtual void OnClose()
    {
        onCloseEvent.Invoke();
        // Resumes what Start paused.
        Messenger.DispatchEvent(Director.EVENT_RESUME);
    }

    protected virtual void OnDestroy()
    {
        // What came from Resources is a project asset that others may share: it is dropped from
        // the cache and left to Resources.UnloadUnusedAssets. Only what the downloads made is
        // destroyed: their textures and the sprites drawn on them.
        if (preLoadTextures != null)
        {
            foreach (var asset in preLoadTextures)
            {
                if (asset.folder == BasePageManager.AssetPath.Resources) loadedTexture2D.Remove(asset.path);
            }
        }
        foreach (var sprite in loadedSprite.Values)
        {
            // Only sprites whose texture is still cached pass, meaning downloaded ones. Resources
            // entries were dropped above, so sprites from a Resources sheet are skipped.
            if (sprite != null && loadedTexture2D.ContainsValue(sprite.texture))
            {
                // Only sprites covering their whole texture are destroyed here; the texture loop
                // below destroys the texture. For example, a 64x64 sprite cut from a 512x512
                // texture is skipped.
                if (sprite.textureRect.width == sprite.texture.width && sprite.textureRect.height == sprite.texture.height)
                {
                    DestroyImmediate(sprite, false);
                }
            }
        }

        // Destroys every texture left in the cache, which now holds only downloaded ones,
        // including those whose sprites were destroyed above.
        foreach (var texture in loadedTexture2D.Values)
        {
            if (texture != null)
            {
                DestroyImmediate(texture, false);
            }
        }

        loadedSprite.Clear();
        loadedTexture2D.Clear();

        Messenger.RemoveListener("event_unlock_horse", OnUnlockContents3013);
        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
        Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
    }

    public static T Show<T>(string name, Transform scaleCenter = null)
    {
        // Loads the prefab by Resources path and parents it under the object tagged "Canvas",
        // resetting its local scale and position.
        Transform trans = Instantiate(Resources.Load<Transform>(name));
        trans.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        trans.transform.localScale = Vector3.one;
        trans.transform.localPosition = Vector3.zero;
        BasePopUp basePopUp = trans.GetComponent<BasePopUp>();
        if (basePopUp)
        {
            // Start runs only after Instantiate returns, so scaleCenter is set before Start reads
            // it.
            basePopUp.scaleCenter = scaleCenter;
        }
        // Looked up on the root object; it is null when the root has no T component.
        return trans.GetComponent<T>();
    }

    /// <summary>
    /// Calls callBack after delay seconds. A null callBack throws when the wait ends.
    /// </summary>
    protected IEnumerator DelayCallFunc(float delay, System.Action callBack)
    {
        yield return new WaitForSeconds(delay);
        callBack();
    }
}
