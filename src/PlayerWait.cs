/*
 * Idle standby from which a locally controlled player picks its next state each frame. Attacking
 * players first take a PlayerDelay. Because PlayerDelay reverts to the previous state, they come
 * back here and then move either to their home region or to a role-based region. Defenders act on
 * a random half of frames, choosing between a delay and following the player they cover. Players
 * with net set make no decision here.
 */
using System;
using UnityEngine;


/**
 * Clase: PlayerWait
 * El jugador espera parado y decide su siguiente estado según si su equipo ataca o defiende.
 */

[NetState(PlayerStates.Wait)]
public class PlayerWait : State<BasketPlayer>
{
    private static PlayerWait m_instance = new PlayerWait();
    public static PlayerWait instance
    {
        get { return m_instance; }
    }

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
        _player.stop();
        _player.Play("Idle", false);


    }


    public override void Execute(BasketPlayer _player)
    {
        if (!_player.net)
        {
            if (_player.team.attacking)
            {
                attackDecision(_player);
            }
            else
            {
                defenseDecision(_player);
            }
        }
    }

    private void defenseDecision(BasketPlayer _player)
    {
        _player.lookAt(_player.team.opponent.onControl.position, false, true);

        float rand = UnityEngine.Random.value;

        // Execute runs each frame, so this gives roughly a 50% chance per frame to act; otherwise
        // nothing changes this frame.
        if (rand < 0.5f)
        {
            // A delay comes first unless the last state was already a delay or the opposing ball
            // handler has this player's role.
            if (_player.stateMachine.previous != PlayerDelay.instance && _player.team.opponent.onControl.role != _player.role)
            {
                _player.stateMachine.changeState(PlayerDelay.instance, 0);
            }
            else 
            {
                // The cover's situation is checked in this order: in the area, then holding the
                // ball, then leaveHome. If none holds, or the cover is on mySide, the player keeps
                // waiting.
                if (!_player.cover.mySide)
                {
                    if (_player.cover.inArea)
                    {
                        _player.stateMachine.changeState(PlayerChaseOppSB.instance, 0);
                    }

                    else if (_player.cover.haveBall)
                    {
                        _player.stateMachine.changeState(PlayerChaseOpp.instance, 0);
                    }
                    else if (_player.leaveHome)
                    {
                        _player.stateMachine.changeState(PlayerMoveToDefensivePosition.instance, 0);
                    }
                    return;
                }
            }
        }
    }

    private void attackDecision(BasketPlayer _player)
    {
        // Alternates between states: the first pass goes to PlayerDelay, and its revert brings the
        // player back with previous equal to PlayerDelay, so the next pass moves on.
        if (_player.stateMachine.previous != PlayerDelay.instance)
        {
            _player.stateMachine.changeState(PlayerDelay.instance, 0);
        }
        else if (_player.leaveHome)
        {
            _player.stateMachine.changeState(PlayerMoveToOffensivePosition.instance, 0);
        }
        else
        {
            executePreMadeAI(_player);
        }
    }

    /// <summary>
    /// Sets region, which PlayerMoveToOffensivePosition reads on entry and mirrors to the attacking
    /// half. The point guard keeps his current region.
    /// </summary>
    private void executePreMadeAI(BasketPlayer _player)
    {
        switch (_player.role)
        {
            case BasketPlayer.PlayerRole.PointGuard:
                _player.stateMachine.changeState(PlayerMoveToOffensivePosition.instance, 0);
                break;

            case BasketPlayer.PlayerRole.ShootingGuard:
                _player.region = UnityEngine.Random.value > 0.5 ? 19 : 27;
                _player.stateMachine.changeState(PlayerMoveToOffensivePosition.instance, 0);
                break;

            case BasketPlayer.PlayerRole.SmallForward:
                _player.region = UnityEngine.Random.value > 0.5 ? 55 : 47;
                _player.stateMachine.changeState(PlayerMoveToOffensivePosition.instance, 0);
                break;

            case BasketPlayer.PlayerRole.PowerForward:
                // Nested coin flips give each of the four regions a 1/4 chance.
                _player.region = UnityEngine.Random.value > 0.5 ? (
                    UnityEngine.Random.value > 0.5 ? 12 : 44) : (
                    UnityEngine.Random.value > 0.5 ? 25 : 53);
                _player.stateMachine.changeState(PlayerMoveToOffensivePosition.instance, 0);
                break;

            case BasketPlayer.PlayerRole.Center:
                _player.region = UnityEngine.Random.value > 0.5 ? (
                    UnityEngine.Random.value > 0.5 ? 48 : 20) : (
                    UnityEngine.Random.value > 0.5 ? 52 : 24);
                // The center's region here is not used by PlayerZone, which draws its own. It is
                // read later, when PlayerZone times out into PlayerMoveToOffensivePosition.
                _player.stateMachine.changeState(PlayerZone.instance, 0);
                break;
        }
    }
}
