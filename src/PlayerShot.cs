using UnityEngine;

//Player Shot state
[NetState(PlayerStates.Shot)]
public class PlayerShot : State<BasketPlayer>
{
    //Instance
    protected static PlayerShot m_instance = new PlayerShot();
    public static PlayerShot instance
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
    
    //Is critical position overriding
    public override bool criticalPosition { get { return true; } }
    
    //Can be overrided position?
    public override bool positionOverride { get { return true; } }

    //Player animation state
    private AnimationState m_animState;
    
    //Enter state
    public override void Enter(BasketPlayer _player)
    {
        //Look at basket
        _player.lookAt(_player.team.attackBasket.position, true, false);
        
        //Stop player
        _player.stop();
        
        //Initialize animation state
        m_animState = _player.Play("Tiro", false);
        // The clip time is reset so this shot starts from its first frame even if "Tiro" was
        // already playing.
        m_animState.time = 0f;
    }
    
    //Execute state
    public override void Execute(BasketPlayer _player)
    {
        //End state
        if (!m_animState.enabled)
        {
            _player.stateMachine.changeState(PlayerControlNeutro.instance, 0);
        }
    }
    
    //Exit state
    public override void Exit(BasketPlayer _player)
    {
    }
    
    //On event
    public override void OnEvent(BasketPlayer _player, string _event)
    {
        switch (_event)
        {
            //Release shot animation
            case "xpecial":
                // "xpecial" switches to the release clip. m_animState still points to "Tiro", so
                // the end check depends on that clip.
                _player.Play("TiroFin", false);
                break;
            //On ball hide                
            case "hide":
                // The ball is released only if the player still holds it, so a repeated or late
                // "hide" does nothing.
                if (_player.haveBall)
                {                
                    //Ball flying
                    BasketCourt.ball.doShot(_player.ballPosition, _player.team.attackBasket, false);

                    //Change to rebound state
                    BasketTeam.me.stateMachine.changeState(TeamRebound.instance, 0);

                    //On networked player, cant controll team logic!
                    if (!BasketTeam.you.net)
                    {
                        BasketTeam.you.stateMachine.changeState(TeamRebound.instance, 0);
                    }
                }
                break;
        }        
    }
}
