/*
 * Handles match-arbitration messages for steals, player fatigue and restarts.
 * CMSGARBSteal.sendData either sends a steal attempt or, offline, sets foul type 0xFD, scales the
 * ball speed and runs process itself. process applies any effect and then branches on m_foul to
 * drive the ball and player state machines. CMSGARBUpdateFatigeVel copies packed byte values onto
 * the ten players. CMSGARBWaitToRestart points the waiting player at the attack basket and parks
 * it in PlayerWaitToRestartCB. All three read players through MatchManager.instance.
 */
using UnityEngine;

[NetMessage(1205)]
public class CMSGARBSteal : CMSGBase
{
    public byte m_stealer;
    public Vector3 m_ballPos;
    public Vector3 m_ballSpeed;
    public byte m_teamStealer;
    public byte m_foul;
    public byte m_gameState;
    public byte m_stealed;

    public int m_time_to_repos;
    public int m_shotsAmmount;
    public ushort m_effect;
    public byte m_affected;
    
    public byte m_faltas;
    public byte m_teamFouls;

    public CMSGARBSteal() { }

    public override void process(CNetwork _net)
    {
        MyDebug.LogWarning("RECIBE: CMSGARBSteal TIPO " + m_foul + " el ladron es " + m_stealer + " StealerPos(" + m_ballPos + ") Speed(" + m_ballSpeed + ")");
        // 128 is the 0x80 case below, which leaves MatchManager.waitResp set; every other foul
        // type clears it.
        if(m_foul != 128)
            MatchManager.waitResp = false;

        BasketPlayer playerStealer = MatchManager.instance.getPlayerByID(this.m_stealer);
        BasketPlayer playerStealed = MatchManager.instance.getPlayerByID(this.m_stealed);

        if (m_effect != 0)
        {
            // Effect target: m_affected 0 passes [0]; 1 passes the stealer's id when the stealer
            // exists; otherwise, the stolen-from player's id is passed when found.
            if (this.m_affected == 0)
                effectManager.doEffect(0, this.m_effect, new int[1], 2);
            else if (this.m_affected == 1 && playerStealer != null)
                effectManager.doEffect(0, this.m_effect, new int[1] { playerStealer.descriptor.id }, 2);
            else if (playerStealed != null)
                effectManager.doEffect(0, this.m_effect, new int[1] { playerStealed.descriptor.id }, 2);
        }
        

        // Ball height is forced to 1 before any case uses m_ballPos.
        m_ballPos.y = 1;
        switch (this.m_foul)
        {
            case 0x1: //Falta por robo, el que roba "cae al suelo"
                BasketCourt.ball.PlayRobo();
                BasketCourt.ball.doHit(m_ballPos, m_ballSpeed);
                BasketCourt.ball.owner = null;

                BasketCourt.ball.stateMachine.changeState(BallFoul.instance, 0); // La bola "cae al suelo"
                // Only a player flagged net plays the PlayerStealDo state; any other stealer is
                // ended back to PlayerControlNeutro.
                if (playerStealer.net)
                    playerStealer.stateMachine.changeState(PlayerStealDo.instance.setData(m_stealed), 2);
                else
                    playerStealer.stateMachine.endState(PlayerControlNeutro.instance);

                playerStealer.faltas = m_faltas;
                playerStealer.team.descriptor.teamFouls = this.m_teamFouls;
                

                MatchManager.instance.onFoul(playerStealer, playerStealed, 0);
                break;

            case 0x2: //Falta por robo, el que roba tiene un static foul
                MyDebug.Log("ERROR: las faltas con tiros no estan soportadas");
                BasketCourt.ball.PlayRobo();
                BasketCourt.ball.owner = null;

                playerStealer.faltas = m_faltas;
                playerStealer.team.descriptor.teamFouls = this.m_teamFouls;
                

                BasketCourt.ball.stateMachine.changeState(BallFoul.instance, 0); // La bola "cae al suelo"
                    
                // Unlike case 0x1, the ball is not hit, and onFoul gets the shot count from the
                // message instead of 0.
                MatchManager.instance.onFoul(playerStealer, playerStealed, this.m_shotsAmmount);
                break;

            case 0x80:
                if (playerStealer.net)
                    playerStealer.stateMachine.changeState(PlayerSteal.instance.setData(m_stealed), 1);
                break;

            // The offline case set by sendData: the ball is knocked loose and the stealer enters
            // PlayerStealDo whether or not it is flagged net.
            case 0xFD:
                BasketCourt.ball.PlayRobo();
                BasketCourt.ball.doHit(m_ballPos, m_ballSpeed);
                BasketCourt.ball.owner = null;
                //la bola pasa de mano del que se ha llevado 

                playerStealer.stateMachine.changeState(PlayerStealDo.instance.setData(m_stealed), 2); // El que ha intentado robar recalcula la pos de la bola y continua normal
                break;

        }


        

    }

