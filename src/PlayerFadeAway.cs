using UnityEngine;

//Fade away shot state
public class PlayerFadeAway : State<BasketPlayer>
{
    //Instance
    protected static PlayerFadeAway m_instance = new PlayerFadeAway();
    public static PlayerFadeAway instance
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

    //Player fade away animation
    protected AnimationState m_anmState;
    
    //Enter state
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        
        m_anmState = _player.Play("TiroMediaVuelta", false);        
        // The clip is set to play once, so its enabled flag turns false and Execute can end the
        // state.
        m_anmState.wrapMode = WrapMode.Once;
        
        //Networking
        if (!_player.net)
        {
            // The last value, 1, marks a fade-away; PlayerHook sends 2 on the same message.
            CNetwork.getMessage<CMSGARBShot>().sendData(_player.id, 0, 1);
        }
    }
    
    //Execute state
    public override void Execute(BasketPlayer _player)
    {
        //Look at basket
        _player.lookAt(_player.team.attackBasket.position, false, true);

        //On anim end
        if (!m_anmState.enabled)
        {
            _player.stateMachine.endState(PlayerControlNeutro.instance);
        }
    }
    
    //On event
    public override void OnEvent(BasketPlayer _player, string _event)
    {
        //On throw board
        if (_event == "hide" && _player.haveBall)
        {                                
            //Send ball flying
            BasketCourt.ball.doShot(_player.ballPosition, _player.team.attackBasket, CMSGARBShot.useBoard);
            
            //Change teams to rebound state
            BasketTeam.me.stateMachine.changeState(TeamRebound.instance, 0);
            
            //On networked player, cant controll team logic!
            if (!BasketTeam.you.net)
            {
                // Both teams move to rebound when the ball leaves the hand; the remote team only
                // when it is local.
                BasketTeam.you.stateMachine.changeState(TeamRebound.instance, 0);
            }
        }        
    }
}
