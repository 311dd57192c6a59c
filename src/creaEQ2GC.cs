/*
 * Second step of the team-creation flow, where the user edits the team name and nickname, the
 * style, colours, size, angle and position of the text, and picks and positions an emblem from a
 * list paged nine at a time. Every edit writes into static state held on creaEQ1GC (m_currentName,
 * m_currentNick, m_modText, m_modLogo) and then calls refreshLogo, which redraws the preview
 * through LogoRenderer.createNew and enables the next button only when checkTexts passes. The
 * constructor works out the starting page and the page count, and onFrame0 then looks up the child
 * controls and wires their handlers. refreshLogo reads bot_siguiente and mc_mensaje, so it must
 * not run before onFrame0 has assigned them. The next and back buttons load creaEQ3 or creaEQ1
 * into the popup container and unload this screen once loading finishes.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public class creaEQ2GC : newSprite
{
	/// <summary>
	/// Drag target chosen when a press starts: 0 is none, 1 moves the text, 2 moves the emblem. The
	/// release handler puts it back to 0.
	/// </summary>
	private int m_DragMode = 0;
	/// <summary>
	/// Last pointer position in the preview's local space, used to turn each drag step into an
	/// offset delta.
	/// </summary>
	private Vector3 m_oldMouse;
	private int m_pagTotales;
	private int m_page;	
	private newCharacter m_mcPaletaColores;
	private selectionGroupGC mc_BotonesFormatoTexto;
	private selectionGroupGC mc_BotonesIsoTipo;
	private newCharacter bot_PaginadorDerecho;
	private newCharacter bot_PaginadorIzquierdo;
	private newCharacter bot_siguiente;
	private newSprite mc_mensaje;
	/// <summary>
	/// Emblem id that refreshLogosList shows as selected; kept in step with
	/// creaEQ1GC.m_modLogo.m_id.
	/// </summary>
	private int m_idxLogos = 1;
	private int m_maxMisLogos = 9;
	
	public creaEQ2GC() : base ()
	{
		// Starts from the current logo id itself, e.g. id 14, so its page re-selects that logo.
		// Ids are 1-based, so a multiple of 9 is the last id of its page: id 9 gives page
		// 9/9 - 1 = 0, and id 10 the else branch's page 10/9 = 1.
		m_idxLogos = creaEQ1GC.m_modLogo.m_id;
		if((m_idxLogos) % m_maxMisLogos == 0)
		{
			m_page = (m_idxLogos) / m_maxMisLogos - 1;
		}
		else
		{
			m_page = (m_idxLogos / m_maxMisLogos);
		}
		
		// Page count for 48 emblem slots: 48 % 9 is 3, so the else branch gives 48 / 9 + 1 = 6
		// pages. Slots with no emblem asset are disabled by refreshLogosList.
		if(48 % m_maxMisLogos == 0)
		{
			m_pagTotales = (48 / m_maxMisLogos);
		}
		else
		{
			m_pagTotales = (48 / m_maxMisLogos) + 1;
		}
	}
	
	public void onFrame0()
	{
		mc_BotonesFormatoTexto = getChildByName("mcBotonesFormatoTexto") as selectionGroupGC;
		mc_BotonesIsoTipo = getChildByName("mcBotonesIsoTipo") as selectionGroupGC;

		// The exit button is hidden when the login info lists no teams, so it only shows when the
		// user already has a team.
		if(((string[])Stats.loginInfo["equipos"]).Length == 0)	getChildByName("botSalir").visible = false;
		getChildByName("botSalir").onPress = delegate (newCharacter _this) {
			creaEQ1GC.closeCreation(this);
		};
		
		mc_mensaje = getChildByName("mcMensaje") as newSprite;
		mc_mensaje.visible = false;

		m_mcPaletaColores = getChildByName("mcPaletaColores");
		m_mcPaletaColores.getChildByName("mcColores").texture = creaEQ1GC.m_paleta;
		m_mcPaletaColores.visible = false;
		// On release, the colour is read from the palette texture at the pointer position. The
		// palette's userValue holds the colour button that opened it, and that button's index (0
		// to 2) picks which text colour is replaced.
		m_mcPaletaColores.onRelease = delegate(newCharacter _this) {
			newCharacter mc = _this.getChildByName("mcColores");
			Vector3 fPos = mc.globalToLocal(newRoot.instance.getWorldMouse);
			Color resultColor = (mc.texture as Texture2D).GetPixel((int)fPos.x, 132 + (int)fPos.y);
			
			newCharacter selectedButton = _this.userValue as newCharacter;
			int selectedIdx = (int)selectedButton.userValue;

			if(selectedIdx == 0) creaEQ1GC.m_modText.m_color1 = resultColor;
			else if(selectedIdx == 1) creaEQ1GC.m_modText.m_color2 = resultColor;
			else if(selectedIdx == 2) creaEQ1GC.m_modText.m_color3 = resultColor;

			selectedButton.getChildByName("color").colorMul = resultColor;
			refreshLogo();
			_this.visible = false;
		};
		
		getChildByName("txtNombreEquipo").text = creaEQ1GC.m_currentName;
		getChildByName("txtSobrenombreEquipo").text = creaEQ1GC.m_currentNick;

		bot_siguiente = getChildByName("botSiguiente");
		bot_PaginadorIzquierdo = getChildByName("botPaginadorIzquierdo");
		bot_PaginadorDerecho = getChildByName("botPaginadorDerecho");
		
		bot_PaginadorIzquierdo.onRelease = delegate(newCharacter _this) {
			m_page--;
			updateControlsPage();
			refreshLogosList();
		};

		bot_PaginadorDerecho.onRelease = delegate(newCharacter _this) {
			m_page++;
			updateControlsPage();
			refreshLogosList();
		};

		// Each of the three colour buttons stores its index in userValue and shows its current
		// colour. Pressing one places the palette at 49 to the left of the button and 10 up on y,
		// and stores the button on the palette.
		for(int i=0; i<3; i++)
		{
			newCharacter bot = getChildByName("botColor"+i);
			bot.getChildByName("color").colorMul = (i==0)?creaEQ1GC.m_modText.m_color1:((i==1)?creaEQ1GC.m_modText.m_color2:creaEQ1GC.m_modText.m_color3);
			bot.userValue = (int)i;
			bot.onPress = delegate(newCharacter _this) {
				Vector3 fPos = m_mcPaletaColores.transform.position;
				fPos.x = _this.transform.position.x - 49.0f;
				fPos.y = _this.transform.position.y + 10.0f;
				m_mcPaletaColores.transform.position = fPos;
				m_mcPaletaColores.visible = true;
				m_mcPaletaColores.userValue = _this;
			};
		}

		// The first refreshLogo call comes before the preview container is bound to
		// LogoRenderer.target just below.
		refreshLogo();
		
		(getChildByName("mcContenedorLogo") as newSprite).texture = LogoRenderer.target;

		for(int i=0; i<4; i++)
		{
			selectButtonGC tempBoton = getChildByName("mcBotonesFormatoTexto.botLogotipo"+i) as selectButtonGC;
			tempBoton.userValue = i;
			tempBoton.onRelease = delegate(newCharacter _this) {
				creaEQ1GC.m_modText.m_id = (int)_this.userValue;
				refreshLogo();
			};
			
			// Re-selecting the stored style on every load keeps m_modText.m_id, so any text style
			// chosen earlier is kept here.
			if(i==creaEQ1GC.m_modText.m_id) tempBoton.onRelease(tempBoton as newCharacter);
		}

		// Each press turns the text by -5 degrees, with no limit.
		getChildByName("botRotarTexto").onPress = delegate(newCharacter _this) {
			creaEQ1GC.m_modText.m_angle -= 5.0f;
			refreshLogo();
		};
		
		getChildByName("botAchicarTexto").onPress = delegate(newCharacter _this) {
			// Text scale is multiplied by 0.9 per press. From 1.0 it goes 0.9, 0.81, 0.729, 0.656,
			// 0.59, 0.531, and only then is it below 0.55 and shrinking is disabled, so the last
			// step can end just under the bound.
			creaEQ1GC.m_modText.m_scale *= 0.9f;MyDebug.Log(creaEQ1GC.m_modText.m_scale);
			if(creaEQ1GC.m_modText.m_scale < 0.55f)
			{
				_this.enable = false;
			}
			// A shrink always leaves room to grow, so the grow button is enabled again. The grow
			// handler does the same for shrink.
			getChildByName("botAgrandarTexto").enable = true;
			refreshLogo();
		};
		
		getChildByName("botAgrandarTexto").onPress = delegate(newCharacter _this) {
			creaEQ1GC.m_modText.m_scale *= 1.1f;MyDebug.Log(creaEQ1GC.m_modText.m_scale);
			if(creaEQ1GC.m_modText.m_scale > 1.1f)
			{
				_this.enable = false;
			}
			getChildByName("botAchicarTexto").enable = true;
			refreshLogo();
		};
		
		getChildByName("botAchicarIso").onPress = delegate(newCharacter _this) {
			creaEQ1GC.m_modLogo.m_scale *= 0.9f;MyDebug.Log(creaEQ1GC.m_modLogo.m_scale);
			// The emblem scale uses the same 0.9 and 1.1 steps, with its own limits of 1.7 and
			// 2.4.
			if(creaEQ1GC.m_modLogo.m_scale < 1.7f)
			{
				_this.enable = false;
			}
			getChildByName("botAgrandarIso").enable = true;
			refreshLogo();
		};
		
		getChildByName("botAgrandarIso").onPress = delegate(newCharacter _this) {
			creaEQ1GC.m_modLogo.m_scale *= 1.1f;MyDebug.Log(creaEQ1GC.m_modLogo.m_scale);
			if(creaEQ1GC.m_modLogo.m_scale > 2.4f)
			{
				_this.enable = false;
			}
			getChildByName("botAchicarIso").enable = true;
			refreshLogo();
		};

		// Shared key filter for both text fields. Tab moves focus to the other field and is
		// refused; any other key is accepted only if checkChar allows it.
		newCharacter.keyEvent keyPress = delegate(newCharacter _this, ref char _key) {
			if(_key == '\t')
			{
				if(newRoot.getFocus().name == "txtSobrenombreEquipo") newRoot.setFocus(getChildByName("txtNombreEquipo") as newText);
				else newRoot.setFocus(getChildByName("txtSobrenombreEquipo") as newText);
				return false;
			}
			return checkChar(_key);
		};
		getChildByName("txtSobrenombreEquipo").onKeyPress = keyPress;
		getChildByName("txtNombreEquipo").onKeyPress = keyPress;

		// Rebuilds the typed text from only the characters checkChar allows, stores it as the team
		// name, redraws, and returns the filtered string. For example, in ASCII mode "AB-1"
		// becomes "AB1".
		getChildByName("txtNombreEquipo").onTextChange = delegate(newCharacter _this, string _string) {
			string resultString = string.Empty;
			char letra;
			for(var i=0; i<_string.Length; i++)
			{
				letra = _string[i];
				if(checkChar(letra))
				{
					resultString += letra;
				}
			}
			creaEQ1GC.m_currentName = resultString;
			Debug.Log("txtNombreEquipo.onTextChange "+_string+" "+resultString);
			refreshLogo();
			return resultString;
		};
		
		getChildByName("txtSobrenombreEquipo").onTextChange = delegate(newCharacter _this, string _string) {
			string resultString = string.Empty;
			char letra;
			for(var i=0; i<_string.Length; i++)
			{
				letra = _string[i];
				if(checkChar(letra))
				{
					resultString += letra;
				}
			}
			creaEQ1GC.m_currentNick = resultString;
			Debug.Log("txtSobrenombreEquipo.onTextChange "+_string+" "+resultString);
			refreshLogo();
			return resultString;
		};
		
		refreshLogo();

		getChildByName("mcContenedorLogo").onRelease = delegate(newCharacter _this) {
			m_DragMode = 0;
		};
		
		// While the preview is pressed, the first call of a drag picks the target by hit test,
		// with the text checked before the emblem. Later calls apply the pointer delta only when
		// the pointer has moved. The world pointer is scaled by 512 / 388 before it is converted
		// to local space.
		getChildByName("mcContenedorLogo").onPressed = delegate(newCharacter _this) {
			Vector3 fMousePos = newRoot.instance.getWorldMouse;
			Vector3 fRelativeMousePos = _this.globalToLocal(fMousePos * 512.0f / 388.0f);
			
			if(m_DragMode == 0)
			{
				if(LogoRenderer.checkTextCollision(fRelativeMousePos))
				{
					m_DragMode = 1;
				}
				else if(LogoRenderer.checkLogoCollision(fRelativeMousePos))
				{
					m_DragMode = 2;
				}
				m_oldMouse = fRelativeMousePos;
			}
			
			if(m_DragMode != 0 && fRelativeMousePos != m_oldMouse)
			{
				if(m_DragMode == 1)
				{
					creaEQ1GC.m_modText.m_offset.x += (fRelativeMousePos.x - m_oldMouse.x);
					creaEQ1GC.m_modText.m_offset.y += (fRelativeMousePos.y - m_oldMouse.y);
				} else
				{
					creaEQ1GC.m_modLogo.m_offset.x += (fRelativeMousePos.x - m_oldMouse.x);
					// The emblem's y offset takes the opposite sign of the pointer delta, while
					// the text's y offset takes the same sign.
					creaEQ1GC.m_modLogo.m_offset.y -= (fRelativeMousePos.y - m_oldMouse.y);
				}
				
				m_oldMouse = fRelativeMousePos;
				
				refreshLogo();
			}
		};

		// The loading flag stays on until the next screen has loaded; the callback then clears it
		// and unloads this screen.
		bot_siguiente.onPress = delegate(newCharacter _this) {
			mainGC.showLoading = true;
			newRoot.loadMovie("creaEQ3", delegate(newCharacter chr) {
				mainGC.showLoading = false;
				unloadMovie();
			}, mainGC.mc_contenedorPopup);
		};
		
		getChildByName("botVolver").onPress = delegate(newCharacter _this) {
			mainGC.showLoading = true;
			newRoot.loadMovie("creaEQ1", delegate(newCharacter chr) {
				mainGC.showLoading = false;
				unloadMovie();
			}, mainGC.mc_contenedorPopup);
		};
		
		refreshLogo();
		refreshLogosList();
		updateControlsPage();
	}
	
	private bool checkChar(char _chr)
	{
		// When Stats.keyMode is "zh", the wider character filter is used; in every other mode the
		// ASCII filter is used.
		if(Stats.keyMode == "zh") return checkZHTWChar(_chr);
		return checkAsciiChar(_chr);
	}

	private bool checkZHTWChar(char _chr)
	{
		// Accepts every character from '!' upward except '<' and '>', so spaces and control
		// characters are refused.
		return ((_chr >= '!' && _chr != '<' && _chr != '>'));
	}

	private bool checkAsciiChar(char _chr)
	{
		// Accepts upper-case letters, digits and '&'. Lower-case letters are also accepted.
		if((_chr >= 'A' && _chr <= 'Z')
			|| (_chr >= '0' && _chr <= '9')
				|| _chr == '&') return true;
		else if(_chr >= 'a' && _chr <= 'z')
		{
			_chr = (char)(_chr - ' ');
			return true;
		}
		return false;
	}

	private void refreshLogo()
	{
		LogoRenderer.createNew(creaEQ1GC.m_currentName, creaEQ1GC.m_currentNick, creaEQ1GC.m_modLogo, creaEQ1GC.m_modText);

		// The same check drives both controls: the next button is enabled exactly when the warning
		// message is hidden.
		bot_siguiente.enable = checkTexts(creaEQ1GC.m_currentName, creaEQ1GC.m_currentNick);
		mc_mensaje.visible = !checkTexts(creaEQ1GC.m_currentName, creaEQ1GC.m_currentNick);
	}

	private bool checkTexts(string nombre, string sobrenombre)
	{
		bool valName = false;
		bool valNick = false;
		// Both texts need at least four characters; "ABC" fails and "ABCD" passes.
		if(nombre.Length > 3 && sobrenombre.Length > 3) valName = true;
		// The texts must also differ from the localized texts 10200 and 10201.
		if(nombre != newLocalization.getTextByID(10200) && sobrenombre != newLocalization.getTextByID(10201)) valNick = true;
		return (valName && valNick);
	}

	private void refreshLogosList()
	{
		for(int i=0; i<m_maxMisLogos; i++)
		{
			// Emblem ids are 1-based and run across pages. For example, page 1 slot 0 gives 1 * 9
			// + 0 + 1 = 10.
			int idxLogo = m_page * m_maxMisLogos + i + 1;
			selectButtonGC tempBoton = mc_BotonesIsoTipo.getChildByName("botIsotipo"+(i)) as selectButtonGC;
			// Only slots whose "Ilogo" asset exists in the "Logos" pack get an image and a
			// handler. Other slots are hidden, deselected, disabled and have their handler
			// cleared, so a handler left from the previous page cannot fire.
			if(StreamingDaemon.getPackFile("Logos").Contains("Ilogo"+idxLogo))
			{
				Texture2D temp = StreamingDaemon.getPackFile("Logos").Load("Ilogo"+idxLogo, typeof(Texture2D)) as Texture2D;
				
				newSprite img = mc_BotonesIsoTipo.getChildByName("botIsotipo"+(i)+".mcImagenIsotipo") as newSprite;
				img.visible = true;
				img.texture = temp;
				
				tempBoton.userValue = idxLogo;
				tempBoton.enable = true;
				// idxLogo is declared inside the loop, so each handler keeps the id of its own
				// slot.
				tempBoton.onRelease = delegate(newCharacter _this) {
					creaEQ1GC.m_modLogo.m_id = idxLogo;
					m_idxLogos = idxLogo;
					
					refreshLogo();
				};
				tempBoton.selected = false;
				// Buttons are first deselected, and then the slot holding the current emblem is
				// selected again by calling its handler, which also redraws the preview.
				if(idxLogo == m_idxLogos) tempBoton.onRelease(tempBoton);
			} else
			{
				tempBoton.getChildByName("mcImagenIsotipo").visible = false;
				tempBoton.selected = false;
				tempBoton.onRelease = null;
				tempBoton.enable = false;
			}
		}
	}

	private void updateControlsPage()
	{
		bot_PaginadorIzquierdo.enable = true;
		bot_PaginadorDerecho.enable = true;
		// With the 6 pages computed in the constructor, page 0 disables only the left button and
		// page 5 disables only the right one. Pages 1 to 4 keep both buttons enabled, and with one
		// page or fewer both are disabled.
		if(m_pagTotales <= 1)
		{
			bot_PaginadorIzquierdo.enable = false;
			bot_PaginadorDerecho.enable = false;
		} else
		if(m_page+1 == m_pagTotales)
		{
			bot_PaginadorIzquierdo.enable = true;
			bot_PaginadorDerecho.enable = false;
		} else
		if(m_page == 0)
		{
			bot_PaginadorIzquierdo.enable = false;
			bot_PaginadorDerecho.enable = true;
		}
	}
}
