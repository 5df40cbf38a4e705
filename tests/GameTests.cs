using UnityEngine;
using Xunit;
using static GoatController.GoatState;

// The stand-in engine's state is static: these tests stay in one class, which xunit runs one at a time.
public class GameTests
{
	GoatController goat;

	public GameTests()
	{
		PlayerPrefs.DeleteAll();
	}

	// The example's scene, after its first frame.
	GameController Play(params string[] args)
	{
		// Unloading first destroys the last test's objects, so the singletons' Awake checks, which
		// treat destroyed instances as null, take the new ones.
		Engine.UnloadScene();
		GameController game = Program.BuildScene(args);
		// A zero-length frame runs every Start without moving the clock.
		Engine.RunFrame(0);
		goat = GoatController.SharedController();
		return game;
	}

	static void Send(GameController game, string message, object value)
	{
		game.gameObject.SendMessage(message, value);
	}

	static GameObject Bomb()
	{
		// Instantiate names copies after the template plus (Clone); destroyed copies test false
		// and are skipped.
		return Engine.objects.Find(obj => obj && obj.name == "GoatBomb(Clone)");
	}

	[Fact]
	public void RoundStartsAt0330Or0500WithUnlimitedDynamiteOrPro()
	{
		GameController game = Play();
		Assert.Equal("Time: 03:30", game.timeLabel.text);
		Assert.False(game.msgLabel.gameObject.activeSelf || game.bonusLabel.gameObject.activeSelf || game.cheerLabel.gameObject.activeSelf);
		PlayerPrefs.SetInt("UnlimitedDynamite", 1);
		Assert.Equal("Time: 05:00", Play().timeLabel.text);
		PlayerPrefs.DeleteAll();
		Engine.UnloadScene();
		game = Program.BuildScene(new string[0]);
		// Set between building and the first frame, so it is in place before any Start runs.
		Controller.SharedController().isProVersion = true;
		Engine.RunFrame(0);
		Assert.Equal("Time: 05:00", game.timeLabel.text);
	}

	[Fact]
	public void ClockCountsDownToTimeUpAndWaitsForTheLoadingLabelOnIPhone()
	{
		GameController game = Play();
		game.UpdateScore(10, "Deer");
		Program.Wait(0.5f);
		Assert.Equal("Time: 03:29", game.timeLabel.text);
		// The 0.5 s and 209.7 s waits make 210.2 s, just past the 210 s of 03:30.
		Program.Wait(209.7f);
		Assert.Equal("Time is up, Please Restart", game.msgLabel.text);
		Assert.Equal(kGoatStateDying, goat.State);
		// One more second is the goat's stateTime, which turns dying into death.
		Program.Wait(1);
		Assert.Equal(kGoatStateDeath, goat.State);
		Assert.Equal(10, PlayerPrefs.GetInt("BestScore"));
		Assert.True(game.cheerLabel.gameObject.activeSelf);

		game = Play("1", "day", "IPhonePlayer");
		// On iPhone the loading label is still up at 6.5 s with the clock unmoved; by 7.8 s it is
		// gone and a second has counted.
		Program.Wait(6.5f);
		Assert.True(game.loadingLabel.gameObject.activeSelf);
		Assert.Equal("Time: 03:30", game.timeLabel.text);
		Program.Wait(1.3f);
		Assert.False(game.loadingLabel.gameObject.activeSelf);
		Assert.Equal("Time: 03:29", game.timeLabel.text);
	}

	[Fact]
	public void ScoreAddsUpAndTheBonusShowsForASecond()
	{
		GameController game = Play();
		game.UpdateScore(10, "Deer");
		Assert.Equal("Deer +10", game.bonusLabel.text);
		game.UpdateScore(5, "gold coin");
		game.UpdateScore(0, "Deer");
		Assert.Equal("Score: 15", game.scoreLabel.text);
		Assert.Equal("gold coin", game.bonusLabel.text);
		Assert.True(game.bonusLabel.gameObject.activeSelf);
		Program.Wait(1);
		Assert.False(game.bonusLabel.gameObject.activeSelf);
	}

