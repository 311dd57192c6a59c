/*
 * Builds the root menu shell and holds, in static fields, the containers and flags that other
 * screens share. onFrame0 finds the named children, wires the exit window, then streams the
 * "Stats" pack and its extra files. Its delegate then either checks a stored session or loads the
 * login movie into mc_contenedor. openGame, startMatch and resetGame each unload every movie,
 * release the current team and force a garbage collection before loading the next root movie.
 * sesionValida reloads the team and picks a header by Stats.gameMode. onFrame0 must run first,
 * because every static field is set there.
 */
using UnityEngine;
using System;

public class mainGC : newSprite
{
	/// <summary>
	/// Movie loaded into mc_contenedor when no session is stored, or from the callback of
	/// check_session that takes a code and a message.
	/// </summary>
	private	const	string entryPoint	= "login";

	static public popupGC mc_popup;
	static public newSprite mc_contenedor;
	static public newSprite mc_contenedorPopup;
	static public newSprite mc_cabecera;
	/// <summary>
	/// Stays null until onFrame0 runs, so calling showVentanaSalir earlier throws a
	/// NullReferenceException.
	/// </summary>
	static public newSprite mc_ventanaSalir = null;
	static newSprite mc_Loading;
	static public newCharacter mc_confirmacion;
	static public newSprite mc_PrimerFondo;
	static public void showVentanaSalir()
	{
		mc_ventanaSalir.visible = true;
	}
	/// <summary>
	/// Write-only, and silently ignored while mc_Loading has not been found yet.
	/// </summary>
	static public bool showLoading
	{
		set
		{
			if ( mc_Loading != null )
			{
				mc_Loading.visible = value;
			}
		}
	}
	static newCharacter m_showedWindow;
	/// <summary>
	/// Set by modalidadJuegoGC to itself; the botVolver handler unloads it as a newSprite.
	/// </summary>
	static public newCharacter showedWindow
	{
		get
		{
			return m_showedWindow;
		}
		set
		{
			m_showedWindow = value;
		}
	}
	static bool m_isShowedPopup;
	static public bool isShowedPopup
	{
		get
		{
			return m_isShowedPopup;
		}
		set
		{
			m_isShowedPopup = value;
		}
	}
	public void onFrame0()
	{
		Screen.showCursor = true;

		MusicDaemon.instance.playMusic( 1 );

		// Each channel is divided by 255 in float to map a 0–255 value into Unity's 0–1 range, so
		// 81 gives about 0.318; integer division would give 0.
		RenderSettings.ambientLight = new Color( (float)81 / (float)255, (float)86 / (float)255, (float)103 / (float)255 );

		mc_PrimerFondo = getChildByName( "mcPrimerFondo" ) as newSprite;

		mc_ventanaSalir = getChildByName( "mcVentanaSalir" ) as newSprite;
		mc_ventanaSalir.visible = false;
		mc_ventanaSalir.getChildByName( "mcVelo" ).onRollOver = delegate( newCharacter _this )
		{
		};
		mc_ventanaSalir.getChildByName( "botCerrar" ).onRelease = delegate( newCharacter _this )
		{
			// _this is the button, so its parent is the exit window itself.
			_this.parent.visible = false;
		};
		mc_ventanaSalir.getChildByName( "botSalir" ).onRelease = delegate( newCharacter _this )
		{
			Application.Quit();
		};
		mc_ventanaSalir.getChildByName( "botVolver" ).onRelease = delegate( newCharacter _this )
		{
			if ( CNetwork.connected )
			{
				CNetwork.disconnect();
			}
			// The new small header is loaded first. Its callback then unloads the full header and
			// the current window and drops the team.
			newRoot.loadMovie( "miniCabecera", delegate( newCharacter newCharacter )
			{
				( cabeceraGC.instance as newCharacter ).unloadMovie();
				( showedWindow as newSprite ).unloadMovie();
				Stats.currentTeam.release();
				Stats.currentTeam = null;
				// Cierro ventana de salir
				_this.parent.visible = false;
			}, mc_contenedor );
		};

		mc_popup = getChildByName("mcPopUp") as popupGC;
		mc_popup.visible = false;
		
		mc_contenedorPopup = getChildByName("mcContenedorPopup") as newSprite;
		mc_contenedor = getChildByName("mcContenedor") as newSprite;

		mc_cabecera = getChildByName("mcCabecera") as newSprite;

		mc_Loading = getChildByName("mcLoading") as newSprite;
		mc_Loading.getChildByName("mcVelo").onRollOver = delegate( newCharacter _this ) {};
		mc_Loading.visible = false;

		mc_confirmacion = getChildByName("mcConfirmacion");

		StreamingPack s = new StreamingPack("Stats", delegate(object _userData)
		{
			newRoot.loadMovie( "tooltips", null, getChildByName("mcContenedorTooltips") as newSprite );

			// Starts false so miniCabeceraGC shows team selection; only sesionValida sets it true.
			Stats.quickReturn = false;
			// A stored session other than the literal "<session_none>" is checked against the
			// server with this team's id. On success sesionValida runs, and the other callback
			// falls back to login.
			if ( newWSDaemon.session != "<session_none>" )
			{
				showLoading = true;
				newWSDaemon.callWS( "/publicWS/check_session.jsp", new newWSDaemon.WSValueEvent(sesionValida), delegate( int _ret, string _msg ) {
					newRoot.loadMovie( entryPoint, null, mc_contenedor );
					showLoading = false;
				}, "equipoId", Stats.teamID.ToString() );
			}
			else
			{
				Debug.Log("Carga login");
				newRoot.loadMovie( entryPoint, null, mc_contenedor );
			}
		}, null, null );
		// The art the menus draw from besides the base data: cards, talents, shop faces and models.
		foreach ( string pack in new string[] { "Cartas", "Talentos", "PlayersFront", "ModelsShop" } )
			s.addPackFile( pack );
		// All pack files are added before close() is called.
		s.close();
	}

