/*
 * Runs a team-selection screen: it fills up to four team slots from login data, previews the
 * chosen team in 3D, and loads that team's cards and locker before showing the game-mode panel.
 * onFrame0 wires the buttons and fills the slots. Pressing a slot calls selectButton, which
 * fetches the lineup through loadTeam and renderTeam and also loads the team logo. The select
 * button then runs loadTeamInventory. Stats.currentTeam is shared state across all these paths,
 * and mainGC.showLoading is raised before each request and lowered when it completes or fails.
 */
using System;
using System.Globalization;
using UnityEngine;

public class seleccionEQGC : newSprite
{
	public seleccionEQGC()
	{
	}

	public void onFrame0()
	{
		chatGC.flush();
		mainGC.showedWindow = this;
		onUnload = new newCharacter.mouseEvent((newCharacter _this) =>
		{
			return;
		});
		// When Stats.quickReturn is set, no buttons are wired and no slots are filled.
		if (!Stats.quickReturn)
		{
			// Releases the current team before opening "creaEQ1" in the popup container. When that
			// load finishes, the callback releases whatever team is set at that moment and unloads
			// this screen.
			base.getChildByName("botCrearEquipo").onPress = new newCharacter.mouseEvent((newCharacter _this) =>
			{
				mainGC.showLoading = true;
				if (Stats.currentTeam != null)
				{
					Stats.currentTeam.release();
					Stats.currentTeam = null;
				}
				newRoot.loadMovie("creaEQ1", (newCharacter _chr) =>
				{
					if (Stats.currentTeam != null)
					{
						Stats.currentTeam.release();
					}
					unloadMovie();
					mainGC.showLoading = false;
					return;
				}, mainGC.mc_contenedorPopup);
				return;
			});
			base.getChildByName("botSeleccionar").onPress = new newCharacter.mouseEvent((newCharacter _this) =>
			{
				mainGC.showLoading = true;
				// Reads Stats.currentTeam.id, so a team must already have been loaded by
				// selectButton and renderTeam; on success it shows the "modalidadJuego" panel and
				// hides this screen.
				loadTeamInventory(Stats.currentTeam.id, () => {
					parent.getChildByName("modalidadJuego").visible = true;
					visible = false;
					return;
				});
				return;
			});
			// Four is the number of slots, so the create button is hidden once every slot is
			// taken.
			if (((string[])Stats.loginInfo["equipos"]).Length == 4)
			{
				base.getChildByName("botCrearEquipo").visible = false;
			}
			else
			{
				base.getChildByName("botCrearEquipo").visible = true;
			}
			// These arrays are parallel and are indexed by slot number i.
			string[] equipos = (string[])Stats.loginInfo["equipos"];
			string[] nombres = (string[])Stats.loginInfo["equiposNombre"];
			string[] jugados = (string[])Stats.loginInfo["jugados"];
			string[] ganados = (string[])Stats.loginInfo["ganados"];
			string[] equiposNivel = (string[])Stats.loginInfo["equiposNivel"];
			string[] equiposPowerplay = (string[])Stats.loginInfo["equiposPowerplay"];
			for (int i = 0; i < 4; i++)
			{
				selectButtonGC boton = base.getChildByName("mcBotonesEquipos.mcModuloEquipo" + i) as selectButtonGC;
				if (i < equipos.Length)
				{
					// Only the first two space-separated words are shown, upper-cased. For
					// example, "red dragons fc" gives "RED" and "DRAGONS", and "fc" is dropped.
					string[] partesNombre = nombres[i].Split(new char[]
					{
						' '
					});
					boton.getChildByName("txtNombreEquipo").text = ((partesNombre.Length <= 0) ? string.Empty : partesNombre[0].ToUpper());
					boton.getChildByName("txtSobrenombreEquipo").text = ((partesNombre.Length <= 1) ? string.Empty : partesNombre[1].ToUpper());
					boton.getChildByName("txtPartidosJugados").text = jugados[i];
					boton.getChildByName("txtPartidosGanados").text = ganados[i];
					boton.getChildByName("txtLevel").text = string.Format(newLocalization.getTextByID(10142), equiposNivel[i]);
					// The powerplay value is parsed with the invariant culture and truncated, so
					// "87.9" shows as 87.
					boton.getChildByName("txtPwp").text = string.Format(newLocalization.getTextByID(10141), (int)(float.Parse(equiposPowerplay[i], CultureInfo.InvariantCulture)));
					boton.getChildByName("mcIsotipo").loadURL("/equipos/publico/" + Utils.idToURL(uint.Parse(equipos[i])) + ".png", null, null);
					boton.userValue = i;
					boton.onRelease = new newCharacter.mouseEvent((newCharacter _this) =>
					{
						((newSprite)_this.parent).top(_this);
						selectButton((int)_this.userValue, equipos);
						return;
					});
					// A stored value of 0 means no team was saved, so slot 0 is auto-selected.
					// Otherwise the slot whose id matches is selected by calling its release
					// handler directly.
					int lastTeam = newPlayerPrefs.getLocal("lastTeam", 0);
					if ((lastTeam == 0 && i == 0) || int.Parse(equipos[i]) == lastTeam)
					{
						boton.onRelease(boton);
					}
					boton.visible = true;
				}
				else
				{
					// Slots beyond the number of teams are disabled.
					boton.setEnabled(false);
				}
			}
		}
	}

