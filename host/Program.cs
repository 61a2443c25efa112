/*
 * Starts the game without a real engine and drives it from standard input, one command a line.
 * Main resets the engine, reading preferences from prefs.txt, and can take a RuntimePlatform name
 * from its first argument. It then registers the scenes and loads the splash scene. After that it
 * passes each input line to Commands.Run until the game quits or the input ends. Run splits a line
 * into words and dispatches on the first word. It logs any failure instead of throwing, and
 * flushes the engine after every command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host program: it does the engine's part. It loads the splash scene and then reads a
/// player's commands from standard input, one a line (see README).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// Reset clears the registered scenes and prefabs, so it must come before Scenes.Register,
		// or the scenes would be wiped.
		Engine.Reset("prefs.txt");
		if (args.Length > 0)
			Engine.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[0]);
		if (Engine.platform == RuntimePlatform.IPhonePlayer)
			Engine.operatingSystem = "iPhone OS 17.0";
		Scenes.Register();
		Engine.LoadScene("SplashScene");
		string line;
		// HasQuit is tested before reading, so no further line is consumed once a command has
		// quit.
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
			Commands.Run(line);
		// When input ends without a quit, one is sent, so the quit path still runs and destroys
		// the remaining objects.
		if (!Engine.HasQuit)
			Commands.Run("quit");
	}
}

public static class Commands
{
	class CommandError : Exception
	{
		public CommandError(string message) : base(message) { }
	}

	public static void Run(string line)
	{
		List<string> words = Split(line);
		if (words.Count == 0)
			return;
		try
		{
			switch (words[0])
			{
				// Form: send Object Method arg…; every word from the fourth on is passed as a
				// string argument.
				case "send": Send(Find(Word(words, 1)), Word(words, 2), words.Skip(3).ToList()); break;
				case "touch":
				case "untouch": Engine.Touch(Active(Word(words, 1)), Find(Word(words, 2)), words[0] == "touch"); break;
				case "hit": Engine.Hit(Active(Word(words, 1)), Find(Word(words, 2))); break;
				case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Word(words, 1))); break;
				// Invariant culture keeps "0.5" valid whatever the machine's locale; Engine.Run
				// turns 1 second into 30 frames.
				case "wait": Engine.Run(float.Parse(Word(words, 1), CultureInfo.InvariantCulture)); break;
				case "show": Show(); break;
				case "quit": Application.Quit(); break;
				default: throw new CommandError("unknown command: " + words[0]);
			}
		}
		catch (Exception e)
		{
			// Messages from CommandError are printed bare; any other exception, such as a failed
			// parse, gets an "error: " prefix.
			Engine.Log((e is CommandError ? "" : "error: ") + e.Message);
		}
		// Flush runs even after a failed command, so destroys and scene loads it requested still
		// take effect.
		Engine.Flush();
	}

	/// <summary>An object by name, or by a path Parent/Child; active ones first.</summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		// OrderBy is stable and false sorts before true, so an active match wins; among equals,
		// engine order decides. For example, "HUD/CashLabel" finds HUD, then its child CashLabel.
		Transform found = Engine.Objects.Where(o => o.name == names[0]).OrderBy(o => !o.activeInHierarchy)
			.Select(o => o.transform).FirstOrDefault();
		foreach (string name in names.Skip(1))
			found = found == null ? null : found.Find(name);
		if (found == null)
			throw new CommandError("unknown object: " + path);
		return found.gameObject;
	}

	static GameObject Active(string path)
	{
		GameObject o = Find(path);
		if (!o.activeInHierarchy)
			throw new CommandError(path + " is not active");
		return o;
	}

	static void Send(GameObject target, string method, List<string> args)
	{
		bool sent = false;
		foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
		{
			// The search continues past the first match, so every component with a fitting method
			// receives the call.
			MethodInfo m = Engine.Method(component, method, args.Count);
			if (m == null)
				continue;
			ParameterInfo[] parameters = m.GetParameters();
			// Each string is converted to the parameter's type; a failed conversion throws and is
			// logged as an error.
			object[] values = args.Select((a, i) => Convert.ChangeType(a, parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray();
			Engine.Call(component, m, values);
			sent = true;
		}
		if (!sent)
			throw new CommandError("no method " + method + " with " + args.Count + " arguments on " + target.name);
	}

	static void Show()
	{
		foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			Text text = o.GetComponent<Text>();
			if (text)
				Engine.Log(o.name + ": " + text.text.Replace("\n", " / "));
			if (Scenes.panels.Contains(o))
				Engine.Log("panel: " + o.name);
		}
		GameObject bike = GameObject.FindGameObjectWithTag("Player");
		if (bike)
			Engine.Log("bike: " + bike.transform.position);
		if (Camera.main)
			Engine.Log("camera: " + Camera.main.transform.position);
	}

	static string Word(List<string> words, int index)
	{
		if (index >= words.Count)
			throw new CommandError("missing argument to " + words[0]);
		return words[index];
	}

	/// <summary>Words split at spaces; "quoted text" is one word.</summary>
	static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		StringBuilder word = null;
		bool quoted = false;
		// The appended space closes the last word without extra code after the loop.
		foreach (char c in line.Trim() + " ")
		{
			if (c == '"')
			{
				quoted = !quoted;
				// A quote always starts a word, so "" on its own yields one empty word.
				word = word ?? new StringBuilder();
			}
			else if (c == ' ' && !quoted)
			{
				if (word != null)
					words.Add(word.ToString());
				word = null;
			}
			else
				(word = word ?? new StringBuilder()).Append(c);
		}
		return words;
	}
}
