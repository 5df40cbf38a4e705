using UnityEngine;

// On the goatBomb prefab: counts down the seconds, then explodes.
public class GoatBombScript : MonoBehaviour
{
	public int countTime = 3;
	int count;
	
	public void Set()
	{
		count = countTime;
	}
	
	// Invoked every second by GameController's PlaceBomb.
	void StartCount()
	{
		GameController game = GameController.SharedController();
		game.countingLabel.text = count.ToString();
		count--;
		if(count > 0)
			return;
		CancelInvoke("StartCount");
		game.StartCoroutine("RemoveMsg");
		game.PlayExplosion(gameObject);
		game.TogglePlaceBomb();
	}
}
