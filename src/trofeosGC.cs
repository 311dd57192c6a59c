/*
 * Trophy cabinet screen with two tabs, weekly-tournament trophies and other trophies. On open it
 * makes sure the Trophies asset pack is loaded, fetches the team's honours list as XML once per
 * session into the static m_palmares, and showData places one 3D trophy model per tournament into
 * the chosen tab's slots. Pressing a slot shows a larger copy that Update spins. The weekly tab
 * also shows the local player's current weekly tournament, group, position and end day, and
 * unloading the screen unloads the pack.
 */
using UnityEngine;

public class trofeosGC : newSprite
{
	private newObject3DGC m_mainTroph;
	public static string m_palmares = string.Empty;

	private class defTrofeo
	{
		public int copa;
		public string nombre;
		public int cantidad;
	}

	public void onFrame0()
	{
		mainGC.showedWindow = this;
		mainGC.showLoading = true;
	
		// If the pack is not loaded yet, getPalmares waits for its load callback, so no trophy
		// model is looked up before the pack exists.
		if( StreamingDaemon.getPackFile ("Trophies") == null )
		{
			StreamingPack pack = new StreamingPack("Trophies",delegate(object _userData) { getPalmares (); }, null, null);
			pack.addPackFile("Trophies");
			pack.close();
		}
		else
		{
			getPalmares();
		}
			
			
		onUnload = delegate(newCharacter _this) { StreamingDaemon.Unload( StreamingDaemon.getPackFile("Trophies"), true) ; };

		getChildByName("mcNoTrofeo").visible = false;	
		getChildByName("moduloPestanias").gotoAndStop(0);

		trofeos();
	}

	//--------------------
	private void trofeos()
	{
		chatUserInfo _currentData = chatGC.getUserByID( Stats.userID );
		if(_currentData != null)
		{
			
			System.DateTime fechaActual = System.DateTime.Now;
			// Converts DayOfWeek (Sunday = 0) into days since Monday: Sunday gives 6 and Wednesday
			// (3) gives 2, so subtracting them lands on this week's Monday.
			int currentDay = (int)fechaActual.DayOfWeek;
			
			if ( currentDay == 0 )
				currentDay = 6;
			else 
				currentDay--;
			
			fechaActual = fechaActual.AddDays( -currentDay );
			
			int diaInicioWeek = fechaActual.Day;
			// Day of month of that week's Sunday; from Monday the 29th of a 30-day month this
			// gives 5.
			int diaFinWeek = fechaActual.AddDays( 6 ).Day;
			
			
			// Week ids outside 1 to 11 count as no weekly: division and position are cleared and
			// the dash texts below are shown.
			if ((_currentData.torneoWeek == 0) || (_currentData.torneoWeek > 11 ))
			{
				_currentData.torneoWeek = 0;
				_currentData.division = 0;
				_currentData.posicion = 0;
			}
			
			if ( _currentData.torneoWeek != 0 )
			{
				getChildByName ( "mcTrofeos.txtNombreWeekly" ).text = Utils.getWeeklyByID( _currentData.torneoWeek );
				getChildByName ( "mcTrofeos.txtGrupoWeekly" ).text = string.Format( newLocalization.getTextByID(10138), _currentData.division );
				getChildByName ( "mcTrofeos.txtPosicionWeekly" ).text = _currentData.posicion.ToString("00");
				getChildByName ( "mcTrofeos.txtFinWeekly" ).text = string.Format( newLocalization.getTextByID(10136), diaFinWeek );
			} else {
				getChildByName ( "mcTrofeos.txtNombreWeekly" ).text = Utils.getWeeklyByID( _currentData.torneoWeek );
				getChildByName ( "mcTrofeos.txtGrupoWeekly" ).text = string.Format( newLocalization.getTextByID(10138), "--" );
				getChildByName ( "mcTrofeos.txtPosicionWeekly" ).text = "--";
				getChildByName ( "mcTrofeos.txtFinWeekly" ).text = string.Format( newLocalization.getTextByID(10136), "--" );
			}
		}
		
		//Listener del boton de otros trofeos
		getChildByName("moduloPestanias.botTab1").onRelease = delegate( newCharacter _this ){ 
			// The other tab does nothing until the honours list has arrived.
			if ( m_palmares == string.Empty )
				return;
			getChildByName("moduloPestanias").gotoAndStop(1);
			otrosTrofeos(); 
			showData("mcOtrosTrofeos") ; 
		};
		
		getChildByName("mcOtrosTrofeos").visible = false;
		getChildByName("mcTrofeos").visible = true;
		
		//Directa a mostrar tu copa
		newCharacter gran = getChildByName("mcTrofeos.mcGranTrofeo");
		m_mainTroph = gran.getChildByName("mcImagen") as newObject3DGC;
		gran.getChildByName("mcCantidad").visible = false;
		gran.visible = false;
		
		gran = getChildByName("mcTrofeos.contenedor");
		
		// All twelve slots start hidden; showData reveals only the ones it fills.
		for (int i = 0; i < 12; ++i )
		{
			gran.getChildByName("mcTrofeo" + i).visible = false;
			gran.getChildByName("botTrofeo" + i).visible = false;
		}
	}
	
