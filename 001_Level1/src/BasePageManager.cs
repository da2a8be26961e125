using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the scene page managers: a BaseView whose preload list describes its assets with the
/// nested Asset type, plus data shared between pages.
/// </summary>
public class BasePageManager : BaseView
{
    public enum AssetPath
    {
        StreamingAssets,
        Resources
    }

    public enum AssetType
    {
        Sprite,
        Sprites,
        Texture2D
    }

    public enum AssetWarpMode
    {
        Clamp,
        Repeat
    }

    /// <summary>
    /// One asset to preload: a path under Resources (no extension) or under StreamingAssets (with
    /// extension). The texture settings apply to StreamingAssets files.
    /// </summary>
    [System.Serializable]
    public class Asset
    {
        public string path;
        public AssetPath folder;
        public AssetType type;
        public bool readable;
        public AssetWarpMode warpMode;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public SpriteMeshType meshType = SpriteMeshType.FullRect;
    }

    /// <summary>
    /// Values that outlive a scene, keyed by name (e.g. "UnlockedMap").
    /// </summary>
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

    /// <summary>
    /// Lists what the preload put in the caches.
    /// </summary>
    protected virtual void displayPreLoadTextures()
    {
        foreach (var path in loadedSprite.Keys)
        {
            Debug.Log("preloaded sprite: " + path);
        }
        foreach (var path in loadedTexture2D.Keys)
        {
            Debug.Log("preloaded texture: " + path);
        }
    }
}
