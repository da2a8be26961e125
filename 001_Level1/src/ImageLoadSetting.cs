/*
 * Runs in edit mode to prepare Bone2D armatures for runtime texture loading. StartSearch collects
 * the armatures under the scene's Native2DLayerScaler, and StartSet then gives each
 * single-material armature a new DynamicAsset pointing at its texture under a path named after the
 * scene. Each method clears its matching flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class ImageLoadSetting : MonoBehaviour
{
    //开始时设置
    public bool autoLoad = false;

    public bool searchArmature = false;

    public bool startSet = false;

    //查找场景内的动画装在数组内
    public Bone2D.Armature[] armatures;

    // Use this for initialization
    void Start()
    {
        this.name = "[ImageLoadSetting]";
    }
    /// <summary>
    /// 查找所有动画
    /// </summary>
    public void StartSearch()
    {
        searchArmature = false;
        Native2DLayerScaler layerScaler = GameObject.FindObjectOfType<Native2DLayerScaler>();
        armatures = null;
        armatures = layerScaler.transform.GetComponentsInChildren<Bone2D.Armature>();
    }

    /// <summary>
    /// 开始脚本设置
    /// </summary>
    public void StartSet()
    {
        // With no armatures, StartSet returns early and leaves startSet unchanged.
        if (armatures == null)
        {
            return;
        }
        if (armatures.Length <= 0)
        {
            return;
        }

        startSet = false;

        string sceneName = SceneManager.GetActiveScene().name;

        foreach (var armature in armatures)
        {
            //目前只支持1张，进行保护
            if (armature.textureFrames.materials.Length > 1)
            {
                Debug.Log("动画: " + armature.name + " 的material大于2，跳过，请重新导出动画！");
            }
            else
            {
                DynamicAsset asset = armature.gameObject.GetComponent<DynamicAsset>();
                if (asset)
                {
                    // DestroyImmediate removes the old component even in edit mode, so each
                    // armature ends with exactly one DynamicAsset.
                    DestroyImmediate(asset);
                }
                asset = null;
                asset = armature.gameObject.AddComponent<DynamicAsset>();
                //使替代模块
                asset.replaceMatTexture = true;
                //载入专属文件夹情况
                asset.material = armature.textureFrames.materials[0];

                string matName = armature.textureFrames.materials[0].mainTexture.name;
                // For example, texture "hero" in scene "Level1" gives the url
                // "Resources/Level1/hero.png".
                if (!matName.Contains(".png"))
                {
                    matName += ".png";
                }
                asset.url = "Resources/" + sceneName + "/" + matName;
                asset.autoLoad = autoLoad;
            }
        }
    }


    // Update is called once per frame
    void Update()
    {

    }
}
