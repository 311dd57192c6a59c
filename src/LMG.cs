/*
 * Defines the lobby and in-match message types exchanged with the server. Each class carries a
 * NetMessage id, keeps its payload in public fields and derives from CMSGBase. Incoming messages
 * arrive through process, which logs the fields and passes them to game objects such as inicioGC,
 * Stats.currentTeam.ligueOpps, MatchManager, or BasketTeam.me and BasketTeam.you. Outgoing
 * messages are filled by sendValues, setValues or sendData, and most of these then call send.
 * Several match messages check CNetwork.connected; when offline, they fill in the reply values
 * themselves and call their own process, so the same handling path runs without a server.
 */
using System;

using UnityEngine;

[NetMessage(0x38B)]
public class CMSGLobbyAcceptMatch : CMSGBase
{
    public CMSGLobbyAcceptMatch() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBIDO: CMSGLobbyAcceptMatch ");
    }

}

[NetMessage(0x38F)]
public class CMSGLobbyCancelPreferences : CMSGBase
{
    public CMSGLobbyCancelPreferences() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBIDO: CMSGLobbyCancelPreferences ");
    }

}

/// <summary>
/// Inherits every field from CMSGLobbyChallengeMatch and repeats its handling under a different
/// message id, so a challenge and an invite reach moduloDesafioGC.recibirDesafio the same way.
/// </summary>
[NetMessage(0x392)]
public class CMSGLobbyChallengeInvite : CMSGLobbyChallengeMatch
{
    public CMSGLobbyChallengeInvite()
        : base()
    {
    }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGLobbyChallengeInvite m_user_id " + this.m_user_id + " m_team_id " + this.m_team_id + " m_nivel " + this.m_nivel + " m_powerplay " + this.m_powerplay
                                                    + " m_nick " + this.m_nick + " m_team " + this.m_team + " m_duracion " + this.m_duracion + " m_tipo_partido " + this.m_tipo_partido
                                                    + " " + this.m_retador);
        // Both inicioGC fields are set before recibirDesafio runs. challengeInfo holds a reference
        // to this message object, not a copy of its fields.
        inicioGC.challengeInfo   = this;
        // The challenger is looked up by m_user_id in chatGC's user list rather than built from
        // m_nick and m_team.
        inicioGC.currentChallenger = chatGC.getUserByID(this.m_user_id);
        moduloDesafioGC.recibirDesafio(this);
    }

}

[NetMessage(0x38A)]
public class CMSGLobbyChallengeMatch : CMSGBase
{
    /// <summary>
    /// Payload of an incoming challenge, filled before process runs. m_nick and m_team are strings,
    /// while the numeric settings use the widths declared here.
    /// </summary>
    public uint     m_user_id;
    public uint     m_team_id;
    public ushort   m_nivel;
    public float    m_powerplay;
    public ushort   m_tipo_partido;
    public ushort   m_duracion;
    public ushort   m_retador;
    public string   m_nick;
    public string   m_team;

    public CMSGLobbyChallengeMatch() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGLobbyChallengeMatch m_user_id " + m_user_id + " m_team_id " + m_team_id + " m_nivel " + m_nivel + " m_powerplay " + m_powerplay
                                                    + " m_nick " + m_nick + " m_team " + m_team + " m_duracion " + m_duracion + " m_tipo_partido " + m_tipo_partido
                                                    + " " + m_retador);
        inicioGC.challengeInfo = this;
        inicioGC.currentChallenger = chatGC.getUserByID(this.m_user_id);
        moduloDesafioGC.recibirDesafio(this);
    }

}

[NetMessage(0x399)]
public class CMSGLobbyCheckTournament : CMSGBase
{
    public string m_datos;

    public CMSGLobbyCheckTournament() { }

