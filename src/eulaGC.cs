/*
 * Shows the static EULA text, minus its first ten characters, in a scrolling view of 27 lines.
 * Accept reports to the server and, on success, continues to team selection if the login screen
 * still exists. A server error or Cancel quits the application.
 */
using UnityEngine;

public class eulaGC : newSprite
{
	private scrollbarGC m_chatScrollbar;
	private newText m_text;

	public static string m_tocho = string.Empty;

	public void onFrame0()
	{
		this.m_text = (base.getChildByName("txtEula") as newText);
		this.m_text.maxLines = 99999;
		this.m_chatScrollbar = (base.getChildByName("mcScrollbarChat") as scrollbarGC);
		this.m_text.onAddLine = delegate(int _lines)
		{
			// Scroll range is the line count minus 20, and every text change returns the view to
			// the top.
			this.m_chatScrollbar.countMax = _lines - 20;
			this.m_chatScrollbar.current = 0;
			this.m_text.lineStart = 0;
		};
		this.m_chatScrollbar.onChange = delegate(int _index)
		{
			this.m_text.lineStart = _index;
		};
		this.m_text.maxShowLines = 27;
		this.m_text.text = eulaGC.m_tocho.Substring(10);
		base.getChildByName("botAceptar").onRelease = delegate(newCharacter _chr)
		{
			mainGC.showLoading = true;
			newWSDaemon.callWS("/publicWS/eula.jsp", delegate(string _res)
			{
				if(loginGC.instance != null)
				{
					loginGC.instance.goTeamSelector();
				}
				unloadMovie();
				mainGC.showLoading = false;
			}, delegate(int _ret, string _res)
			{
				unloadMovie();
				Application.Quit();
			}, new string[0]);
		};
		base.getChildByName("botCancelar").onRelease = delegate(newCharacter _chr)
		{
			Application.Quit();
		};
		mainGC.showLoading = false;
	}
}