	//--------------------
	public void otrosTrofeos()
	{
		//Listener del boton de trofeos
		getChildByName("moduloPestanias.botTab0").onRelease = delegate( newCharacter _this ){ 
			getChildByName("moduloPestanias").gotoAndStop(0);
			trofeos(); 
			showData("mcTrofeos") ; 
		};
		
		getChildByName("mcOtrosTrofeos").visible = true;
		getChildByName("mcTrofeos").visible = false;
		
		//Directa a mostrar tu copa
		newCharacter gran = getChildByName("mcOtrosTrofeos.mcGranTrofeo");
		m_mainTroph = gran.getChildByName("mcImagen") as newObject3DGC;
		
		gran.visible = false;
		
		gran = getChildByName("mcOtrosTrofeos.contenedor");
		
		for (int i = 0; i < 10; ++i )
		{
			gran.getChildByName("mcTrofeo" + i ).visible = false;
			gran.getChildByName("botTrofeo" + i ).visible = false;
		}
	}
	
	//--------------------
	private void getPalmares()
	{
		if (m_palmares == string.Empty)
		{
			// An empty m_palmares means not fetched yet; once stored it is reused on later opens.
			// On failure only the loading indicator is hidden.
			newWSDaemon.callWS( "/publicWS/consultar_palmares.jsp", delegate(string _res) { m_palmares = _res; showData("mcTrofeos"); }, delegate( int _cod, string _msg ) { mainGC.showLoading  = false; }, "equipo_id", Stats.currentTeam.id.ToString() );
		}
		else
		{
			showData("mcTrofeos");
		}
	}
	////////////////////////////////
	
	void Update()
	{
		if( m_mainTroph != null && m_mainTroph.gameObject3d != null )
			m_mainTroph.gameObject3d.transform.Rotate(0,0,22.5f*Time.deltaTime);
	}
	////////////////////////////////
	
