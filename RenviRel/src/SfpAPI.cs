/*
 * Keeps the player's coin balance in PlayerPrefs under one key, saving after every change and
 * raising OnCoinChange with the old and new balance; in-app purchases are reported through static
 * events.
 */
using UnityEngine;


public class SfpAPI : MonoBehaviour
{
	const string C_VC_AMOUNT = "sf.vc.amount";
	
	public static event System.Action<string> OnIapCancelled;
	public static event System.Action<string> OnIapComplete;
	public static event System.Action<string> OnIapFailed;
	
	public static event System.Action<int, int> OnCoinChange;	
	
	public static void AddCoins(int amount)
	{
		// Zero or negative amounts are ignored. Example: a stored 10 plus 5 saves 15 and raises
		// OnCoinChange(10, 15).
		if(amount <= 0)
			return;
		
		int currentAmount = PlayerPrefs.GetInt(C_VC_AMOUNT, 0);
		PlayerPrefs.SetInt(C_VC_AMOUNT, currentAmount + amount);
		PlayerPrefs.Save();
		
		if(OnCoinChange != null)
		{
			OnCoinChange(currentAmount, currentAmount + amount);
		}
		
	}
	
	public static int GetCoins()
	{
		return PlayerPrefs.GetInt(C_VC_AMOUNT, 0);
	}
	
	public static void SpendCoins(int amount)
	{
		if(amount <= 0)
			return;
		
		int currentAmount = GetCoins();
		
		// A spend larger than the balance changes nothing and raises no event; for example,
		// spending 20 from 15 does nothing.
		if(amount > 0 && amount <= currentAmount)
		{
			PlayerPrefs.SetInt(C_VC_AMOUNT, currentAmount - amount);
			PlayerPrefs.Save();
			
			if(OnCoinChange != null)
			{
				OnCoinChange(currentAmount, currentAmount - amount);
			}
		}
	}
	
	public static void IapPurschase(string itemID)
	{		
		// Completion is reported at once with the given id, and no store is contacted here.
		if(OnIapComplete != null)
		{
			OnIapComplete(itemID);
		}
	}
	
	public static void TrackItemSell(string item, int quantity, int coinPrice) { }

    public static void TrackItemBuy(string item, int quantity, int coinPrice) { }

    public static void TrackLevel(int lvl) { }

    public static void TrackEvent(int lvl) { }

    public static void TrackEvent(string eventName, string paramName, string paramValue, string varName, double varVal) { }
}
