/*
 * Base for the game tests: the constructor resets the engine without a save file, collects log
 * lines in a list, makes both ad kinds available, clears the game mode and coins and registers the
 * scenes; Dispose resets again and returns output to the console. Tests run one at a time because
 * they share static engine state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine with the host's scenes and plays through the host's commands.
/// </summary>
public abstract class Play : IDisposable
{
	protected readonly List<string> output = new List<string>();

	protected Play()
	{
		Engine.Reset(null);
		Engine.platform = RuntimePlatform.LinuxPlayer;
		Engine.Output = output.Add;
		AdManager.interstitialAvailable = AdManager.rewardedVideoAvailable = true;
		Controller.gameType = Constants.GameType.kGameNone;
		Controller.ResetCoinsCount();
		Scenes.Register();
	}

	public void Dispose()
	{
		Engine.Reset(null);
		Engine.Output = Console.WriteLine;
	}

	protected void Run(params string[] lines)
	{
		foreach (string line in lines)
			Commands.Run(line);
	}

	protected void StartGame(string mode)
	{
		Engine.LoadScene("MainMenuScene");
		Run("send MainMenu " + mode + "Pressed", "wait 0.2");
		Assert.Equal("GamePlayScene", Application.loadedLevelName);
	}

	protected GameObject Find(string path) { return Commands.Find(path); }
	protected string Text(string path) { return Find(path).GetComponent<Text>().text; }
	protected bool Active(string path) { return Find(path).activeInHierarchy; }
	protected int Count(string line) { return output.Count(l => l == line); }
	/// <summary>
	/// Read through the game controller's Player, so only valid once gameplay has started.
	/// </summary>
	protected Transform Bike { get { return GameController.SharedController().Player.transform; } }
}
