// Stand-in for the ad service: shows no ad, only logs that one was asked for.
using UnityEngine;

public class AdManager : MonoBehaviour
{
	static AdManager sharedInstance = null;

	void Awake()
	{
		if(sharedInstance == null)
			sharedInstance = this;
	}

	public static AdManager SharedController()
	{
		return sharedInstance;
	}

	public void ShowChartboost()
	{
		Debug.Log("Ad: an interstitial was asked for (the stand-in shows none)");
	}
}
