/*
 * Runs one timed round of the goat game: it counts down the clock, keeps the score and messages on
 * labels, and turns keyboard keys, joystick events and on-screen buttons into calls on the goat
 * singleton. Start sets the starting time and bomb limit from the shared Controller, then Update
 * reads input each frame and, once the loading label is hidden, advances the clock through
 * UpdateTime. When the clock runs out, UpdateTime ends the round a single time, ragdolls the goat
 * and submits the score. One bomb can be placed, and the next only after TogglePlaceBomb
 * re-enables placing; other scripts reach this component through the static SharedController
 * accessor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameController : MonoBehaviour
 {
	/********************
	 * Inspector fields *
	 ********************/
	[HideInInspector]
	public bool isUsingControls;
	public UILabel scoreLabel;
	public UILabel timeLabel;
	public UILabel msgLabel;
	public UILabel bonusLabel;
	public UILabel cheerLabel;
	public UILabel loadingLabel;
	public UILabel countingLabel;
	public GameObject explosionEffect;
	public GameObject goatBomb;
	public GameObject trainGroup;
	public GameObject coinsSprite;
	
	/*********************
	 * Non-public fields *
	 *********************/
	static GameController sharedInstance = null;
	/// <summary>
	/// Seconds left in the round; UpdateTime lowers it every frame, and a negative value is what
	/// ends the round.
	/// </summary>
	float time;          // game time in seconds
	int score;
	/// <summary>
	/// Set in Start to 5, or to -1 when unlimited dynamite is purchased or the pro version is
	/// active.
	/// </summary>
	int maxBombCount;
	/// <summary>
	/// Cleared by PlaceBomb and set again only by TogglePlaceBomb, so each re-enable allows exactly
	/// one new bomb.
	/// </summary>
	private bool canPlaceBomb;
	/// <summary>
	/// Guards the end-of-round work in UpdateTime so the ragdoll and score submission happen once.
	/// </summary>
	bool isTimeUp;
	[HideInInspector]
	public bool createNewTrain;
	
	// ----------------------------------------------
	// Awake
	// ----------------------------------------------
	void Awake()
	{		
		// The first instance to wake wins; any later instance keeps running but SharedController
		// still returns the first.
		if(sharedInstance == null)
			sharedInstance = this;			
	}
	
	// ----------------------------------------------
	// Start
	// ----------------------------------------------
	void Start()
	{
		createNewTrain = false;
		isUsingControls = false;
		canPlaceBomb = true;
		// 210 seconds shows as 03:30 on the time label.
		time = 210.0f; // Default time < 4 mins		
		maxBombCount = 5;
		
		// Without a Controller in the scene the defaults above stay in force.
		if (Controller.SharedController()) {
			int index=Controller.SharedController().missionNumber;
			string locationData = string.Empty;
			// Mission numbers outside 1 to 6 leave locationData empty.
			switch (index) {
			case 1:
				locationData="Deers";
				break;
			case 2:
				locationData="Sheep";
				break;
			case 3:
				locationData="Horses";
				break;
			case 4:
				locationData="Bears";				
				break;
			case 5:
				locationData="Peoples";
				break;
			case 6:
				locationData="Living Objects";
				break;
			
			}
			
			// Either option raises the round to 300 seconds (05:00) and sets the bomb limit to -1.
			if (Controller.SharedController().IsUnlimitedDynamitePurchased() || Controller.SharedController().isProVersion) {
				time = 300.0f;
				maxBombCount = -1;
				loadingLabel.text = "Loading...";
			}	else {
				loadingLabel.text = "Loading...";
			}
		}
		
		if(coinsSprite)
			coinsSprite.SetActive(false);
		
		// Make sure we are not displaying things that shouldn't be
		if(explosionEffect)
			explosionEffect.SetActive(false);
		
		// Worked example: 210 gives min 3 and sec 30, so the label reads "Time: 03:30".
		int min = (((int)time)/60);
  		int sec = ((int)time)%60;
  		
		string strMin = min.ToString("00");
		string strSec = sec.ToString("00");
		
  		timeLabel.text = "Time: " + strMin + ":" + strSec;
		
		score = 0;
		msgLabel.gameObject.SetActive(false);
		bonusLabel.gameObject.SetActive(false);
		cheerLabel.gameObject.SetActive(false);
		
		// On phones the loading label stays up for up to 7 seconds, and because Update only runs
		// the clock while it is hidden, the countdown waits; elsewhere it is hidden at once so the
		// clock starts on the first frame.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			StartCoroutine(RemoveLoadingLabel());
		} else {
			loadingLabel.gameObject.SetActive(false);
		}
		
		countingLabel.text = string.Empty;	
		
		// The ad call is skipped when no ad manager exists.
		if(AdManager.SharedController())
		{
			AdManager.SharedController().ShowChartboost();
		}
	}
	
	// ----------------------------------------------
	// Update
	// ----------------------------------------------
	void Update()
	{
		// Jump
		if(Input.GetKeyDown(KeyCode.UpArrow) && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding
			&& GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown)
			GoatController.SharedController().Jump();

		// Attack
		if(Input.GetKeyDown(KeyCode.RightArrow) && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding
			&& GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown)
			GoatController.SharedController().Attack();
		
		// The B key goes through the same one-bomb gate as the on-screen bomb button.
		if(Input.GetKeyDown(KeyCode.B))
		{
			PlaceBomb();
		}
		
		// The clock is frozen while the loading label is visible.
		if(!loadingLabel.gameObject.activeSelf)
        	UpdateTime();
	}
	
	// ----------------------------------------------
	// SharedController
	// ----------------------------------------------
	public static GameController SharedController()
	{
		return sharedInstance;
	}
	
	// ----------------------------------------------
	// UpdateScore
	// ----------------------------------------------
	public void UpdateScore(int val,string name)
	{
		// Points only count while time is still positive and for positive values; a name
		// containing "coin" is shown alone, otherwise e.g. name "Sheep" with val 20 shows "Sheep
		// +20".
		if (time>0 && val>0) {
			if(name.Contains("coin"))
			{
				bonusLabel.text = name;		
			}	else {
				bonusLabel.text = name + " +" + val;
			}	
			
			score += val;
			scoreLabel.text = "Score: " + score;
			
			bonusLabel.gameObject.SetActive(true);
			// Each call starts its own one-second hide, so an older timer can hide the label
			// sooner than a second after a newer bonus.
			StartCoroutine(HideBonus());
		}
	}
	
	// ----------------------------------------------
	// IncreaseTime
	// ----------------------------------------------
	public void IncreaseTime()
	{
		// Adds 30 seconds with no upper cap.
		time += 30.0f;
		msgLabel.text = "Time Extended";
		// Turning the label off and on restarts it even if a message is already showing.
		msgLabel.gameObject.SetActive(false);
		msgLabel.gameObject.SetActive(true);
		StartCoroutine(HideMsgLabel());
	}
	
	// ----------------------------------------------
	// DecreaseTime
	// ----------------------------------------------
	public void DecreaseTime()
	{
		// Clamped at zero; on the next frame UpdateTime takes it below zero and the round ends.
		time -= 10.0f;
		if (time<0) { time=0;}
		
		msgLabel.text = "Time Reduced";
		msgLabel.gameObject.SetActive(false);
		msgLabel.gameObject.SetActive(true);
		StartCoroutine(HideMsgLabel());
		SoundManager.SharedController().PlayTimeIncrementSound();
	}
	
	// ----------------------------------------------
	// HideMsgLabel
	// ----------------------------------------------
	IEnumerator HideMsgLabel()
	{
		yield return new WaitForSeconds(1.0f);
		msgLabel.gameObject.SetActive(false);
	}
	
	IEnumerator RemoveLoadingLabel() 
	{	
		// The loading label is removed after 7 seconds unless something hid it first.
		yield return new WaitForSeconds(7.0f);
		
		if(loadingLabel.gameObject.activeSelf) 
		{
			loadingLabel.gameObject.SetActive(false);
		}
	}
	
	// ----------------------------------------------
	// HideBonus
	// ----------------------------------------------
	IEnumerator HideBonus()
	{
		yield return new WaitForSeconds(1.0f);
		bonusLabel.gameObject.SetActive(false);
	}
	
	// ----------------------------------------------
	// On_JoystickTouchStart
	// ----------------------------------------------
	void On_JoystickTouchStart(MovingJoystick move)
	{
		// The joystick handlers set this flag while the stick is in use; MoveEnd and TouchUp clear
		// it.
		isUsingControls = true;
	}
	
	// ----------------------------------------------
	// UpdateTime
	// ----------------------------------------------
	void UpdateTime()
	{
		// Frame time is subtracted, so the countdown follows real time.
		time -= Time.deltaTime; 
		
		// Worked example: time 59.9 truncates to 59, giving min 0 and sec 59, shown as "Time:
		// 00:59".
		if(time >= 0.0f) {
  			int min = (((int)time)/60);
  			int sec = ((int)time)%60;
  		
			string strMin = min.ToString("00");
			string strSec = sec.ToString("00");
		
  			timeLabel.text = "Time: " + strMin + ":" + strSec;
		} else  if(!msgLabel.gameObject.activeSelf) {
   			// Reached only when time is negative and the message label is hidden, so a "Time
   			// Extended" or "Time Reduced" message still showing delays the end until HideMsgLabel
   			// clears it.
   			msgLabel.text = "Time is up, Please Restart"; 
   			msgLabel.gameObject.SetActive(true); 
			// A time message shown after the round brings the label back, but the round ends once.
			if(isTimeUp)
				return;
			// Set before the ragdoll and submission so later frames return early above.
			isTimeUp = true;
   			GoatController.SharedController().CreateRagdoll();
			// Without a Controller the score is not recorded or submitted.
			if(Controller.SharedController()) 
			{
				CalculateAndSubmitScore();
			}
		}
	}
	
	// ----------------------------------------------
	// CalculateAndSubmitScore
	// ----------------------------------------------
	public void CalculateAndSubmitScore()
	{
		// A true result from SetScore shows the cheer label and plays the cheer sound.
		bool bSuccess=Controller.SharedController().SetScore(score);
		
		if(bSuccess) {
			cheerLabel.gameObject.SetActive(true);
			SoundManager.SharedController().PlayCheerSound();
		}
		
		// Only positive scores are sent to the leaderboard, and only on iPhone.
		if (score>0) {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				KTGameCenter.SharedCenter().SubmitScore(score, Controller.leaderboardId);
			}	else if(Application.platform == RuntimePlatform.Android) {
			}     
		}
	}
	
	// ----------------------------------------------
	// EndMissions
	// ----------------------------------------------
	public void EndMissions()
	{		
		cheerLabel.text = "Mission Completed";
		cheerLabel.gameObject.SetActive(true);
		SoundManager.SharedController().PlayMissionCompleteSound();
		
		int index=Controller.SharedController().missionNumber;
		// Mission 6 ends the set: day missions unlock levels 3 and 2, otherwise level 4 is
		// unlocked; any other mission unlocks the next number with the same day setting.
		if (index==6) {
			if (Controller.SharedController().isDayMission) {
				Controller.SharedController().UnlockLevel(3);
				Controller.SharedController().UnlockLevel(2);
			}	else {
				Controller.SharedController().UnlockLevel(4);
			}
		} else {
			Controller.SharedController().UnlockMission(Controller.SharedController().isDayMission,index+1);
		}
		
	}
	
	// ----------------------------------------------
	// On_JoystickMoveStart
	// ----------------------------------------------
	void On_JoystickMoveStart(MovingJoystick move)
	{
		// Animation is reapplied on every move event so walking or running follows the stick as it
		// changes.
		ApplyWalkOrRunAnimation(move);
		
		isUsingControls = true;
	}
	
	// ----------------------------------------------
	// On_JoystickMove
	// ----------------------------------------------
	void On_JoystickMove(MovingJoystick move)
	{
		ApplyWalkOrRunAnimation(move);
		
		isUsingControls = true;
	}
	
	// ----------------------------------------------
	// On_JoystickMoveEnd
	// ----------------------------------------------
	void On_JoystickMoveEnd(MovingJoystick move)
	{
		// Don't modify animation when exploding
		if(GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding 
			&& GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown
			&& GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath)
			GoatController.SharedController().BecomeIdle();
		
		// Ending a move clears the flag even when the goat is left exploding or dead.
		isUsingControls = false;
	}
	
	// ----------------------------------------------
	// On_JoystickTap
	// ----------------------------------------------
	void On_JoystickTap(MovingJoystick move)
	{

	}
	
	// ----------------------------------------------
	// On_JoystickDoubleTap
	// ----------------------------------------------
	void On_JoystickDoubleTap(MovingJoystick move)
	{
	
	}

	// ----------------------------------------------
	// On_JoystickTouchUp
	// ----------------------------------------------
	void On_JoystickTouchUp(MovingJoystick move)
	{
		isUsingControls = false;
	}
	
	// ----------------------------------------------
	// On_ButtonDown
	// ----------------------------------------------
	void On_ButtonDown(string buttonName)
	{		
		// The same three guards as ApplyWalkOrRunAnimation: no input while dying or elevating,
		// while the camera is in its starting rotation, or during loading.
		if(GoatController.SharedController().State == GoatController.GoatState.kGoatStateDying || GoatController.SharedController().isElevating)
			return;
		
		if(Camera.main.GetComponent<CameraScript>().startingRotation)
			return;
		
		// During loading, input is blocked unless the goat is exploding, exploding down or dead.
		if(loadingLabel.gameObject.activeSelf && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding 
			&& GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown
			&& GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath)
			return;
		
		// Jump is refused while exploding or dead; the bomb and attack branches do no state check
		// here.
		if(buttonName.Equals("JumpButton") && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding 
			&& GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown
			&& GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath
			)
		{
			GoatController.SharedController().Jump();
		}
		else if(buttonName.Equals("BombButton"))
		{
			PlaceBomb();
		}
		else if(buttonName.Equals("AttackButton"))
		{
			GoatController.SharedController().Attack();
		}
	}
	
	// ----------------------------------------------
	// ApplyWalkOrRunAnimation
	// ----------------------------------------------
	void ApplyWalkOrRunAnimation(MovingJoystick stick)
	{
		if(GoatController.SharedController().State == GoatController.GoatState.kGoatStateDying || GoatController.SharedController().isElevating)
			return;
		
		if(Camera.main.GetComponent<CameraScript>().startingRotation)
			return;
		
		if(loadingLabel.gameObject.activeSelf && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding 
			&& GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown
			&& GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath)
			return;
		
		// A vertical axis of 0.5 or more runs, anything lower, negative included, walks; the stick
		// value is passed through as given.
		if(stick.joystickAxis.y >= 0.50f)
		{
			GoatController.SharedController().Run(stick.joystickValue);			
		}
		else
		{
			GoatController.SharedController().Walk(stick.joystickValue);
		}		
	}
	
	// ----------------------------------------------
	// PlayExplosion
	// ----------------------------------------------
	public void PlayExplosion(GameObject obj)
	{
		// Stopping by name cancels a pending hide from an earlier explosion so the 3-second timer
		// starts over; this works for RemoveExplosion because it is started with the string
		// overload below.
		StopCoroutine("RemoveExplosion");
		StopCoroutine("RemoveExplosive");
		
		GoatController.SharedController().Explode();
		
		// Disabling before moving and re-enabling restarts the effect at the new position.
		explosionEffect.SetActive(false);
	 	explosionEffect.transform.position = obj.transform.position;
	 	explosionEffect.SetActive(true);
	 				
		StartCoroutine("RemoveExplosion", 3.0f);
		// The explosive object is destroyed after 1 second, the effect is hidden after 3.
		StartCoroutine(RemoveExplosive(obj, 1.0f));
	}
	
	// ----------------------------------------------
	// RemoveExplosion
	// ----------------------------------------------
	IEnumerator RemoveExplosion(float delay)
	{
		yield return new WaitForSeconds(delay);
		explosionEffect.SetActive(false);
	}
	
	// ----------------------------------------------
	// RemoveExplosive
	// ----------------------------------------------
	IEnumerator RemoveExplosive(GameObject obj, float delay)
	{
		yield return new WaitForSeconds(delay);
		Destroy(obj);
	}

	// ----------------------------------------------
	// PlaceBomb
	// ----------------------------------------------
	void PlaceBomb()
	{
		if(canPlaceBomb)
		{
			canPlaceBomb = false;
			// The bomb spawns at the goat's position with the prefab's own rotation.
			GameObject obj = Instantiate(goatBomb, GoatController.SharedController().transform.position, goatBomb.transform.rotation) as GameObject;
			obj.GetComponent<GoatBombScript>().Set();
			// StartCount runs every second, first one second after the bomb is placed.
			obj.GetComponent<GoatBombScript>().InvokeRepeating("StartCount",1,1);
			SoundManager.SharedController().PlayPoopSound();
		}
	}
	
	/// <summary>
	/// Clears the counting label one second after it is started.
	/// </summary>
	IEnumerator RemoveMsg() {
		yield return new WaitForSeconds(1.0f);
		countingLabel.text=string.Empty;
	}
	
	/// <summary>
	/// Only ever sets the flag to true, letting PlaceBomb create the next bomb.
	/// </summary>
	public void TogglePlaceBomb()
	{
		canPlaceBomb = true;
	}
}
