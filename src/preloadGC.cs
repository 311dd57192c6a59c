/*
 * Loads the asset packs for a match and then builds the stadium and match manager. StreamingPack
 * reports progress to onPackProgress, which moves the loading bar through the percent setter, and
 * calls onPackLoaded when every file is in. In online and PvE modes onPackLoaded hands control to
 * the MatchManager state machine. Otherwise it builds both teams from bundled data and loads the
 * in-game movie, or the tutorial, through a chain of callbacks. goMain tears the match down and
 * returns to the main movie.
 */
using UnityEngine;

public class preloadGC : newSprite {
    private static preloadGC m_instance = null;
    private static newCharacter m_barra;
    private static float m_percent;

    public static preloadGC instance {
        get {
            return m_instance;
        }
    }

    void Awake() {
        m_instance = this;
    }

    public override void OnDestroy () {
        m_instance = null;
    
        base.OnDestroy ();
    }
    
	public void onFrame0(){
		getChildByName( "botCancelar" ).visible = false;
		m_barra = getChildByName( "mcBarraPreload.mcBarra" );
		// The percent setter scales m_barra, so m_barra must be assigned before any percent is
		// set, including through addPercent or progress callbacks.
		percent = 0;
		
		// Creamos la carga de datos
		StreamingPack pack = new StreamingPack( "Stats", onPackLoaded, onPackProgress );
		pack.addPackFile( "Stadium1" );
		pack.addPackFile( "Props" );
		pack.addPackFile( "Cartas" );
		pack.addPackFile( "Talentos" );
		pack.addPackFile( "Cortinilla1" );
		pack.addPackFile( "Cortinilla2" );
		pack.addPackFile( "Sounds" );
		pack.addPackFile( "Effects" );
		pack.close();
	}
	
	public static float percent{
		get{
			return m_percent;
		}
		
		set{
			m_percent = value;
			// Only values above 100 are clamped; the bar's x scale is percent / 100, so 50 draws a
			// half-width bar.
			if ( m_percent > 100 ) m_percent = 100;
			Vector3 scale = m_barra.transform.localScale;
			scale.x = m_percent / 100.0f;
			m_barra.transform.localScale = scale;			
		}
	}
	
	public static void addPercent( float _percent=0 ){
		percent += _percent;
	}
	
	public void onPackProgress( float _progress, int _filesPending, object _userData ){
        // Each pending file takes 10 off the 50 reserved for loading; with 3 files pending the bar
        // shows 20, and with 0 pending it shows 50.
        percent = 50 - (_filesPending * 10);
	}
	
