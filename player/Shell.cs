// Stand-in for Unity's player: a person's input as typed commands, and what the GUI drew.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public class Shell
{
	public const string Help = "Commands: click LABEL [N], hold LABEL SECONDS, type N TEXT, see TAG, lose TAG, wait SECONDS, look, quit";
	readonly TextWriter output;
	readonly Action<float> advance;

	/// <param name="advance">Runs the frames of the given number of seconds.</param>
	public Shell(TextWriter output, Action<float> advance)
	{
		this.output = output;
		this.advance = advance;
	}

	/// <summary>Carries out one command line; false once the program is to end.</summary>
	public bool Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		int split = rest.LastIndexOf(' ');
		string head = split > 0 ? rest.Substring(0, split) : rest, last = split > 0 ? rest.Substring(split + 1) : "";
		int n;
		float seconds;
		switch (words[0])
		{
			case "click":
				bool counted = int.TryParse(last, out n);
				string label = counted ? head : rest;
				if (!GUI.Press(label, counted ? n : 1))
					return Say("No button \"" + label + "\" on screen.");
				break;
			case "hold":
				if (!float.TryParse(last, out seconds) || !GUI.Hold(head))
				{
					GUI.Release();
					return Say("No repeat button \"" + head + "\" on screen, or no time given.");
				}
				advance(seconds);
				GUI.Release();
				break;
			case "type":
				words = rest.Split(new[] { ' ' }, 2);
				if (!int.TryParse(words[0], out n) || !GUI.Type(n, words.Length > 1 ? words[1] : ""))
					return Say("No text field " + words[0] + " on screen.");
				break;
			case "see":
			case "lose":
				GameObject marker = GameObject.FindWithTag(rest);
				if (!marker || !marker.GetComponent<TrackableBehaviour>())
					return Say("No marker tagged \"" + rest + "\".");
				marker.GetComponent<TrackableBehaviour>().ReportStatus(words[0] == "see" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
				break;
			case "wait":
				if (!float.TryParse(rest, out seconds))
					return Say("wait SECONDS");
				advance(seconds);
				break;
			case "look":
				foreach (Renderer r in UnityEngine.Object.FindObjectsOfType(typeof(Renderer)).Cast<Renderer>().Where(r => r.enabled))
				{
					Animation a = r.animation;
					AnimationState clip = a ? a.clips.FirstOrDefault(c => a.IsPlaying(c.name)) : null;
					output.WriteLine("{0} [{1}] at {2} facing {3}{4}", r.name, r.tag, r.transform.position, r.transform.forward, clip != null ? " playing " + clip.name : "");
				}
				return true;
			case "quit":
				Application.Quit();
				return false;
			default:
				return Say(Help);
		}
		advance(0.1f);
		Print();
		return !Engine.quit;
	}

	bool Say(string text)
	{
		output.WriteLine(text);
		return true;
	}

	/// <summary>Writes each control the last frame drew, in draw order; text fields with their number.</summary>
	public void Print()
	{
		int field = 0;
		output.WriteLine("--");
		foreach (Control c in GUI.drawn)
			output.WriteLine(c.kind == "TextField" ? "TextField " + ++field + ": " + c.text : c.ToString());
	}
}
