/*
 * Provides a persistent singleton that survives scene loads: Instance builds one on a new object
 * when none exists, and Awake destroys any later copy so only the first remains.
 */
using UnityEngine;

//进入模块管理器，用来管理各个小游戏的入口和出口问题.
public class ModuleManager : MonoBehaviour
{
    //单例
    static ModuleManager m_instance;
    public static ModuleManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                return new GameObject("[ModuleManager]").AddComponent<ModuleManager>();
            }
            return m_instance;
        }
    }
    public void EnterModule(string moduleName, bool isShowAds = false)
    {
    }

    void Awake()
    {
        if (m_instance)
        {
            Destroy(gameObject);
        }
        else
        {
            m_instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