	[Fact]
	public void TimePickupsExtendOrReduceTheClockButNeverBelowZero()
	{
		GameController game = Play();
		game.IncreaseTime();
		Program.Wait(0.5f);
		Assert.Equal("Time: 03:59", game.timeLabel.text);
		Assert.Equal("Time Extended", game.msgLabel.text);
		Program.Wait(0.5f);
		Assert.False(game.msgLabel.gameObject.activeSelf);
		game.DecreaseTime();
		Program.Wait(0.5f);
		Assert.Equal("Time: 03:48", game.timeLabel.text);
		Assert.Equal("Time Reduced", game.msgLabel.text);
		// Thirty reductions hold the clock at zero, so the one increase after them counts from
		// zero, giving 00:29 after half a second.
		for(int i = 0; i < 30; i++)
			game.DecreaseTime();
		game.IncreaseTime();
		Program.Wait(0.5f);
		Assert.Equal("Time: 00:29", game.timeLabel.text);
	}

	[Fact]
	public void MissionEndUnlocksTheNextMissionOrTheLevels()
	{
		GameController game = Play("2", "night");
		game.EndMissions();
		Assert.Equal("Mission Completed", game.cheerLabel.text);
		Assert.True(game.cheerLabel.gameObject.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("NightMission3"));
		Play("6", "day").EndMissions();
		Assert.Equal(1, PlayerPrefs.GetInt("Level3"));
		Assert.Equal(1, PlayerPrefs.GetInt("Level2"));
		Assert.Equal(0, PlayerPrefs.GetInt("Level4"));
		Play("6", "night").EndMissions();
		Assert.Equal(1, PlayerPrefs.GetInt("Level4"));
	}

	[Fact]
	public void KeysJumpAndAttackUnlessExplodingAndBPlacesABomb()
	{
		Play();
		Engine.RunFrame(0.1f, KeyCode.UpArrow);
		Assert.Equal(kGoatStateJumping, goat.State);
		// A jump lasts the goat's stateTime of 1 s, so waiting it out puts the goat back before
		// the next key.
		Program.Wait(1);
		Engine.RunFrame(0.1f, KeyCode.RightArrow);
		Assert.Equal(kGoatStateAttacking, goat.State);
		Program.Wait(1);
		goat.Explode();
		// While the goat is exploding, the jump and attack keys change nothing, but B still places
		// a bomb, as checked after the explosion's second part.
		Engine.RunFrame(0.1f, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.B);
		Assert.Equal(kGoatStateExploding, goat.State);
		Program.Wait(1);
		Engine.RunFrame(0.1f, KeyCode.UpArrow, KeyCode.RightArrow);
		Assert.Equal(kGoatStateExplodingDown, goat.State);
		Assert.True(Bomb());
	}

	[Fact]
	public void JoystickRunsOrWalksAndReleaseMakesTheGoatIdle()
	{
		GameController game = Play();
		Send(game, "On_JoystickMove", Program.Stick(0, 1));
		// Within CameraScript's 2 s opening turn, the move marks the controls as in use but the
		// goat stays idle.
		Assert.Equal(kGoatStateIdle, goat.State);
		Assert.True(game.isUsingControls);
		Program.Wait(2);
		Send(game, "On_JoystickMove", Program.Stick(0, 0.5f));
		Assert.Equal(kGoatStateRunning, goat.State);
		Program.Wait(1);
		// A stick value of 0.5 times runSpeed 6 over ten frames of 0.1 s gives z = 3.
		Assert.Equal(3, goat.transform.position.z, 3);
		Send(game, "On_JoystickMove", Program.Stick(0, 0.4f));
		Assert.Equal(kGoatStateWalking, goat.State);
		Send(game, "On_JoystickMoveEnd", Program.Stick(0, 0));
		Assert.Equal(kGoatStateIdle, goat.State);
		Assert.False(game.isUsingControls);
		Send(game, "On_JoystickTouchStart", Program.Stick(0, 0));
		Assert.True(game.isUsingControls);
		Send(game, "On_JoystickTouchUp", Program.Stick(0, 0));
		Assert.False(game.isUsingControls);
	}

