/*
 * Flags when something whose root is tagged Player enters this trigger, then ignores further
 * entries for 4 seconds. An object with the specific name checked below is skipped, and this class
 * only ever sets isTriggered to true.
 */
using System.Collections;
using UnityEngine;

public class AimLightTriggered : MonoBehaviour
{
    [HideInInspector]
    public bool isTriggered;
    private bool canTrigger = true;
    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.root.CompareTag("Player") && canTrigger)
        {
            print("han laga");
            if (other.transform.gameObject.name.Equals("Player Remy"))
            {
                return;
            }
            isTriggered = true;
            canTrigger = false;
            StartCoroutine(WaitForTriggerAgain(4));
        }
    }

    IEnumerator WaitForTriggerAgain(float time)
    {
        yield return new WaitForSeconds(time);
        canTrigger = true;
    }
}
