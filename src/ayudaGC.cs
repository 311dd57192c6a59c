/// <summary>
/// Drives a paged tutorial window. onFrame0 wires the buttons and opens page 0. setFrame stores the
/// page in m_current and moves the "wndTuto" clip to that frame. It shows Prev on every page except
/// 0, Next on every page except 8, and Finish only on page 8. Close and Finish both unload the
/// movie.
/// </summary>
public class ayudaGC : newSprite
{
	private int m_current;

	public void onFrame0()
	{
		getChildByName("mcVelo").onRollOver = delegate
		{
			return;
		}
		;
		getChildByName("wndTuto.botCerrar").onRelease = delegate
		{
			unloadMovie();
			return;
		}
		;
		getChildByName("wndTuto.botPrev").onRelease = delegate
		{
			setFrame(m_current - 1);
			return;
		}
		;
		getChildByName("wndTuto.botNext").onRelease = delegate
		{
			setFrame(m_current + 1);
			return;
		}
		;
		getChildByName("wndTuto.botFinish").onRelease = delegate
		{
			unloadMovie();
			return;
		}
		;
		setFrame(0);
	}

	private void setFrame(int _frame)
	{
		m_current = _frame;
		getChildByName("wndTuto").gotoAndStop(m_current);
		getChildByName("wndTuto.botPrev").visible = (m_current != 0);
		getChildByName("wndTuto.botNext").visible = (m_current != 8);
		getChildByName("wndTuto.botFinish").visible = (m_current == 8);
	}
}
