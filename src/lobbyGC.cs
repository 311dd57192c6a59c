/*
 * Lists up to nine lobby servers from Stats.loginInfo["lobbys"]. Each entry is split at '|' into
 * an address and a "name:description" part. A row's Enter button is enabled by the callback of a
 * ping to its address, which also shows the latency. Entering connects CNetwork there; success
 * moves the team's players to layer 31 and loads the header, while either failure shows a popup
 * and resets the game.
 */
using System;
using UnityEngine;

public class lobbyGC : newSprite
{
	private static lobbyGC m_instance;

	public void onFrame0()
	{
		lobbyGC.m_instance = this;
		base.getChildByName("mcVelo").onRollOver = delegate(newCharacter _this)
		{
		};
		base.getChildByName("botCerrar").onPress = delegate(newCharacter _this)
		{
			this.unloadMovie();
		};
		string[] array = Stats.loginInfo["lobbys"] as string[];
		for (int i = 0; i < 9; i++)
		{
			newCharacter newCharacter = base.getChildByName("mcModuloSala" + i);
			if (i < array.Length)
			{
				// An entry lacking '|' or ':' makes the indexing below throw.
				string[] array2 = array[i].Split(new char[]
				{
					'|'
				});
				newCharacter.userValue = array2[0];
				string[] array3 = array2[1].Split(new char[]
				{
					':'
				});
				newCharacter.getChildByName("txtNombreSala").text = array3[0];
				newCharacter.getChildByName("txtDescripcionSala").text = array3[1].ToUpper();
				newCharacter.getChildByName("txtUsuariosConectados").text = string.Empty;
				newCharacter.visible = true;
				CNetwork.doPing(newCharacter.userValue as string, delegate(int _ping, object _user)
				{
					(_user as newCharacter).getChildByName("txtUsuariosConectados").text = _ping + " ms";
					(_user as newCharacter).getChildByName("botEntrar").enable = true;
				}, newCharacter);
			}
			else
			{
				newCharacter.visible = false;
			}
			newCharacter.getChildByName("botEntrar").enable = false;
			newCharacter.getChildByName("botEntrar").onRelease = delegate(newCharacter _this)
			{
				mainGC.showLoading = true;
				// The address comes from the row's userValue via the button's parent.
				Stats.URLLobby = (_this.parent.userValue as string);
				CNetwork.URL = Stats.URLLobby;
				CNetwork.connect(delegate
				{
					foreach (teamDescriptor.playerDescriptor current in Stats.currentTeam.players)
					{
						TeamRenderer.setPlayerLayer(current.gameObject, 31);
					}
					this.hideLobby();
				}, delegate
				{
					mainGC.showLoading = false;
					popupGC.instance.showPopup(popupGC.Mode.Aceptar, newLocalization.getTextByID(10149), delegate(newCharacter _this2)
					{
						mainGC.resetGame(false);
					}, null);
				}, delegate
				{
					mainGC.showLoading = false;
					popupGC.instance.showPopup(popupGC.Mode.Aceptar, newLocalization.getTextByID(10073), delegate(newCharacter _this2)
					{
						mainGC.resetGame(false);
					}, null);
				});
			};
		}
	}

	/// <summary>
	/// After the header loads, unloads the mini header and this lobby, then announces the team id
	/// and session to the lobby server.
	/// </summary>
	public void hideLobby()
	{
		newRoot.loadMovie("cabecera", delegate(newCharacter _this2)
		{
			(mainGC.mc_contenedor.getChildByName("miniCabecera") as newSprite).unloadMovie();
			this.unloadMovie();
			CNetwork.getMessage<CMSGLobbyNewUser>().sendValues(Stats.currentTeam.id, newWSDaemon.session);
			mainGC.showLoading = false;
		}, mainGC.mc_cabecera);
	}
}
