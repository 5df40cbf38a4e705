using UnityEngine;
using System.Collections;

// On the main camera: the opening camera turn, during which the goat takes no input.
public class CameraScript : MonoBehaviour
{
	public float startingRotationTime = 2.0f;
	[HideInInspector]
	public bool startingRotation;
	
	IEnumerator Start()
	{
		startingRotation = true;
		yield return new WaitForSeconds(startingRotationTime);
		startingRotation = false;
	}
}
