/*
 * Login screen that pre-fills stored credentials when Remember was set and calls the login
 * service. On success it keeps the session and user id from the semicolon-split reply. It then
 * shows the EULA screen if the bundled EULA compares greater than the account's value, otherwise
 * team selection. Failure codes map to popup texts. The static instance lets the EULA screen call
 * goTeamSelector after acceptance.
 */
using System;
using System.Text;
using UnityEngine;

public class loginGC : newSprite
{
	private static loginGC m_instance;
	private newCharacter bot_salir;
	private newCharacter bot_entrar;
	private newCharacter bot_opciones;
	private newCharacter bot_ayuda;
	private newCharacter bot_check;
	private newText txtUser;
	private newText txtPass;
	private newSprite mcPlyrIzq;
	private newSprite mcPlyrDer;

	public static loginGC instance
	{
		get
		{
			return loginGC.m_instance;
		}
	}

	private void Awake()
	{
		loginGC.m_instance = this;
	}

	public override void OnDestroy()
	{
		loginGC.m_instance = null;
		base.OnDestroy();
	}

	public void onFrame0()
	{
		mainGC.showedWindow = this;
		this.bot_salir = base.getChildByName("botSalir");
		this.bot_entrar = base.getChildByName("botEntrar");
		this.bot_check = base.getChildByName("botCheck");
		base.getChildByName("mcLogoBD").gotoAndStop(Stats.culture == "zh-TW" ? 1 : 0);
		base.getChildByName("botOlvidado").onRelease = delegate(newCharacter _this)
		{
			popupGC.instance.showPopup(popupGC.Mode.AceptarCancelar, newLocalization.getTextByID(10186), delegate(newCharacter _this2)
			{
				Utils.openURL(newLocalization.getTextByID(10134));
			}, null);
		};
		base.getChildByName("botRegistrarme").onRelease = delegate(newCharacter _this)
		{
			popupGC.instance.showPopup(popupGC.Mode.AceptarCancelar, newLocalization.getTextByID(10187), delegate(newCharacter _this2)
			{
				Utils.openURL(newLocalization.getTextByID(10135));
			}, null);
		};
		this.txtUser = (base.getChildByName("txtUser") as newText);
		this.txtPass = (base.getChildByName("txtPass") as newText);
		this.mcPlyrIzq = (base.getChildByName("PLYR_izq") as newSprite);
		this.mcPlyrDer = (base.getChildByName("PLYR_der") as newSprite);
		this.bot_salir.transform.position += newRoot.alingDesp;
		this.bot_salir.onRelease = delegate(newCharacter _this)
		{
			Application.Quit();
		};
		// Stored user and password text are restored only when the Remember flag is 1.
		if (newPlayerPrefs.getLocal("Remember", 0) == 1)
		{
			(base.getChildByName("botCheck") as newButton).userValue = true;
			this.txtUser.text = newPlayerPrefs.getLocal("user", string.Empty);
			this.txtPass.text = newPlayerPrefs.getLocal("pass", string.Empty);
		}
		else
		{
			this.txtUser.text = string.Empty;
			this.txtPass.text = string.Empty;
			(base.getChildByName("botCheck") as newButton).userValue = false;
		}
		this.txtUser.onKeyPress = new newCharacter.keyEvent(this.onKeyUser);
		this.txtPass.onKeyPress = new newCharacter.keyEvent(this.onKeyPassword);
		// Range(0, 10) gives 0–9, so values 6–9 (40%) show the right figure and 0–5 (60%) the
		// left.
		if (UnityEngine.Random.Range(0, 10) > 5)
		{
			this.mcPlyrIzq.visible = false;
			this.mcPlyrDer.visible = true;
		}
		else
		{
			this.mcPlyrIzq.visible = true;
			this.mcPlyrDer.visible = false;
		}
		this.bot_entrar.onPress = delegate(newCharacter _this)
		{
			mainGC.showLoading = true;
			this.txtPass.lostFocus();

			// Sends the user name, a SHA-1 of the password and fixed version and juego values.
			newWSDaemon.callWS("/publicWS/login.jsp", delegate(string _resp)
			{
				Stats.loginInfo = newWSDaemon.split(_resp, ';');
				newWSDaemon.session = (Stats.loginInfo["idsesion"] as string);
				// uint.Parse throws if idUsuario is missing or not numeric.
				Stats.userID = uint.Parse(Stats.loginInfo["idUsuario"] as string);
				MyDebug.Log("Stats.userID " + Stats.userID);
				// The Remember checkbox decides whether the credentials are stored for next time.
				if ((bool)(this.getChildByName("botCheck") as newButton).userValue)
				{
					newPlayerPrefs.setLocal("user", this.txtUser.text);
					newPlayerPrefs.setLocal("pass", this.txtPass.text);
					newPlayerPrefs.setLocal("Remember", 1);
				}
				else
				{
					newPlayerPrefs.setLocal("Remember", 0);
				}

				// The EULA is loaded per culture from the BBDD pack; without it no EULA check
				// happens.
				TextAsset tatoEula = StreamingDaemon.getPackFile("BBDD").Load("Eula_" + Stats.culture) as TextAsset;
				if(tatoEula != null)
				{
					eulaGC.m_tocho = Encoding.UTF8.GetString(tatoEula.bytes, 0, tatoEula.bytes.Length).Trim();

					// The first eight characters are compared as strings with the account's eula
					// value. A greater bundled value loads the EULA screen and leaves loading
					// shown, and eulaGC later calls goTeamSelector.
					if(eulaGC.m_tocho.Substring(0,8).CompareTo(Stats.loginInfo["eula"] as string) > 0)
					{
						newRoot.loadMovie("eula", null, mainGC.mc_contenedorPopup);
						return;
					}
				}

				this.goTeamSelector();


			}, delegate(int _cod, string _msg)
			{
				mainGC.showLoading = false;
				string t_texto = newLocalization.getTextByID(10088);

				// Unlisted codes keep the generic text, and -30 and -40 share one text. For -50
				// the message is parsed as an integer and divided by 3600, so 7200 gives 2.
				if (_cod == -3)
				{
					t_texto = newLocalization.getTextByID(10071);
				}
				else if (_cod == -20)
				{
					t_texto = newLocalization.getTextByID(10089);
				}
				else if (_cod == -30)
				{
					t_texto = newLocalization.getTextByID(10128);
				}
				else if (_cod == -40)
				{
					t_texto = newLocalization.getTextByID(10128);
				}
				else if (_cod == -50)
				{
					t_texto = string.Format(newLocalization.getTextByID(10179), int.Parse(_msg) / 3600);
				}


				popupGC.instance.showPopup(popupGC.Mode.Cancelar, t_texto, null, delegate(newCharacter _t2)
				{
					mainGC.mc_popup.hidePopup();
				});
			}, new string[]
			{"user",this.txtUser.text,
			"pass",
			newCrypt.Sha1(this.txtPass.text),
			"version",
			4000.ToString(),
			"juego",
			1.ToString()});
		};
		base.getChildByName("botOpciones").onPress = delegate(newCharacter _this)
		{
			newRoot.loadMovie("opciones", null, newRoot.root.getChildByName("main.mcContenedorPopup") as newSprite);
		};
		base.getChildByName("botAyuda").onPress = delegate(newCharacter _this)
		{
			newRoot.loadMovie("ayuda", null, newRoot.root.getChildByName("main.mcContenedorPopup") as newSprite);
		};
	}

