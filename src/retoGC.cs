/*
 * Fills the challenge screen, setting the local team from Stats against the challenger that
 * moduloDesafioGC stored in inicioGC. Both buttons start disabled and are enabled only once the
 * challenger's logo has finished loading. Accepting and rejecting are sent as lobby messages, and
 * rechazarDesafio closes the screen.
 */
using System;
using UnityEngine;

public class retoGC : newSprite
{
	public	static	retoGC	instance { get { return m_instance; } }

	void	Awake()
	{
		m_instance = this;
	}

	public override void	OnDestroy()
	{
		m_instance = null;
		base.OnDestroy();
	}

	public new void	onFrame0()
	{
		mainGC.showLoading = false;

		// Any exception while the screen is being filled is logged and the rest of the setup is
		// skipped, which can leave the buttons disabled.
		try
		{
			getChildByName("mcVelo").onRollOver = delegate(newCharacter _this){};
			getChildByName("mcLatenciaHome.txtLatencia").userValue = 250;

			getChildByName("mcLogoHome").texture = Stats.logoType;
			getChildByName("txtUsuarioHome").text = (Stats.loginInfo["nickUsuario"] as string).ToUpper();
			getChildByName("mcReputacionHome").userValue = (ushort)int.Parse(Stats.loginInfo["reputacionUsuario"] as string);
			getChildByName("txtNombreEquipoHome").text = Stats.currentTeam.name;
			getChildByName("txtSobrenombreEquipoHome").text = Stats.currentTeam.nick;
			getChildByName("txtLevelHome").text = string.Format(newLocalization.getTextByID(10142), Stats.currentTeam.level);
			// pwp is divided as an integer, so 1250 shows as 12.
			getChildByName("txtPwpHome").text = string.Format(newLocalization.getTextByID(10141), Stats.currentTeam.pwp / 100);

			getChildByName("mcLatenciaVisitante.txtLatencia").userValue = 250;
			getChildByName("mcLogoVisitante").loadURL("/equipos/publico/" + Utils.idToURL(inicioGC.currentChallenger.teamID) + ".png",
					delegate(Texture2D _txt, object _param)
					{
						getChildByName("botAceptar").enabled = true;
						getChildByName("botCancelar").enabled = true;
					}, null);
			getChildByName("txtUsuarioVisitante").text = inicioGC.currentChallenger.userName.ToUpper();
			getChildByName("mcReputacionVisitante").userValue = inicioGC.currentChallenger.rep;
			getChildByName("txtNombreEquipoVisitante").text = inicioGC.currentTeamChallenger.name;
			getChildByName("txtSobrenombreEquipoVisitante").text = inicioGC.currentTeamChallenger.nick;
			getChildByName("txtLevelVisitante").text = string.Format(newLocalization.getTextByID(10142), inicioGC.currentTeamChallenger.level);
			getChildByName("txtPwpVisitante").text = string.Format(newLocalization.getTextByID(10141), inicioGC.currentTeamChallenger.pwp / 100);

			// The latency meters were given a value of 250 above but are hidden here.
			getChildByName("mcLatenciaHome").visible = false;
			getChildByName("mcLatenciaVisitante").visible = false;

			string[]	modalidades	= newLocalization.getTextByID(10084).Split(';');
			string[]	duraciones	= newLocalization.getTextByID(10085).Split(';');

			// Match type and duration index the same ';'-separated localized lists that the
			// challenge popup uses.
			getChildByName("txtTipoPartido").text = modalidades[(int)inicioGC.challengeInfo.m_tipo_partido] + " - " + duraciones[(int)inicioGC.challengeInfo.m_duracion];

			newCharacter	mc_botCancelar = getChildByName("botCancelar");
			mc_botCancelar.enabled = false;
			mc_botCancelar.onRelease = delegate(newCharacter _this)
			{
				CNetwork.getMessage<CMSGLobbyRejectMatch>().send();
			};
			// When m_retador is 1, Aceptar is hidden and Cancelar moves to x 419, which leaves a
			// single button.
			if (inicioGC.challengeInfo.m_retador == 1)
			{
				Vector3	pos = mc_botCancelar.transform.localPosition;
				pos.x = 419.0f;
				mc_botCancelar.transform.localPosition = pos;
			}

			newCharacter	mc_botAceptar = getChildByName("botAceptar");
			mc_botAceptar.enabled = false;
			mc_botAceptar.onRelease = delegate(newCharacter _this)
			{
				_this.enable = false;
				CNetwork.getMessage<CMSGLobbyAcceptMatch>().send();
			};
			if (inicioGC.challengeInfo.m_retador == 1)
				mc_botAceptar.visible = false;
		}
		catch (Exception e)
		{
			 MyDebug.LogError("ERROR " + e);
		}
	}

	public	void	rechazarDesafio()
	{
		unloadMovie();
	}


	static	retoGC	m_instance;
}
