/*
 * Runs a first-time control tutorial when the PlayerPrefs value TutorialDone is 0. After 5 seconds
 * it hides the touch image. It then reveals each object in tweenScaledObjects in turn, pulsing it
 * with TweenScale for 6 seconds while the description at the same index is shown. Finally it shows
 * the ready button with its own tween.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CreateTutorial : MonoBehaviour
{


    public GameObject tutorialUI;
    public GameObject touchImage;
    public GameObject description;
    public GameObject readyBtn;
    public GameObject[] tweenScaledObjects;
    private string[] descriptions;

    private void Start()
    {
        descriptions = new string[6];
    }

    private void SetButtonsOff()
    {
        foreach (GameObject obj in tweenScaledObjects)
        {
            obj.SetActive(false);
        }
    }
    public void StartTutorial()
    {
        if (PlayerPrefs.GetInt("TutorialDone", 0).Equals(0))
        {
            tutorialUI.SetActive(true);
            AssignDescriptions();
            StartCoroutine(DelayInUI(5f));
        }
    }

    private void AssignDescriptions()
    {
        descriptions[0] = "Press to couch the player.";
        descriptions[1] = "Move in the environment.";
        descriptions[2] = "Toggle Running of player.";
    }

    IEnumerator DelayInUI(float time)
    {
        yield return new WaitForSeconds(time);
        touchImage.SetActive(false);
        description.GetComponent<Text>().text = string.Empty;
        // i pairs each object with descriptions[i] by array position, so the order of
        // tweenScaledObjects decides which text goes with which control.
        int i = 0;
        foreach (GameObject obj in tweenScaledObjects)
        {
            // Each object takes 7.2 seconds, so three objects finish 26.6 seconds after
            // StartTutorial.
            yield return new WaitForSeconds(1.2f);
            obj.SetActive(true);
            ToggleTweenScale(obj, true, i);
            yield return new WaitForSeconds(6);
            ToggleTweenScale(obj, false, i);
            i++;
        }
        ActivateReady();
    }

    private void ToggleTweenScale(GameObject obj, bool toggle, int i)
    {
        obj.GetComponent<TweenScale>().enabled = toggle;
        if (toggle)
        {
            description.GetComponent<Text>().text = descriptions[i];
        }
        else
        {
            description.GetComponent<Text>().text = string.Empty;
        }
    }


    private void ActivateReady()
    {
        readyBtn.SetActive(true);
        readyBtn.GetComponent<TweenScale>().enabled = true;
    }
}
