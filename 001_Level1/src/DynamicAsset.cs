using UnityEngine;

/// <summary>
/// Loads a texture at run time from url ("Resources/&lt;path&gt;", loaded through Resources) and,
/// with replaceMatTexture, puts it on material. autoLoad loads it in Start.
/// </summary>
public class DynamicAsset : MonoBehaviour
{
    public string url;
    public Material material;
    public bool replaceMatTexture = false;
    public bool autoLoad = true;

    void Start()
    {
        if (autoLoad)
        {
            Load();
        }
    }

    private void Load()
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        string path = url.StartsWith("Resources/") ? url.Substring("Resources/".Length) : url;
        Texture2D tex = Resources.Load<Texture2D>(path);
        if (tex != null && replaceMatTexture && material != null)
        {
            material.mainTexture = tex;
        }
    }
}
