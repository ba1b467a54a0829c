/*
 * Shows convs[startingConvNum] through convs[endingConvNum] one line at a time through
 * AnimateText, moving on each time Next is called. StartConversation has to run first because it
 * fetches the AnimateText. With a start of 0 and an end of 6, seven lines show before control
 * returns to Conversation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ConversationHandler : MonoBehaviour
{

    public string[] convs;
    public Text textPanel;
    public GameObject convObject;
    public int startingConvNum;
    public int endingConvNum = 6;
    AnimateText anim;

    public void StartConversation()
    {
        anim = GetComponent<AnimateText>();
        StartCoroutine(StartConvo());

    }

    IEnumerator StartConvo()
    {
        textPanel.text = string.Empty;
        yield return new WaitForSeconds(0.5f);
        anim.DoTypeLetters(convs[startingConvNum], textPanel,false);
    }

    public void Next()
    {
        if (startingConvNum.Equals(endingConvNum))
        {
            convObject.GetComponent<Conversation>().TogglePlayerSettings(true);
            return;
        }
        startingConvNum++;
        // The OK button stays disabled until the next line finishes typing.
        anim.okBtn.interactable = false;
        StartCoroutine(StartConvo());
    }
}
