/*
 * Keeps a single sound object alive across scene loads and starts its AudioSource 6.5 seconds
 * after the first instance wakes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour
{
    private static SoundManager instance = null;

    // Use this for initialization
    void Awake()
    {
        // Later copies destroy themselves, so the delayed playback is scheduled once.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            StartCoroutine(WaitForSound(6.5f));
            DontDestroyOnLoad(gameObject);
        }
    }

    IEnumerator WaitForSound(float time)
    {
        yield return new WaitForSeconds(time);
        GetComponent<AudioSource>().Play();
    }
}
