/*
 * Handles game-server session messages: joining a match, team connections, disconnection notices,
 * echoed state stamps, chat, latency measurement and the ready signal. Incoming data is passed to
 * BasketTeam, inGameChatGC or inGameGC. CMSGGameNTP keeps static ping state shared by every
 * instance. doPing schedules its sends, and process folds each reply into CNetwork.latencia until
 * ten samples allow CNetwork.netTime to be set once.
 */
using UnityEngine;

[NetMessage(0x3E9)]
public class CMSGConectarPartida : CMSGBase
{
    public uint m_IDPartida;
    public uint m_IDEquipo;
    public string m_sesion;
    public CMSGConectarPartida() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBIR: CMSGConectarPartida");
    }

    public void sendValues(uint _IDPartida, uint _IDEquipo, string _sesion)
    {
        this.m_IDPartida = _IDPartida;
        this.m_IDEquipo = _IDEquipo;
        this.m_sesion = _sesion;
        MyDebug.Log("ENVIAR: CMSGConectarPartida" + " m_IDPartida " + this.m_IDPartida + " m_IDEquipo " + this.m_IDEquipo + " m_sesion " + this.m_sesion);
        this.send();
    }
}

[NetMessage(0x3EA)]
public class CMSGConexion : CMSGBase
{
    public int m_side;
    public int m_id;
    public uint m_team;
    public CMSGConexion() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBIDO: CMSGConexion m_side " + m_side + " m_team " + m_team + " m_id " + m_id);
        // m_side is narrowed to a byte for addTeam, so a side above 255 wraps.
        BasketTeam.addTeam(m_id, m_team, (byte)m_side);
    }
}

[NetMessage(0x3F4)]
public class CMSGDesconexion : CMSGBase
{
    public int m_id;
    public CMSGDesconexion() { }

    public override void process(CNetwork _net)
    {
        if (inGameChatGC.instance != null)
        {
            // The notice is the localized text with id 10124, added as an incoming line; nothing
            // is shown if the chat window does not exist.
            inGameChatGC.instance.addChatLine(true, newLocalization.getTextByID(10124));
        }
    }
}

[NetMessage(0x3EF)]
public class CMSGEcho : CMSGBase
{
    public byte[] m_datos;
    public CMSGEcho() { }

    public override void process(CNetwork _net)
    {
        // Received bytes are always applied to the rival team, BasketTeam.you.
        BasketTeam.you.deserializeNetworkStamp(m_datos);
    }

    public void sendValues(byte[] _datos, bool cpu) // Llamado desde CNetwork
    {
        this.m_datos = _datos;
        // When offline, nothing is sent and the data is dropped.
        if (CNetwork.connected)
            this.send(cpu);
    }

}

[NetMessage(0x3F3)]
public class CMSGEchoDebug : CMSGBase
{
    public string m_datos;
    public CMSGEchoDebug() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log(m_datos);
    }

}

[NetMessage(0x3EC)]
public class CMSGEmpiezaPartida : CMSGBase
{
    public int m_timeStamp;

    public CMSGEmpiezaPartida()
    {
    }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBO: CMSGEmpiezaPartida serverTime " + m_timeStamp);
    }
}

[NetMessage(0x3ED)]
public class CMSGEndMatch : CMSGBase
{
    public int m_motivo;
    public CMSGEndMatch() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBIDO: CMSGEndMatch " + m_motivo);
    }
}

[NetMessage(0x3FC)]
public class CMSGGameChat : CMSGBase
{
    public byte m_tipo;
    public string m_datos;
    public CMSGGameChat() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGGameChat(" + m_tipo + ") " + m_datos);
        // Type 0 is chat text, type 1 hides chrAwayLat, and any other value shows it again.
        if (m_tipo == 0)
        {
            if (inGameChatGC.instance != null)
            {
                inGameChatGC.instance.addChatLine(true, m_datos);
            }
        }
        else if (m_tipo == 1)
        {//Away

            inGameGC.instance.chrAwayLat.visible = false; // Behind
        }
        else
        {//Back

            inGameGC.instance.chrAwayLat.visible = true; // Foward
        }
    }

    public void sendValues(byte _tipo, string _datos = "") // Llamado desde CNetwork
    {
        this.m_tipo = _tipo;
        this.m_datos = _datos;
        MyDebug.LogWarning("ENVIA: CMSGGameChat(" + m_tipo + ") " + m_datos);
        this.send();

        // The sender's own text is added to the chat locally with false, whereas received text
        // uses true in process.
        if(m_tipo == 0 && inGameChatGC.instance != null)// texto
        {
            inGameChatGC.instance.addChatLine(false, _datos);
        }
    }
}

[NetMessage(0x3F0)]
public class CMSGGameNTP : CMSGBase
{
    /// <summary>
    /// Static, so every instance shares the sample count, the ten samples and the ping times. m_cnt
    /// stops at 10 and is never reset here.
    /// </summary>
    static public int m_cnt = 0;
    static public float[] m_pings = new float[10]; // ping average

    static public float m_lastPing = 0.0f;
    static public float m_nextPing = 0.0f;

    public int m_beef;
    public float m_time;
    public int m_timet;

    public CMSGGameNTP() { }

    public override void process(CNetwork _net)
    {
        // Time since m_time, the realtimeSinceStartup value stored by sendValues; the first ten
        // samples store half of it.
        float latencia = Time.realtimeSinceStartup - m_time;

        if (m_cnt < 10)
        {
            m_pings[m_cnt++] = latencia * 0.5f; // Init acumulative mean from first 10 pings
        }

        if (CNetwork.latencia == 0f)
        {
            CNetwork.latencia = latencia; // Init hard
        }
        else
        {
            // Smoothed average: for example, an old 0.100 and a new 0.200 give 0.120.
            CNetwork.latencia = CNetwork.latencia * 0.8f + latencia * 0.2f; // Update soft 
        }

        m_lastPing = Time.realtimeSinceStartup;

        // Runs once, after ten samples, until syncDone is set. For example, halves averaging 0.040
        // s give netTime 40 ms.
        if (m_cnt >= 10 &&
            CNetwork.instance.syncDone == false)
        {// Update with longer pings
            float mean = 0;
            foreach (float value in m_pings)
                mean += value;

            CNetwork.netTime = (int)((mean / 10f) * 1000);
            CNetwork.instance.syncDone = true;
        }
    }

    public void sendValues() // Llamado desde CNetwork
    {
        m_time = Time.realtimeSinceStartup;
        this.send();
    }

    static public void doPing()
    {
        // Send Ping
        if (Time.realtimeSinceStartup > m_nextPing)
        {
            float interval;
            // Pings every 100 ms until ten samples are in, then every 5 s. The next time is set
            // before sending, so each call sends at most one ping.
            if (CMSGGameNTP.m_cnt < 10) { interval = .100f; } // First 10: interval 100ms
            else { interval = 5.0f; } // Latency: interval 5s

            CMSGGameNTP.m_nextPing = Time.realtimeSinceStartup + interval;

            CNetwork.getMessage<CMSGGameNTP>().sendValues();
        }
    }
}

public class CMSGPing2 : CMSGBase
{
    public int m_sec;
    public float m_time;
    public int m_timet;

    public CMSGPing2() { }

    public override void process(CNetwork _net)
    {
    }
}

[NetMessage(0x3EB)]
public class CMSGUsuarioListo : CMSGBase
{
    public CMSGUsuarioListo() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBO: CMSGUsuarioListo");
    }

    public void sendValues()
    {
        MyDebug.LogWarning("ENVIO: CMSGUsuarioListo");
        this.send();
    }
}
