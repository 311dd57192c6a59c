/*
 * Replicates a player's state change over the network. sendData encodes the state id, position and
 * hit target as shorts in thousandths and sends them while connected; process applies them to a
 * net-controlled player. The receiver ignores state 0 and pve mode, and refuses players not driven
 * by the network and states that are not registered. It sets the state parameter before changing
 * state, and pulls the player toward the sent position only for critical states.
 */
using UnityEngine;

[NetMessage((ushort)CMSGARB.CHANGE_STATE)]
public class CMSGARBChangeState : CMSGBase
{
    public byte m_id;           //Id del que envia     
    public ushort m_state;      //Estado del jugador          
    public short m_x;              // Posicion X del jugador  
    public short m_z;              // Posicion Z del jugador   
    public short m_hx;             // Posicion X del golpeo
    public short m_hz;             // Posicion Z del golpeo    
    public int m_parm;          //parametro segun estado    

    public CMSGARBChangeState() {
	}

    public override void process(CNetwork _net)
    {
		if (m_state == 0)
			return;

        if (Stats.gameMode == Mode.pve)
            return;

        BasketPlayer player = MatchManager.instance.getPlayerByID(m_id);
        if (player != null)
        {
            if (!player.net)
            {
                MyDebug.LogError("ATENCION el jugador " + m_id + " no esta controla por red y le intenta poner el estado " + (PlayerStates)m_state);
                return;
            }

            State<BasketPlayer> state = StateFactory.instance.getById((PlayerStates)m_state);
            if (state == null)
            {
                MyDebug.LogError("ATENCION el estado " + (PlayerStates)m_state + " no esta registrado.");
                return;
            }
            state.setParam(player, m_parm);
            player.stateMachine.changeState(state, 1);
            if (player.stateMachine.current != state)
			    Debug.LogError("Encolado estado de red!!! " + state + " actual " + player.stateMachine.current);

            // Positions travel in thousandths of a unit, so 3250 decodes to 3.25.
            Vector3 v = new Vector3(m_x / 1000.0f, 0, m_z / 1000.0f);
            Vector3 target = new Vector3(m_hx / 1000.0f, 0, m_hz / 1000.0f);

            if (state.criticalPosition)
            {
                // Only drift beyond 4.5 units, compared squared, is corrected, and only partly:
                // local x 0 and remote x 10 give 0*0.4 + 10*0.6 = 6.
                if ((player.position - v).sqrMagnitude > 4.5f * 4.5f)
                {
                    player.position = player.position * 0.4f + v * 0.6f;
                }
            }
			player.target = target;
        }
    }
    
    public void sendData(BasketPlayer _player, State<BasketPlayer> _state, int _parm)
    { 
        m_id = _player.id;
        m_state = (ushort)StateFactory.instance.getByState(_state);
        // Scaling by 1000 into a short limits encoded coordinates to about ±32.767 units.
        m_x = (short)(_player.position.x * 1000);
        m_z = (short)(_player.position.z * 1000);
        m_hx = (short)(_player.target.x * 1000);
        m_hz = (short)(_player.target.z * 1000);    
        m_parm = _parm;
        if (CNetwork.connected)
            send();
    }
}