    public override void process(CNetwork _net)
    {
        // cnt is the read cursor into the split fields. Every read advances it by one, so the
        // field order below must match the sender exactly.
        int cnt = 0;

        MyDebug.Log("RECIBO: CMSGLobbyCheckTournament [" + m_datos + "]");

        // The list is emptied before parsing. An input that throws part-way therefore leaves
        // ligueOpps empty or holding only the rivals read so far.
        Stats.currentTeam.ligueOpps.Clear();
        // Layout: team id, rival count, then ten fields per rival. For example,
        // "7|1|3|0|42|Lions|LNS|5|nickA|9|2|Cup" gives one rival with tourney_id 3, home_away 0,
        // opponent_id 42, opponent_level 5, opponent_logo 9, tourney_round 2 and tourney_name Cup.
        // Text fields cannot contain '|' without shifting every later field.
        string[] data = m_datos.Split('|');
        int user_team_id = Convert.ToInt32(data[cnt++]);
        int opps = Convert.ToInt32(data[cnt++]);
        // A count of 0 returns with ligueOpps already cleared, which is how the server reports no
        // pending rivals.
        if (opps == 0)
            return;
        // Needs at least 2 + 10 × opps fields. Fewer fields raise IndexOutOfRangeException, and a
        // non-numeric or empty numeric field raises FormatException from Convert.ToInt32.
        for (int i = 0; i < opps; i++)
        {
            LigueRival lrNew = new LigueRival();
            lrNew.tourney_id = Convert.ToInt32(data[cnt++]);
            lrNew.home_away = Convert.ToInt32(data[cnt++]);
            lrNew.opponent_id = Convert.ToInt32(data[cnt++]);
            lrNew.opponent_name = data[cnt++];
            lrNew.opponent_nick = data[cnt++];
            lrNew.opponent_level = Convert.ToInt32(data[cnt++]);
            lrNew.opponent_user_nick = data[cnt++];
            lrNew.opponent_logo = Convert.ToInt32(data[cnt++]);
            lrNew.tourney_round = Convert.ToInt32(data[cnt++]);
            lrNew.tourney_name = data[cnt++];

            MyDebug.Log(" Torneo [" + lrNew.tourney_id + "] Rival [" + lrNew.opponent_id + "] Jornada [" + lrNew.tourney_round + "] Nombre [" + lrNew.tourney_name + "]");
            Stats.currentTeam.ligueOpps.Add(lrNew);
        }
    }

    public void sendValues()
    {
        // Sent with an empty payload. The same class's process parses the filled m_datos when a
        // message with this id comes back.
        m_datos = String.Empty;
        MyDebug.Log("ENVIO: CMSGLobbyCheckTournament [" + m_datos + "]");

        this.send();
    }
}

[NetMessage(0x394)]
public class CMSGLobbyCommand : CMSGBase
{
    public uint m_user_id;
    public int  m_time;
    public CMSGLobbyCommand()
        : base()
    {
    }

    public override void process(CNetwork _net)
    {
    }

    /// <summary>
    /// Stores the user id and parses _parameter into m_time. Int32.Parse throws on null or
    /// non-numeric text. Unlike most setters in this file, it does not call send.
    /// </summary>
    public void setValues(int _command, uint _user_id, string _parameter)
    {
        this.m_user_id = _user_id;
        m_time = Int32.Parse(_parameter);
    }
}

[NetMessage(0x395)]
public class CMSGLobbyCommandByNick : CMSGBase
{
    public string m_nick;
    public CMSGLobbyCommandByNick() { }

    public override void process(CNetwork _net)
    {
    }

    public void sendValues(int _command, string _nick, string _parameter)
    {
        // Only the nick goes into the payload. _command and _parameter are not written to any
        // field.
        this.m_nick = _nick;
        MyDebug.Log("CMSGLobbyCommandByNick >>>> " + this.m_nick);
        this.send();
    }
}

[NetMessage(0x385)]
public class CMSGLobbyError : CMSGBase
{
    /// <summary>
    /// m_msg_id is the id of the message this error answers, as the log line shows. m_error_id and
    /// m_error_string are only logged.
    /// </summary>
    public ushort m_msg_id;
    public int m_error_id;
    public string m_error_string;
    public CMSGLobbyError() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBIR: CMSGLobbyError en respuesta a " + m_msg_id + " [" + m_error_string + "](" + m_error_id + ")");
    }

}

[NetMessage(0x393)]
public class CMSGLobbyExitPlay : CMSGBase
{
    public int m_user1;
    public int m_user2;
    public CMSGLobbyExitPlay() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBIR: CMSGLobbyExitPlay usr1: " + m_user1 + " usr2: " + m_user2);
    }
}

[NetMessage(0x388)]
public class CMSGLobbyExitUser : CMSGBase
{
    public CMSGLobbyExitUser() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBIR: CMSGLobbyNewUser ");
    }

}

