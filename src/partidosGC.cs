/*
 * Lists the games in play in a popup and refreshes them from a web service every 120 seconds while
 * the popup is open. Each reply is parsed as XML, and each partida node fills one of eight
 * mcPartido clips with the quarter, team names and scores; the clips left over are hidden.
 * onFrame0 hides every clip and resets the timer, so the first Update fetches at once.
 */
using UnityEngine;
using System;
using System.Xml;

public class partidosGC : newSprite
{
	public	static	partidosGC	instance { get { return m_instance; } }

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
		m_nextGamesInPlay = Time.realtimeSinceStartup - 120.0f;
	}

	void	Update()
	{
		if (Time.realtimeSinceStartup > m_nextGamesInPlay)
		{
			newWSDaemon.callWS("/publicWS/consultar_partidos_en_juego.jsp",
				delegate(string _res)
				{
					// Replies that arrive after the popup has closed are dropped.
					if (m_instance != null)
					{
						m_nextGamesInPlay = Time.realtimeSinceStartup + 120.0f;

						XmlDocument	document = new XmlDocument();
						document.LoadXml(_res.Trim());

						XmlNodeList	partidos = document.GetElementsByTagName("partida");

						int		i = 0;
						// At most 8 games are shown, matching the 8 mcPartido clips. Clips beyond
						// the returned count are hidden.
						foreach (XmlNode node in partidos)
						{
							newCharacter	mc_partido = getChildByName("mcPartido" + i);

							xmlTools.currentNode = node;

							int		marcadorLocal = xmlTools.Int("puntos1");
							int		marcadorVisitante = xmlTools.Int("puntos2");

							// estado is shown plus one, so 0 displays as 1.
							mc_partido.getChildByName("txtCuarto").text = (xmlTools.Int("estado") + 1).ToString();

							mc_partido.getChildByName("txtLocal").text = xmlTools.String("nombre1");
							mc_partido.getChildByName("txtMarcadorLocal").text = marcadorLocal.ToString();

							mc_partido.getChildByName("txtVisitante").text = xmlTools.String("nombre2");
							mc_partido.getChildByName("txtMarcadorVisitante").text = marcadorVisitante.ToString();

							// A tie marks the home side as the winner, because the home check uses
							// >=.
							mc_partido.getChildByName("mcMarcador.mcGanaLocal").visible = (marcadorLocal >= marcadorVisitante);
							mc_partido.getChildByName("mcMarcador.mcGanaVisitante").visible = (marcadorLocal < marcadorVisitante);

							mc_partido.visible = true;

							i++;
							if (i == 8)
								break;

						}

						for (; i < 8; i++)
							getChildByName("mcPartido" + i).visible = false;
					}
				},
				delegate(int _ret, string _res) { },
				new string[0]);
			// Set again here so that a pending or failed request cannot start a new call every
			// frame.
			m_nextGamesInPlay = Time.realtimeSinceStartup + 120.0f;
		}
	}

	public new void		onFrame0()
	{
		m_nextGamesInPlay = Time.realtimeSinceStartup - 120.0f;

		getChildByName("botVerPartidosFinalizados").onRelease = delegate(newCharacter _this)
		{
			// Asks for confirmation and, on accept, opens the address held in localized text
			// 10209.
			popupGC.instance.showPopup(popupGC.Mode.AceptarCancelar,
							newLocalization.getTextByID(10203),
							delegate(newCharacter _this2)
							{
								Utils.openURL(newLocalization.getTextByID(10209));
							},
							null);
		};

		getChildByName("mcVelo").onRollOver = delegate(newCharacter _this)
		{
		};

		getChildByName("botCerrar").onRelease = delegate(newCharacter _this)
		{
			unloadMovie();
		};

		for (int i = 0; i < 8; i++)
			getChildByName("mcPartido" + i).visible = false;

		for (int i = 0; i < 3; i++)
			getChildByName("mcPartidoPendiente" + i).visible = false;
	}


	static	partidosGC	m_instance;
	float				m_nextGamesInPlay;
}
