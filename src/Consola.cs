/*
 * Mirrors Unity log output onto a TextMesh. LogCallback is registered in Awake and cleared in
 * OnDisable; it stores plain Log messages line by line and redraws. When a match and a ball exist,
 * refresh puts a live match status header above the stored lines. F1 toggles the text's
 * visibility.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class Consola : MonoBehaviour {
	TextMesh m_tm;
	float m_nextRefresh;

	List<string> m_lines = new List<string>();

	void Awake() {
        Application.RegisterLogCallback(LogCallback);
    }

	void Start () {
		m_tm = gameObject.GetComponent<TextMesh>();
		m_tm.text = string.Empty;
		m_nextRefresh = Time.realtimeSinceStartup + 0.5f;
    }

    void OnDisable(){
        Application.RegisterLogCallback(null);
    }
	
	void Update () {
		// refresh does not move m_nextRefresh, so once the deadline has passed this redraws every
		// frame until a new log message sets a later one.
		if (Time.realtimeSinceStartup > m_nextRefresh)
			refresh();

        if (Input.GetKeyDown(KeyCode.F1))
            renderer.enabled = !renderer.enabled;
	}

    WWW www;
    WWW www2;
	public void LogCallback(string condition, string stackTrace, LogType type) {
        // Every message type pushes the deadline back, but only LogType.Log messages are stored.
        m_nextRefresh = Time.realtimeSinceStartup + 0.5f;

        if (type != LogType.Log)
            return;

        string[] lines = condition.Split('\n');
        foreach (string line in lines) {
            // The oldest line is removed only when the count already exceeds the limit, so with
            // maxChatLines at 20 the list settles at 21 lines.
            if (m_lines.Count > Stats.maxChatLines)
                m_lines.RemoveAt(0);
            m_lines.Add(line);
        }

        refresh();
	}

	void refresh() {
		StringBuilder sb = new StringBuilder();
		foreach (string line in m_lines)
			sb.AppendLine(line);

        if (MatchManager.instance != null && BasketCourt.ball != null) {
            // A smoothDeltaTime of 0.02 seconds gives 50.0 frames per second.
            float fps = 1.0f / Time.smoothDeltaTime;
            m_tm.text = MatchManager.instance.stateMachine.current + 
                " " + fps.ToString("#,##0.0") +
                " Ball: " + BasketCourt.ball.stateMachine.current + "\n";

            if(MatchManager.instance.attackingTeam != null)
                m_tm.text += "Atacking team -> " + MatchManager.instance.attackingTeam.id + " side " + MatchManager.instance.attackingTeam.side + "\n";

            if(BasketTeam.me != null && BasketTeam.me.onControl != null)
                m_tm.text += "Equipo Me -> " + BasketTeam.me.id + "/" + BasketTeam.me.teamID + "(" + BasketTeam.me.stateMachine.current + ") onControl " + BasketTeam.me.onControl + "(" + BasketTeam.me.onControl.stateMachine.current + ")\n";

            if(BasketTeam.you!= null && BasketTeam.you.onControl != null)
                m_tm.text += "Equipo You -> " + BasketTeam.you.id + "/" + BasketTeam.you.teamID + "(" + BasketTeam.you.stateMachine.current + ") onControl " + BasketTeam.you.onControl + "(" + BasketTeam.you.onControl.stateMachine.current + ")\n";
        
            m_tm.text += sb.ToString();
        } else {
            m_tm.text = sb.ToString();
        }
	} 
}
