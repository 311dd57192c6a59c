/*
 * Runs a steal attempt and its outcome across four states. PlayerSteal plays the DefRobo clip and,
 * when a ball holder is near enough and within the angle limit, faces them and, for a local
 * player, sends the steal message with both ids and the ball position. PlayerStealDo plays the
 * same clip, knocks the victim into PlayerStealed and, partway through, ends a controlled stealer
 * into PlayerStealEnd. PlayerStealEnd and PlayerStealed change rigidbody mass for their duration
 * and restore it to 1 on Exit, then hand control on depending on ball ownership or team control.
 */
using UnityEngine;

//---------------------------------------------------
// ROBO (quitarle la pelota al que la lleva)
//---------------------------------------------------
public class PlayerSteal : State<BasketPlayer> 
{
	//---------------------------------------------------
    private BasketPlayer m_stealed;
    protected AnimationState m_animState;
    //---------------------------------------------------
    private static PlayerSteal m_instance = new PlayerSteal();
    public static PlayerSteal instance { get { return m_instance; } }
    public override bool netOverride { get { return true; } }
    public override changeableMode changeable { get { return changeableMode.forzado; } }
	//---------------------------------------------------
    public PlayerSteal setData(byte _stealed)
    {
        // Resolves the id through MatchManager; setData must be called before the state is entered
        // for the choice to count.
        m_stealed = MatchManager.instance.getPlayerByID(_stealed);
        return this;
    }
	//---------------------------------------------------
	public override void Enter(BasketPlayer player)
	{
        MyDebug.Log("PlayerSteal::Enter!!" + player.name);
        player.moveMode = true;
		m_animState = player.Play("DefRobo",false);

        if (BasketCourt.ball.owner != null)
        {
            if (m_stealed == null)
                m_stealed = BasketCourt.ball.owner;
            State<BasketPlayer> otherState = m_stealed.stateMachine.current;
            // Victims in PlayerReboundDo are left alone; otherwise getUAngle must be under 75 and
            // the victim within 3 units.
            if (otherState != PlayerReboundDo.instance && player.getUAngle(m_stealed.position) < 75)
            {
                if ((player.position - m_stealed.position).magnitude < 3.0f)
                {
                    player.lookAt(m_stealed.position,true);
                    if (!player.net)
                    {
                        CNetwork.getMessage<CMSGARBSteal>().sendData(player.id, m_stealed.id, BasketCourt.ball.position);
                    }
                }
            }
        }
        // Restarts the clip from its first frame.
        m_animState.time = 0;
	}
    //---------------------------------------------------
    public override void Execute(BasketPlayer player)
    {
        if (!m_animState.enabled)
        {
            // Local CPU and human stealers return to chase or defend control; a network-driven
            // stealer goes to PlayerWait.
            if (!player.net)
            {
                if (player.cpu)
                {
                    player.stateMachine.endState(PlayerChaseOpp.instance);
                }
                else
                {
                    player.stateMachine.endState(PlayerControlDefend.instance);
                }
            }
            else
            {
                player.stateMachine.endState(PlayerWait.instance);
            }
        }
        // The locomotion clip is chosen every tick, whatever happened above, by whether the player
        // has reached its target.
        if (!player.atTarget)
        {
            player.Play("Trote", false);
        }
        else
        {
            player.Play("Idle", false);
        }
    }
    //---------------------------------------------------
    public override void Exit(BasketPlayer player)
    {
        m_stealed = null;
    }
}
//---------------------------------------------------
// ROBO  -> ANIMACION 
//---------------------------------------------------
public class PlayerStealDo : State<BasketPlayer> 
{
    //---------------------------------------------------
    protected AnimationState m_animState;
    //---------------------------------------------------
    protected bool m_waitSteal;
    //---------------------------------------------------
    protected BasketPlayer m_stealed;
    //---------------------------------------------------
    private static PlayerStealDo m_instance = new PlayerStealDo();
    public static PlayerStealDo instance { get { return m_instance; } }
    public override bool netOverride { get { return true; } }
    public override changeableMode changeable { get { return changeableMode.encolable; } }
    //---------------------------------------------------
    public PlayerStealDo setData(byte _stealed)
    {
        m_stealed = MatchManager.instance.getPlayerByID(_stealed);
        return this;
    }

