/*
 * Runs the free-throw shooter's bounce before the shot and then hands over to
 * PlayerControlFreeThrowCBShot. Enter forces ball ownership and team control onto this player,
 * starts the bounce animation and sets the timeout. The switch happens either when a local human
 * presses action B in Execute or when OnTimeout fires.
 */
using UnityEngine;


/**
 *
 * CLASE: PlayerControlFreeThrowCB
 * Estado en el cual un jugador está realizando el estado de bote, o bien cpu o bien manejado por un jugador.
 */

[NetState(PlayerStates.PlayerControlFreeThrowCB)]
public class PlayerControlFreeThrowCB : State<BasketPlayer>
{

    private static PlayerControlFreeThrowCB m_instance = new PlayerControlFreeThrowCB();
    public static PlayerControlFreeThrowCB instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Holds the bounce animation started in Enter so both exit paths can disable it before
    /// switching; the state is one static instance, so this field is shared by whichever player
    /// entered last.
    /// </summary>
    public AnimationState anmSt;

    override public bool netOverride
    {
        get
        {
            return true;

        }
    }
    override public bool criticalPosition
    {
        get
        {
            return true;
        }
    }
    public override void Enter(BasketPlayer player)
    {
        MyDebug.Log(" PlayerControlFreeThrowCB - Pongo que " + player.name + " hace un getball de la pelota");
        //Forzamos a que el jugador tenga el getball
        BasketCourt.ball.owner = null;
        // Owner is cleared and then set, so the assignment always passes through null, even if
        // this player already held the ball.
        BasketCourt.ball.owner = player;
        player.team.onControl = player;
        player.moveMode = false;
        anmSt = player.Play("TiroLibreBotar", false);
        player.lookAt(player.team.attackBasket.position2D, true, false);

        if (!player.net)
        {
            // A local shooter gets a timeout of 4 before the shot is taken automatically.
            player.stateMachine.timeout = 4f;

        }

        if (player.cpu)
        {
            // A CPU shooter then overwrites that with a random value from 0 to 3.5, so a local CPU
            // shooter ends with the random value.
            player.stateMachine.timeout = Utils.RandomRangeFloat(0, 3.5f);

        }
    }

    public override void Execute(BasketPlayer player)
    {
        // Only a local, non-CPU shooter reads the button; CPU shooters leave through OnTimeout.
        if (!player.net && !player.cpu && ControlPlay.actionB)
        {
            anmSt.enabled = false;
            player.stateMachine.changeState(PlayerControlFreeThrowCBShot.instance, 0);
        }
    }

    public override void OnTimeout(BasketPlayer player)
    {
        anmSt.enabled = false;
        player.stateMachine.changeState(PlayerControlFreeThrowCBShot.instance, 0);
    }
}