	/// <summary>
	/// Leaves the menu for a local game: music and lobby connection stop and the mode is stored
	/// before teardown. Loading "precargaIngame" with no container follows a darker ambient of
	/// 51/255, about 0.2.
	/// </summary>
	static public void openGame( Mode _mode )
	{
		MusicDaemon.instance.Stop();
		CNetwork.disconnect();

		Stats.gameMode = _mode;

		newRoot.unloadAllMovies();
		if ( Stats.currentTeam != null )
		{
			Stats.currentTeam.release();
			Stats.currentTeam = null;
		}
		System.GC.Collect();

		RenderSettings.ambientLight = new Color((float)51 / (float)255, (float)51 / (float)255, (float)51 / (float)255);

		newRoot.loadMovie( "precargaIngame", null, null );
	}

	static public void startMatch( uint _partida_id, string _ip, int _puerto )
    {
		CNetwork.disconnect();
		chatGC.flush();

		Stats.matchID = _partida_id;
		// Port 5000 with host "host" gives "host:5000".
		Stats.URLGame = _ip + ":" + _puerto;

        MyDebug.Log("startMatch ID " + Stats.matchID + " URL " + Stats.URLGame);

		// Same teardown as openGame, except that menu music track 0 plays instead of stopping and
		// the mode is left unchanged.
		newRoot.unloadAllMovies();

		MusicDaemon.instance.playMusic( 0 );

		if ( Stats.currentTeam != null )
		{
			Stats.currentTeam.release();
			Stats.currentTeam = null;
		}
		System.GC.Collect();

		RenderSettings.ambientLight = new Color((float)51 / (float)255, (float)51 / (float)255, (float)51 / (float)255);

		newRoot.loadMovie( "precargaIngame", null, null );
    }

	/// <summary>
	/// The error flag only changes the log line. The team, both BasketTeam descriptors, the ball
	/// and the MatchManager object are all cleared before the stored session is wiped and "main"
	/// reloads.
	/// </summary>
	static public void resetGame( bool error = false )
	{
		chatGC.flush();

		if ( error )
			MyDebug.Log("resetGame() ERROR!!!");
		else
			MyDebug.Log("resetGame() CAMBIO IDIOMA!!!");

		newRoot.unloadAllMovies();
		if ( Stats.currentTeam != null )
		{
			Stats.currentTeam.release();
			Stats.currentTeam = null;
		}

		// Limpiamos environment
		if ( BasketTeam.me != null && BasketTeam.me.descriptor != null)
		{
			BasketTeam.me.descriptor.release();
			BasketTeam.me.descriptor = null;
		}
		if ( BasketTeam.you != null && BasketTeam.you.descriptor != null )
		{
			BasketTeam.you.descriptor.release();
			BasketTeam.you.descriptor = null;
		}
		if ( BasketCourt.ball != null )
		{
			MonoBehaviour.DestroyImmediate( BasketCourt.ball.gameObject );
		}
		if ( MatchManager.instance != null )
		{
			MonoBehaviour.DestroyImmediate( MatchManager.instance.gameObject );
		}
		CNetwork.disconnect();

		// Forzamos el GC
		System.GC.Collect();

		// Borramos la sesión de la variable pa próximo login
		newWSDaemon.clearSession();

		newRoot.loadMovie( "main", null, null );
	}

	/// <summary>
	/// Reloads the team by Stats.teamID, then sets quickReturn so the small header opens on the
	/// mode panel in tutorial mode.
	/// </summary>
	public void sesionValida( string _resp )
	{
		seleccionEQGC.publicLoadTeam( Stats.teamID, delegate()
		{
			Stats.quickReturn = true;
			if ( Stats.gameMode == Mode.pve )
			{
				newRoot.loadMovie( "cabecera", delegate( newCharacter _this )
				{
					showLoading = false;
				}, mc_cabecera );
			}
			else if ( Stats.gameMode == Mode.online )
			{
				// clears the chat before entering the lobby
				chatGC.flush();

				CNetwork.URL = Stats.URLLobby;
				// After connecting, the header loads and the lobby join message sends the team id
				// and session. Both failure callbacks hide the loading overlay and show an OK
				// popup that calls resetGame.
				CNetwork.connect( delegate() {
					newRoot.loadMovie( "cabecera", delegate( newCharacter _this )
					{
						CNetwork.getMessage<CMSGLobbyNewUser>().sendValues( Stats.currentTeam.id, newWSDaemon.session );
					}, mc_cabecera );
				}, delegate() {
					showLoading = false;
					popupGC.instance.showPopup( popupGC.Mode.Aceptar, newLocalization.getTextByID(10149), delegate(newCharacter _this2)
					{
						resetGame();
					}, null );
				}, delegate() {
					showLoading = false;
					popupGC.instance.showPopup( popupGC.Mode.Aceptar, newLocalization.getTextByID(10073), delegate(newCharacter _this2)
					{
						resetGame();
					}, null );
				});
			}
			else if ( Stats.gameMode == Mode.tutorial )
			{
				newRoot.loadMovie( "miniCabecera", delegate( newCharacter _this )
				{
					showLoading = false;
				}, mc_contenedor );
			}
		});
	}
}
