// Stand-in for the game's back end: reads its settings and starts its services on 127.0.0.1.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

static class Program
{
	static string[] m_args = new string[0];
	// host:port handed to the client for the lobby (login's lobbys) and for matches (new_match_pve).
	public static string LobbyAddress, GameAddress;

	/// "--name value" on the command line, else the environment variable SERVER_NAME, else the default.
	public static string Setting(string _name, string _default)
	{
		int i = Array.IndexOf(m_args, "--" + _name);
		if (i >= 0 && i + 1 < m_args.Length)
			return m_args[i + 1];
		return Environment.GetEnvironmentVariable("SERVER_" + _name.ToUpperInvariant()) ?? _default;
	}

	// The client's data folder, looked for from the working folder and the program's folder upwards.
	static string findUp(string _rel)
	{
		foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, _rel)))
					return Path.Combine(d.FullName, _rel);
		return _rel;
	}

	static void Main(string[] _args)
	{
		Start(_args);
		Thread.Sleep(Timeout.Infinite);
	}

	/// Every service, in the background (tests start the server in their own process).
	public static void Start(string[] _args)
	{
		m_args = _args;
		LobbyAddress = Setting("lobby", "127.0.0.1:8901");
		GameAddress = Setting("game", "127.0.0.1:8902");
		string web = Setting("web", "8080");
		if (!web.Contains("://"))
			web = "http://127.0.0.1:" + web + "/";
		State.Load(Setting("seed", Path.Combine(AppContext.BaseDirectory, "seed.xml")), Setting("bbdd", findUp("Assets/Data/Packs/BBDD.pack")));
		Web.Start(web.EndsWith("/") ? web : web + "/");
		Lobby.Start();
		Arbiter.QuarterMs = 1000 * double.Parse(Setting("quarter", "20"), CultureInfo.InvariantCulture);
		Arbiter.ShotMs = 1000 * double.Parse(Setting("shotclock", "15"), CultureInfo.InvariantCulture);
		Arbiter.Start();
		Console.WriteLine("Web service on " + web + " (GAME, media); lobby " + LobbyAddress + ", matches " + GameAddress);
	}
}
