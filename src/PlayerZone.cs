/*
 * Trots the player to one of four regions, each drawn with equal chance and mirrored to the
 * attacking half, then idles there facing the attack basket. Enter sets a timeout of 3. When it
 * fires, the player switches to PlayerMoveToOffensivePosition whether or not he arrived.
 */
using System;
using UnityEngine;

/**
 * Clase: PlayerZone
 * El jugador trota hacia una región aleatoria de la zona y, pasado un tiempo,
 * vuelve a moverse a su posición ofensiva.
 */
[NetState(PlayerStates.Zone)]
public class PlayerZone : State<BasketPlayer>
{

    private static PlayerZone m_instance = new PlayerZone();
    public static PlayerZone instance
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
        _player.moveMode = true;
        _player.Play("Trote", false);
        _player.stateMachine.timeout = 3;

        int _region = UnityEngine.Random.value > 0.5 ? (
                    UnityEngine.Random.value > 0.5 ? 48 : 20) : (
                    UnityEngine.Random.value > 0.5 ? 52 : 24);

        // 1 - side selects the opposite half, as PlayerMoveToOffensivePosition does.
        _player.target = BasketCourt.court.getRegionCenter(_region, 1 - _player.team.side);
    }

    public override void Execute(BasketPlayer _player)
    {

        OnMove(_player);

    }

    private void OnMove(BasketPlayer _player)
    {
        if (!_player.atTarget)
        {
            _player.Play("Trote", false);
            return;
        }
        else
        {
            _player.lookAt(_player.team.attackBasket.position, true, false);
            _player.Play("Idle02", false);
        }

    }
    /// <summary>
    /// This is the only exit: arriving only switches to idle, so the timeout always ends the state.
    /// </summary>
    public override void OnTimeout(BasketPlayer player)
    {
        player.stateMachine.changeState(PlayerMoveToOffensivePosition.instance, 0);
    }

    public override void Exit(BasketPlayer _player)
    {

    }
}
