using UnityEngine;

//Player Layup state
[NetState(PlayerStates.LayUp)]
public class PlayerLayUp : State<BasketPlayer>
{
    //Instance
    protected static PlayerLayUp m_instance = new PlayerLayUp();
    public static PlayerLayUp instance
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

    //Can be overrided position?
    public override bool positionOverride { get { return true; } }

    //Player layup animation
    protected AnimationState m_anmState;
    
    //Enter state
    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        
        //Disable collisions
        _player.allowCollisions = false;

        //Handle each side and distance parameters
        string _anmLayup;
        float _side = _player.team.attackBasket.getSide(_player.position);
        // This is a squared distance: 9 means 3 units and 2.25 means 1.5 units, which avoids a
        // square root.
        float _sd = _player.team.attackBasket.getSQDistance(_player.position);
        // A near layup needs both conditions: within 1.5 on X and within 3 units overall.
        if (_player.team.attackBasket.getXDistance(_player.position) < 1.5f && _sd < 9f)
        {
            _player.forceDirection(-_player.team.attackBasket.transform.right * _player.team.direction, true, false);
            if (_sd < 2.25f)
            {
                // Within 1.5 units of the basket, the under-basket shot is used whatever the side.
                _anmLayup = "TiroBajoCesta";
            }
            else if (_side >= 0f)
            {
                _anmLayup = "BandejaDer";
            }
            else
            {
                _anmLayup = "BandejaIzq";
            }
            // value must be set before the network send below. The field is shared by all players
            // and only used within Enter.
            value = 1;
        }
        else
        {
            _player.lookAt(_player.team.attackBasket.position, true, false);
            if (_side >= 0f)
            {
                _anmLayup = "BandejaDerPaso";
            }
            else
            {
                _anmLayup = "BandejaIzqPaso";
            }
            value = 2;
        }
        
        //Ajust player to look at basket
        _player.setAdjustTarget(_player.team.attackBasket.position);
        
        //Play animation
        m_anmState = _player.Play(_anmLayup, false);
        m_anmState.speed = 1f;
        
        //Networking
        if (!_player.net)
        {
            // The layup type is sent as 1 or 2, while PlayerDunk sends 0 on the same message.
            CNetwork.getMessage<CMSGARBNearShot>().sendData(_player.id, value);
        }
    }

    //Layup type sent to network (1 near basket, 2 with step)
    private byte value;    
    
    //Execute state
    public override void Execute(BasketPlayer _player)
    {
        //On end animation clip
        if (!m_anmState.enabled)
        {
            _player.stateMachine.endState(PlayerControlNeutro.instance);
        }
    }
    
    //Exit state
    public override void Exit(BasketPlayer _player)
    {
        //Enable collisions
        _player.allowCollisions = true;
    }
    
    //On event
    public override void OnEvent(BasketPlayer _player, string _event)
    {
        //Hide ball to enought time to set ball force layup
        if (_event == "hide" && _player.haveBall)
        {                                
            //Ball flying
            BasketCourt.ball.doShot(_player.ballPosition, _player.team.attackBasket, false);
        }
    }
}
