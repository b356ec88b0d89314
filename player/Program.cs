// Stand-in for Unity's player: starts level 0 (or the scene named on the command line), runs frames
// in real time at 30 per second, and carries out the commands read from standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	const float FrameTime = 1 / 30f;

	public static int Main(string[] args)
	{
		Levels.Register();
		int level = args.Length > 0 ? Engine.LevelIndex(args[0]) : 0;
		if (level < 0)
		{
			Console.Error.WriteLine("No scene named " + args[0]);
			return 1;
		}
		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		var clock = Stopwatch.StartNew();
		double next = 0;
		Action tick = () =>
		{
			Engine.Frame(FrameTime);
			next += FrameTime;
			int sleep = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
			if (sleep > 0)
				Thread.Sleep(sleep);
		};
		var shell = new Shell(Console.Out, seconds =>
		{
			for (int i = 0; i < Math.Round(seconds / FrameTime) && !Engine.quit; i++)
				tick();
		});
		Engine.Start(level);
		tick();
		Console.WriteLine(Shell.Help);
		shell.Print();
		string command;
		while (!Engine.quit && !lines.IsCompleted)
		{
			if (lines.TryTake(out command))
				shell.Run(command);
			else
				tick();
		}
		Network.Disconnect();
		return 0;
	}
}