	/// <summary>
	/// With at least one team in loginInfo["equipos"], loads the mini header into the main
	/// container; otherwise loads team creation into the popup container. Either way, loading is
	/// cleared and this screen unloads once the new movie is in.
	/// </summary>
	public void goTeamSelector()
	{
		if ((Stats.loginInfo["equipos"] as string[]).Length != 0)
		{
			newRoot.loadMovie("miniCabecera", delegate(newCharacter newCharacter)
   			 {
				mainGC.showLoading = false;
				mainGC.mc_popup.hidePopup();
				this.unloadMovie();
			}, mainGC.mc_contenedor);
		}
		else
		{
			newRoot.loadMovie("creaEQ1", delegate(newCharacter _chr)
   			 {
				mainGC.showLoading = false;
				this.unloadMovie();
			}, mainGC.mc_contenedorPopup);
		}
	}

	private bool onKeyUser(newCharacter _this, ref char _key)
	{
		// Tab or Enter moves focus to the password and is swallowed by returning false.
		if (_key == '\t' || _key == '\n')
		{
			this.txtPass.setFocus();
			return false;
		}
		return true;
	}

	private bool onKeyPassword(newCharacter _this, ref char _key)
	{
		// Tab goes back to the user field and is swallowed; Enter runs the Enter button's login
		// handler and is still passed on.
		if (_key == '\t')
		{
			this.txtUser.setFocus();
			return false;
		}
		if (_key == '\n')
		{
			this.bot_entrar.onPress(this);
		}
		return true;
	}
}