    public void sendData(byte stealer, byte stealed, Vector3 ballPosition)
    {
        this.m_stealer = stealer;
        this.m_stealed = stealed;
        this.m_ballPos = ballPosition;
        // The ball speed starts as the stealer's targetDir, and the stealer is looked up again for
        // cpuSend when connected.
        this.m_ballSpeed = MatchManager.instance.getPlayerByID(this.m_stealer).targetDir;
        MyDebug.LogWarning("ENVIO: CMSGARBSteal Ladron es " + stealer + " StealerPos(" + m_ballPos + ")");

        if (CNetwork.connected)
            this.send(MatchManager.instance.getPlayerByID(this.m_stealer).cpuSend);
        else
        {
            this.m_foul = 0xFD;
            // For example, targetDir (1,0,0) becomes (6,0,0) before process hits the ball with it.
            this.m_ballSpeed *= 6;
            this.process(CNetwork.instance);
        }

    }
}

[NetMessage(1298)]
public class CMSGARBUpdateFatigeVel : CMSGBase
{
    /// <summary>
    /// Holds 20 bytes: indexes 0 to 9 are speeds in hundredths, and 10 to 19 are fatigue in tenths,
    /// for the same ten players.
    /// </summary>
    public byte[] m_fatigeVel;

    public CMSGARBUpdateFatigeVel() { }

    public override void process(CNetwork _net)
    {
        if (MatchManager.instance.players != null)
        {
            for (int i = 0; i < 10; i++)
            {
                if (MatchManager.instance.players[i] != null)
                {
                    // For example, byte 85 gives fatigeVel 0.85, and byte 42 at index i+10 gives
                    // fatige 4.2. Empty player slots are skipped, and an array shorter than 20
                    // throws.
                    MatchManager.instance.players[i].fatigeVel = (float)m_fatigeVel[i] / 100.0f;
                    MatchManager.instance.players[i].descriptor.fatige = (float)m_fatigeVel[i + 10] / 10.0f;
                }
            }
        }
    }
}

[NetMessage(1210)]
public class CMSGARBWaitToRestart : CMSGBase
{//El cliente debe detener la partida y la bola debe mostrar esta en manos del jugador (pos 3:atacante)
    public int m_PosTime;
    public byte m_waiter;
    public byte m_attackingTeam;

    public CMSGARBWaitToRestart() { }

    public override void process(CNetwork _net)
    {
        BasketPlayer playWaits = MatchManager.instance.getPlayerByID(m_waiter);
        MyDebug.Log("RECIBO: CMSGARBWaitToRestart " + playWaits.name);
        // The attacking team is taken from the waiting player rather than from m_attackingTeam.
        MatchManager.instance.attackingTeam = playWaits.team;
        playWaits.lookAt(playWaits.team.attackBasket.position, true, false);

        playWaits.stateMachine.changeState(PlayerWaitToRestartCB.instance, 0);
    }

    public void sendData(byte waiter)
    {
        this.m_waiter = waiter;

        // Offline, process runs before the log line below, so the restart takes effect first.
        if (CNetwork.connected)
            this.send();
        else
            this.process(CNetwork.instance);

        MyDebug.Log("ENVIO: CMSGARBWaitToRestart " + m_waiter);
    }
}
