/*
 * Builds a scene shaped as GameController needs and plays it from standard input, printing the
 * shown labels and the goat after each line. A first zero-length frame runs every Start. After
 * that, each line becomes timed frames, a key frame, a message to GameController's object, or a
 * reflected call to a public GameController method.
 */
using UnityEngine;
using System;
using System.Reflection;

// The host's part: builds the scene that GameController expects and plays the round from typed lines.
public static class Program
{
	// Arguments: [mission 1-6] [day|night] [platform]
	public static GameController BuildScene(string[] args)
	{
		Application.platform = args.Length > 2 ? (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[2]) : RuntimePlatform.LinuxPlayer;
		Controller controller = new GameObject("Controller").AddComponent<Controller>();
		controller.missionNumber = args.Length > 0 ? int.Parse(args[0]) : 1;
		// Only the exact word night makes a night mission; a missing or other second argument
		// gives day.
		controller.isDayMission = args.Length < 2 || args[1] != "night";
		new GameObject("AdManager").AddComponent<AdManager>();
		SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
		sound.timeIncrementSound = new AudioClip { name = "timeIncrement" };
		sound.cheerSound = new AudioClip { name = "cheer" };
		sound.missionCompleteSound = new AudioClip { name = "missionComplete" };
		sound.poopSound = new AudioClip { name = "poop" };
		// Controller, AdManager, SoundManager and the goat come first, so their SharedController
		// instances exist when GameController's Awake runs.
		new GameObject("Goat").AddComponent<GoatController>();
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraScript>();
		GameController game = new GameObject("GameController").AddComponent<GameController>();
		game.scoreLabel = Label("Score: 0");
		game.timeLabel = Label("");
		game.msgLabel = Label("");
		game.bonusLabel = Label("");
		game.cheerLabel = Label("New Best Score");
		game.loadingLabel = Label("");
		game.countingLabel = Label("");
		game.explosionEffect = new GameObject("Explosion");
		game.goatBomb = new GameObject("GoatBomb");
		// The template carries GoatBombScript so that its Instantiate copies do too; the template
		// itself stays in the scene.
		game.goatBomb.AddComponent<GoatBombScript>();
		game.coinsSprite = new GameObject("Coins");
		return game;
	}

	static UILabel Label(string text)
	{
		UILabel label = new GameObject("Label").AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	public static void Main(string[] args)
	{
		GameController game = BuildScene(args);
		Engine.RunFrame(0);
		Show(game);
		string line;
		while((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ');
			KeyCode key;
			// Enum.TryParse also accepts numbers such as 7, which IsDefined then rejects; an On_
			// line with one more word sends that word as a string, and with two it sends a
			// joystick.
			if(words[0] == "wait")
				Wait(float.Parse(words[1]));
			else if(Enum.TryParse(words[0], out key) && Enum.IsDefined(typeof(KeyCode), key))
				Engine.RunFrame(0.1f, key);
			else if(words[0].StartsWith("On_"))
				game.gameObject.SendMessage(words[0], words.Length == 2 ? words[1] : (object)Stick(float.Parse(words[1]), float.Parse(words[2])));
			else
				Call(game, line.Trim());
			Show(game);
		}
	}

	// Frames of 0.1 s for that long.
	public static void Wait(float seconds)
	{
		// Rounds to whole frames: 0.5 s is five frames of 0.1 s, and 0.04 s runs none.
		for(int frames = (int)Math.Round(seconds / 0.1f); frames > 0; frames--)
			Engine.RunFrame(0.1f);
	}

	// The joystick at (x, y), as EasyTouch sends it.
	public static MovingJoystick Stick(float x, float y)
	{
		return new MovingJoystick { joystickAxis = new Vector2(x, y), joystickValue = new Vector2(x, y) };
	}

	// A public GameController method, as the game's other scripts call it; the last argument takes the rest of the line.
	static void Call(GameController game, string line)
	{
		MethodInfo method = typeof(GameController).GetMethod(line.Split(' ')[0]);
		if(method == null)
		{
			Console.WriteLine("no such command: " + line);
			return;
		}
		ParameterInfo[] parameters = method.GetParameters();
		// Splitting into one piece more than there are parameters leaves the rest of the line in
		// the last piece: UpdateScore 10 gold coin gives 10 and "gold coin".
		string[] words = line.Split(new char[] { ' ' }, parameters.Length + 1);
		object[] values = new object[parameters.Length];
		for(int i = 0; i < values.Length; i++)
			values[i] = Convert.ChangeType(words[i + 1], parameters[i].ParameterType);
		method.Invoke(game, values);
	}

	// Prints the labels shown, the goat, and the explosion while it shows.
	static void Show(GameController game)
	{
		string shown = "";
		foreach(UILabel label in new UILabel[] { game.timeLabel, game.scoreLabel, game.msgLabel, game.bonusLabel, game.cheerLabel, game.loadingLabel, game.countingLabel })
			if(label.gameObject.activeSelf && label.text != "")
				shown += "[" + label.text + "] ";
		GoatController goat = GoatController.SharedController();
		shown += "goat " + goat.State + " at " + goat.transform.position;
		if(game.explosionEffect.activeSelf)
			shown += ", explosion at " + game.explosionEffect.transform.position;
		Console.WriteLine(shown);
	}
}