[NetMessage(0x390)]
public class CMSGLobbyInvite : CMSGBase
{
    public uint m_invitado_id;
    public ushort m_puntuable;
    public ushort m_tiempo;
    public CMSGLobbyInvite() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBIR: CMSGLobbyInvite de " + m_invitado_id);
    }

    /// <summary>
    /// _tipo is stored in m_puntuable; both values are sent as given, with no defaulting.
    /// </summary>
    public void sendValues(uint _invitado_id, ushort _tipo, ushort _tiempo)
    {
        this.m_invitado_id = _invitado_id;

        this.m_puntuable = _tipo;
        this.m_tiempo = _tiempo;

        MyDebug.Log("ENVIA: CMSGLobbyInvite a " + m_invitado_id);
        this.send();
    }
}

[NetMessage(0x396)]
public class CMSGLobbyLigueRivalID : CMSGBase
{
    public int m_id;
    public CMSGLobbyLigueRivalID() { }

    public override void process(CNetwork _net)
    {
        // Only logs the id next to the number of rivals already loaded into
        // Stats.currentTeam.ligueOpps by the list messages.
        MyDebug.Log("RECIBO: CMSGLobbyLigueRival ID[" + m_id + "] Cantidad de Oponentes a chequear[" + Stats.currentTeam.ligueOpps.Count + "]");
    }

}

[NetMessage(0x397)]
public class CMSGLobbyLigueRivalList : CMSGBase
{
    public string m_datos;

    public CMSGLobbyLigueRivalList() { }

    /// <summary>
    /// Parses the same '|' layout as CMSGLobbyCheckTournament.process and likewise replaces
    /// Stats.currentTeam.ligueOpps. The same field-count and format exceptions apply.
    /// </summary>
    public override void process(CNetwork _net)
    {
        int cnt = 0;

        MyDebug.Log("RECIBO: CMSGLobbyLigueRivalList [" + m_datos + "]");

        Stats.currentTeam.ligueOpps.Clear();
        string[] data = m_datos.Split('|');
        int user_team_id = Convert.ToInt32(data[cnt++]);
        int opps = Convert.ToInt32(data[cnt++]);
        if (opps == 0)
            return;
        for (int i = 0; i < opps; i++)
        {
            LigueRival lrNew = new LigueRival();
            lrNew.tourney_id = Convert.ToInt32(data[cnt++]);
            lrNew.home_away = Convert.ToInt32(data[cnt++]);
            lrNew.opponent_id = Convert.ToInt32(data[cnt++]);
            lrNew.opponent_name = data[cnt++];
            lrNew.opponent_nick = data[cnt++];
            lrNew.opponent_level = Convert.ToInt32(data[cnt++]);
            lrNew.opponent_user_nick = data[cnt++];
            lrNew.opponent_logo = Convert.ToInt32(data[cnt++]);
            lrNew.tourney_round = Convert.ToInt32(data[cnt++]);
            lrNew.tourney_name = data[cnt++];

            MyDebug.Log(" Torneo [" + lrNew.tourney_id + "] Rival [" + lrNew.opponent_id + "] Jornada [" + lrNew.tourney_round + "] Nombre [" + lrNew.tourney_name + "]");
            Stats.currentTeam.ligueOpps.Add(lrNew);
        }
    }
}

[NetMessage(0x38D)]
public class CMSGLobbyNewMatch : CMSGBase
{
    public uint m_partida_id;
    public string m_ip;
    public ushort m_puerto;

    public CMSGLobbyNewMatch() { }

    public override void process(CNetwork _net)
    {
        // Stats.portForced of -1 means the server's m_puerto is used. Any other value overrides
        // it; for example, portForced 7000 connects to port 7000 whatever m_puerto says.
        MyDebug.LogWarning("RECIBE: CMSGLobbyNewMatch m_partida_id " + m_partida_id + " m_ip " + m_ip +" "+ m_puerto);
        // Detener Lobby - Conectar a la IP y puerto que le envian
        mainGC.startMatch(m_partida_id, m_ip, Stats.portForced == -1 ? m_puerto : Stats.portForced);
    }

}

[NetMessage(0x386)]
public class CMSGLobbyNewUser : CMSGBase
{
    public uint m_equipo_id;
    public string m_hashSesion;
    public CMSGLobbyNewUser() { }

