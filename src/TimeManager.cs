/*
 * Keeps a static clock that the Updater delegate advances by Time.deltaTime on each call, so
 * realtimeSinceStartup counts only time accumulated through Updater, and the setters can reset or
 * replace it.
 */
using UnityEngine;

public class TimeManager {
	public delegate void timeUpdate();
	
	static float m_realtimeSinceStartup;
	static float m_deltaTime;
	
	public static float realtimeSinceStartup {
		get { return m_realtimeSinceStartup; }
		set { m_realtimeSinceStartup = value; }
	}
	
	public static float deltaTime {
		get { return m_deltaTime; }
		set { m_deltaTime = value; }
	}
	
	static timeUpdate m_updater = delegate() {
		m_deltaTime = Time.deltaTime;
		m_realtimeSinceStartup += Time.deltaTime;
	};
	
	public static timeUpdate Updater {
		get { return m_updater; }
		set	{ m_updater = value; }
	}
}
