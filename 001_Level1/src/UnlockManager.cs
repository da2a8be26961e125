using UnityEngine;

/// <summary>
/// Purchases and unlocks, kept in PlayerPrefs. Nothing is unlocked until it is saved here.
/// </summary>
public class UnlockManager
{
    // Store product ids, set by LaunchPageManager before Init; an id nobody sets stays empty.
    public static string full_version = "";
    public static string all_content = "";
    public static string no_ads = "";
    public static string all_level = "";

    // Appended to share texts when set.
    public static string downloadLink = "";

    public static int currentLv = 0;

    private const string KEY_FULL_VERSION = "unlock_full_version";
    private const string KEY_ALL_CONTENT = "unlock_all_content";
    private const string KEY_ALL_LEVEL = "unlock_all_level";
    private const string KEY_ROLE_INDEX = "unlock_role_index";
    private const string KEY_LV_COMPLETE_COUNT = "lv_complete_count";
    private const string KEY_RATE_USED = "rate_used";
    // Single unlocks (tools, icons, map roles, presents) are stored as this prefix plus their id.
    private const string KEY_ID_PREFIX = "unlock_id_";

    private static UnlockManager m_instance;

    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Every getter reads PlayerPrefs directly, so there is no cache to load here.
    /// </summary>
    public void Init()
    {
    }

    #region purchases
    public bool GetUnlockFullVersion()
    {
        return GetFlag(KEY_FULL_VERSION);
    }

    public void SaveUnlockFullVersion()
    {
        SetFlag(KEY_FULL_VERSION);
    }

    public bool GetUnlockAllContent()
    {
        return GetFlag(KEY_ALL_CONTENT);
    }

    public void SaveUnlockAllContent()
    {
        SetFlag(KEY_ALL_CONTENT);
    }

    public bool GetUnlockAllLevel()
    {
        return GetFlag(KEY_ALL_LEVEL);
    }

    public void SaveUnlockAllLevel()
    {
        SetFlag(KEY_ALL_LEVEL);
    }
    #endregion

    #region single unlocks
    /// <summary>
    /// Locked tools and icons open with their own saved unlock, or with the full version or all
    /// content, which the unlock-content event also opens on screen.
    /// </summary>
    public bool GetToolUnlockStatus(BaseTool tool)
    {
        return GetContentUnlockStatus(tool.id);
    }

    public void SaveToolUnlock(BaseTool tool)
    {
        SaveById(tool.id);
    }

    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        return GetContentUnlockStatus(icon.id);
    }

    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        SaveById(icon.id);
    }

    public bool GetSpriteUnlockStatus(SpriteTouchLock sprite)
    {
        return GetContentUnlockStatus(sprite.id);
    }

    public void SaveSpriteIconUnlock(SpriteTouchLock sprite)
    {
        SaveById(sprite.id);
    }

    /// <summary>
    /// A scene lock opens with its own saved unlock, or with the full version or all levels, which
    /// the unlock-level event also opens on screen.
    /// </summary>
    public bool GetMapRoleUnlockStatus(string roleId)
    {
        return GetUnlockFullVersion() || GetUnlockAllLevel() || GetIDUnlockStatus(roleId);
    }

    public void SaveMapRoleUnlocked(string roleId)
    {
        SaveById(roleId);
    }

    public bool GetIDUnlockStatus(string id)
    {
        return GetFlag(KEY_ID_PREFIX + id);
    }

    public void SaveById(string id)
    {
        SetFlag(KEY_ID_PREFIX + id);
    }

    private bool GetContentUnlockStatus(string id)
    {
        return GetUnlockFullVersion() || GetUnlockAllContent() || GetIDUnlockStatus(id);
    }
    #endregion

    #region progress
    /// <summary>
    /// How many roles (map levels) are open beyond the first; 0 until a level is completed. With the
    /// all-level or the full-version purchase saved, every role is open.
    /// </summary>
    public int GetUnlockRoleIndex()
    {
        if (GetUnlockAllLevel() || GetUnlockFullVersion())
        {
            return System.Enum.GetValues(typeof(RoleManager.Role)).Length;
        }
        return PlayerPrefs.GetInt(KEY_ROLE_INDEX, 0);
    }

    public void SetUnlockRoleIndex(int index)
    {
        PlayerPrefs.SetInt(KEY_ROLE_INDEX, index);
        PlayerPrefs.Save();
    }

    public void ResetUnlockRoleIndex()
    {
        SetUnlockRoleIndex(0);
    }

    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt(KEY_LV_COMPLETE_COUNT, 0);
    }

    /// <summary>
    /// Counts one more completed level.
    /// </summary>
    public void SaveLvCompleteCount()
    {
        PlayerPrefs.SetInt(KEY_LV_COMPLETE_COUNT, GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }

    public void ResetLvCompleteCount()
    {
        PlayerPrefs.SetInt(KEY_LV_COMPLETE_COUNT, 0);
        PlayerPrefs.Save();
    }

    public bool GetRateused()
    {
        return GetFlag(KEY_RATE_USED);
    }

    public void SaveRateused()
    {
        SetFlag(KEY_RATE_USED);
    }
    #endregion

    private bool GetFlag(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    private void SetFlag(string key)
    {
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
    }
}
