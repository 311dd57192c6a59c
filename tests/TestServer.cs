/// The server stand-in in the test process, once, on ports of its own (a server a person runs keeps the usual ones).
static class TestServer
{
	public const string Web = "http://127.0.0.1:18080";
	public const int Lobby = 18901;
	static bool m_started;

	public static void Start()
	{
		if (!m_started) Program.Start(new string[] { "--web", Web + "/", "--lobby", "127.0.0.1:" + Lobby, "--game", "127.0.0.1:" + (Lobby + 1) });
		m_started = true;
	}
}
