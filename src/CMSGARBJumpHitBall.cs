/*
 * Resolves the jump ball tip. sendData stamps CNetwork.netTime, the tipping player, the receiver
 * and a result, then sends or processes locally. process stores the timestamp as quarterLengthTime
 * and gives attack to the receiver's team. It then puts the tipper into PlayerJumpBallDo aimed at
 * the receiver and moves the match into MatchPlay.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.JUMP_HIT_BALL)]
public class CMSGARBJumpHitBall : CMSGBase
{
    public int m_timeStamp;
    public byte m_saca;  
    public byte m_recibe;
    public byte m_gameState;
    public byte m_teamType;

    public CMSGARBJumpHitBall() {    
	}

    public override void process(CNetwork _net)
    { 
        MyDebug.LogWarning("RECIBE: CMSGARBJumpHitBall saca " + m_saca + " recibe " + m_recibe);
        MatchManager.instance.quarterLengthTime = m_timeStamp;

        BasketPlayer player = MatchManager.instance.getPlayerByID(m_saca);
        BasketPlayer target = MatchManager.instance.getPlayerByID(m_recibe);
        //*************************************************corrige un bug de cuando un net le toca tundir a mano
        MatchManager.instance.attackingTeam = target.team;
        //*************************************************      

        player.stateMachine.changeState(PlayerJumpBallDo.instance.setValues(target), 2);   
        
        // The match state changes last, after the attacking team and the tipper's state are
        // already set.
        MatchManager.instance.stateMachine.changeState(MatchPlay.instance, 0);
    }

    public void sendData(byte _player, byte _target, byte _exito)
    {
        m_timeStamp = CNetwork.netTime;
        m_saca = _player;
        m_recibe = _target;
        m_gameState = _exito;
        MyDebug.LogWarning("ENVIA: CMSGARBJumpHitBall saca " + m_saca + " recibe " + m_recibe);

        if (CNetwork.connected)
            send(MatchManager.instance.getPlayerByID(_player).cpuSend);
        else
            process(CNetwork.instance);
    }
}