    //---------------------------------------------------
    public override void Enter(BasketPlayer player)
    {
        player.moveMode = true;
        m_animState = player.Play("DefRobo",false);

        if (m_stealed != null)
        {
			// The victim is pushed into PlayerStealed as soon as the stealer's clip starts.
			m_stealed.stateMachine.changeState(PlayerStealed.instance,2);
        }
        // Arms the one-shot check in Execute.
        m_waitSteal = true;
    }
    //---------------------------------------------------
    public override void Execute(BasketPlayer player)
    {
        if (!m_animState.enabled)
        {
            // When the clip ends without the handoff to PlayerStealEnd, the stealer takes neutral
            // control.
            player.stateMachine.endState(PlayerControlNeutro.instance);
        }
        else
        {
            float max = 0.24f;
            // Fires once, on the first tick past 0.24 s of clip time; a stealer that is not the
            // team's controlled player stays here until the clip ends.
            if (m_animState.time > max && m_waitSteal)
            {
                m_waitSteal = false;
                if (player == player.team.onControl)
                    player.stateMachine.endState(PlayerStealEnd.instance);
            }
        }
    }
}
//---------------------------------------------------
// ROBO  FIN -> Recupera control
//---------------------------------------------------
public class PlayerStealEnd : State<BasketPlayer> 
{
    //---------------------------------------------------
    protected AnimationState m_anmState;
    //---------------------------------------------------
    private static PlayerStealEnd m_instance = new PlayerStealEnd();
    public static PlayerStealEnd instance { get { return m_instance; } }
    public override bool netOverride { get { return true; } }
    //---------------------------------------------------
    public override void Enter(BasketPlayer player)
    {
        // Mass 2 here against 0.5 in PlayerStealed makes the stealer four times heavier than the
        // victim in any contact.
        player.rigidbody.mass = 2.0f;
        player.moveMode = false;
        m_anmState = player.Play("TrasPelota", false);
       
    }
    //---------------------------------------------------
    public override void Execute(BasketPlayer player)
    {
        if (!m_anmState.enabled)
        {
            // With the ball loose or held by the other team the player takes neutral control; if a
            // teammate holds it, the player waits.
            if (BasketCourt.ball.owner == null || BasketCourt.ball.owner.team != player.team)
            {
                player.stateMachine.changeState(PlayerControlNeutro.instance,1);
            }
            else
            {
                player.stateMachine.changeState(PlayerWait.instance,1);
            }
        }
    }
    //---------------------------------------------------
    public override void Exit(BasketPlayer player)
    {
        // Mass goes back to 1, the same value PlayerStealed.Exit restores.
        player.rigidbody.mass = 1;
    }
}
//---------------------------------------------------
//   ROBADO!!  perdes posesión :(
//---------------------------------------------------
public class PlayerStealed : State<BasketPlayer> 
{
    //---------------------------------------------------
    protected AnimationState m_animState;
    //---------------------------------------------------
    private static PlayerStealed m_instance = new PlayerStealed();
    public static PlayerStealed instance { get { return m_instance; } }
    public override bool netOverride { get { return true; } }
    public override changeableMode changeable { get { return changeableMode.encolable; } }
    //---------------------------------------------------
    public override void Enter(BasketPlayer player)
    {
        player.moveMode = true;
        player.rigidbody.mass = 0.5f;

        m_animState = player.Play("DefPasoAtras", false);
        m_animState.speed = 0.75f;
        // Backs the player off 4 units opposite its heading.
        player.target = player.position - player.heading * 4.0f;
    }
    //---------------------------------------------------
    public override void Execute(BasketPlayer player)
    {
        // The length check also ends the state when the clip reaches its end but is still enabled.
        if (!m_animState.enabled || m_animState.time >= m_animState.length)
        {
            if (player == player.team.onControl)
            {
                player.stateMachine.endState(PlayerControlNeutro.instance);
            }
            else
            {
                player.stateMachine.endState(PlayerWait.instance);
            }
            return;
        }
    }
    //---------------------------------------------------
    public override void Exit(BasketPlayer player)
    {
        player.rigidbody.mass = 1;
    }
}
