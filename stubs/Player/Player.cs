// Stand-in for the engine's player executable: creates the start objects, runs the frame loop in real time,
// feeds input commands (click, drag, type, key, hold, wait, show, quit) and prints the screen as text.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public class Player
{
	public const float FrameTime = 1f / Stats.targetFrameRate;
	public GameObject rootObject, consola;
	readonly bool m_realTime;
	readonly TextWriter m_out;

	public Player(TextWriter output, bool realTime)
	{
		m_out = output;
		m_realTime = realTime;
	}

	/// The scene's start objects: the GUI root, whose movie is "main".
	public void Boot()
	{
		consola = new GameObject("Consola");
		consola.AddComponent<TextMesh>();
		consola.AddComponent<MeshRenderer>().enabled = false;
		consola.AddComponent<Consola>();
		rootObject = new GameObject("root");
		rootObject.AddComponent<newRoot>().m_packName = "main";
		Frames(FrameTime);
	}

	/// Runs frames for the given seconds (in real time when the player runs for a person).
	public void Frames(float seconds)
	{
		Stopwatch sw = Stopwatch.StartNew();
		int n = Math.Max(1, (int)Math.Round(seconds / FrameTime));
		for (int i = 0; i < n && !Application.quitRequested; i++)
		{
			Engine.Frame(FrameTime);
			if (m_realTime)
			{
				int ms = (int)((i + 1) * FrameTime * 1000 - sw.ElapsedMilliseconds);
				if (ms > 0) Thread.Sleep(ms);
			}
		}
	}

	/// Runs one input command; false once the game has quit.
	public bool Run(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1] : "";
		switch (parts[0])
		{
			case "": case "#": break;
			case "click": Click(arg); break;
			case "drag": Drag(arg.Split(' ')[0], arg.Split(' ')[1]); break;
			case "type": Input.Type(arg.Replace("\\n", "\n")); Frames(0.2f); break;
			case "key": Hold(arg, 0.1f); break;
			case "hold":
				string[] a = arg.Split(' ');
				Hold(a[0], float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "wait": Frames(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "show": m_out.Write(Show()); break;
			case "quit": Application.Quit(); break;
			default: m_out.WriteLine("unknown command: " + line); break;
		}
		return !Application.quitRequested;
	}

	/// Keys joined with '+' are held together (e.g. "W+UpArrow").
	void Hold(string keys, float seconds)
	{
		KeyCode[] ks = Array.ConvertAll(keys.Split('+'), k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true));
		foreach (KeyCode k in ks) Input.SetKey(k, true);
		Frames(seconds);
		foreach (KeyCode k in ks) Input.SetKey(k, false);
		Frames(0.1f);
	}

	/// Finds a GUI object by its path of names ("login.botEntrar" or "login/botEntrar").
	public GameObject Find(string path)
	{
		Transform t = rootObject.transform;
		foreach (string name in path.Split('.', '/'))
		{
			t = t.Cast<Transform>().LastOrDefault(c => c.gameObject.name == name && c.gameObject.active) ?? t.Cast<Transform>().LastOrDefault(c => c.gameObject.name == name);
			if (t == null) return null;
		}
		return t.gameObject;
	}

	/// The mouse goes over the object's collider; false if it has none.
	bool Point(string path)
	{
		GameObject g = Find(path);
		Collider c = g == null ? null : g.GetComponentsInChildren<Collider>().FirstOrDefault(x => x.enabled);
		if (c == null) { m_out.WriteLine("no clickable object: " + path); return false; }
		Input.mousePosition = rootObject.camera.WorldToScreenPoint(c.bounds.center);
		Frames(0.2f);
		return true;
	}

	/// The mouse goes over the object's collider, presses and releases.
	public void Click(string path)
	{
		if (!Point(path)) return;
		Input.SetMouseButton(true);
		Frames(0.2f);
		Input.SetMouseButton(false);
		Frames(0.3f);
	}

	/// The mouse presses over FROM, moves over TO and releases there.
	public void Drag(string from, string to)
	{
		if (!Point(from)) return;
		Input.SetMouseButton(true);
		Frames(0.2f);
		Point(to);
		Input.SetMouseButton(false);
		Frames(0.3f);
	}

	/// The screen as text: every visible GUI object, indented by depth, with its text.
	public string Show()
	{
		StringBuilder sb = new StringBuilder();
		Show(newRoot.root, 0, sb);
		// The court as the match camera shows it: the ball and the players not parked out of sight (layer 31).
		if (BasketCourt.ball != null && BasketCourt.ball.renderer.enabled)
			sb.AppendLine("court: ball " + BasketCourt.ball.position + (BasketCourt.ball.owner != null ? " held by " + BasketCourt.ball.owner.name : ""));
		if (BasketCourt.ball != null)
			foreach (BasketPlayer p in BasketTeam.me.players.Concat(BasketTeam.you.players))
				if (p.gameObject.layer != 31) sb.AppendLine("court: " + p.name + " " + p.position + (p == BasketTeam.me.onControl ? " (yours)" : ""));
		if (consola.renderer.enabled) sb.AppendLine("Consola:").AppendLine(consola.GetComponent<TextMesh>().text);
		return sb.ToString();
	}
	void Show(newCharacter c, int depth, StringBuilder sb)
	{
		if (c == null) return;
		// A hidden sprite's children are hidden with it, but a movie loaded into it later shows.
		if (depth > 0 && !c.name.StartsWith("_") && c.gameObject.active && c.visible)
		{
			string text = c.text;
			// Lines added to a multiline text (chats) are only in its mesh.
			if (string.IsNullOrEmpty(text) && c is newText) text = c.GetComponent<TextMesh>().text.Replace("\f", "").TrimEnd();
			sb.Append(new string(' ', 2 * (depth - 1))).Append(c.name);
			if (!string.IsNullOrEmpty(text)) sb.Append(": ").Append(text.Replace("\n", " "));
			sb.AppendLine();
		}
		newSprite s = c as newSprite;
		if (s != null) foreach (newCharacter child in s.childs) Show(child, depth + 1, sb);
	}

	static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() => { string l; while ((l = input.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true };
		reader.Start();
		Player p = new Player(Console.Out, true);
		p.Boot();
		while (!Application.quitRequested)
		{
			string line;
			if (lines.TryTake(out line)) p.Run(line);
			else if (lines.IsCompleted) break;
			else p.Frames(FrameTime);
		}
		return 0;
	}
}
