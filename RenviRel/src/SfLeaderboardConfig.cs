using UnityEngine;

/// <summary>
/// Inspector data for one leaderboard.
/// </summary>
public class SfLeaderboardConfig : MonoBehaviour {

	public string title;  // display title
	public string description;
	public string gategory; // used for analytics
	public int type;  // 0:one shot; 1:accumulated
 
	public string ex_gameCenter; 
}
