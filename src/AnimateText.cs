/*
 * Types a string into a UI Text one character every 0.055 seconds, playing a typing clip if one is
 * set, and then makes okBtn interactable. A 20-character line takes about 1.1 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AnimateText : MonoBehaviour
{
    public Button okBtn;
    private AudioSource source;
    public AudioClip letterType;
    private void Start()
    {
        source = GetComponent<AudioSource>();
    }
    /// <summary>
    /// isRealTime selects WaitForSecondsRealtime, which keeps typing while Time.timeScale is 0. The
    /// scaled variant stalls whenever the game is frozen.
    /// </summary>
    public void DoTypeLetters(string text, Text textObject,bool isRealTime)
    {
        if (!isRealTime)
        {
            StartCoroutine(Animate(text, textObject));

        }
        else
        {
            StartCoroutine(AnimateReal(text, textObject));

        }
    }
    IEnumerator Animate(string text, Text textObj)
    {
        string toSet = string.Empty;
        // Each step rebuilds the shown text from the characters so far, so the Text always shows a
        // prefix of the full line.
        for (int i = 0; i < text.Length; i++)
        {
            yield return new WaitForSeconds(0.055f);
            toSet += text[i];
            if (letterType)
            {
                PlayTypeSound();
            }
            textObj.text = toSet;
        }
        if (okBtn)
        {
            okBtn.interactable = true;
        }
    }
    IEnumerator AnimateReal(string text, Text textObj)
    {
        string toSet = string.Empty;
        for (int i = 0; i < text.Length; i++)
        {
            yield return new WaitForSecondsRealtime(0.055f);
            toSet += text[i];
            if (letterType)
            {
                PlayTypeSound();
            }
            textObj.text = toSet;
        }
        if (okBtn)
        {
            okBtn.interactable = true;
        }
    }
    /// <summary>
    /// Play is called only when the source is idle, so the clip is not restarted on every letter.
    /// </summary>
    private void PlayTypeSound()
    {
        source.clip = letterType;
        if (!source.isPlaying)
        {
            source.Play();
        }
    }
}
