/*
 * Mode selection panel that registers itself as mainGC.showedWindow and starts tutorial, online
 * lobby or single-player flows.
 */
using UnityEngine;

public class modalidadJuegoGC : newSprite
{
	public void onFrame0()
	{
		mainGC.showedWindow = this;

		// Botón para iniciar la partida en modo tutorial
		getChildByName( "botTutorial" ).onRelease = delegate( newCharacter _this )
		{
			mainGC.openGame( Mode.tutorial );
		};

		// Botón para multijugador
		getChildByName( "botMultijugador" ).onRelease = delegate( newCharacter _this )
		{
			Stats.gameMode = Mode.online;
			newRoot.loadMovie( "lobby", delegate( newCharacter _this2 )
			{
				mainGC.showLoading = false;
			}, mainGC.mc_contenedor );
		};

		// Botón para unjugador
		getChildByName( "botUnJugador" ).onRelease = delegate( newCharacter _this )
		{
			Stats.gameMode = Mode.pve;
			// The full header loads first; its callback then unloads the small header and this
			// panel.
			newRoot.loadMovie( "cabecera", delegate( newCharacter _this2 )
			{
				( mainGC.mc_contenedor.getChildByName( "miniCabecera" ) as newSprite ).unloadMovie();
				unloadMovie();
			}, mainGC.mc_cabecera );
		};

		// Botón de minijuegos deshabilitado
		getChildByName( "botMinijuegos" ).enable = false;
	}
}
