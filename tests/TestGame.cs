using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

/// Starts the game as the player stand-in does, in process, with frames run as fast as they go;
/// and the server stand-in's web service on a free loopback port, or a server of canned answers.
static class TestGame
{
	static string s_web, s_canned;
	/// Path (after /GAME) to the canned answer: a body, or "HTTP n" for that status.
	public static readonly ConcurrentDictionary<string, string> Canned = new ConcurrentDictionary<string, string>();

	/// A fresh start: no objects, movies, session or team of the last one. Given a server's base URL,
	/// the game talks to it instead of the one in config.ini; in real time when a player elsewhere keeps the clock.
	public static Player Start(TextWriter output = null, string server = null, bool realTime = false)
	{
		Engine.Reset();
		// A new start has no movies and no web calls of the last one.
		((IList)typeof(newRoot).GetField("m_guiFiles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		// ... nor its web calls and packs still waiting.
		((IList)typeof(newWSDaemon).GetField("m_wwwCalls", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		((IList)typeof(StreamingDaemon).GetField("m_packs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		newWSDaemon.clearSession();
		Stats.currentTeam = null;
		Player p = new Player(output ?? TextWriter.Null, realTime);
		p.Boot();
		if (server != null)
		{
			Stats.baseURL = server + "GAME";
			Stats.mediaURL = server + "media";
		}
		p.Frames(1);
		return p;
	}

	/// The server stand-in's web service, lobby and match server (started once), with its state seeded afresh.
	public static string Server()
	{
		if (s_web == null)
		{
			Program.LobbyAddress = FreeURL().Substring(7).TrimEnd('/');
			Program.GameAddress = FreeURL().Substring(7).TrimEnd('/');
			State.Load(Path.Combine(AppContext.BaseDirectory, "seed.xml"), Path.Combine(Application.dataPath, "Data", "Packs", "BBDD.pack"));
			Web.Start(s_web = FreeURL());
			Lobby.Start();
			Arbiter.Start();
		}
		State.Load(Path.Combine(AppContext.BaseDirectory, "seed.xml"), Path.Combine(Application.dataPath, "Data", "Packs", "BBDD.pack"));
		return s_web;
	}

	/// A server that answers each path from Canned (404 for the rest).
	public static string CannedServer()
	{
		if (s_canned != null)
			return s_canned;
		HttpListener http = new HttpListener();
		http.Prefixes.Add(s_canned = FreeURL());
		http.Start();
		new Thread(() =>
		{
			while (true)
			{
				HttpListenerContext c = http.GetContext();
				string path = c.Request.RawUrl.Split(';')[0].Substring(5), body;
				if (!Canned.TryGetValue(path, out body))
					body = "HTTP 404";
				if (body.StartsWith("HTTP "))
					c.Response.StatusCode = int.Parse(body.Substring(5));
				else
				{
					byte[] b = Encoding.UTF8.GetBytes(body);
					c.Response.OutputStream.Write(b, 0, b.Length);
				}
				c.Response.Close();
			}
		}) { IsBackground = true }.Start();
		return s_canned;
	}

	/// "http://127.0.0.1:PORT/" on a port nothing listens on.
	public static string FreeURL()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return "http://127.0.0.1:" + port + "/";
	}

	/// Runs frames until the condition holds (answers come from another thread); false after 10 s.
	public static bool Until(this Player _p, Func<bool> _condition)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!_condition())
		{
			if (sw.Elapsed.TotalSeconds > 10)
				return false;
			_p.Frames(0.1f);
			Thread.Sleep(5);
		}
		return true;
	}

	/// Runs the input lines in order.
	public static void Run(this Player _p, params string[] _lines)
	{
		foreach (string l in _lines)
			_p.Run(l);
	}

	/// The visible GUI object at that path, or null.
	public static newCharacter Shown(this Player _p, string _path)
	{
		GameObject g = _p.Find(_path);
		newCharacter c = g == null ? null : g.GetComponent<newCharacter>();
		return c != null && g.active && c.visible ? c : null;
	}

	/// The team list filled in and the line-up it loads by itself (the last team's) come: till then the loading veil takes the clicks.
	public static bool TeamsShown(this Player _p)
	{
		newCharacter name = _p.Shown("main.mcContenedor.miniCabecera.seleccionEQ.mcBotonesEquipos.mcModuloEquipo0.txtNombreEquipo");
		return name != null && name.text != "" && _p.Shown("main.mcLoading") == null;
	}

	/// The chosen team is the current one and its line-up is in: the loading veil has gone.
	public static bool TeamLoaded(this Player _p, uint _id)
	{
		return Stats.currentTeam != null && Stats.currentTeam.id == _id && _p.Shown("main.mcLoading") == null;
	}

	/// The names of the movies loaded or loading.
	public static string[] Movies()
	{
		return ((IEnumerable)typeof(newRoot).GetField("m_guiFiles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Cast<newFile>().Select(f => f.packName).ToArray();
	}
}
