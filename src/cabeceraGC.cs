/*
 * Builds the header bar for the main screens. On its first frame it loads the start screen into
 * mainGC's container, fills the user and team labels from Stats, and wires a four-button main menu
 * and a three-button submenu. A menu choice becomes an option number, main index times 5 plus
 * submenu index. doOption decodes that number to pick the screen to load, and does nothing when
 * the option is already current. Awake publishes the static instance and OnDestroy clears it;
 * other code calls updateCoins or goEquipar through it. Update shows latency every frame and
 * notifies chat only when the ping crosses 0.25 seconds.
 */
using System;
using UnityEngine;
public class cabeceraGC : newSprite
{
	private newText txt_NombreUsuario;

	private newText txt_Prineren;

	private newText txt_Duddies;

	private newText txt_NombreEquipo;

	private newText txt_SobrenombreEquipo;

	private newText txt_Level;

	private newText txt_Posicion;

	private newText txt_Pwp;

	private newText txt_PartidosJugados;

	private newText txt_PartidosGanados;

	private newText txt_Reputacion;

	private selectionGroupGC mc_BotoneraPrincipal;

	private selectionGroupGC mc_BotoneraSecundaria;

	private newSprite mc_Bara;

	private static cabeceraGC m_instance;

	/// <summary>
	/// Holds the last name chosen by getInicio. It starts as "inicio", so a game mode that is
	/// neither online nor pve still gets a screen name.
	/// </summary>
	private string mc = "inicio";

	/// <summary>
	/// Tracks whether the ping was at or above 0.25 s on the previous Update, so chat is told only
	/// when this changes.
	/// </summary>
	private bool m_hasLat;

	/// <summary>
	/// Holds the last option given to doOption. It starts at 0, which matches the start screen
	/// loaded directly in onFrame0, so choosing option 0 first does not reload it.
	/// </summary>
	private int m_current;

	public static cabeceraGC instance
	{
		get
		{
			return cabeceraGC.m_instance;
		}
		set
		{
			cabeceraGC.m_instance = value;
		}
	}

	private void Awake()
	{
		cabeceraGC.m_instance = this;
	}

	public override void OnDestroy()
	{
		cabeceraGC.m_instance = null;
		base.OnDestroy();
	}

