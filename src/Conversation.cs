/*
 * Starts a dialogue the first time the player enters this trigger. It hides the game UI, shows the
 * conversation panel and hands the lines and the index range to its ConversationHandler. The
 * handler calls TogglePlayerSettings(true) after the last line, which restores the UI and, when
 * canComplete is set, completes the level through ScriptManager.
 */
using UnityEngine;

public class Conversation : MonoBehaviour
{
    public string[] convs;
    public GameObject GameUI;
    public GameObject conversationPanel;
    public int startingConvNum;
    public int endingConvNum = 6;
    private GameObject player;
    private bool isTriggered;
    public GameObject GM;
    public bool canComplete;
    private void Start()
    {
        // Start replaces any inspector lines with these eight in a ten-slot array, so only indices
        // 0 to 7 hold text for startingConvNum and endingConvNum to point at.
        convs = new string[10];
        convs[0] = "BigApe: Good to see you kid.";
        convs[1] = "Ape: Yeah I just escaped the prison.";
        convs[2] = "Ape: Where are other community?";
        convs[3] = "BigApe: Army killed almost all of us. We somehow managed to survive.";
        convs[4] = "BigApe: You are the only one who can take revenge of us.";
        convs[5] = "Ape: Why did army attacked on us?";
        convs[6] = "BigApe: Army recieved order from the president. The president of the city really hate us.";
        convs[7] = "Ape: Dont worry chacha. I will kill all of them";
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // isTriggered makes the conversation one-shot.
            if (isTriggered)
            {
                return;
            }
            player = other.gameObject;
            TogglePlayerSettings(false);
            SetValues();
            isTriggered = true;
        }
    }

    private void SetValues()
    {
        ConversationHandler convHandler = conversationPanel.GetComponent<ConversationHandler>();
        convHandler.convs = convs;
        convHandler.startingConvNum = startingConvNum;
        convHandler.endingConvNum = endingConvNum;
        // convObject lets the handler call back into this component when the last line is done.
        convHandler.convObject = gameObject;
        convHandler.StartConversation();
    }

    public void TogglePlayerSettings(bool currentState)
    {
        GameUI.SetActive(currentState);
        conversationPanel.SetActive(!currentState);
        if (currentState && canComplete)
        {
            GM.GetComponent<ScriptManager>().LevelComplete();
        }
    }

}