	/// <summary>
	/// Always records Stats.teamID, but reloads the lineup and logo only when the id differs from
	/// the loaded team.
	/// </summary>
	private void selectButton(int _nbutton, string[] equipos)
	{
		uint teamId = uint.Parse(equipos[_nbutton]);
		Stats.teamID = teamId;
		if (Stats.currentTeam == null || teamId != Stats.currentTeam.id)
		{
			mainGC.showLoading = true;
			loadTeam(teamId);
			// The previous logo texture is destroyed before the new one is stored in
			// Stats.logoType.
			base.getChildByName("mcIsologotipo").loadURL("/equipos/publico/" + Utils.idToURL(teamId) + ".png", new newCharacter.loadURLCallback((Texture2D _texture, object _obj) =>
			{
				if (Stats.logoType != null)
				{
					UnityEngine.Object.DestroyImmediate(Stats.logoType, true);
				}
				Stats.logoType = _texture;
				if (_texture != null)
				{
					_texture.name = "isoLogo";
				}
				return;
			}), null);
		}
	}

	private void loadTeam(uint _teamid)
	{
		newWSDaemon.callWS("/publicWS/datos_equipo_alineacion.jsp", delegate(string _resp)
		{
			renderTeam(_resp);
			return;
		}, delegate(int _cod, string _msg)
		{
			mainGC.showLoading = false;
			return;
		}, new string[]
		{
			"idEquipo",
			_teamid.ToString()
		});
	}

	/// <summary>
	/// Parses the lineup, builds the team's 3D models, then loads the inventory and finally invokes
	/// _callback; it does not release a previously set Stats.currentTeam.
	/// </summary>
	public static void publicLoadTeam(uint _teamid, LogoRenderer.callback _callback)
	{
		newWSDaemon.callWS("/publicWS/datos_equipo_alineacion.jsp", delegate(string _resp)
		{
			Stats.currentTeam = teamDescriptor.parseDescriptor(_resp);
			Stats.currentTeam.fake = true;
			TeamRenderer.createTeam(Stats.currentTeam, false, delegate
			{
				loadTeamInventory(_teamid, _callback);
				return;
			}, 100);
			return;
		}, delegate(int _cod, string _msg)
		{
			mainGC.showLoading = false;
			return;
		}, new string[]
		{
			"idEquipo",
			_teamid.ToString()
		});
	}

	/// <summary>
	/// Chains two requests: the locker request starts only after the cards request succeeds, and
	/// _callback runs only after both succeed. On either error the loading flag is cleared, the
	/// error is logged, and _callback is not called.
	/// </summary>
	private static void loadTeamInventory(uint _teamid, LogoRenderer.callback _callback)
	{
		newWSDaemon.callWS("/publicWS/consultar_carta_equipo.jsp", delegate(string _resp)
		{
			teamDescriptor.parseCardsDescriptor(_resp, Stats.currentTeam);
			newWSDaemon.callWS("/publicWS/consultar_armario_equipo.jsp", delegate(string _resp2)
			{
				teamDescriptor.parseInvetoryDescriptor(_resp2, Stats.currentTeam);
				trofeosGC.m_palmares = "";
				// The id is stored as a float here and read back as an int by onFrame0.
				newPlayerPrefs.setLocal("lastTeam", (float)_teamid);
				_callback();
				mainGC.showLoading = false;
				return;
			}, delegate(int _err, string _msg)
			{
				mainGC.showLoading = false;
				UnityEngine.Debug.Log("ERROR en consultar_armario_equipo " + _err + "(" + _msg + ")");
				return;
			}, new string[]
			{
				"equipo_id",
				_teamid.ToString()
			});
			return;
		}, delegate(int _err, string _msg)
		{
			mainGC.showLoading = false;
			UnityEngine.Debug.Log("ERROR en consultar_carta_equipo " + _err + "(" + _msg + ")");
			return;
		}, new string[]
		{
			"equipo_id",
			_teamid.ToString()
		});
	}

	private void renderTeam(object _value)
	{
		if (Stats.currentTeam != null)
		{
			Stats.currentTeam.release();
		}
		// Hides the five player slots while the new lineup is built.
		for (int i = 0; i < 5; i++)
		{
			((newObject3DGC)base.getChildByName("mcJugador" + i)).visible = false;
		}
		Stats.currentTeam = teamDescriptor.parseDescriptor(_value as string);
		if (Stats.currentTeam != null)
		{
			Stats.currentTeam.fake = true;
			// After the models are created, each of the five slots gets its own instance of the
			// matching player's object, playing "IdleInterface".
			TeamRenderer.createTeam(Stats.currentTeam, false, delegate
			{
				for (int j = 0; j < 5; j++)
				{
					newObject3DGC jugador = (((newObject3DGC)getChildByName("mcJugador" + j)));
					jugador.gameObject3d = (GameObject)UnityEngine.Object.Instantiate(Stats.currentTeam.players[j].gameObject);
					jugador.play = "IdleInterface";
				}
				mainGC.showLoading = false;
				return;
			}, 100);
		}
	}
}
