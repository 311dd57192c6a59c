/*
 * Third step of the team-creation flow, where the user picks a kit design and the home and away
 * colours. Two teams held on creaEQ1GC are edited together. m_fakeTeam keeps the home colours in
 * color11 to color13 and the away colours in color21 to color23, while m_fakeTeam2 renders the
 * away kit with the same away colours as its own color11 to color13. Every away edit here writes
 * both copies. Preview players are cloned from the first player of each team, and colour changes
 * call TeamRenderer.forceEquipation on the team they affect. updateColors refreshes the swatches
 * and uses Utils.correctColors on the two first colours to show a warning and disable the next
 * step. The next and back buttons load creaEQ4 or creaEQ2.
 */
using System;
using UnityEngine;

public class creaEQ3GC : newSprite
{
	private newCharacter m_mcPaletaColores;
	private selectionGroupGC mc_SeleccionDiseno;
	private newSprite mc_mensaje;
	private newCharacter bot_siguiente;

	public creaEQ3GC() : base()
	{
	}
	
	public void onFrame0()
	{
		mc_SeleccionDiseno = getChildByName("mcSeleccionDiseno") as selectionGroupGC;
		
		// Copies the away colours of m_fakeTeam2 into m_fakeTeam so both copies agree before any
		// edit.
		creaEQ1GC.m_fakeTeam.color21 = creaEQ1GC.m_fakeTeam2.color11;
		creaEQ1GC.m_fakeTeam.color22 = creaEQ1GC.m_fakeTeam2.color12;
		creaEQ1GC.m_fakeTeam.color23 = creaEQ1GC.m_fakeTeam2.color13;

		if(((string[])Stats.loginInfo["equipos"]).Length == 0) getChildByName("botSalir").visible = false;
		getChildByName("botSalir").onPress = delegate (newCharacter _this) {
			creaEQ1GC.closeCreation(this);
		};
		
		bot_siguiente = getChildByName("botSiguiente");

		bot_siguiente.onPress = delegate(newCharacter _this) {
			mainGC.showLoading = true;
			newRoot.loadMovie("creaEQ4", delegate(newCharacter chr) {
				mainGC.showLoading = false;
				unloadMovie();
			}, mainGC.mc_contenedorPopup);
		};
		
		getChildByName("botVolver").onPress = delegate(newCharacter _this) {
			mainGC.showLoading = true;
			newRoot.loadMovie("creaEQ2", delegate(newCharacter chr) {
				mainGC.showLoading = false;
				unloadMovie();
			}, mainGC.mc_contenedorPopup);
		};
		
		mc_mensaje = getChildByName("mcMensaje") as newSprite;
		mc_mensaje.visible = false;

		newObject3DGC tempPlayer;
		tempPlayer = getChildByName("mcJugadorHome") as newObject3DGC;
		tempPlayer.gameObject3d = UnityEngine.Object.Instantiate(creaEQ1GC.m_fakeTeam.players[0].gameObject) as GameObject;
		tempPlayer.play = "IdleInterface";

		tempPlayer = getChildByName("mcJugadorAway") as newObject3DGC;
		tempPlayer.gameObject3d = UnityEngine.Object.Instantiate(creaEQ1GC.m_fakeTeam2.players[0].gameObject) as GameObject;
		tempPlayer.play = "IdleInterface";

		// Home colour buttons get indices 0 to 2 and away buttons 3 to 5, which the palette
		// handler uses to pick the colour slot. The handlers read m_mcPaletaColores only when
		// pressed, so assigning it after this loop still works.
		for(int i=0; i<3; i++)
		{
			newCharacter botHome = getChildByName("botHomeColor"+i);
			newCharacter botAway = getChildByName("botAwayColor"+i);

			botHome.userValue = (int)i;
			botHome.onPress = delegate(newCharacter _this) {
				Vector3 fPos = m_mcPaletaColores.transform.position;
				fPos.x = _this.transform.position.x - 49.0f;
				fPos.y = _this.transform.position.y + 10.0f;
				m_mcPaletaColores.transform.position = fPos;
				m_mcPaletaColores.visible = true;
				m_mcPaletaColores.userValue = _this;
			};

			botAway.userValue = (int)(3+i);
			botAway.onPress = delegate(newCharacter _this) {
				Vector3 fPos = m_mcPaletaColores.transform.position;
				fPos.x = _this.transform.position.x - 49.0f;
				fPos.y = _this.transform.position.y + 10.0f;
				m_mcPaletaColores.transform.position = fPos;
				m_mcPaletaColores.visible = true;
				m_mcPaletaColores.userValue = _this;
			};
		}
		m_mcPaletaColores = getChildByName("mcPaletaColores");
		m_mcPaletaColores.getChildByName("mcColores").texture = creaEQ1GC.m_paleta;
		m_mcPaletaColores.visible = false;
		m_mcPaletaColores.onRelease = delegate(newCharacter _this) {
			newCharacter mc = _this.getChildByName("mcColores");
			Vector3 fPos = mc.globalToLocal(newRoot.instance.getWorldMouse);
			Color resultColor = (mc.texture as Texture2D).GetPixel((int)fPos.x, 132 + (int)fPos.y);

			newCharacter selectedButton = _this.userValue as newCharacter;
			int selectedIdx = (int)selectedButton.userValue;
			if(selectedIdx == 0) creaEQ1GC.m_fakeTeam.color11 = resultColor;
			else if(selectedIdx == 1) creaEQ1GC.m_fakeTeam.color12 = resultColor;
			else if(selectedIdx == 2) creaEQ1GC.m_fakeTeam.color13 = resultColor;
			else if(selectedIdx == 3) creaEQ1GC.m_fakeTeam.color21 = creaEQ1GC.m_fakeTeam2.color11 = resultColor;
			else if(selectedIdx == 4) creaEQ1GC.m_fakeTeam.color22 = creaEQ1GC.m_fakeTeam2.color12 = resultColor;
			else if(selectedIdx == 5) creaEQ1GC.m_fakeTeam.color23 = creaEQ1GC.m_fakeTeam2.color13 = resultColor;
			updateColors();
			// Indices above 2 changed away colours, so only the away team is re-equipped;
			// otherwise the home team is.
			if(selectedIdx > 2) TeamRenderer.forceEquipation(creaEQ1GC.m_fakeTeam2);
			else TeamRenderer.forceEquipation(creaEQ1GC.m_fakeTeam);

			_this.visible = false;
		};
		// Only the first two home colours are set from creaEQ1GC.randomColor; the third is kept.
		// The away button does the same and writes both away copies.
		getChildByName("botAleatorioHome").onPress = delegate(newCharacter _this) {
			creaEQ1GC.m_fakeTeam.color11 = creaEQ1GC.randomColor;
			creaEQ1GC.m_fakeTeam.color12 = creaEQ1GC.randomColor;
			updateColors();
			TeamRenderer.forceEquipation(creaEQ1GC.m_fakeTeam);
		};
		getChildByName("botAleatorioAway").onPress = delegate(newCharacter _this) {
			creaEQ1GC.m_fakeTeam.color21 = creaEQ1GC.m_fakeTeam2.color11 = creaEQ1GC.randomColor;
			creaEQ1GC.m_fakeTeam.color22 = creaEQ1GC.m_fakeTeam2.color12 = creaEQ1GC.randomColor;
			updateColors();
			TeamRenderer.forceEquipation(creaEQ1GC.m_fakeTeam2);
		};

		for(int i=0; i<3; i++)
		{
			selectButtonGC tempBoton = mc_SeleccionDiseno.getChildByName("botEquipacion"+i) as selectButtonGC;
			tempBoton.getChildByName("mcImagen").texture = StreamingDaemon.getPackFile("Equipations").Load("Equipacion"+(i+1), typeof(Texture2D)) as Texture;
			
			tempBoton.userValue = i+1;
			// The design number (1 to 3) is set as both shirt and shorts on both teams, but only
			// when it differs from the current shirt, so pressing the current design does nothing.
			tempBoton.onPress = delegate(newCharacter _this) {
				if(creaEQ1GC.m_fakeTeam.tshirt != (int)_this.userValue)
				{
					creaEQ1GC.m_fakeTeam.tshirt = creaEQ1GC.m_fakeTeam.shorts = creaEQ1GC.m_fakeTeam2.tshirt = creaEQ1GC.m_fakeTeam2.shorts = (int)_this.userValue;
					updateTeam();
				}
			};
			
			if(i==0) tempBoton.onRelease(tempBoton as newCharacter);
		}
		updateColors();
	}

