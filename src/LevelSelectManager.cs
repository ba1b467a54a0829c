/*
 * Drives the level-select screen: on start it gathers lock overlays under the "Locks" object and
 * hides those for unlocked levels, and pressing a level saves its number, shows an interstitial,
 * then loads the matching scene asynchronously while sliding a progress bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectManager : MonoBehaviour
{
    public Button[] levelBtns;
    public GameObject[] lockBtns;
    public GameObject loadingImage;
    public GameObject bar;
    private AudioSource tapSound;
    public bool isLevelSelect = true;

    void Start()
    {
        tapSound = GetComponent<AudioSource>();
        if (isLevelSelect)
        {
            // Must run before SetLevelLocks, which indexes the lockBtns array this call rebuilds.
            AssignLockButtons();
            SetLevelLocks();
            ConsoliAds.Instance.LogScreen("LevelSelection");
        }
    }

    public void SelectLevel(int levelNo)
    {
        ConsoliAds.Instance.HideBanner();
        tapSound.Play();
        print(levelNo);
        loadingImage.SetActive(true);
        // The chosen number is stored under "level" and saved before the scene switch starts.
        PlayerPrefs.SetInt("level", levelNo);
        PlayerPrefs.Save();
        ConsoliAds.Instance.ShowInterstitial(2);
        StartCoroutine(WaitForLevelLoading(levelNo));
    }

    IEnumerator WaitForLevelLoading(int levelNo)
    {
        yield return new WaitForSeconds(2f);
        RectTransform barTrans = bar.GetComponent<RectTransform>();
        AsyncOperation aSync;
        // Levels 1 and below load "level1", 2 through 8 load "MainGame", and 9 and above load
        // "President".
        if (levelNo <= 1)
            aSync = SceneManager.LoadSceneAsync("level1");
        else if (levelNo <= 8)
            aSync = SceneManager.LoadSceneAsync("MainGame");
        else
            aSync = SceneManager.LoadSceneAsync("President");
        while (!aSync.isDone)
        {
            print(aSync.progress);
            // Progress becomes an x offset of up to 1000 units, e.g. progress 0.5 places the bar
            // at 500.
            barTrans.anchoredPosition = new Vector2(aSync.progress * 1000, 0f);
            yield return null;
        }
    }
    public void BackToMain()
    {
        tapSound.Play();
        SceneManager.LoadScene("MainMenu");
    }

    void SetLevelLocks()
    {
        string difficulty = PlayerPrefs.GetString("CurrentMode", "Easy");
        print(difficulty);
        int lastLevelSaved = PlayerPrefs.GetInt("UnlockedLevels", 1);
        print(lastLevelSaved);
        // Capped at 10 so the loop touches at most the first nine buttons and locks.
        if (lastLevelSaved > 10)
            lastLevelSaved = 10;
        // Runs lastLevelSaved - 1 times: the default of 1 unlocks nothing, while 4 reveals indices
        // 0 to 2.
        for (int i = 0; i < lastLevelSaved - 1; i++)
        {
            levelBtns[i].gameObject.SetActive(true);
            lockBtns[i].SetActive(false);
        }
    }

    void AssignLockButtons()
    {
        Transform lockParent = GameObject.Find("Locks").transform;
        // Holds up to 12 children, filled in hierarchy order.
        lockBtns = new GameObject[12];
        int i = 0;
        foreach (Transform child in lockParent)
        {
            lockBtns[i++] = child.gameObject;
        }
    }
}
