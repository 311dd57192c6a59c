/*
 * Drives the home screen: it polls a web service every 120 seconds for the number of games in
 * play, wires the quick-match, lineup and cards buttons, and fills the lineup and card clips. It
 * also holds static challenge state (challengeInfo, currentChallenger, currentTeamChallenger) that
 * moduloDesafioGC and retoGC read and clear, so that state outlives the screen itself. Awake
 * stores the live instance in a static field and OnDestroy clears it, so static helpers such as
 * refreshPlayers do nothing once the screen is gone.
 */
using UnityEngine;
using System;
using System.Xml;

public class inicioGC : newSprite
{
	newCharacter	bot_ModificarAlineacion;
	newCharacter	bot_ModificarCartas;

	public	static	CMSGLobbyChallengeMatch	challengeInfo { get { return m_challengeInfo; } set { m_challengeInfo = value; } }
	public	static	chatUserInfo			currentChallenger { get { return m_currentChallenger; } set { m_currentChallenger = value; } }
	public	static	teamDescriptor			currentTeamChallenger { get { return m_currentTeamChallenger; } set { m_currentTeamChallenger = value; } }

	public	static	inicioGC	instance { get { return m_instance; } }

	void	Awake()
	{
		m_instance = this;
	}

	public override void	OnDestroy()
	{
		m_instance = null;
		base.OnDestroy();
	}

	void	Start()
	{
		// Starting 120 seconds in the past makes the first Update call the service at once.
		m_nextGamesInPlay = Time.realtimeSinceStartup - 120.0f;
	}

	void	Update()
	{
		if (Time.realtimeSinceStartup > m_nextGamesInPlay)
		{
			newWSDaemon.callWS("/publicWS/consultar_numero_partidos_en_juego.jsp",
				delegate(string _res)
				{
					// The reply can arrive after the screen is destroyed, so it is ignored when no
					// instance remains.
					if (m_instance != null)
					{
						m_nextGamesInPlay = Time.realtimeSinceStartup + 120.0f;

						XmlDocument	document = new XmlDocument();
						document.LoadXml(_res.Trim());
					
						XmlElement	cuantos = (XmlElement)document.GetElementsByTagName("cuantos")[0];
						// The total is shown zero-padded to four digits, so 37 becomes 0037.
						getChildByName("mcPartidos.txtPartidosEnCurso").text = int.Parse(cuantos.GetAttribute("total")).ToString("0000");
					}
				},
				delegate(int _ret, string _res) { },
				new string[0]);
			// The deadline moves 120 seconds ahead as soon as the call is made, so no new request
			// goes out each frame while this one is pending; the success handler resets it from
			// the reply time, and the failure handler leaves it as is.
			m_nextGamesInPlay = Time.realtimeSinceStartup + 120.0f;
		}
	}

	public new void	onFrame0()
	{
		mainGC.showedWindow = this;
		getChildByName("mcNovedades").visible = false;

		getChildByName("mcPartidos.botWBCLive").onRelease = delegate(newCharacter _this)
			{
				newRoot.loadMovie("partidos", null, mainGC.mc_contenedorPopup);
			};

		getChildByName("mcPartidos.mcBuscandoOponente").visible = false;
		getChildByName("mcPartidos.mcBuscandoOponente.mcCancelar").onRelease = delegate(newCharacter _this)
			{
				CNetwork.getMessage<CMSGLobbyCancelPreferences>().send();
				getChildByName("mcPartidos.mcBuscandoOponente").visible = false;
			};
		getChildByName("mcPartidos.botJugarAhora").onRelease = delegate(newCharacter _this)
			{
				// A checked Ranking box sends match type 3, otherwise 1; a checked Express box
				// sends duration 1, otherwise 2. The searching overlay stays up until its cancel
				// button sends the cancel message.
				ushort partido = (ushort) (((bool)getChildByName("mcPartidos.botCheckRanking").userValue) ? 3 : 1);
				ushort tiempo = (ushort) (((bool)getChildByName("mcPartidos.botCheckExpress").userValue) ? 1 : 2);
				CNetwork.getMessage<CMSGLobbySetPreferences>().setValues((ushort)0, (ushort)0, partido, tiempo, "");
				getChildByName("mcPartidos.mcBuscandoOponente").visible = true;
			};

		getChildByName("mcAlineacion.botModificar").onRelease = delegate(newCharacter _this)
			{
				// Reuses the header's navigation by firing option 1's own release handler.
				newCharacter opcion = newRoot.root.getChildByName("main.mcCabecera.cabecera.mcBotoneraPrincipal.botOpcion1");
				opcion.onRelease(opcion);
			};
		updatePlayers();

		getChildByName("mcCartas.botModificar").onRelease = delegate(newCharacter _this)
			{
				newCharacter opcion = newRoot.root.getChildByName("main.mcCabecera.cabecera.mcBotoneraPrincipal.botOpcion3");
				opcion.onRelease(opcion);
			};
		updateCards();

		stop();
	}

	void	updatePlayers()
	{
		newCharacter	alineacion_titulares	= getChildByName("mcAlineacion.mcTitulares");
		newCharacter	alineacion_suplentes	= getChildByName("mcAlineacion.mcSuplentes");
		for (int i = 0; i < 10; i++)
		{
			playerGC	player = null;
			// Indices below eSuplente1 go to the starter clip with the same number; the rest go to
			// substitute clips numbered i - 5, so i = 7 uses mcJugador2. In both cases userValue
			// holds the full index from 0 to 9.
			if (i < (int)player_enum.eSuplente1)
			{
				player = alineacion_titulares.getChildByName("mcJugador" + i) as playerGC;
				player.userValue = i;
			}
			else
			{
				int	idx = i - 5;
				player = alineacion_suplentes.getChildByName("mcJugador" + idx) as playerGC;
				player.userValue = i;
			}
		}
	}

	void	updateCards()
	{
		if (Stats.currentTeam != null)
		{
			newCharacter	mc_cartas = getChildByName("mcCartas");
			for (int i = 0; i < (int)Stats.cards.eLast; i++)
			{
				newSprite	mc_cartas_i = mc_cartas.getChildByName("mcCartas" + i) as newSprite;
				for (int j = 0; j < (int)themeAnimationGC.themeColor.eLast; j++)
				{
					cardGC	mc_carta = mc_cartas_i.getChildByName("mcCarta" + j) as cardGC;
					// Card slots are stored flat with a fixed stride of 3 per row, so row 1,
					// column 2 reads slot 5.
					mc_carta.userValue = Stats.currentTeam.cardSlots[i * 3 + j];
				}
			}
		}
	}

	public	static	void	refreshPlayers()
	{
		if (instance != null)
			instance.updatePlayers();
	}


	static	CMSGLobbyChallengeMatch	m_challengeInfo;
	static	chatUserInfo			m_currentChallenger;
	static	teamDescriptor			m_currentTeamChallenger;
	static	inicioGC				m_instance;
	/// <summary>
	/// Time, measured by realtimeSinceStartup, after which Update asks for the games-in-play count
	/// again.
	/// </summary>
	float							m_nextGamesInPlay;
}
