/*
 * Keeps the chosen role and starting step across scene loads. It maps the role to its background
 * music, extra sound and five decoration slot names. The Instance getter creates a host object on
 * first use, and Awake keeps only the first instance, destroying later copies' objects. Each
 * lookup indexes its array by role value minus one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoleManager : MonoBehaviour
{ 
    public enum Role
    {
        /// <summary>
        /// Roles start at 1, so LittleSister maps to array row 0 and Brother to row 4 in every
        /// lookup below.
        /// </summary>
        LittleSister = 1,
        Sister,
        Father,
        Mother,
        Brother
    }

    public enum Step
    {
        Mould = 0,
        Flat,
        Cut,
        Touch,
        Bath,
        Decoration,
        Story
    }

    private static RoleManager m_instance;
    public static RoleManager Instance
    {
        get
        {
            // On first access with no instance, a new GameObject is built. AddComponent runs
            // Awake, which renames it, registers it and marks it DontDestroyOnLoad.
            if (m_instance == null)
            {
                GameObject go = new GameObject();
                m_instance = go.AddComponent<RoleManager>();
            }

            return m_instance;
        }
    }

    public Role currentRole = Role.Sister;
    [HideInInspector]
    public int currentRoleIndex { get { return (int) currentRole; } set { currentRole = (Role)value; } }

    public Step startStep = Step.Mould;
    [HideInInspector]
    public int gameStartStep { get { return (int) startStep; } set { startStep = (Step) value; } }

    [HideInInspector]
    public bool isEnterFromHomePage = false;
    [HideInInspector]
    public bool isEnterFromStoryPage = false;


    private string[] RoleBGMusic = { "bgm_girl1", "bgm_girl", "bgm_dad", "bgm_mom", "bgm_boy" };
    private string[] RoleExtraMusic = { "fart_2", "rainbow", "", "mom", "shit" };

    //Role category slot key names. 5个按钮对应的名字和顺序
    private string[][] RoleCategorySlotKeyNames = { new string[]{ "horn", "clothes" , "headwear" , "glass_", "shoe"},
                                                    new string[]{ "horn", "clothes" , "necklace" , "shoe", "glass" },
                                                    new string[]{ "horn", "suit" , "decoration" , "shoe", "glass" },
                                                    new string[]{ "horn", "clothes" , "necklace" , "shoe", "glass" },
                                                    new string[]{ "horn", "suit" , "nipple" , "shoe", "glass" }};

    void Awake()
    {
        if (m_instance != null)
            Destroy(gameObject);
        else
        {
            name = "[RoleManager]";
            m_instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    //背景音乐路径
    public string GetRoleBGMusicPath()
    {
        // For Role.Father (3) this returns RoleBGMusic[2], "bgm_dad".
        return RoleBGMusic[currentRoleIndex - 1];
    }
    //额外的音频数据
    public string GetRoleExtraMusicPath()
    {
        return RoleExtraMusic[currentRoleIndex - 1];
    }
    //角色对应的装饰 顺序
    public string[] GetCurrentRoleDecorationCategorySlotNames()
    {
        return RoleCategorySlotKeyNames[currentRoleIndex - 1];
    }
}
