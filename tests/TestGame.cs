using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;

/// Starts the game as the player stand-in does, in process, with frames run as fast as they go.
static class TestGame
{
	public static Player Start(TextWriter output = null)
	{
		Engine.Reset();
		// A new start has no movies of the last one.
		((IList)typeof(newRoot).GetField("m_guiFiles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		Player p = new Player(output ?? TextWriter.Null, false);
		p.Boot();
		p.Frames(1);
		return p;
	}
}
