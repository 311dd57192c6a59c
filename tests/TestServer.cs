using System.Net;
using System.Net.Sockets;

/// The server stand-in in the test process, once, on free ports of its own (a server a person runs, or another
/// test run on this machine, keeps its own).
static class TestServer
{
	public static readonly int Lobby = Free(), Game = Free();
	public static readonly string Web = "http://127.0.0.1:" + Free();
	static bool m_started;

	static int Free()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public static void Start()
	{
		if (!m_started) Program.Start(new string[] { "--web", Web + "/", "--lobby", "127.0.0.1:" + Lobby, "--game", "127.0.0.1:" + Game });
		m_started = true;
	}
}
