/*
 * Starts real player processes by running player.dll under dotnet and drives them through
 * redirected standard input, covering the LAN and Internet lobbies and a networked fight.
 * Peer.Type records an offset into the output collected so far before it sends commands. Since
 * returns only the text after that offset, and Shows polls it every 50 ms until the text appears
 * or time runs out. Peer.Do joins these steps and fails if a "No " line appears. Each Peer
 * constructor walks its process from the main menu into the multiplayer screen with a name and
 * fighter, and Dispose kills a process that is still running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>A player process on this machine, typed into; its output is read as it comes.</summary>
sealed class Peer : IDisposable
{
	readonly Process process;
	readonly StringBuilder output = new StringBuilder();
	/// <summary>
	/// The output length at the moment commands were last typed. Since reads from this point, so
	/// text from earlier screens cannot satisfy a later wait.
	/// </summary>
	int mark;

	public Peer(string name, string fighter)
	{
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "player.dll"))
		{ RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		process = Process.Start(start);
		// Output arrives through a callback on another thread, so appending and reading both lock
		// the builder.
		process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
		process.BeginOutputReadLine();
		// In each call the first argument is the text to wait for after the commands that follow
		// it have been sent.
		Do("Button: Multiplayer", "wait 0.1");
		Do("Button: LAN / Wi-Fi", "click Multiplayer", "type 1 " + name, "click Choose " + fighter + " Character", "click Confirm name + selection");
		Do("Button: Connect", "click LAN / Wi-Fi");
	}

	public void Type(params string[] commands)
	{
		// The mark is set before the commands are written, so none of the output they produce is
		// lost.
		lock (output)
			mark = output.Length;
		foreach (string command in commands)
			process.StandardInput.WriteLine(command);
	}

	/// <summary>Types the commands, each naming what is on screen, then waits until what follows shows the text.</summary>
	public bool Do(string shown, params string[] commands)
	{
		Type(commands);
		// Shows returns as soon as the text appears, so the "No " check covers output only up to
		// that moment.
		return Shows(shown) && !Since().Contains("\nNo ");
	}

	public bool Shows(string text, double seconds = 20)
	{
		// Checks every 50 ms, for up to the given number of seconds (20 by default).
		for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds; Thread.Sleep(50))
			if (Since().Contains(text))
				return true;
		return false;
	}

	string Since()
	{
		lock (output)
			return output.ToString(mark, output.Length - mark);
	}

	/// <summary>
	/// Waits up to 10 seconds for the process to exit.
	/// </summary>
	public bool Exited() { return process.WaitForExit(10000); }

	public void Dispose()
	{
		if (!process.HasExited)
			process.Kill();
	}
}

public class NetworkTests
{
	static void Lobby(Peer host, Peer guest)
	{
		Assert.True(host.Do("Label: Your Server IP 127.0.0.1", "click Start  server"));
		Assert.True(guest.Do("TextField 1: 192.168.", "click Connect"));
		Assert.True(guest.Do("Label: Players in game:", "type 1 127.0.0.1", "click Connect", "wait 0.5"));
	}

	[Fact]
	public void LanPlayersJoinSeeEachOtherAndLeave()
	{
		using (Peer host = new Peer("Ann", "Lion"), guest = new Peer("Ben", "Cyborg"))
		{
			Lobby(host, guest);
			// Each side lists both players with their fighters, and the host also gets a Wagers
			// button.
			Assert.True(guest.Do("Label: Ben using: Cyborg", "wait 0.5"));
			Assert.True(guest.Shows("Label: Ann using: Lion"));
			Assert.True(host.Do("Label: 2 players connected:", "wait 0.1"));
			Assert.True(host.Shows("Label: Ben using: Cyborg") && host.Shows("Button: Wagers"));
			// Disconnect returns the guest to the network choice, and the host's count drops to
			// one player.
			Assert.True(guest.Do("Button: LAN / Wi-Fi", "click Disconnect"));
			Assert.True(host.Do("Label: 1 player connected.", "wait 0.5"));
		}
	}

	[Fact]
	public void ConnectWhereNothingListensLeavesTheScreen()
	{
		using (var guest = new Peer("Ben", "Cyborg"))
		{
			Assert.True(guest.Do("TextField 1: 192.168.", "click Connect"));
			Assert.True(guest.Do("Button: Start server", "type 1 127.0.0.1", "click Connect", "wait 1"));
			Assert.True(guest.Shows("TextField 1: 127.0.0.1"));
		}
	}

	[Fact]
	public void InternetHostIsListedAndItsButtonConnects()
	{
		using (Peer host = new Peer("Ann", "Lion"), guest = new Peer("Ben", "Cyborg"))
		{
			// The host leaves the LAN screen for the Internet one and starts a server there. The
			// guest reaches a list with a Fight! Fight! button that names Ann's fighter.
			Assert.True(host.Do("Button: Confirm amount", "click Return", "click Internet", "click Start  server", "wait 0.5"));
			Assert.True(guest.Do("Button: Fight! Fight!", "click Return", "click Internet", "click Debug server", "wait 0.5"));
			Assert.True(guest.Do("Label: Ann using: Lion", "click Fight! Fight!", "wait 0.5"));
		}
	}

	[Fact]
	public void NetworkedFightEndsWithTheSameResultsOnBoth()
	{
		using (Peer host = new Peer("Ann", "Lion"), guest = new Peer("Ben", "Cyborg"))
		{
			Lobby(host, guest);
			// The host sets 2 rounds and 1 wager, "sings", before starting the fight.
			Assert.True(host.Do("Button: Play game", "wait 0.5", "click Wagers", "type 1 2", "type 2 1", "click Confirm amount", "type 3 sings"));
			Assert.True(host.Do("Button: Back", "click Play game"));
			Assert.True(guest.Do("Button: Back", "wait 0.5"));
			// An empty text is found at once, so these two calls only send the marker commands
			// without waiting.
			host.Do("", "see imagePlayer");
			guest.Do("", "see imageEnemy");
			Assert.True(host.Do("Box: Ben", "wait 1"));
			Assert.True(guest.Do("Box: Ann", "wait 0.1"));
			Assert.True(guest.Shows("Label: Ann") && guest.Shows("Label: Ben"));
			host.Do("", "hold Towards 3");
			Assert.True(guest.Do("RepeatButton: Towards", "hold Towards 3"));
			// Each punch must show the opponent's health group at 190 on both screens. The first
			// check is for Ann after the guest punches, the second for Ben after the host punches.
			Assert.True(guest.Do("Group: 190\nTexture: health\nLabel: Ann", "click Left punch", "wait 1"));
			Assert.True(host.Do("Group: 190\nTexture: health\nLabel: Ann", "wait 0.1"));
			Assert.True(host.Do("Group: 190\nTexture: health\nLabel: Ben", "click Right punch", "wait 1"));
			Assert.True(guest.Do("Group: 190\nTexture: health\nLabel: Ben", "wait 0.1"));
			bool over = false;
			// Runs up to 80 cycles, each waiting at most 1.5 seconds for the Home button. Only the
			// host punches, so Ann wins every round.
			for (int i = 0; i < 80 && !over; i++)
			{
				guest.Type("hold Towards 0.3");
				host.Type("hold Towards 0.3", "click Left punch", "wait 0.5");
				over = host.Shows("Button: Home", 1.5);
			}
			Assert.True(over);
			foreach (Peer peer in new[] { host, guest })
				Assert.True(peer.Do("Box: Winner: Ann with 2 win(s)\nBox: Round 1: Ann\nBox: Round 2: Ann", "wait 0.5") && peer.Shows("Box: 1. Ben does sings"));
			Assert.True(host.Do("Button: Multiplayer", "click Home"));
			Assert.True(guest.Do("Button: Multiplayer", "wait 0.5"));
		}
	}

	[Fact]
	public void APeerThatLeavesSendsTheOtherToTheMenu()
	{
		using (Peer host = new Peer("Ann", "Lion"), guest = new Peer("Ben", "Cyborg"))
		{
			Lobby(host, guest);
			host.Do("Button: Play game", "wait 0.5", "click Wagers", "type 1 1", "click Confirm amount");
			Assert.True(host.Do("Button: Back", "click Play game"));
			Assert.True(guest.Do("Button: Back", "wait 0.5"));
			// The guest quits, and its process must exit within 10 seconds. The host is then
			// expected back at the main menu.
			guest.Do("", "quit");
			Assert.True(guest.Exited());
			Assert.True(host.Do("Button: Multiplayer", "wait 1"));
		}
	}
}
