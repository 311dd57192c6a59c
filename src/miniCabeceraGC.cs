/*
 * Sets up the small header on its first frame. It picks the logo frame by culture, wires the exit,
 * purchase, options, help and back buttons, and fills name, reputation, currency and avatar from
 * Stats.loginInfo. It then chooses whether team selection or the mode panel is visible, using
 * Stats.quickReturn and Stats.gameMode. Options and help load into main.mcContenedorPopup, found
 * by path from the root.
 */
using UnityEngine;

public class miniCabeceraGC : newSprite
{
	public void onFrame0()
	{
		// Frame 1 is used only for culture "zh-TW"; any other culture gets frame 0.
		getChildByName( "mcLogoBD" ).gotoAndStop( ( Stats.culture == "zh-TW" ) ? 1 : 0 );

		newCharacter botSalir = getChildByName( "botSalir" );
		// Hidden in the editor and web player, though its quit handler is still attached.
		if ( Application.isEditor || Application.isWebPlayer )
		{
			botSalir.visible = false;
		}
		botSalir.onRelease = delegate( newCharacter _this )
		{
			Application.Quit();
		};

		// Botón para comprar bitoons
		getChildByName( "botComprarBitoons" ).onRelease = delegate( newCharacter _this )
		{
			// Opens the URL from text 10133 only when the popup is accepted.
			popupGC.instance.showPopup( popupGC.Mode.AceptarCancelar, newLocalization.getTextByID(10185), delegate( newCharacter _this2 ) {
				Utils.openURL( newLocalization.getTextByID(10133) );
			}, null );
		};

		getChildByName("botOpciones").onPress = delegate( newCharacter _this )
		{
			newRoot.loadMovie("opciones", null, (newRoot.root.getChildByName("main.mcContenedorPopup") as newSprite) );
		};

		getChildByName("modalidadJuego.botVolver").onPress = delegate( newCharacter _this )
		{
			getChildByName("seleccionEQ").visible = true;
			getChildByName("modalidadJuego").visible = false;
			getChildByName("mcOpcionesMinijuegos").visible = false;
		};

		getChildByName("botAyuda").onPress = delegate(newCharacter _this)
		{
			newRoot.loadMovie("ayuda", null, (newRoot.root.getChildByName("main.mcContenedorPopup") as newSprite));
		};

		getChildByName( "txtNombreUsuario" ).text = ( Stats.loginInfo["nickUsuario"] as string ).ToUpper();
		// Values arrive as strings; int.Parse throws on non-numeric text, and the ushort cast
		// wraps, so 70000 becomes 4464.
		getChildByName( "mcReputacion" ).userValue = (ushort)( int.Parse( Stats.loginInfo["reputacionUsuario"] as string ) );
		getChildByName( "txtPrineren" ).text = Utils.currency( int.Parse( Stats.loginInfo["bitoones"] as string ), Coins.Bitoons, true );

		getChildByName( "mcImagenUsuario.mcImagen" ).loadURL( "/managers/" + Utils.idToURL( uint.Parse( Stats.loginInfo["idUsuario"] as string ) )+ ".jpg", delegate( Texture2D _texture, object _obj )
		{
			// The previous avatar texture is destroyed before the new one replaces it, so only one
			// is kept; a null result still clears Stats.manager.
			if ( Stats.manager != null )
			{
				MonoBehaviour.DestroyImmediate( Stats.manager, true );
			}
			Stats.manager = _texture;
			if ( _texture != null )
				_texture.name = "avatar";
		}, null );

		// With quickReturn in tutorial mode the mode panel shows. Other modes with quickReturn
		// leave visibility untouched, and a normal entry shows team selection.
		if ( Stats.quickReturn )
		{
			if ( Stats.gameMode == Mode.tutorial )
			{
				getChildByName( "seleccionEQ" ).visible = false;
				getChildByName( "modalidadJuego" ).visible = true;
				getChildByName( "mcOpcionesMinijuegos" ).visible = false;
			}
		}
		else
		{
			getChildByName( "seleccionEQ" ).visible = true;
			getChildByName( "modalidadJuego" ).visible = false;
			getChildByName( "mcOpcionesMinijuegos" ).visible = false;
		}
	}
}
