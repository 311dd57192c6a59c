/*
 * Team panel that shows the controlled player's portrait, nick, fatigue, personal fouls, team-foul
 * warning and a top talent bar. Update takes the BasketTeam from userValue and refreshes only when
 * the controlled player changes; forceUpdate clears the cached player so the next frame refreshes.
 * The first refresh also binds the team's top talent bars.
 */
using UnityEngine;

public class inGamePlayerGC : newSprite 
{

	public void onFrame0()
	{
		getChildByName("mcFaltasEquipo").visible = false;
		getChildByName("mcFaltasEquipo.txtFaltasEquipo").visible = false;
		getChildByName("mcTiempoMuerto").visible = false;
	}

	public void forceUpdate()
	{
		m_oldPlayer = null;
	}

	BasketPlayer m_oldPlayer = null;
	void Update()
	{
		BasketTeam player = userValue as BasketTeam;
		if(player != null && m_oldPlayer != player.onControl)
		{
			// The first panel to see the team claims it, so its bars are bound only once.
			if(player.descriptor.barraCartasSuperior ==  null)
			{
				player.descriptor.barraCartasSuperior = this;

				for(int j = 0;j < 10;++j)	
				{
					newCharacter barra = getChildByName("barraTalentos" + j);
					barra.visible = false;
					
					if(j < player.descriptor.players.Length)
					{
						player.descriptor.players[j].barraTalentosSuperior = barra;

						for(int i = 0;i < 3;++i)
						{
							newCharacter talen = barra.getChildByName("mcSlot"+i+"");

							int idTalento = player.descriptor.players[j].talents[i];
							talen.userValue = idTalento;

							talentDescriptor? tal = talentDescriptor.getByID(idTalento);

							if(tal != null && idTalento != 0)
							{
								// Only talents whose descriptor has tipo 1 stay visible on the top
								// bar.
								if(tal.Value.tipo != 1)
								{
									talen.visible = false;
								}
							}
						}
					}
				}
			}

			if(m_oldPlayer != null)
			{
				m_oldPlayer.descriptor.barraTalentosSuperior.visible = false;
			}
			
			m_oldPlayer = player.onControl;
			
			if(m_oldPlayer != null)
			{
				m_oldPlayer.descriptor.barraTalentosSuperior.visible = true;
			}
			else
				return;

			int idFaltig = Mathf.RoundToInt(m_oldPlayer.descriptor.fatige);
			
			// Fatigue is rounded and capped at 9, then mapped in reverse: 3.6 rounds to 4 and
			// shows frame 5.
			if(idFaltig > 9)
				idFaltig = 9;
			
			getChildByName("mcFatiga").gotoAndStop((9-idFaltig));

			getChildByName("mcImagenJugador").texture = m_oldPlayer.descriptor.front;

			getChildByName("txtNombre").text = m_oldPlayer.descriptor.modelDescriptor.nick;
			
			getChildByName("mcPersonales").userValue = m_oldPlayer.faltas;
			
			// The team-foul warning shows from three team fouls upward.
			if(m_oldPlayer.team.descriptor.teamFouls >= 3)
			{
				getChildByName("mcFaltasEquipo").visible = true;
			}
			else
			{
				getChildByName("mcFaltasEquipo").visible = false;
			}
		}
	}
}
