/*
 * Shows the finished team built by the earlier creation screens and submits it to the server.
 * onFrame0 previews the kit, logo and five players from creaEQ1GC.m_fakeTeam. It wires buttons
 * that load the creaEQ1, creaEQ2 or creaEQ3 screen into the popup container and then unload this
 * one. crearEquipo posts the settings to crear_equipo.jsp; on success it appends the new team to
 * Stats.loginInfo and uploads the rendered logo and icon. Whether the upload succeeds or fails, it
 * then loads miniCabecera into the main container. A failed creation shows a localized popup
 * chosen by the error code.
 */
using UnityEngine;
using System.Collections;


public class creaEQ4GC : newSprite
{
	public creaEQ4GC() : base() {}

	public void onFrame0() {
	
		TeamRenderer.forceEquipation( creaEQ1GC.m_fakeTeam );
		
		// Hidden when the login info lists no teams; its press handler is still attached below.
		if( ((string[])Stats.loginInfo["equipos"]).Length == 0 )
		{
			getChildByName( "botSalir" ).visible = false;
		}
	
		getChildByName( "botSalir" ).onPress = delegate( newCharacter _this) {	creaEQ1GC.closeCreation( this );  };
		getChildByName( "botFinalizar" ).onPress = delegate( newCharacter _this) {	crearEquipo();  };
		getChildByName( "botCambiarEquipo" ).onPress = delegate( newCharacter _this) {	
												
														mainGC.showLoading = true;
														// The loading flag stays on until the new screen has
														// loaded; only then is this screen unloaded.
														newRoot.loadMovie("creaEQ1", delegate(newCharacter _mov) { 
																										mainGC.showLoading = false;								
																										unloadMovie();
																										} , mainGC.mc_contenedorPopup); 
												
												
												};
		getChildByName( "botEditarNombre" ).onPress = delegate( newCharacter _this) {	
												
														mainGC.showLoading = true;
														newRoot.loadMovie("creaEQ2", delegate(newCharacter _mov) { 
																										mainGC.showLoading = false;								
																										unloadMovie();
																										} , mainGC.mc_contenedorPopup); 
												
												};
		getChildByName( "botEditarEquipacion" ).onPress = delegate( newCharacter _this) {	
												
														mainGC.showLoading = true;
														newRoot.loadMovie("creaEQ3", delegate(newCharacter _mov) { 
																										mainGC.showLoading = false;								
																										unloadMovie();
																										} , mainGC.mc_contenedorPopup); 
												};
												
		// The same render target is encoded to PNG and uploaded after the team is created.
		getChildByName( "mcIsologotipo" ).texture = LogoRenderer.target;
		
		// Reads players 0 to 4 of the fake team; each preview gets its own instantiated copy.
		for( int i = 0; i < 5; i++ )
		{
			newObject3DGC player = getChildByName( "mcJugador" + i ) as newObject3DGC;
			player.gameObject3d = MonoBehaviour.Instantiate( creaEQ1GC.m_fakeTeam.players[i].gameObject ) as GameObject;
			player.play = "IdleInterface";
		}
		
	}
	