    /// <summary>
    /// Outgoing only: there is no process override, so this class just sends the team id and
    /// session hash.
    /// </summary>
    public void sendValues(uint _equipo_id, string _hashSesion)
    {
        this.m_equipo_id = _equipo_id;
        this.m_hashSesion = _hashSesion;

        this.send();
    }
}

[NetMessage(0x387)]
public class CMSGLobbyNewUserRes : CMSGBase
{
    public uint m_user_id;
    public CMSGLobbyNewUserRes() { }

    /// <summary>
    /// Received user id is kept in m_user_id, but process does nothing with it.
    /// </summary>
    public override void process(CNetwork _net)
    {
    }
}

[NetMessage(0x398)]
public class CMSGLobbyPVEInvite : CMSGBase
{
    public uint m_invitado_id;
    public ushort m_tiempo;
    public CMSGLobbyPVEInvite() { }

    public void sendValues(uint _invitado_id, int _tiempo)
    {
        this.m_invitado_id = _invitado_id;

        // A time of 0 becomes 2. Other values are cast to ushort, so out-of-range input wraps:
        // 70000 is sent as 4464, and -1 as 65535.
        this.m_tiempo = (ushort)(_tiempo != 0 ? _tiempo : 2);

        MyDebug.Log("ENVIA: CMSGLobbyPVEInvite a " + m_invitado_id + " un partido a " + m_tiempo + " minutos");
        this.send();
    }
}

[NetMessage(0x389)]
public class CMSGLobbyPlayNow : CMSGBase
{
    public CMSGLobbyPlayNow() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBIR: CMSGLobbyPlayNow ");
    }
}

[NetMessage(0x38C)]
public class CMSGLobbyRejectMatch : CMSGBase
{
    public CMSGLobbyRejectMatch() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBIDO: CMSGLobbyRejectMatch");
        // The challenge is rejected in moduloDesafioGC first. Then, only if the popup container
        // exists and holds a child named "reto", that popup is told as well.
        moduloDesafioGC.rechazarDesafio(null);
        if (mainGC.mc_contenedorPopup != null)
        {
            newCharacter retoPopUp = mainGC.mc_contenedorPopup.getChildByName("reto");
            if (retoPopUp != null)
                (retoPopUp as retoGC).rechazarDesafio();
        }
    }

}

[NetMessage(0x38E)]
public class CMSGLobbySetPreferences : CMSGBase
{
    public ushort   m_nivel;
    public ushort   m_powerplay;
    public ushort   m_puntuable;
    public ushort   m_tiempo;
    /// <summary>
    /// Starts as an empty string, so the payload has a password field even when no setter ran.
    /// </summary>
    public string   m_password = String.Empty;
    public CMSGLobbySetPreferences() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBIR: CMSGLobbySetPreferences ");
    }

    public void setValues(ushort _nivel, ushort _powerplay, ushort _puntuable, ushort _tiempo, string _password)
    {
        this.m_nivel        = _nivel;
        this.m_powerplay    = _powerplay;
        this.m_puntuable    = _puntuable;
        this.m_tiempo       = _tiempo;
        this.m_password     = _password;
        // Sends immediately after storing; the password is stored and sent but left out of the
        // log.
        MyDebug.Log("ENVIAR: CMSGLobbySetPreferences" + " m_nivel " + this.m_nivel + " m_powerplay " + this.m_powerplay + " m_puntuable " + this.m_puntuable+
            " m_tiempo "+this.m_tiempo);
        this.send();
    }

}

[NetMessage(0x57A)]
public class CMSGMNGActivateItem : CMSGBase
{
    public int m_caster;
    public byte m_slot;
    public byte m_teamID;
    public int m_itemID;
    public byte m_duration;
    public byte m_cooldown;
    public UInt16 m_effectType; //0=none
    /// <summary>
    /// Ids affected by the effect, passed to effectManager.doEffect. process reads its Length for
    /// the log, so it must be non-null before process runs.
    /// </summary>
    public int[] m_buffer;

    public CMSGMNGActivateItem() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGMNGActivateItem m_caster " + m_caster + " m_slot " + m_slot + " m_teamID " + m_teamID + " m_itemID " + m_itemID + " m_duration " + m_duration + " m_effect " + m_effectType + " m_affected " + m_buffer.Length);
        // The slot goes to BasketTeam.me when the team id matches; any other id is treated as
        // BasketTeam.you.
        if (m_teamID == BasketTeam.me.id)
        {
            BasketTeam.me.doSlot(m_caster, m_slot, m_itemID, m_duration, m_cooldown);
        }
        else
        {
            BasketTeam.you.doSlot(m_caster, m_slot, m_itemID, m_duration, m_cooldown);
        }