	public void onPackLoaded( object _userData ){
        percent = 50; 

        //////////////////////////////////////////////////////////
        // Carga del nuevo estadio 
        GameObject stadium = Instantiate( StreamingDaemon.getPackFile( "Stadium1" ).mainAsset ) as GameObject;
        // Modificamos al Match Manager para que s epueda configurar entre tutorial o online
        // Al final acaba esta clase con MatchManager.instance.stateMachine.changeState(MatchConnectAndWaitForAspects.instance,0) directamente
        MatchManager manager;
        if (Stats.gameMode == Mode.tutorial) {
            manager = stadium.AddComponent<MatchManagerTutorial>();
        } else {
            manager = stadium.AddComponent<MatchManager>();
        }
        // Networked modes stop here: the connect-and-wait state takes over, and the offline team
        // setup below is skipped.
        if (Stats.gameMode == Mode.online || Stats.gameMode == Mode.pve) {
            manager.stateMachine.changeState(MatchConnectAndWaitForAspects.instance, 0);
            return;
        }

        //////////////////////////////////////////////////////////
        // Carga de la cancha y equipos en modo OFFLINE!!!!!
        BasketTeam.me = new BasketTeam(1, 1, 0);
        // Offline play uses bundled team text from the BBDD pack, decoded as UTF-8 and trimmed
        // before parsing; the cards file is parsed into the local team's descriptor.
        TextAsset tmp = StreamingDaemon.getPackFile("BBDD").Load("Fake1") as TextAsset;
        BasketTeam.me.descriptor = teamDescriptor.parseDescriptor(System.Text.Encoding.UTF8.GetString(tmp.bytes, 0, tmp.bytes.Length).Trim());
        tmp = StreamingDaemon.getPackFile("BBDD").Load("Fake1Cartas") as TextAsset;
        teamDescriptor.parseCardsDescriptor(System.Text.Encoding.UTF8.GetString(tmp.bytes, 0, tmp.bytes.Length).Trim(), BasketTeam.me.descriptor);
        Stats.currentTeam = BasketTeam.me.descriptor;

        BasketTeam.you = new BasketTeam(1, 1, 1);
	    tmp = StreamingDaemon.getPackFile("BBDD").Load("Fake2") as TextAsset;
        BasketTeam.you.descriptor = teamDescriptor.parseDescriptor(System.Text.Encoding.UTF8.GetString(tmp.bytes, 0, tmp.bytes.Length).Trim());

        // The second kit is used when the team's id is 1 and correctColors rejects the pair of
        // primary colors of the two teams.
        bool bSegundaEquipacion = (BasketTeam.me.id==1 && !Utils.correctColors(BasketTeam.me.descriptor.color11, BasketTeam.you.descriptor.color11));
        // The two teams are created one after the other, each in the previous one's completion
        // callback, and are registered only after both exist.
        TeamRenderer.createTeam( BasketTeam.me.descriptor, bSegundaEquipacion, () => {
            bSegundaEquipacion = (BasketTeam.you.id==1 && !Utils.correctColors(BasketTeam.me.descriptor.color11, BasketTeam.you.descriptor.color11));
            TeamRenderer.createTeam(BasketTeam.you.descriptor, bSegundaEquipacion, () => {
                BasketTeam.registerTeam(BasketTeam.me, false, false );
                BasketTeam.registerTeam(BasketTeam.you, true, false );
                // Y al final para que los datos se carguen...
                newRoot.loadMovie( "inGame", ( _this) => {
                    if (Stats.gameMode == Mode.tutorial) {
                        newRoot.loadMovie("tutorial", ( _this2 ) => {
                            BasketBall.createGameBall("BalonNormal");
                            CameraManager.activeType = "NewCamera";
                            visible = false;
                        }, null);
                    }
                    else {
                        // Voy destruyendo el precarga
                        visible = false;
                        // After the transition, the HUD is shown, ambient sound starts and the
                        // match begins with the jump ball; the opponents' player objects are moved
                        // to layer 31.
                        BasketCourt.court.showTransition(2, ()=>{ 
                            if( inGameGC.instance != null )
                                inGameGC.instance.visible = true;

                            BasketCourt.court.playEnvironment(); // Play environment music
                            manager.stateMachine.changeState( MatchStarterJump.instance,0 );
                            
                            foreach(BasketPlayer p in BasketTeam.you.players) {
                                TeamRenderer.setPlayerLayer(p.gameObject, 31);
                            }
                            
                            
                        });
                    }
                }, precargaIngameGC.container as newSprite);
            });
        });
	} 

    /// <summary>
    /// Disconnects from the server, unloads all movies, releases both team descriptors, destroys
    /// the ball and the match manager, forces a garbage collection, and loads the main movie; every
    /// step checks for null, so it can run on a partially built match.
    /// </summary>
    public static void goMain() {
        // destruye los equipos
        CNetwork.disconnect();
        newRoot.unloadAllMovies();

        if (BasketTeam.me != null && BasketTeam.me.descriptor != null) {
            BasketTeam.me.descriptor.release();
            BasketTeam.me.descriptor = null;
        }

        if (BasketTeam.you != null && BasketTeam.you.descriptor != null) {
           BasketTeam.you.descriptor.release();
           BasketTeam.you.descriptor = null;
        }

        // destruye la cancha
        if (BasketCourt.ball != null)
            DestroyImmediate(BasketCourt.ball.gameObject);
        if (MatchManager.instance != null)
            DestroyImmediate(MatchManager.instance.gameObject);


        // fuerza un GC
        System.GC.Collect();

        // volver al main
        newRoot.loadMovie("main");

    }
}
