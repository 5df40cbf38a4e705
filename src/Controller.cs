using UnityEngine;

// The game's settings and progress, kept in PlayerPrefs.
public class Controller : MonoBehaviour
{
	public int missionNumber = 1;   // 1 to 6
	public bool isDayMission = true;
	public bool isProVersion = false;
	public static string leaderboardId = "BestScore";
	
	static Controller sharedInstance = null;
	
	void Awake()
	{
		if(sharedInstance == null)
			sharedInstance = this;
	}
	
	public static Controller SharedController()
	{
		return sharedInstance;
	}
	
	// The store records the purchase; nothing in the game grants it.
	public bool IsUnlimitedDynamitePurchased()
	{
		return PlayerPrefs.GetInt("UnlimitedDynamite") == 1;
	}
	
	// Keeps the best score; true only when score beats it.
	public bool SetScore(int score)
	{
		if(score <= PlayerPrefs.GetInt("BestScore"))
			return false;
		PlayerPrefs.SetInt("BestScore", score);
		return true;
	}
	
	public void UnlockLevel(int level)
	{
		PlayerPrefs.SetInt("Level" + level, 1);
	}
	
	public void UnlockMission(bool isDay, int mission)
	{
		PlayerPrefs.SetInt((isDay ? "DayMission" : "NightMission") + mission, 1);
	}
}