        // Effect types 0 and 200 skip effectManager. The offline branch of sendData uses 200, so
        // locally simulated items run doSlot without any effect.
        if (m_effectType != 0 && m_effectType != 200)
        {
            effectManager.doEffect(m_teamID, m_effectType, m_buffer, m_duration);
        }
    }

    public void sendData(int _caster, byte _slot, byte _teamID, int _itemID)
    {
        this.m_caster = _caster;
        this.m_slot = _slot;
        this.m_teamID = _teamID;
        this.m_itemID = _itemID;
        // Reset to an empty array so the outgoing message never carries ids from a previous use of
        // this instance.
        m_buffer = new int[0];
        MyDebug.LogWarning("ENVIA: CMSGMNGActivateItem m_caster " + m_caster + " m_slot " + m_slot + " m_teamID " + m_teamID + " m_itemID " + m_itemID);

        if (CNetwork.connected)
            this.send(BasketTeam.me.id != _teamID && Stats.gameMode == Mode.pve);
        else
        {
            // Offline trace: duration 10, cooldown 20, effect 200 and buffer [caster] are filled
            // in. process then calls doSlot on me or you with those values and skips the effect.
            m_duration = 10;
            m_cooldown = 20;
            m_effectType = 200;
            m_buffer = new int[1];
            m_buffer[0] = _caster;
            this.process(CNetwork.instance);
        }
    }
}

[NetMessage(0x4BC)]
public class CMSGMNGBeginQuarter : CMSGBase
{
    public byte m_currentQuarter;
    public byte m_gameSate;

    public CMSGMNGBeginQuarter() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGMNGBeginQuarter " + m_currentQuarter);
        MatchManager.instance.onBeginQuarter(m_currentQuarter);
    }

    public void sendData(bool cpu)
    {
        MyDebug.LogWarning("ENVIA: CMSGMNGBeginQuarter " + m_currentQuarter);
        // The wait flag is cleared before sending, whichever branch runs.
        MatchManager.waitResp = false;

        if (CNetwork.connected)
            this.send(cpu);
        else
        {
            // Offline, the next quarter is computed locally; for example, quarter 2 gives
            // m_currentQuarter 3, which process passes to onBeginQuarter. When connected, the
            // value already stored in the field is sent.
            m_currentQuarter = (byte)(MatchManager.instance.quarter+1);
            this.process(CNetwork.instance);
        }
    }
}

[NetMessage(0x579)]
public class CMSGMNGCallTimeOut : CMSGBase
{
    public byte m_team;
    public CMSGMNGCallTimeOut() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGMNGCallTimeOut");
        MatchManager.instance.onCallTimeOut(m_team);
    }

    public void sendData()
    {
        MyDebug.LogWarning("ENVIA: CMSGMNGCallTimeOut");
        // Always sends the local team's id. Offline, process calls onCallTimeOut with that same
        // id.
        m_team = BasketTeam.me.id;
        if (CNetwork.connected)
            this.send();
        else
            this.process(CNetwork.instance);
    }
}

[NetMessage(0x57E)]
public class CMSGMNGChestBall : CMSGBase
{
    public string m_datos;

    public CMSGMNGChestBall() { }

    public override void process(CNetwork _net)
    {
        MyDebug.Log("RECIBO: CMSGChestBall  *" + m_datos + "*");
        // Each message replaces chestballGC.m_chestball with a new TChestBall built from the raw
        // string.
        chestballGC.m_chestball = new TChestBall(m_datos);
    }
}

[NetMessage(0x582)]
public class CMSGMNGDeactivateItem : CMSGBase
{
    public int m_caster;
    public byte m_slot;
    public byte m_teamID;
    public int m_itemID;
    public UInt16 m_effectType; //0=none
    public int[] m_buffer;
    public CMSGMNGDeactivateItem() { }