	private void updateColors()
	{
		getChildByName("botHomeColor0.color").colorMul = creaEQ1GC.m_fakeTeam.color11;
		getChildByName("botHomeColor1.color").colorMul = creaEQ1GC.m_fakeTeam.color12;
		getChildByName("botHomeColor2.color").colorMul = creaEQ1GC.m_fakeTeam.color13;
		
		getChildByName("botAwayColor0.color").colorMul = creaEQ1GC.m_fakeTeam.color21;
		getChildByName("botAwayColor1.color").colorMul = creaEQ1GC.m_fakeTeam.color22;
		getChildByName("botAwayColor2.color").colorMul = creaEQ1GC.m_fakeTeam.color23;

		// Only the first home colour and the first away colour are compared. When
		// Utils.correctColors rejects the pair, the message shows and the next button is disabled.
		showMensaje(!Utils.correctColors(creaEQ1GC.m_fakeTeam.color11, creaEQ1GC.m_fakeTeam.color21));
	}

	private void showMensaje(bool b)
	{
		mc_mensaje.visible = b;
		bot_siguiente.enable = !b;
	}

	/// <summary>
	/// Static callback passed to the home team's equip call, so the away team is re-equipped from
	/// that callback rather than in the same call.
	/// </summary>
	private static TeamRenderer.callback hd;
	private void updateTeam()
	{
		hd = delegate {	TeamRenderer.forceEquipation(creaEQ1GC.m_fakeTeam2);	};
		TeamRenderer.forceEquipation(creaEQ1GC.m_fakeTeam, hd);
	}
}