	[Fact]
	public void ButtonsAreIgnoredWhileLoadingOrDying()
	{
		GameController game = Play("1", "day", "IPhonePlayer");
		Program.Wait(2.5f);
		Send(game, "On_ButtonDown", "JumpButton");
		Assert.Equal(kGoatStateIdle, goat.State);
		Program.Wait(5);
		Send(game, "On_ButtonDown", "JumpButton");
		Assert.Equal(kGoatStateJumping, goat.State);
		Program.Wait(1);
		Send(game, "On_ButtonDown", "AttackButton");
		Assert.Equal(kGoatStateAttacking, goat.State);
		Send(game, "On_ButtonDown", "BombButton");
		Assert.True(Bomb());
		goat.CreateRagdoll();
		Send(game, "On_ButtonDown", "JumpButton");
		Send(game, "On_ButtonDown", "AttackButton");
		Assert.Equal(kGoatStateDying, goat.State);
	}

	[Fact]
	public void OneBombCountsDownAndExplodesWhereItWasPlaced()
	{
		GameController game = Play();
		Program.Wait(2);
		Send(game, "On_JoystickMove", Program.Stick(1, 0));
		Program.Wait(1);
		Send(game, "On_JoystickMoveEnd", Program.Stick(0, 0));
		Engine.RunFrame(0.1f, KeyCode.B);
		GameObject bomb = Bomb();
		Engine.RunFrame(0.1f, KeyCode.B);
		// Two means the template and one copy, so the second B press, made while the first bomb
		// counts, placed none.
		Assert.Equal(2, Engine.objects.FindAll(obj => obj.GetComponent<GoatBombScript>()).Count);
		Assert.Equal("(2.0, 0.0, 0.0)", bomb.transform.position.ToString());
		foreach(string count in new string[] { "3", "2", "1" })
		{
			Program.Wait(1);
			Assert.Equal(count, game.countingLabel.text);
		}
		Assert.Equal("(2.0, 0.0, 0.0)", game.explosionEffect.transform.position.ToString());
		Assert.True(game.explosionEffect.activeSelf);
		Assert.Equal(kGoatStateExploding, goat.State);
		Program.Wait(1);
		// Destroyed objects test false, so this checks that the placed bomb is gone.
		Assert.False(bomb);
		Assert.Equal("", game.countingLabel.text);
		Program.Wait(2);
		Assert.False(game.explosionEffect.activeSelf);
		Engine.RunFrame(0.1f, KeyCode.B);
		Assert.True(Bomb());
	}

	// The rules under the jobs.
	[Fact]
	public void BestScoreIsBeatenOnlyByAHigherOne()
	{
		Play();
		Controller controller = Controller.SharedController();
		Assert.True(controller.SetScore(10));
		Assert.False(controller.SetScore(10));
		Assert.True(controller.SetScore(11));
		Assert.Equal(11, PlayerPrefs.GetInt("BestScore"));
	}

	[Fact]
	public void TimedStatesEndOnlyIfTheGoatIsStillInThem()
	{
		Play();
		goat.Walk(new Vector2(1, 0));
		goat.Jump();
		Program.Wait(1);
		Assert.Equal(kGoatStateWalking, goat.State);
		// An attack halfway through a jump goes back to walking: StateBefore passes over the jump,
		// and the jump's routine stops because the state is no longer jumping.
		goat.Jump();
		Program.Wait(0.5f);
		goat.Attack();
		Program.Wait(1);
		Assert.Equal(kGoatStateWalking, goat.State);
		goat.Explode();
		Program.Wait(1);
		// Explode steps through exploding, exploding down and idle, one second each.
		Assert.Equal(kGoatStateExplodingDown, goat.State);
		Program.Wait(1);
		Assert.Equal(kGoatStateIdle, goat.State);
		goat.Jump();
		// Running before the jump's second ends makes the jump's routine stop, so the goat keeps
		// running.
		goat.Run(new Vector2(0, 1));
		Program.Wait(1);
		Assert.Equal(kGoatStateRunning, goat.State);
	}
}
