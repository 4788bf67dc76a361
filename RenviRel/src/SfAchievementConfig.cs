using UnityEngine;

/// <summary>
/// Inspector data for one achievement.
/// </summary>
public class SfAchievementConfig : MonoBehaviour {

	public string title;  // display title
	public string description;  // How to earn achievement  
	public string gategory; // used for analytics
	public int type;  // 0:one shot; 1:accumulated
	public float targetValue; // target value for completion
	public string ex_heyzap;     // "secret_achievement" 
	public string ex_gameCenter;

}
