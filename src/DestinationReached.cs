/*
 * Task checkpoint reached by a Player or MyPlayer. An ordinary one activates nextTask and destroys
 * itself, while the final one completes the level only once ScriptManager.killCount reaches
 * totalKillCount.
 */
using UnityEngine;

public class DestinationReached : MonoBehaviour
{
    public GameObject nextTask;
    public GameObject Gm;
    public bool isFinalTask;
    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player") || other.CompareTag("MyPlayer"))
        {
            if (isFinalTask)
            {
                CheckWin();
                return;
            }
            nextTask.SetActive(true);
            Destroy(gameObject);
        }   
    }

    private void CheckWin()
    {
        ScriptManager gm = Gm.GetComponent<ScriptManager>();
        // If the count falls short, this trigger stays in place, so entering it again repeats the
        // check.
        if (gm.killCount >= gm.totalKillCount)
        {
            gm.LevelComplete();
        }
    }
}
