// Stand-in for Game Center: sends nothing, only logs the score that would be submitted.
using UnityEngine;

public class KTGameCenter
{
	static KTGameCenter sharedCenter = new KTGameCenter();

	public static KTGameCenter SharedCenter()
	{
		return sharedCenter;
	}

	public void SubmitScore(int score, string leaderboardId)
	{
		Debug.Log("Game Center: score " + score + " for " + leaderboardId + " (the stand-in sends nothing)");
	}
}