	public void onFrame0()
	{
		Stats.quickReturn = false;
		getChildByName("mcLogoBD").gotoAndStop((!(Stats.culture == "zh-TW")) ? 0 : 1);
		this.onUnload = delegate
		{
			mainGC.mc_PrimerFondo.visible = true;
		}
		;
		// Loads the start screen without going through doOption, which leaves m_current at 0 to
		// match it.
		newRoot.loadMovie(getInicio(), null, mainGC.mc_contenedor);
		this.mc_BotoneraPrincipal = (getChildByName("mcBotoneraPrincipal") as selectionGroupGC);
		this.mc_BotoneraSecundaria = (getChildByName("mcBotoneraSecundaria") as selectionGroupGC);
		this.mc_BotoneraSecundaria.visible = false;
		this.txt_NombreUsuario = (getChildByName("txtNombreUsuario") as newText);
		this.txt_Prineren = (getChildByName("txtPrineren") as newText);
		this.txt_Duddies = (getChildByName("txtDuddies") as newText);
		this.txt_NombreEquipo = (getChildByName("txtNombreEquipo") as newText);
		this.txt_SobrenombreEquipo = (getChildByName("txtSobrenombreEquipo") as newText);
		this.txt_Level = (getChildByName("txtLevel") as newText);
		this.txt_Posicion = (getChildByName("txtPosicion") as newText);
		this.txt_Pwp = (getChildByName("txtPwp") as newText);
		this.txt_PartidosJugados = (getChildByName("txtPartidosJugados") as newText);
		this.txt_PartidosGanados = (getChildByName("txtPartidosGanados") as newText);
		getChildByName("mcBarraProgreso.mcBarra").userValue = Stats.currentTeam.exp;
		// Sets up four main buttons labelled with text IDs 10160, 10165, 10170 and 10175, with
		// userValue 0 to 3.
		for (int i = 0; i < 4; i++)
		{
			selectButtonGC selectButtonGC = getChildByName("mcBotoneraPrincipal.botOpcion" + i) as selectButtonGC;
			selectButtonGC.text = newLocalization.getTextByID(10160 + i * 5);
			selectButtonGC.userValue = i;
			// The handler captures the button variable declared inside this loop iteration, so
			// each handler marks its own button as selected after clearing all four.
			selectButtonGC.onRelease = delegate(newCharacter _this)
			{
				for (int j = 0; j < 4; j++)
				{
					selectButtonGC selectButtonGC2 = getChildByName("mcBotoneraPrincipal.botOpcion" + j) as selectButtonGC;
					selectButtonGC2.selected = false;
				}
				selectButtonGC.selected = true;
				int num = (int)_this.userValue;
				// Any main button other than 1 hides the submenu and opens option num*5. For
				// example, button 3 gives option 15, which loads "cartas".
				if (num != 1)
				{
					this.mc_BotoneraSecundaria.visible = false;
					doOption(num * 5);
				}
				else
				{
					this.mc_BotoneraSecundaria.visible = true;
					// Button 1 gives its three submenu buttons labels 10166 to 10168 and options
					// 5, 6 and 7. Their handlers are assigned again on every press.
					for (int k = 0; k < 3; k++)
					{
						selectButtonGC selectButtonGC3 = this.mc_BotoneraSecundaria.getChildByName("botOpcion" + k) as selectButtonGC;
						selectButtonGC3.text = newLocalization.getTextByID(10161 + num * 5 + k);
						selectButtonGC3.userValue = num * 5 + k;
						selectButtonGC3.onRelease = delegate(newCharacter _sender)
						{
							int opcion = (int)_sender.userValue;
							doOption(opcion);
							return;
						}
						;
						// Fires the first submenu button at once, so pressing main button 1 opens
						// option 5, "plantilla".
						if (k == 0)
						{
							selectButtonGC3.onRelease(selectButtonGC3);
						}
					}
				}
				return;
			}
			;
			// Marks button 0 as selected at start, to match the start screen that is already
			// loaded.
			if (i == 0)
			{
				selectButtonGC.selected = true;
			}
		}
		getChildByName("botSalir").onRelease = delegate
		{
			mainGC.showVentanaSalir();
			return;
		}
		;
		getChildByName("botComprarBitoons").onRelease = delegate
		{
			popupGC.instance.showPopup(popupGC.Mode.AceptarCancelar, newLocalization.getTextByID(10185), delegate
			{
				Utils.openURL(newLocalization.getTextByID(10133));
				return;
			}
			, null);
			return;
		}
		;
		getChildByName("botTienda").onRelease = delegate
		{
			mainGC.showLoading = true;
			// Opens the shop in the popup container. Once it loads, the header and the current
			// window are hidden; tiendaGC's unload handler makes them visible again.
			newRoot.loadMovie("tienda", delegate(newCharacter _this)
			{
				visible = false;
				mainGC.showLoading = false;
				mainGC.showedWindow.visible = false;
				return;
			}
			, mainGC.mc_contenedorPopup);
			return;
		}
		;
		getChildByName("botOpciones").onPress = delegate
		{
			newRoot.loadMovie("opciones", null, newRoot.root.getChildByName("main.mcContenedorPopup") as newSprite);
			return;
		}
		;
		getChildByName("botAyuda").onPress = delegate
		{
			newRoot.loadMovie("ayuda", null, newRoot.root.getChildByName("main.mcContenedorPopup") as newSprite);
			return;
		}
		;
		this.txt_NombreUsuario.text = (Stats.loginInfo["nickUsuario"] as string).ToUpper();
		// The reputation comes from loginInfo as a string and is parsed to int before the cast to
		// ushort.
		getChildByName("mcReputacion").userValue = (ushort)(int.Parse(Stats.loginInfo["reputacionUsuario"] as string));
		updateCoins();
		getChildByName("mcImagenUsuario.mcImagen").texture = Stats.manager;
		getChildByName("mcIsoEquipo.img").texture = Stats.logoType;
		this.txt_NombreEquipo.text = Stats.currentTeam.name.ToUpper();
		this.txt_SobrenombreEquipo.text = Stats.currentTeam.nick.ToUpper();
		this.txt_PartidosJugados.text = Stats.currentTeam.play.ToString();
		this.txt_PartidosGanados.text = Stats.currentTeam.win.ToString();
		this.txt_Level.text = string.Format(newLocalization.getTextByID(10142), Stats.currentTeam.level);
		// A ranking of 0 shows text 10206 in place of a formatted position.
		if (Stats.currentTeam.ranking != 0)
		{
			this.txt_Posicion.text = string.Format(newLocalization.getTextByID(10144), Stats.currentTeam.ranking.ToString());
		}
		else
		{
			this.txt_Posicion.text = newLocalization.getTextByID(10206);
		}
		this.txt_Pwp.text = string.Format(newLocalization.getTextByID(10141), Stats.currentTeam.pwp / 100);
	}

