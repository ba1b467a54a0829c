/*
 * Handles the in-level UI: the objective screen at start, pause and resume, restart, returning to
 * the menu and moving on to level select. Start freezes time and shows the objective for
 * ScriptManager.level. OkPressed hides that screen, activates the GameManager object, calls
 * StartLevel and resumes time. Scene loads run as coroutines that slide a loading bar by the load
 * progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class ButtonControls : MonoBehaviour
{
    public GameObject pauseContainer;
    public GameObject gameUIContainer;
    public GameObject loadingImage;
    public GameObject objectiveContainer;
    public GameObject mobileRig;
    public GameObject GM;
    public GameObject bar;
    public Text objectiveText;
    int level = 1;
    private void Start()
    {
        ConsoliAds.Instance.HideBanner();
        Time.timeScale = 0;
        level = GM.GetComponent<ScriptManager>().level;
        SetObjectives();
    }

    private void SetObjectives()
    {
        print(level);
        string[] objectives = new string[12];
        objectives[0] = "Escape from the prison.";
        objectives[1] = "Escape the security area.";
        objectives[2] = "Find the cave to get a shelter.";
        objectives[3] = "Gather wood by chopping specific trees.";
        objectives[4] = "Hunt the stags to survive..";
        objectives[5] = "Reach the apes colony";
        objectives[6] = "Take Revenge from Military";
        objectives[7] = "Destroy all the forces and Tanks of Military.";
        objectives[8] = "Attack the President's house.";
        objectives[9] = "Kill the President.";
        if (objectiveText)
        {
            // The level number indexes the array directly, so level 3 shows "Gather wood by
            // chopping specific trees."
            objectiveText.text = objectives[level];
        }
    }

    public void TogglePauseScreen(bool isPaused)
    {
        GameObject cam = GameObject.Find("Main Camera");
        // Pausing disables the camera script. On resume, WaitForCamOpen re-enables it half a
        // second later, and that wait only counts down once timeScale is back to 1.
        if (isPaused)
        {
            Time.timeScale = 0;
            cam.GetComponent<TPSA_PlayerCamera>().enabled = false;
            ConsoliAds.Instance.ShowInterstitial(3);
        }
        else
        {
            Time.timeScale = 1;
            StartCoroutine(WaitForCamOpen(0.5f, cam));
            
        }
        // The GameManager's audio, the mobile controls and the game UI all follow the pause flag,
        // and the pause panel takes the opposite state.
        GameObject.Find("GameManager").GetComponent<AudioSource>().enabled = !isPaused;
        if (mobileRig)
        {
            mobileRig.SetActive(!isPaused);
        }
        pauseContainer.SetActive(isPaused);
        gameUIContainer.SetActive(!isPaused);
    }
    IEnumerator WaitForCamOpen(float time,GameObject cam)
    {
        yield return new WaitForSeconds(time);
        cam.GetComponent<TPSA_PlayerCamera>().enabled = true;
    }
    public void Restart()
    {
        loadingImage.SetActive(true);
        int level = PlayerPrefs.GetInt("level");
        StartCoroutine(StartLevel(level));
    }
    private IEnumerator StartLevel(int level)
    {
        RectTransform barTrans = bar.GetComponent<RectTransform>();
        // Reloads the active scene by name.
        AsyncOperation async = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);

        while (!async.isDone)
        {
            // The bar's x position is the progress times 1000, so a progress of 0.5 puts it at
            // 500.
            barTrans.anchoredPosition = new Vector2(async.progress * 1000, 0);
            yield return null;
        }

    }

    public void LoadMenu()
    {
        if (GameObject.Find("SoundManager"))
        {
            GameObject.Find("SoundManager").GetComponent<AudioSource>().Play();
        }
        // timeScale carries across scene loads, so it is reset to 1 before leaving a paused level.
        Time.timeScale = 1;
        SceneManager.LoadScene("MainMenu");
    }
    public void NextLevel()
    {
        // The 3-second wait below counts scaled time, so time is resumed first. The load then
        // starts 3 seconds after the interstitial request.
        Time.timeScale = 1;
        loadingImage.SetActive(true);
        ConsoliAds.Instance.ShowInterstitial(1);
        StartCoroutine(WaitForLevelSelection());
    }
    IEnumerator WaitForLevelSelection()
    {
        yield return new WaitForSeconds(3);

        RectTransform barTrans = bar.GetComponent<RectTransform>();
        AsyncOperation async = SceneManager.LoadSceneAsync("LevelSelect");

        while (!async.isDone)
        {
            barTrans.anchoredPosition = new Vector2(async.progress * 1000, 0);
            yield return null;
        }
    }

    public void OkPressed()
    {
        objectiveContainer.SetActive(false);
        gameUIContainer.SetActive(true);
        if (mobileRig)
        {
            mobileRig.SetActive(true);
        }
        // GM is activated before its ScriptManager.StartLevel is called, and time resumes only
        // after that call.
        GM.SetActive(true);
        GM.GetComponent<ScriptManager>().StartLevel();
        Time.timeScale = 1f;
    }
}
