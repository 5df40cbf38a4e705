/*
 * Plays each of four clips at this object's position on request, through
 * AudioSource.PlayClipAtPoint; other scripts reach it through the static SharedController.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public AudioClip timeIncrementSound;
	public AudioClip cheerSound;
	public AudioClip missionCompleteSound;
	public AudioClip poopSound;
	
	static SoundManager sharedInstance = null;
	
	void Awake()
	{
		// The engine's == counts a destroyed instance as null, so after a scene is unloaded the
		// next SoundManager takes over.
		if(sharedInstance == null)
			sharedInstance = this;
	}
	
	public static SoundManager SharedController()
	{
		return sharedInstance;
	}
	
	public void PlayTimeIncrementSound()
	{
		AudioSource.PlayClipAtPoint(timeIncrementSound, transform.position);
	}
	
	public void PlayCheerSound()
	{
		AudioSource.PlayClipAtPoint(cheerSound, transform.position);
	}
	
	public void PlayMissionCompleteSound()
	{
		AudioSource.PlayClipAtPoint(missionCompleteSound, transform.position);
	}
	
	public void PlayPoopSound()
	{
		AudioSource.PlayClipAtPoint(poopSound, transform.position);
	}
}