    public override void process(CNetwork _net)
    {
        Debug.LogError("Se desactiva m_caster " + m_caster + " m_slot " + m_slot + " m_itemID " + m_itemID + " m_teamID " + m_teamID + " effect "+ m_effectType + " MIID "+ BasketTeam.me.teamID);
        // Effects are cleaned only when m_caster is -1 and an effect type is set. Cleanup happens
        // before the slot is removed.
        if (m_caster == -1 && m_effectType != 0)
        {
            effectManager.cleanEffect(m_effectType, m_buffer, m_teamID);
        }
            

        if (m_teamID == BasketTeam.me.id)
        {
            BasketTeam.me.removeSlot(m_caster, m_slot, m_itemID);
        }
        else
        {
            BasketTeam.you.removeSlot(m_caster, m_slot, m_itemID);
        }
    }

}

[NetMessage(0x4BE)]
public class CMSGMNGEndGame : CMSGBase
{
    public byte m_gameState;
    public byte m_motivo;
    public CMSGMNGEndGame() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGARBEndGame " + m_gameState + " motivo " + m_motivo);
        // Clears the wait flag and sets Time.timeScale to 0.9 before MatchManager handles the end,
        // in the same order as CMSGMNGEndQuarter.
        MatchManager.waitResp = false;
        Time.timeScale = 0.9f;
        MatchManager.instance.onEndGame(m_motivo);
    }

    public void sendData()
    {
        MyDebug.LogWarning("ENVIA: CMSGARBEndGame" );
        // No offline branch: unlike the other senders here, this is sent without a
        // CNetwork.connected check.
        this.send();
    }
}

[NetMessage(0x4BD)]
public class CMSGMNGEndQuarter : CMSGBase
{
    public byte m_gameState;
    public byte m_teamStarter;
    public byte m_hasToEnd;

    public CMSGMNGEndQuarter() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGMNGEndQuarter - HasToEnd ?" + m_hasToEnd);
        MatchManager.waitResp = false;
        Time.timeScale = 0.9f;
        // m_hasToEnd and m_teamStarter are passed through unchanged; m_gameState is not used here.
        MatchManager.instance.onEndQuarter(m_hasToEnd, m_teamStarter);
    }

    public void sendData()
    {
        MyDebug.LogWarning("ENVIA: CMSGMNGEndQuarter " );
        this.send();
    }



}

[NetMessage(0x57D)]
public class CMSGMNGEndTimeOut : CMSGBase
{
    public byte m_teamType;
    public byte m_tiempo_muerto;
    /// <summary>
    /// Fixed sizes: 12 card ids with 12 change flags, and 5 player ids per team. sendData reuses
    /// these arrays on each call.
    /// </summary>
    public int[] m_cardIDs = new int[12];
    public int[] m_reds = new int[5];
    public int[] m_blues = new int[5];
    public byte[] m_cardNew = new byte[12];

    public CMSGMNGEndTimeOut() { }

    public override void process(CNetwork _net)
    {
        Debug.Log("SLOT11 " + Stats.currentTeam.cardSlots[0] + " " + Stats.currentTeam.cardSlots[1] + " " +Stats.currentTeam.cardSlots[2]);
        MyDebug.LogWarning("RECIBE: CMSGMNGEndTimeOut m_teamType " + m_teamType + " TmpMuerto " + m_tiempo_muerto);

        // In PvE, the five blue ids are taken from BasketTeam.you's first five descriptor players,
        // replacing whatever was received.
        if (Stats.gameMode == Mode.pve)
        {
            for (int i = 0; i < 5; ++i)
            {
                m_blues[i] = BasketTeam.you.descriptor.players[i].id;
            }
        }

        MatchManager.instance.onEndTimeOut(this);
    }

    public void sendData(byte _tiempo_muerto, Int32[] _playerIDs, Int32[] _cardIDs, Byte[] _cardsChanged, bool cpu = false)
    {
        MyDebug.LogWarning("ENVIA: CMSGMNGEndTimeOut ");
        m_tiempo_muerto = _tiempo_muerto;
        // Copies exactly the first 12 entries of _cardIDs and _cardsChanged and the first 5 of
        // _playerIDs. Shorter arrays throw IndexOutOfRangeException, and extra entries are
        // ignored.
        for (int i = 0; i < 12; ++i)
        {
            m_cardIDs[i] = _cardIDs[i];
        }
        for (int i = 0; i < 12; ++i)
        {
            m_cardNew[i] = _cardsChanged[i];
        }
        for (int i = 0; i < 5; ++i)
        {
            m_reds[i] = _playerIDs[i];
        }
        this.send(cpu);
    }
}
