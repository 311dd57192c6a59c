/*
 * Shows an incoming challenge popup and sends challenges and rejections as lobby network messages.
 * The last received challenge is kept in a static field, so a challenge that arrives before the
 * popup exists is replayed when its onFrame0 runs. Accepting fetches the challenger's team, stores
 * it in inicioGC.currentTeamChallenger and opens the reto screen.
 */
using UnityEngine;
using System;

public class moduloDesafioGC : newSprite
{
	public	static	moduloDesafioGC		instance { get { return m_instance; } }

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
		visible = false;
		if (m_currentChalenge != null)
			_recibirDesafio(m_currentChalenge);
	}

	public	void	enviarDesafio(ushort _tipo)
	{
		// Duration defaults to 2 and follows the home screen's Express checkbox only while that
		// screen exists: a checked box sends 1.
		ushort tiempo = 2;
		if (inicioGC.instance != null)
			tiempo = (ushort) (((bool)inicioGC.instance.getChildByName("mcPartidos.botCheckExpress").userValue) ? 1 : 2);
		CNetwork.getMessage<CMSGLobbyInvite>().sendValues(inicioGC.currentChallenger.userID, _tipo, tiempo);
	}

	public	static	void	recibirDesafio(CMSGLobbyChallengeMatch _msg)
	{
		m_currentChalenge = _msg;
		if (instance != null)
			instance._recibirDesafio(_msg);
	}

	public	static	void	rechazarDesafio(chatUserInfo _info = null)
	{
		// A rejection that names a user other than the pending challenger is ignored; a call with
		// no user always clears the pending challenge.
		if (_info != null && m_currentChalenge != null && _info.userID != m_currentChalenge.m_user_id)
			return;
		m_currentChalenge = null;
		if (instance != null)
			instance._rechazarDesafio();
	}

	public	void	_recibirDesafio(CMSGLobbyChallengeMatch _msg)
	{
		// The popup stays hidden unless inicioGC has a challenger set.
		if (inicioGC.currentChallenger == null)
		{
			return;
		}

		visible = true;

		string[]	m_partidos	= newLocalization.getTextByID(10084).Split(';');
		string[]	m_duraciones	= newLocalization.getTextByID(10085).Split(';');

		// The localized lists are split on ';' and indexed directly by the message's match type
		// and duration.
		getChildByName("txtDesafio").text = m_partidos[(int)_msg.m_tipo_partido] + "\n" + m_duraciones[(int)_msg.m_duracion];
		getChildByName("mcUser").userValue = inicioGC.currentChallenger;
		getChildByName("mcAceptar").onRelease = delegate(newCharacter _this)
		{
			mainGC.showLoading = true;

			newWSDaemon.callWS("/publicWS/datos_equipo_alineacion.jsp",
				delegate(string _resp) 
				{
					inicioGC.currentTeamChallenger = teamDescriptor.parseDescriptor(_resp);
					newRoot.loadMovie("reto", null, mainGC.mc_contenedorPopup);
					visible = false;
				}, null, new string[] { "idEquipo", inicioGC.currentChallenger.teamID.ToString() });
		};

		getChildByName("mcCancelar").onRelease = delegate(newCharacter _this)
		{
			CNetwork.getMessage<CMSGLobbyRejectMatch>().send();
		};
	}

	public	void	_rechazarDesafio()
	{
		visible = false;
		inicioGC.challengeInfo = null;
		inicioGC.currentChallenger = null;
	}


	static	moduloDesafioGC	m_instance;
	static	CMSGLobbyChallengeMatch	m_currentChalenge;
}
