/*
 * Plays a short intro on level 7 only. It hides the objective container and player objects and
 * triggers lilApe's die animation. It then restores those objects, enables the enemy generator and
 * destroys the cutscene object.
 */
using System.Collections;
using UnityEngine;

public class ArmyKillingCutScene : MonoBehaviour
{
    public GameObject objContainer;
    public GameObject cutSceneObj;
    public GameObject lilApe;
    public GameObject GM;
    public GameObject enemyGen;
    public GameObject[] armyGuys;
    public GameObject[] playerThings;
    private void Start()
    {
        print(GM.GetComponent<ScriptManager>().level);
        if (!GM.GetComponent<ScriptManager>().level.Equals(7))
        {
            return;
        }
        // WaitForSeconds counts scaled time, so the coroutine can only advance with timeScale at
        // 1.
        Time.timeScale = 1;
        objContainer.SetActive(false);
        TogglePlayerThings(false);
        StartCoroutine(WaitForCutScene());
    }

    private void TogglePlayerThings(bool toggle)
    {
        foreach (GameObject things in playerThings)
        {
            things.SetActive(toggle);
        }
    }

    IEnumerator WaitForCutScene()
    {
        yield return new WaitForSeconds(1f);
        lilApe.GetComponent<Animator>().SetTrigger("die");
        yield return new WaitForSeconds(2.5f);
        TogglePlayerThings(true);
        objContainer.SetActive(true);
        // Time stays frozen afterwards until something sets it back to 1, as
        // ButtonControls.OkPressed does.
        Time.timeScale = 0;
        enemyGen.SetActive(true);
        Destroy(cutSceneObj);
    }
}
