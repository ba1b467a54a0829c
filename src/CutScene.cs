/*
 * Plays a timed intro on Start. It hides thingsToOff, then after 4 seconds enables the enemy
 * generator and moves the cutscene camera between views. It ends with a fade, enables
 * thingsToActive and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class CutScene : MonoBehaviour
{
    public GameObject enemyGenerator;
    public GameObject player;
    public GameObject fadeObj;
    public GameObject cutSceneCam;
    public GameObject[] thingsToActive;
    public GameObject[] thingsToOff;
    void Start()
    {
        StartCoroutine(WaitForEnemiesComing(4));
        foreach(GameObject things in thingsToOff)
        {
            things.SetActive(false);
        }
    }

    IEnumerator WaitForEnemiesComing(float time)
    {
        yield return new WaitForSeconds(time);
        enemyGenerator.SetActive(true);
        // Places the camera behind and above the generator at angle 180, distance 30 and height
        // 10, then brings it close to the player 4 seconds later.
        ChangeCamera(enemyGenerator.transform, 180, 30, 10);
        yield return new WaitForSeconds(4);
        ChangeCamera(player.transform, 0, 5, 3);
        yield return new WaitForSeconds(1f);
        // Disabling SmoothFollow for 2 seconds holds the camera in place before it resumes
        // following.
        cutSceneCam.GetComponent<SmoothFollow>().enabled = false;
        yield return new WaitForSeconds(2f);
        cutSceneCam.GetComponent<SmoothFollow>().enabled = true;
        yield return new WaitForSeconds(3.5f);
        Fade();
        print("fade");
        yield return new WaitForSeconds(1f);
        print("aagya");
        ActivateThings();
        // The whole sequence runs about 15.5 seconds of scaled time and stalls while timeScale is
        // 0.
        Destroy(gameObject,0.2f);
    }

    private void ChangeCamera(Transform target, float angle, float distance, float height)
    {
        SmoothFollow tpsaCam = cutSceneCam.GetComponent<SmoothFollow>();
        // The follow point is the target's first child, so both the generator and the player need
        // at least one child.
        tpsaCam.target = target.GetChild(0);
        tpsaCam.distance = distance;
        tpsaCam.height = height;
        tpsaCam.angle = angle;
    }
    private void Fade()
    {
        GameObject fade = Instantiate(fadeObj, transform.position, transform.rotation);
        Destroy(fade, 2);
    }

    private void ActivateThings()
    {
        foreach(GameObject thing in thingsToActive)
        {
            thing.SetActive(true);
        }
    }
}
