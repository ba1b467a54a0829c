/*
 * Adds 30 coins to the power-up handler's total, saves it to PlayerPrefs, then refreshes it.
 */
using UnityEngine;

public class RewardScript : MonoBehaviour 
{

public PowerUpHandlerScript pScript;

	public void OnRewardedComplete () 
	{
		// pScript must be assigned before this runs, or the call throws.
		pScript.totalCoins += 30;
		PlayerPrefs.SetInt("TotalCoins", pScript.totalCoins);
		pScript.UpdateCoins();
	}

}
