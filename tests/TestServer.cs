using System.Net;
using System.Net.Sockets;

/// The server stand-in in the test process, once, on free ports (others may run servers on this machine).
static class TestServer
{
	public static string Web;
	public static int Lobby;

	public static void Start()
	{
		if (Web != null) return;
		Web = "http://127.0.0.1:" + FreePort();
		Lobby = FreePort();
		Program.Start(new string[] { "--web", Web + "/", "--lobby", "127.0.0.1:" + Lobby, "--game", "127.0.0.1:" + (Lobby + 1) });
	}

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}