	private void crearEquipo()
	{
		WWWForm form = new WWWForm();
		form.AddField( "pack_id", creaEQ1GC.m_currentPack );
		// Name and nick are URL-escaped before being added as fields.
		form.AddField( "nombre", WWW.EscapeURL( creaEQ1GC.m_currentName ) );
		form.AddField( "nick", WWW.EscapeURL( creaEQ1GC.m_currentNick ) );
		form.AddField( "camiseta", creaEQ1GC.m_fakeTeam.tshirt );
		form.AddField( "pantalon", creaEQ1GC.m_fakeTeam.shorts );
		
		
		// Font and front/back settings are sent as fixed values.
		form.AddField( "font", "0" );
		form.AddField( "font_clr", "eeeeee" );
		form.AddField( "font_edge", "11ee11" );
		
		
		form.AddField( "front", "0" );
		form.AddField( "back", "0" );
		// Colors are sent as six hex digits without alpha.
		form.AddField( "clr1", ColorToHexString( creaEQ1GC.m_fakeTeam.color11, false ) );
		form.AddField( "clr2", ColorToHexString( creaEQ1GC.m_fakeTeam.color12, false ) );
		form.AddField( "clr3", ColorToHexString( creaEQ1GC.m_fakeTeam.color13, false ) );
		form.AddField( "clr21", ColorToHexString( creaEQ1GC.m_fakeTeam.color21, false ) );
		form.AddField( "clr22", ColorToHexString( creaEQ1GC.m_fakeTeam.color22, false ) );
		form.AddField( "clr23", ColorToHexString( creaEQ1GC.m_fakeTeam.color23, false ) );
		
		form.AddField( "logoimg_id", creaEQ1GC.m_modLogo.m_id );
		form.AddField( "logoimg_clr1", ColorToHexString( creaEQ1GC.m_modLogo.m_color1, false ) );
		form.AddField( "logoimg_clr2", ColorToHexString( creaEQ1GC.m_modLogo.m_color2, false ) );
		form.AddField( "logoimg_clr3", ColorToHexString( creaEQ1GC.m_modLogo.m_color3, false ) );
		// Offsets and scale are sent as hundredths truncated to int, e.g. scale 1.25 becomes 125
		// and offset 0.337 becomes 33; the angle is truncated to whole units.
		form.AddField( "logoimg_x", (int)(creaEQ1GC.m_modLogo.m_offset.x * 100) );
		form.AddField( "logoimg_y", (int)(creaEQ1GC.m_modLogo.m_offset.y * 100) );
		form.AddField( "logoimg_ang", (int)creaEQ1GC.m_modLogo.m_angle );
		form.AddField( "logoimg_esc", (int)(creaEQ1GC.m_modLogo.m_scale * 100) );
		
		form.AddField( "logotxt_id", creaEQ1GC.m_modText.m_id );
		form.AddField( "logotxt_clr1", ColorToHexString( creaEQ1GC.m_modText.m_color1, false ) );
		form.AddField( "logotxt_clr2", ColorToHexString( creaEQ1GC.m_modText.m_color1, false ) );
		form.AddField( "logotxt_clr3", ColorToHexString( creaEQ1GC.m_modText.m_color1, false ) );
		form.AddField( "logotxt_x", (int)(creaEQ1GC.m_modText.m_offset.x * 100) );
		form.AddField( "logotxt_y", (int)(creaEQ1GC.m_modText.m_offset.y * 100) );
		form.AddField( "logotxt_ang", (int)creaEQ1GC.m_modText.m_angle );
		form.AddField( "logotxt_esc", (int)(creaEQ1GC.m_modText.m_scale * 100) );
												
		mainGC.showLoading = true;
		             
		newWSDaemon.callWS( "/publicWS/crear_equipo.jsp", delegate( string _resp ) {
			MyDebug.Log( "/publicWS/crear_equipo.jsp " + _resp );
			// The response is split on ';' into a table whose equipo_id entry holds the new team's
			// id.
			Hashtable ret = newWSDaemon.split( _resp, ';' );
			// One value is appended to each field, so the loginInfo arrays stay index-aligned with
			// the new team at the end; it starts with 0 played, 0 won, level 1 and powerplay 5.
			addLoginInfo( "equipos", ret["equipo_id"] as string );
			addLoginInfo( "equiposNombre", creaEQ1GC.m_currentName + " " + creaEQ1GC.m_currentNick );
			addLoginInfo( "jugados", "0");
			addLoginInfo( "ganados", "0");
			addLoginInfo( "equiposNivel", "1");
			addLoginInfo( "equiposPowerplay", "5");
			
			// The logo upload needs the team id just returned, so it runs only after creation
			// succeeds.
			WWWForm newForm = new WWWForm();
			newForm.AddField( "teamid", ret["equipo_id"] as string );
			newForm.AddBinaryData( "image", LogoRenderer.target.EncodeToPNG() );
			newForm.AddBinaryData( "icon", LogoRenderer.icon.EncodeToPNG() );
			newWSDaemon.callWS( "/publicWS/upload_logo.jsp", delegate( string _resp2 ) {
				newRoot.loadMovie( "miniCabecera", delegate( newCharacter _mov ) { 
					mainGC.showLoading = false;
					unloadMovie();
				}, mainGC.mc_contenedor );
		}, delegate( int _cod2, string _msg2 ) {
				// An upload failure is only logged; the flow then continues to miniCabecera as it
				// does on success.
				mainGC.showLoading = false;
				MyDebug.Log( "/publicWS/upload_logo.jsp ERROR " + _cod2 +  " " + _msg2);
				newRoot.loadMovie("miniCabecera", delegate(newCharacter _mov) { 
					mainGC.showLoading = false;								
					unloadMovie();
				} , mainGC.mc_contenedor);
			}, newForm );
			
			
		
		
		}, delegate( int _cod, string _msg ) {
			// 10077 is the general message; codes -2, -3 and -4 pick specific texts.
			int idTexto = 10077;
			switch( _cod )
			{
			case -2: idTexto = 10097; break; // Eslogan en blanco
			case -3: idTexto = 10098; break; // Nombre En blanco
			case -4: idTexto = 10099; break; // Nick en blanco
			}
			popupGC.instance.showPopup( 
				popupGC.Mode.Cancelar, 
				newLocalization.getTextByID( idTexto ),
				null,
				delegate( newCharacter _this ) {
					// Code 3 reopens the name editor by calling that button's own press handler,
					// which loads creaEQ2.
					if( _cod == 3 ) // Nombre usado
					{
						getChildByName( "botEditarNombre" ).onPress( null );
					}
					MyDebug.Log( "Se pulso cancelar" );
				}
				);
			mainGC.showLoading = false;
			MyDebug.Log( "/publicWS/crear_equipo.jsp ERROR " + _cod +  " " + _msg);
		}, form );
	}
	
	/// <summary>
	/// Appends _value to the string array under _field, starting from an empty array when the entry
	/// is missing or not a string array, e.g. ["12"] plus "40" gives ["12","40"]; a new array
	/// replaces the old one.
	/// </summary>
	private void addLoginInfo( string _field, string _value )
	{
		string[] prevEquipos = Stats.loginInfo[_field] as string[];
		if( prevEquipos == null )
			prevEquipos = new string[0];
		
		string[] equipos = new string[ prevEquipos.Length + 1 ]; 
		System.Array.Copy( prevEquipos, equipos, prevEquipos.Length );
		equipos[prevEquipos.Length] = _value;
		
		Stats.loginInfo[_field] = equipos;
	}
	
	/**
	* Convierte un Color en un String hexadecimal formato RRGGBB (o AARRGGBB si _useAlpha es true)
	**/
	private string ColorToHexString( Color _clr, bool _useAlpha )
	{
		
		string r = string.Empty;
		
		if( _useAlpha )
			r += ((uint)(_clr.a * 255)).ToString("X2");
		// Each channel is scaled to 0-255, truncated and written as two uppercase hex digits: r 1,
		// g 0.5, b 0 give 255, 127, 0 and FF7F00.
		r += ((uint)(_clr.r * 255)).ToString("X2");
		r += ((uint)(_clr.g * 255)).ToString("X2");
		r += ((uint)(_clr.b * 255)).ToString("X2");
		
		return r;
	}
}
