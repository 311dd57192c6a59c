/*
 * Plays a hook shot. Enter picks one of two hook clips by the side of the player the attack basket
 * lies on and, for a local player, sends a shot message. Execute keeps the player facing the
 * basket until the clip ends. The "hide" animation event launches the ball and moves the teams to
 * rebound.
 */
using UnityEngine;

//Hook shot class
public class PlayerHook : State<BasketPlayer>
{
    //Instance
    protected static PlayerHook m_instance = new PlayerHook();
    public static PlayerHook instance
    {
        get
        {
            return m_instance;
        }
    }
    
    //Network Override
    public override bool netOverride
    {
        get
        {
            return true;
        }
    }
    
    //Current changeable state
    public override changeableMode changeable { get { return changeableMode.encolable; } }

    //Player animation state
    private AnimationState m_anmState;

    //Enter state
    public override void Enter(BasketPlayer player)
    {
        player.moveMode = false;
        
        // Projects the offset to the basket onto the player's right vector. With the basket 3
        // units along that vector, _sd is 3 and TiroGanchoIzq plays; with the basket dead ahead,
        // _sd is 0 and TiroGanchoDer plays.
        float _sd = Vector3.Dot(player.team.attackBasket.position - player.position, player.transform.right);
        if (_sd > 0f)
        {
            m_anmState = player.Play("TiroGanchoIzq", false);
        }
        else
        {
            m_anmState = player.Play("TiroGanchoDer", false);
        }
        
        //Networking
        if (!player.net)
        {
            // The third argument is 2 here, while the fade-away state sends 1 in the same place.
            CNetwork.getMessage<CMSGARBShot>().sendData(player.id, 0, 2);
        }
    }
    
    //Execute state
    public override void Execute(BasketPlayer player)
    {
        //Look basket        
        player.lookAt(player.team.attackBasket.position, false, true);
        
        if (!m_anmState.enabled)
        {
            player.stateMachine.changeState(PlayerControlNeutro.instance, 0);
        }
    }
    
    //On event
    public override void OnEvent(BasketPlayer _player, string _event)
    {
        //On ball hide
        if (_event == "hide" && _player.haveBall)
        {                                
            //Ball flying
            BasketCourt.ball.doShot(_player.ballPosition, _player.team.attackBasket, CMSGARBShot.useBoard);

            //Change to rebound state
            BasketTeam.me.stateMachine.changeState(TeamRebound.instance, 0);
            
            //On networked player, cant controll team logic!
            if (!BasketTeam.you.net)
            {
                // The opposing team is switched only when it is not networked; otherwise its state
                // is not touched here.
                BasketTeam.you.stateMachine.changeState(TeamRebound.instance, 0);
            }
        }        
    }
}