	private void Update()
	{
		// The ping is in seconds and is shown as whole milliseconds. For example, 0.1234 becomes
		// 123.
		getChildByName("mcLatencia").userValue = Mathf.RoundToInt(CMSGPing.m_ping * 1000f);
		bool flag = CMSGPing.m_ping >= 0.25f;
		// Chat is notified only on a change. A ping going from 0.2 to 0.3 calls latencia(true)
		// once, not on every frame.
		if (this.m_hasLat != flag)
		{
			this.m_hasLat = flag;
			CMSGChatAccion.latencia(flag);
		}
	}

	public void doOption(int _opcion)
	{
		// Runs for every call, repeated options included, so the header becomes visible again
		// after the shop has hidden it.
		visible = true;
		if (_opcion != m_current)
		{
			// The currently shown window is unloaded before the new screen loads. Main index is
			// _opcion/5 and submenu index is _opcion%5. For example, 6 gives 1 and 1, which loads
			// "estadisticas". An option that matches no case, such as 8 or 20, unloads the window
			// and loads nothing.
			m_current = _opcion;
			(mainGC.showedWindow as newSprite).unloadMovie();
			switch (_opcion / 5)
			{
			case 0:
				newRoot.loadMovie(getInicio(), null, mainGC.mc_contenedor);
				break;
			case 1:
				switch (_opcion % 5)
				{
				case 0:
					newRoot.loadMovie("plantilla", null, mainGC.mc_contenedor);
					break;
				case 1:
					newRoot.loadMovie("estadisticas", null, mainGC.mc_contenedor);
					break;
				case 2:
					newRoot.loadMovie("trofeos", null, mainGC.mc_contenedor);
					break;
				}
				break;
			case 2:
				newRoot.loadMovie("equipar", null, mainGC.mc_contenedor);
				break;
			case 3:
				newRoot.loadMovie("cartas", null, mainGC.mc_contenedor);
				break;
			}
		}
	}

	public void updateCoins()
	{
		this.txt_Prineren.text = Utils.currency((long)Stats.currentTeam.bitoons, Coins.Bitoons, true);
		this.txt_Duddies.text = Utils.currency((long)Stats.currentTeam.duddies, Coins.Duddies, true);
	}

	private string getInicio()
	{
		// Online mode gives "inicio" and pve gives "PVE". Any other mode keeps the previous value.
		if (Stats.gameMode == Mode.online)
		{
			this.mc = "inicio";
		}
		else if (Stats.gameMode == Mode.pve)
		{
			this.mc = "PVE";
		}
		return this.mc;
	}

	public void goEquipar(int idPlayer)
	{
		// Acts as a press on main button 2, which goes through doOption(10) and loads "equipar".
		// The player id is stored on equiparGC afterwards.
		selectButtonGC selectButtonGC = getChildByName("mcBotoneraPrincipal.botOpcion" + 2) as selectButtonGC;
		selectButtonGC.onRelease(selectButtonGC);
		equiparGC.m_current = idPlayer;
		Debug.Log("cabeceraGC.goEquipar(idPlayer => " + idPlayer + ")");
	}
}
