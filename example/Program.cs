using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// The engine's part: it loads the first scene, builds each level the game loads, advances frames,
/// feeds the typed commands and prints what the screen shows after each.
/// </summary>
public static class Program
{
	const string HELP = "commands: click <object> | key <KeyCode> | swipe left|right | wait <frames> | send <object> <message> [true|false] | quit";

	// Played when standard input gives nothing.
	static readonly string[] demo = {
		"swipe left", "click PurchaseButton", "click PurchaseOK", "click NotificationPopup",
		"click AttendanceClose", "key Escape", "key Escape", "click QuitCancel", "swipe right",
		"click StartButton", "wait 60",
	};

	static bool quit;

	public static void Main(string[] args)
	{
		EngineHost.LevelLoaded += OnLevelLoaded;

		StartFirstScene(Environment.GetEnvironmentVariable("GAME_BUNDLE_ADDRESS"));
		EngineHost.Run(10);
		Print();
		Console.WriteLine(HELP);

		bool typed = false;
		string line;
		while (!Done() && null != (line = Console.ReadLine()))
		{
			typed = true;
			Execute(line);
		}

		for (int i = 0; !typed && !Done() && i < demo.Length; ++i)
		{
			Execute(demo[i]);
		}
	}

	/// <summary>
	/// The first scene holds the start component and the log viewer. Frames go on, at the engine's
	/// pace, until the start has loaded its first level (and so is gone) or shows its error, as a
	/// download takes time.
	/// </summary>
	public static void StartFirstScene(string bundleAddress)
	{
		GameStarter starter = new GameObject("Start").AddComponent<GameStarter>();
		starter.bundleAddress = bundleAddress;
		GameObject reporter = new GameObject("Reporter");
		reporter.AddComponent<Reporter>();
		reporter.AddComponent<ReporterGUI>();
		reporter.AddComponent<ReporterMessageReceiver>();
		while (null != starter && null == UnityEngine.Object.FindObjectOfType<NotificationPopup>())
		{
			EngineHost.Step();
			Thread.Sleep(1000 / 30);
		}
	}

	static bool Done()
	{
		return quit || EngineHost.QuitRequested;
	}

	/// <summary>
	/// The old level's objects go at the end of this frame; the new level's are built now.
	/// </summary>
	static void OnLevelLoaded(string name)
	{
		Console.WriteLine("== level " + name + " ==");
		if ("Lobby" == name)
		{
			LobbyLevel.Build();
		}
		else if ("InGame" == name)
		{
			InGameLevel.Build();
		}
	}

	public static void Execute(string line)
	{
		string[] words = line.Trim().Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
		if (0 == words.Length)
		{
			return;
		}

		Console.WriteLine("> " + string.Join(" ", words));
		try
		{
			switch (words[0])
			{
			case "click":
				Send(words[1], "OnClick", null);
				break;
			case "key":
				EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				break;
			case "swipe":
				Swipe("left" == words[1] ? -200f : 200f);
				break;
			case "wait":
				EngineHost.Run(int.Parse(words[1]));
				break;
			case "send":
				// A value goes with the message as the game's input gives it, e.g. `send Vehicle Slide true`.
				Send(words[1], words[2], 3 < words.Length ? (object)bool.Parse(words[3]) : null);
				break;
			case "quit":
				quit = true;
				return;
			default:
				Console.WriteLine(HELP);
				return;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			Console.WriteLine(HELP);
			return;
		}

		EngineHost.Run(3);
		Print();
	}

	/// <summary>
	/// As NGUI's camera: an active input blocker takes the touch, and nothing under it gets it.
	/// </summary>
	static void Send(string objectName, string message, object value)
	{
		GameObject target = GameObject.Find(objectName);
		if (null == target)
		{
			Console.WriteLine("  (no active object '" + objectName + "')");
		}
		else if (null != GameObject.Find(NGUIHelper.INPUT_BLOCKER_NAME))
		{
			Console.WriteLine("  (input blocked)");
		}
		else
		{
			target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// A touch on the character stage that drags sideways and lets go.
	/// </summary>
	static void Swipe(float distance)
	{
		ModelScroller stage = UnityEngine.Object.FindObjectOfType<ModelScroller>();
		if (null == stage)
		{
			Console.WriteLine("  (nothing to swipe)");
			return;
		}

		Send(stage.name, "OnPress", true);
		Send(stage.name, "OnDrag", new Vector2(distance, 0f));
		Send(stage.name, "OnPress", false);
	}

	/// <summary>
	/// The active labels, textures and buttons on screen and the pop-ups open.
	/// </summary>
	static void Print()
	{
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
		{
			if (!string.IsNullOrEmpty(label.text))
			{
				Console.WriteLine("  " + label.name + ": " + label.text);
			}
		}

		foreach (UITexture texture in UnityEngine.Object.FindObjectsOfType<UITexture>())
		{
			if (null != texture.mainTexture)
			{
				Console.WriteLine("  " + texture.name + ": [" + texture.mainTexture.name + "]");
			}
		}

		List<string> buttons = new List<string>();
		foreach (ClickAction button in UnityEngine.Object.FindObjectsOfType<ClickAction>())
		{
			buttons.Add(button.name);
		}
		foreach (LoginButton button in UnityEngine.Object.FindObjectsOfType<LoginButton>())
		{
			buttons.Add(button.name);
		}
		if (0 < buttons.Count)
		{
			Console.WriteLine("  buttons: " + string.Join(", ", buttons));
		}

		List<string> popups = new List<string>();
		foreach (UIPopupBase popup in UnityEngine.Object.FindObjectsOfType<UIPopupBase>())
		{
			popups.Add(popup.name);
		}
		Console.WriteLine("  popups: " + (0 == popups.Count ? "none" : string.Join(", ", popups)));
	}
}