	private void showData( string _contenedor )
	{
		mainGC.showLoading = false;
		
		System.Xml.XmlDocument _res = new System.Xml.XmlDocument();
		_res.LoadXml( m_palmares.Trim() );
		
		System.Xml.XmlNodeList _tournaments = _res.GetElementsByTagName("torneo");
		
		int currentTrophy = 0;
		
		// Starts with the no-trophy message shown and the tab hidden; the first matching
		// tournament swaps them.
		getChildByName("mcNoTrofeo").visible = true;
		getChildByName( _contenedor ).visible = false;
		
		foreach (System.Xml.XmlNode _tourneyNode in _tournaments )
		{
			xmlTools.currentNode = _tourneyNode;
			int torneoID = xmlTools.Int( "id" );
			int cuantos =  xmlTools.Int( "cuantos" );
			string nombre = xmlTools.String( "nombre" ).ToUpper();
			int copa = xmlTools.Int( "trofeo" );
			
			// A trophy value of 0 means the model is chosen by tournament id.
			if ( copa == 0 ) 
				copa = torneoID;
			
			// Ids below 50 go to the weekly tab, named through Utils.getWeeklyByID, and ids above
			// 50 to the other tab with the XML name; id 50 matches neither.
			if ( _contenedor == "mcTrofeos" && torneoID < 50 )
			{
				getChildByName("mcNoTrofeo").visible = false;
				getChildByName( _contenedor ).visible = true;
				
				ponTrofeo( currentTrophy++, copa , Utils.getWeeklyByID( torneoID ), cuantos, _contenedor );
			}
			else
			if ( _contenedor == "mcOtrosTrofeos" && torneoID > 50 )
			{
				getChildByName("mcNoTrofeo").visible = false;
				getChildByName( _contenedor ).visible = true;
				
				ponTrofeo( currentTrophy++, copa , nombre , cuantos, _contenedor );
			}
		}
		
		//Ponemos el primer trofeo
		if ( currentTrophy > 0 )
		{
			newCharacter bot = getChildByName( _contenedor + ".contenedor.botTrofeo0");
			// Running the first slot's handler fills the large display straight away.
			bot.onRelease.Invoke(bot);
		}
	}
	
	//--------------------
	private void ponTrofeo( int _idx, int _copa, string _nombre, int _cant, string _capa )
	{
		//El boton inferior
		newCharacter cha = getChildByName( _capa + ".contenedor.botTrofeo" + _idx );
		// The slot button carries its trophy data, which onRelease reads to fill the large
		// display.
		cha.userValue = new defTrofeo{ copa = _copa, nombre = _nombre, cantidad = _cant };
		cha.visible = true;
		
		cha.onRelease = delegate( newCharacter _this )
		{
			if( _this.userValue == null )
				return;
			
			defTrofeo _datos = (_this.userValue as defTrofeo);
			
			// The large model is rebuilt only when a different trophy is picked, so repeated
			// presses on one slot do not instantiate it again.
			if ( m_mainTroph.userValue != _this.userValue )
			{
				m_mainTroph.userValue = _this.userValue;
				// Models are loaded from the pack by "T" plus the trophy number, for example "T12"
				// for trophy 12.
				GameObject copa = Instantiate(StreamingDaemon.getPackFile("Trophies").Load( "T"+ _datos.copa ,(System.Type) typeof(GameObject))) as GameObject;
				
				m_mainTroph.gameObject3d = copa;

				m_mainTroph.transform.localRotation = Quaternion.Euler(293,180,0);
				m_mainTroph.transform.localScale = new Vector3(300,300,300.1f);
		
				cha = getChildByName( _capa + ".mcGranTrofeo");
				cha.visible = true;
				cha.getChildByName("txtNombreTrofeo").text = _datos.nombre;
				
				cha = getChildByName("mcCantidad");
				if ( cha != null )
				{
					cha.visible = true;
					cha.getChildByName("txtCantidad").text = _datos.cantidad.ToString("00");
				}
			}
		};
		
		
		//El trofeo
		cha = getChildByName( _capa + ".contenedor.mcTrofeo" + _idx );
		cha.visible = true;
		
		newObject3DGC obj = cha.getChildByName("mcImagen") as newObject3DGC;
		GameObject trophy = Instantiate(StreamingDaemon.getPackFile("Trophies").Load( "T"+ _copa ,(System.Type) typeof(GameObject))) as GameObject;
		
		obj.gameObject3d = trophy;

		obj.transform.localRotation = Quaternion.Euler(293,180,0);
		// Slot models use scale 130 against 300 for the large display, with the same rotation.
		obj.transform.localScale = new Vector3(130,130,130.1f);
		
		newCharacter txt = cha.getChildByName("txtNombreTrofeo");
		if ( txt != null )
		{
			txt.text = _nombre; 
		}
		
		cha = cha.getChildByName("txtCantidad");
		if ( cha != null )
		{
			cha.text = _cant.ToString("00") ;
		}		
	}
}
