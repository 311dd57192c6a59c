/*
 * Shows one player's talents and lets the team spend talent points on a new talent for that
 * player. onFrame0 reads the player chosen in equiparGC.m_current and fills the header. It builds
 * m_currentTalents from the talents in the model's three categories, then calls UpdatePage.
 * UpdatePage shows ten talents per page from m_idxPagina, greys out any the player cannot take,
 * and wires the rest to a confirm popup that calls the server. On success the player's first free
 * slot and the team's points are updated locally and the screen closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class asignarTalentoGC : newSprite
{
	/// <summary>
	/// Zero-based page index; starts at 0 and is moved by the arrow buttons, which UpdatePage
	/// disables at the ends.
	/// </summary>
	private int m_idxPagina;
	
	/// <summary>
	/// Talent ids in display order; set in onFrame0 before the first UpdatePage call, which reads
	/// its length.
	/// </summary>
	private int[] m_currentTalents;
	
	public asignarTalentoGC() : base() {}
	
	public void onFrame0() 
	{
		getChildByName( "botCerrar" ).onRelease = delegate( newCharacter _this) {
			
			unloadMovie();
			
		};
		
		getChildByName( "mcVelo" ).onRollOver = delegate( newCharacter _this) {};
		
		getChildByName( "botIzquierda" ).onRelease = delegate( newCharacter _this) {
			
			m_idxPagina--;
			UpdatePage();
		};
		 
		getChildByName( "botDerecha" ).onRelease = delegate( newCharacter _this) {
			
			m_idxPagina++;
			UpdatePage();
		};
		
		
		teamDescriptor.playerDescriptor equipado = Stats.currentTeam.players[equiparGC.m_current];
		
		playerModelDescriptor? modelo = playerModelDescriptor.getByID( equipado.modelID );
		if( modelo != null )
		{
			// Pads to two digits, so number 7 shows as 07.
			getChildByName( "txtNumero" ).text = equipado.number.ToString( "00" );
			getChildByName( "txtNombre" ).text = modelo.Value.nick;	
			
			getChildByName( "txtPuntos" ).text = Stats.currentTeam.talPoints.ToString();
			
			newObject3DGC player = getChildByName( "mcJugador" ) as newObject3DGC;
			player.gameObject3d = MonoBehaviour.Instantiate( Stats.currentTeam.players[ equiparGC.m_current ].gameObject ) as GameObject;
			player.play = Random.value > 0.5f ? "IdleRelax02" : "IdleRelax"; 
			
			// Copies the three equipped talent ids into mcTalento0 to mcTalento2; a missing child
			// is skipped.
			for( int i = 0; i < 3; i++ )
			{
				newCharacter mcTalento = getChildByName( "mcTalento" + i );
				if( mcTalento != null )
				{
					mcTalento.userValue = equipado.talents[i];
				}
			}
		}
		 
		// De todos los talentos, extraemos los de las categorias del modelo
		talentModelDescriptor? modelTal = talentModelDescriptor.getByID( equipado.modelID );		
		List<int> talIds = new List<int>();
		
		List<int> talIds2 = new List<int>();
		List<int> talIds3 = new List<int>();
		// Talents are ordered by the model's first, second, then third category; with no match
		// m_currentTalents is left empty.
		if( modelTal != null )
		{
			foreach( KeyValuePair<int, talentDescriptor> entry in talentDescriptor.descriptors )
			{
				if( entry.Value.categoria_id == modelTal.Value.categorias[0] )
				{
					talIds.Add( entry.Value.id );
				}
				if( entry.Value.categoria_id == modelTal.Value.categorias[1] )
				{
					talIds2.Add( entry.Value.id );
				}
				if( entry.Value.categoria_id == modelTal.Value.categorias[2] )
				{
					talIds3.Add( entry.Value.id );
				}
			}
			
			talIds.AddRange( talIds2 );
			talIds.AddRange( talIds3 );
			
			m_currentTalents = talIds.ToArray();
		}
		else
		{
			MyDebug.Log( "Error buscando los talentos asignados al modelo " + equipado.modelID );
			m_currentTalents = new int[0];
		}
		
		UpdatePage();
	}
	
	private void UpdatePage()
	{
		// Ten slots per page, so page 2 shows indices 20 to 29; slots past the end of the list get
		// id 0.
		int talentOffset = m_idxPagina * 10;
		
		newCharacter mc = getChildByName( "mcTalentos" );
		
		// A talent id of 0 marks an empty slot, so this is true only when all three slots are
		// taken.
		bool maxTalents = 
		 	Stats.currentTeam.players[ equiparGC.m_current].talents[0] != 0 &&
		 	Stats.currentTeam.players[ equiparGC.m_current].talents[1] != 0 &&
		 	Stats.currentTeam.players[ equiparGC.m_current].talents[2] != 0;
		
		for( int i = 0; i < 10; i++ )
		{ 	
			talentGC mcTalento = mc.getChildByName( "mcTalento" + i ) as talentGC;
			
			int idTalento = (talentOffset + i) < m_currentTalents.Length
				?  m_currentTalents[ talentOffset + i ]
				: 0;
			
			mcTalento.userValue = idTalento;
			
			// An id of 0 is always greyed: haveTalent(0) is true when any slot is empty, otherwise
			// maxTalents is true, so the cost check is reached only for real ids.
			if( 
				haveTalent( idTalento )
				|| maxTalents
				|| mcTalento.talentDescriptor.coste > Stats.currentTeam.talPoints
			  )
			{
				mcTalento.color = new newColor( new Color( 0.25f, 0.25f, 0.25f ) );
				// Clearing the handler drops any handler this slot got on an earlier page.
				mcTalento.onRelease = null;
			}
			else
			{
				mcTalento.color = new newColor( Color.white );
				// The handler reads _this.userValue when it runs, so it uses the id the slot holds
				// at that moment.
				mcTalento.onRelease = delegate( newCharacter _this)
				{
					
					popupGC.instance.showPopup(
						popupGC.Mode.AceptarCancelar,
						newLocalization.getTextByID( 10079 ),
						delegate(newCharacter _this2) { 
							mainGC.showLoading = true;
							newWSDaemon.callWS("/publicWS/asignarTalento.jsp", 
								delegate( string _res ) {
									mainGC.showLoading = false;
									
									// Picks the first empty slot, e.g. talents 5,0,0 give 1; if
									// the first two are filled it writes slot 2.
									int pos 
									= Stats.currentTeam.players[ equiparGC.m_current].talents[0] == 0
									? 0 : Stats.currentTeam.players[ equiparGC.m_current].talents[1] == 0
									? 1 : 2;
									
									Stats.currentTeam.players[ equiparGC.m_current].talents[ pos ] = (int)_this.userValue;
									talentDescriptor? talD = talentDescriptor.getByID( (int)_this.userValue );
									if( talD != null )
									{
										// Points are deducted only when the talent's descriptor is
										// found.
										Stats.currentTeam.talPoints -= talD.Value.coste;
									}
									
									// Refreshes the equipment screen's player talents and point
									// counter if that screen exists.
									if( equiparGC.instance != null)
									{
										(equiparGC.instance.getChildByName( "mcJugadorSeleccionado" ) as playerGC).UpdateTalents( null );
										equiparGC.instance.getChildByName( "mcPuntosTalento.txtPuntosTalento" ).text = Stats.currentTeam.talPoints.ToString();
									}
									
									unloadMovie();						
								}, 
								delegate( int _ret, string _msg ) {
									// On failure the error code is formatted into text 10188, and
									// accepting the popup resets the game.
									mainGC.showLoading = false;
									popupGC.instance.showPopup(
									popupGC.Mode.Aceptar,
									string.Format(
										newLocalization.getTextByID( 10188 ),
										_ret),
									delegate(newCharacter _chr) {
										mainGC.resetGame(true);
										
									}, null );
								},
								new string[] { "equipo_id", Stats.teamID.ToString(), 
												"idJugador", Stats.currentTeam.players[ equiparGC.m_current ].id.ToString(),
												"idTalento", ((int)_this.userValue).ToString()
				});
				}, 
				null );
				};
			}
		}
		
		getChildByName( "botIzquierda" ).enable = m_idxPagina != 0;
		// With 23 talents, page 1 (offset 10) enables it since 20 < 23; page 2 disables it since
		// 30 is not below 23.
		getChildByName( "botDerecha" ).enable = (talentOffset + 10) < m_currentTalents.Length;
		
	}
	
	/// <summary>
	/// True when any of the selected player's three slots holds _id, including 0 while a slot is
	/// empty.
	/// </summary>
	private bool haveTalent( int _id )
	{
		return
			Stats.currentTeam.players[ equiparGC.m_current].talents[0] == _id
		 || Stats.currentTeam.players[ equiparGC.m_current].talents[1] == _id
		 || Stats.currentTeam.players[ equiparGC.m_current].talents[2] == _id;
	}
}
