// Stand-in for Unity's engine: immediate-mode GUI, recorded for the host to print, with the host's
// clicks, held buttons and typing; the assets it draws with; the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class Control
	{
		public string kind, text;
		public Rect rect;
		public override string ToString() { return kind + ": " + Flat(text); }

		/// <summary>The text on one line, its line breaks and runs of spaces made single spaces.</summary>
		internal static string Flat(string text) { return Regex.Replace(text, @"\s+", " ").Trim(); }
	}

	public static class GUI
	{
		public static GUISkin skin;
		static List<Control> drawing = new List<Control>();
		static List<Vector3> groups = new List<Vector3>();
		static string press, held, typed;
		static int pressIndex, typeIndex;

		/// <summary>What the last frame drew, in order.</summary>
		public static List<Control> drawn = new List<Control>();

		/// <summary>The host's input for the next frame: press the n-th control (from 1) whose label reads label.</summary>
		public static bool Press(string label, int n)
		{
			if (drawn.Count(c => c.kind == "Button" && Same(c.text, label)) < n)
				return false;
			press = label;
			pressIndex = n;
			return true;
		}

		/// <summary>Holds the repeat buttons labelled label until Release.</summary>
		public static bool Hold(string label)
		{
			held = label;
			return drawn.Any(c => c.kind == "RepeatButton" && Same(c.text, label));
		}

		public static void Release() { held = null; }

		/// <summary>Types text into the n-th text field (from 1), replacing what it held.</summary>
		public static bool Type(int n, string text)
		{
			if (drawn.Count(c => c.kind == "TextField") < n)
				return false;
			typeIndex = n;
			typed = text;
			return true;
		}

		static bool Same(string text, string label)
		{
			return Control.Flat(text) == Control.Flat(label);
		}

		internal static void Begin()
		{
			drawing = new List<Control>();
			groups.Clear();
		}

		internal static void End()
		{
			drawn = drawing;
			press = typed = null;
		}

		static int Draw(string kind, Rect r, string text)
		{
			foreach (Vector3 g in groups)
			{
				r.x += g.x;
				r.y += g.y;
			}
			drawing.Add(new Control { kind = kind, rect = r, text = text ?? "" });
			return drawing.Count(c => c.kind == kind && (kind == "TextField" || Same(c.text, text)));
		}

		public static bool Button(Rect position, string text)
		{
			if (Draw("Button", position, text) != pressIndex || press == null || !Same(text, press))
				return false;
			press = null;
			return true;
		}

		public static bool RepeatButton(Rect position, string text)
		{
			return Draw("RepeatButton", position, text) == 1 && held != null && Same(text, held);
		}

		public static string TextField(Rect position, string text) { return TextField(position, text, int.MaxValue); }

		public static string TextField(Rect position, string text, int maxLength)
		{
			if (Draw("TextField", position, text) != typeIndex || typed == null)
				return text;
			text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
			typed = null;
			drawing.Last().text = text;
			return text;
		}

		public static void Label(Rect position, string text) { Draw("Label", position, text); }
		public static void Label(Rect position, Texture image) { Draw("Label", position, image != null ? image.name : ""); }
		public static void Box(Rect position, string text) { Draw("Box", position, text); }
		public static void DrawTexture(Rect position, Texture image) { Draw("Texture", position, image != null ? image.name : ""); }

		/// <summary>A group clips what it holds to its rect; it is recorded with its width.</summary>
		public static void BeginGroup(Rect position)
		{
			Draw("Group", position, position.width.ToString("0"));
			groups.Add(new Vector3(position.x, position.y, 0));
		}

		public static void EndGroup() { groups.RemoveAt(groups.Count - 1); }
	}

	public class Font : Object { public Font(string name) { this.name = name; } }
	public class Texture : Object { }
	public class Texture2D : Texture { public Texture2D(string name) { this.name = name; } }
	public class Material : Object { public Material(string name) { this.name = name; } }

	public class GUISkin : Object
	{
		public Font font;
		public GUISkin(string name) { this.name = name; }
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.VersionString; } }
	}
}
