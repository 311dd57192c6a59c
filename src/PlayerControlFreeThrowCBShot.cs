/*
 * Takes the free-throw shot and arranges the other players for the rebound. Enter starts a waiting
 * animation. Execute plays the release animation once a quarter of the wait has played, and a
 * local shooter sends the shot message, both only once. The animation's "hide" event launches the
 * ball at the attack basket and moves the other players into wait or rebound states by their aux
 * value and by which team attacks. Players of the opposing team are moved only in pve mode.
 */
using UnityEngine;

/**
 *
 * CLASE: PlayerControlFreeThrowCBShot
 * Estado del jugador en el cual efectúa el tiro del balón, se mandan los mensajes correspondientes
 * y se colocan los demás jugadores para el rebote.
 *
 */

[NetState(PlayerStates.ControlFreeThrowCBShot)]
public class PlayerControlFreeThrowCBShot : State<BasketPlayer>
{

    private static PlayerControlFreeThrowCBShot m_instance = new PlayerControlFreeThrowCBShot();
    public static PlayerControlFreeThrowCBShot instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Waiting animation from Enter, polled by Execute; shared by all players because the state is
    /// a single static instance.
    /// </summary>
    public AnimationState anmSt;

    override public bool netOverride
    {
        get
        {
            return true;

        }
    }

    public override void Enter(BasketPlayer _player)
    {
        _player.moveMode = false;
        anmSt = _player.Play("TiroLibreEspera", false);
        // doOnce is reset on entry so that Execute fires the release only on the first frame that
        // passes the check.
        _player.doOnce = true;

    }

    public override void Execute(BasketPlayer _player)
    {
        // For example, at normalizedTime 0.3 the release starts; on later frames doOnce is false,
        // so neither the animation nor the message repeats.
        if (!anmSt.enabled || anmSt.normalizedTime > 0.25f)
        {
            if (_player.doOnce)
            {
                _player.Play("TiroLibreTiro", false);

                if (!_player.net)
                {
                    // Skipped when player.net is set, so only the side where net is false sends
                    // the shot.
                    CNetwork.getMessage<CMSGARBShotFT>().sendData(_player.id);
                }
                _player.doOnce = false;
            }
        }
    }


    public override void OnEvent(BasketPlayer _player, string _event)
    {
        if (_event == "hide")
        {
            // The ball is launched from the hand position at the moment of this animation event,
            // not from Execute.
            BasketCourt.ball.doShot(_player.ballPosition, _player.team.attackBasket, false);
            // Team me attacking: its other players with aux 0 wait and any other aux goes to
            // offensive rebound. In pve, team you's aux 0 players wait, aux 1 players go to
            // defensive rebound, and other values keep their state.
            if (BasketTeam.me.attacking)
            {
                foreach (BasketPlayer p in BasketTeam.me.players)
                {
                    if (_player != p)
                    {
                        if ((int)p.aux == 0)
                            p.stateMachine.changeState(PlayerWait.instance, 0);
                        else
                            p.stateMachine.changeState(PlayerGoToOffRebound.instance, 0);
                    }


                }
                // Team you players are only moved when the game mode is pve.
                if (Stats.gameMode == Mode.pve)
                {
                    foreach (BasketPlayer p in BasketTeam.you.players)
                    {
                        if (_player != p)
                        {
                            if ((int)p.aux == 0)
                                p.stateMachine.changeState(PlayerWait.instance, 0);
                            else if ((int)p.aux == 1)
                                p.stateMachine.changeState(PlayerGoToDefRebound.instance, 0);
                        }


                    }
                }

            }
            else
            {
                // Team me defending: roles are swapped, so me's aux 1 players go to defensive
                // rebound and, in pve, you's aux 1 players go to offensive rebound. Other aux
                // values besides 0 and 1 are left unchanged on both teams.
                foreach (BasketPlayer p in BasketTeam.me.players)
                {
                    if (_player != p)
                    {
                        if ((int)p.aux == 0)
                            p.stateMachine.changeState(PlayerWait.instance, 0);
                        else if ((int)p.aux == 1)
                            p.stateMachine.changeState(PlayerGoToDefRebound.instance, 0);
                    }


                }
                if (Stats.gameMode == Mode.pve)
                {
                    foreach (BasketPlayer p in BasketTeam.you.players)
                    {
                        if (_player != p)
                        {
                            if ((int)p.aux == 0)
                                p.stateMachine.changeState(PlayerWait.instance, 0);
                            else if ((int)p.aux == 1)
                                p.stateMachine.changeState(PlayerGoToOffRebound.instance, 0);
                        }


                    }
                }
            }

        }

    }
}
