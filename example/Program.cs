// The host: starts the stats server stand-in, loads the title scene and runs the game's frames at the
// frame rate, taking the player's input as lines on standard input. Between commands nothing runs.
//   press KEY / release KEY   hold a key down / let it go (KeyCode names: Space, RightArrow, P...)
//   hold KEY N                hold a key for N frames, then let it go
//   tap KEY                   press a key for one frame
//   click NAME                click a UI button by its object name (sends it OnClick)
//   clickat X Y               click at a screen point, for the OnGUI buttons
//   wait N / seconds S        run N frames / S seconds of frames
//   where                     the level loaded, the knight's position, the deaths, the buttons shown
//   quit
using System;
using System.Diagnostics;
using UnityEngine;

public static class Program {
	static Stopwatch clock = Stopwatch.StartNew();

	public static void Main() {
		string port = Environment.GetEnvironmentVariable("STATS_PORT");
		StatsServer server = StatsServer.Start(int.Parse(string.IsNullOrEmpty(port) ? "8090" : port));
		Environment.SetEnvironmentVariable("STATS_URL", server.BaseUrl);
		Console.WriteLine("Stats server at " + server.BaseUrl);

		Scenes.Register();
		Host.LoadScene(0);
		string line;
		while (!Host.quitRequested && (line = Console.ReadLine()) != null) {
			string[] word = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (word.Length == 0 || word[0].StartsWith("#"))
				continue;
			if (word[0] == "quit")
				break;
			try {
				Run(word);
			} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
				Console.WriteLine("? " + line + " (" + e.Message + ")");
			}
		}
		server.Stop();
	}

	static void Run(string[] word) {
		switch (word[0]) {
		case "press": Host.Press(Key(word[1])); break;
		case "release": Host.Release(Key(word[1])); break;
		case "hold":
			Host.Press(Key(word[1]));
			Frames(int.Parse(word[2]));
			Host.Release(Key(word[1]));
			break;
		case "tap":
			Host.Press(Key(word[1]));
			Frames(1);
			Host.Release(Key(word[1]));
			break;
		case "click":
			string name = string.Join(" ", word, 1, word.Length - 1);
			GameObject button = GameObject.Find(name);
			if (button)
				button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			else
				Console.WriteLine("No button named " + name + " is shown");
			break;
		case "clickat":
			Host.click = new Vector2(float.Parse(word[1]), float.Parse(word[2]));
			Frames(1);
			Host.click = null;
			break;
		case "wait": Frames(int.Parse(word[1])); break;
		case "seconds": Frames((int)Math.Ceiling(float.Parse(word[1]) / Host.frameTime)); break;
		case "where": Where(); break;
		default: Console.WriteLine("? " + string.Join(" ", word)); break;
		}
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	// Frames keep to the frame rate, so the stats server's answers arrive in game time as they would.
	static void Frames(int count) {
		for (int i = 0; i < count && !Host.quitRequested; i++) {
			double next = clock.Elapsed.TotalSeconds + Host.frameTime;
			Host.Frame();
			double left = next - clock.Elapsed.TotalSeconds;
			if (left > 0)
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(left));
		}
	}

	static void Where() {
		GameObject knight = GameObject.FindWithTag("Player");
		Console.WriteLine("Level " + Application.loadedLevel + " (" + Application.loadedLevelName + "), knight "
			+ (knight ? knight.transform.position.ToString() : "none") + ", deaths in level " + MainController.deathsInLevel
			+ ", total " + MainController.totalDeaths);
		var shown = new System.Collections.Generic.List<string>();
		foreach (UIButtonKeys b in UnityEngine.Object.FindObjectsOfType(typeof(UIButtonKeys)))
			shown.Add(b.name);
		if (shown.Count > 0)
			Console.WriteLine("Buttons shown: " + string.Join(", ", shown));
	}
}
