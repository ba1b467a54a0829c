using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's coins, as saved, shown on coinsText.
/// </summary>
public class PowerUpHandlerScript : MonoBehaviour
{
    public Text coinsText;
    [HideInInspector]
    public int totalCoins;

    void Start()
    {
        totalCoins = PlayerPrefs.GetInt("TotalCoins");
        UpdateCoins();
    }

    public void UpdateCoins()
    {
        coinsText.text = totalCoins.ToString();
    }
}
