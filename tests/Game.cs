using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The player's own levels in-process, with its typed commands, stepping frames without waiting.</summary>
public class Game
{
	public const float FrameTime = 1 / 30f;
	public readonly StringWriter output = new StringWriter();
	readonly Shell shell;

	public Game(string scene = "Main menu")
	{
		Levels.Register();
		GUImenu.confirmedUserName = string.Empty;
		GUImenu.selectedPlayableCharacter = null;
		GUImenu.multiplayerGame = false;
		FightCompletion.totalRounds = 1;
		FightCompletion.winners = new string[1];
		FightCompletion.winner = string.Empty;
		FightCompletion.wagers.Clear();
		FightCompletion.wagersPerson.Clear();
		UnityEngine.Random.seed = 7;
		shell = new Shell(output, Run);
		Engine.Start(Engine.LevelIndex(scene));
		Run(0.1f);
	}

	public static void Run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
			Engine.Frame(FrameTime);
	}

	/// <summary>Types the commands; each must name what is on screen. False once the program ends.</summary>
	public bool Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			bool running = shell.Run(command);
			Assert.DoesNotContain("\nNo ", "\n" + output);
			if (!running)
				return false;
		}
		return true;
	}

	/// <summary>Types the commands; the errors that the log gained meanwhile.</summary>
	public string[] ErrorsFrom(params string[] commands)
	{
		long start = File.Exists(Engine.logPath) ? new FileInfo(Engine.logPath).Length : 0;
		Do(commands);
		using (var log = new FileStream(Engine.logPath, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
		{
			log.Seek(start, SeekOrigin.Begin);
			return new StreamReader(log).ReadToEnd().Split('\n').Where(line => line.Contains(" Error: ")).ToArray();
		}
	}

	public static bool Shows(string control) { return GUI.drawn.Any(c => c.ToString() == control); }

	public static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>From the main menu to the single-player setup, named, as Lion.</summary>
	public void ToSetup(string name)
	{
		Do("click Play", "type 1 " + name, "click Choose Lion Character", "click Confirm name + selection");
	}

	/// <summary>From the main menu into the fight, as Lion, with the rounds and wagers (for the loser) given.</summary>
	public void StartFight(string name, int rounds, params string[] wagers)
	{
		ToSetup(name);
		Do("type 1 " + rounds, "type 2 " + wagers.Length, "click Confirm amount");
		for (int i = 0; i < wagers.Length; i++)
			Do("type " + (i + 3) + " " + wagers[i]);
		Do("click Play game");
	}
}
