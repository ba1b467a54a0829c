using UnityEngine;

/// <summary>
/// The level's manager on "GameManager". One scene holds several levels: levels[n] holds level n's
/// objects, and only the chosen one is switched on.
/// </summary>
public class ScriptManager : MonoBehaviour
{
    [HideInInspector]
    public int level;
    [HideInInspector]
    public int killCount;
    [HideInInspector]
    public int totalKillCount;
    public GameObject[] levels;
    public GameObject levelCompletePanel;

    void Awake()
    {
        level = PlayerPrefs.GetInt("level");
    }

    /// <summary>
    /// Switches on the chosen level; every enemy in it must be killed to win.
    /// </summary>
    public void StartLevel()
    {
        levels[level].SetActive(true);
        totalKillCount = levels[level].GetComponentsInChildren<Health>(true).Length;
    }

    /// <summary>
    /// Freezes the game behind the level-complete panel and unlocks the next level.
    /// </summary>
    public void LevelComplete()
    {
        Time.timeScale = 0;
        levelCompletePanel.SetActive(true);
        if (PlayerPrefs.GetInt("UnlockedLevels", 1) < level + 2)
        {
            PlayerPrefs.SetInt("UnlockedLevels", level + 2);
            PlayerPrefs.Save();
        }
    }
}
