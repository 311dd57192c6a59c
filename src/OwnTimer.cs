using UnityEngine;

/// <summary>
/// Sums scaled Time.deltaTime, so it tracks game time and stops when timeScale is 0, not wall-clock
/// time.
/// </summary>
class OwnTimer
{
    // Local variables.
    private float m_deltaTime = 0f;
    private float m_realtimeSinceStartup = 0f;
	//--------------------------------------------------------------
    // Propiedades.

    // Constructor.
    public OwnTimer()
    {
        m_deltaTime = 0;
        m_realtimeSinceStartup = 0;
    }
    public float realtimeSinceStartup
    {
        get { return m_realtimeSinceStartup; }
        set { m_realtimeSinceStartup = value; }
    }
	//--------------------------------------------------------------
	/// <summary>
	/// Funcion de tipo públic cuyo nombre es StartTimer.
	/// </summary>
    public void StartTimer()
    {
        // StartTimer and ResetTimer only zero the total; m_deltaTime keeps the last frame's value.
        m_realtimeSinceStartup = 0;
    }
	//--------------------------------------------------------------
	/// <summary>
	/// Funcion de tipo públic cuyo nombre es UpdateTimer.
	/// </summary>
    public void UpdateTimer()
    {
        m_deltaTime = Time.deltaTime;
        m_realtimeSinceStartup += Time.deltaTime;
    }
	//--------------------------------------------------------------
	/// <summary>
	/// Funcion de tipo públic cuyo nombre es ResetTimer.
	/// </summary>
    public void ResetTimer()
    {
        m_realtimeSinceStartup = 0;
    }
	//--------------------------------------------------------------
}
//-----------------------------------------------------------------
