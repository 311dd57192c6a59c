/*
 * Runs the half-time window, where the player can change the lineup and cards and then confirm or
 * cancel before a 30-second countdown runs out. onFrame0 hides the 3D scene and the in-game HUD
 * and copies the current card state into backup fields. It then fills in the title and the
 * teamwork and power figures and wires the accept and cancel buttons. Accept sends the current
 * players and card slots to the server. onCancel puts the previous players and the backed-up cards
 * back and sends an all -1 lineup. Update drives the countdown and triggers onCancel once time has
 * run out.
 */
using UnityEngine;
using System.Collections.Generic;

public class medioTiempoGC : newSprite {
    private static medioTiempoGC m_instance = null;
    private newCharacter m_timer = null;
    private newCharacter m_timer2;
    private float m_init;
    private float m_totalTime;
    private int m_cullingMask;
    private static newCharacter.mouseEvent ds = null;
    /// <summary>
    /// Copies of cardSlots, cardsUsed and the card list taken in onFrame0, so onCancel can put them
    /// back; the arrays hold 12 entries, matching the 12 card ids sent to the server.
    /// </summary>
    private int[] m_backupCards = new int[12];
    private byte[] m_backupUsed = new byte[12];
    private List<teamDescriptor.itemDescriptor> m_backupDeck = new List<teamDescriptor.itemDescriptor>();

    /// <summary>
    /// Sent with every server message; when it is 0 the title shows the quarter text and
    /// sendServerInfo also asks MatchManager to begin the quarter.
    /// </summary>
    public static byte m_timeout = 1; // el primero no tiene timeout

    public static medioTiempoGC instance {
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

    public void onFrame0() {
        mainGC.showedWindow = this;
        // The camera's culling mask is saved and set to 0 so the scene behind the window is not
        // drawn; the onUnload handler below restores the saved value and the HUD.
        m_cullingMask = Camera.mainCamera.cullingMask;
        Camera.mainCamera.cullingMask = 0;        
        if( inGameGC.instance != null ) {
            inGameGC.instance.visible = false;
        }

        onUnload = (_this) => {
            Camera.mainCamera.cullingMask = m_cullingMask;
            if (inGameGC.instance != null)
                inGameGC.instance.visible = true;
            (newRoot.root.getChildByName("tooltips") as newSprite).unloadMovie();
        };

        getChildByName("mcEsperar").visible = false;


        newCharacter waiting = getChildByName("mcEsperar.mcVelo");
        waiting.onRollOver = (_this) => {
        };


        // respaldo del estado actual
        for (int i = 0; i < Stats.currentTeam.cardSlots.Length; i++) {
            m_backupCards[i] = Stats.currentTeam.cardSlots[i];
            m_backupUsed[i] = Stats.currentTeam.cardsUsed[i];
            m_backupDeck.Clear();
            foreach (teamDescriptor.itemDescriptor item in Stats.currentTeam.cards) {
                m_backupDeck.Add(item);
            }
        }

        // The quarter is clamped to 1..4, so the title text ID ranges from 10090 to 10093; with no
        // MatchManager it falls back to quarter 1.
        if (medioTiempoGC.m_timeout == 0) {
            int quarter = (MatchManager.instance != null)? MatchManager.instance.quarter : 1;
            if (quarter < 1) quarter = 1;
            if (quarter > 4) quarter = 4;
            getChildByName("txtTitulo").text = newLocalization.getTextByID(10089 + quarter);
        } else {
            getChildByName("txtTitulo").text = newLocalization.getTextByID(10194);
        }

        newRoot.loadMovie("tooltips", null);

        // genera el PWK y el TWK
        drawTeamworkAndPowerPlay();

        m_timer = getChildByName("txtTiempoRestante");
        m_timer2 = getChildByName("mcEsperar.txtTime");

        // Accept sends the five current player ids and the 12 slot ids, plus cartasGC's
        // changed-card flags. It then shows the waiting panel, which also stops Update from firing
        // the timeout cancel.
        getChildByName("botAceptar").onRelease = ( _this ) => {
            // envia la foto actual al servidor
            int[] idPlayers = new int[5];
            int[] idCards = new int[12];

            for (int i = 0; i < 5; i++) {
                idPlayers[i] = Stats.currentTeam.players[i].id;
            }

            for (int i = 0; i < 12; i++) {
                idCards[i] = Stats.currentTeam.cardSlots[i];
            }

            sendServerInfo(idPlayers, idCards, cartasGC.instance.changedCards);
            getChildByName("mcEsperar").visible = true;
        };

        getChildByName("botCancelar").onRelease = (_this) => {
            onCancel();
        };

    }

    // retirar los cambios
    public void onCancel(bool timeout = false) {
        // vuelve a dejar los datos para el tiempo T
        for (int i = 0; i < Stats.currentTeam.players.Length; i++) {
            Debug.Log("ply " + Stats.currentTeam.players[i].id + " old " + Stats.currentTeam.oldPlayers[i].id);
            // oldPlayers holds the lineup as it was before this window, so every edited player
            // slot is replaced by its earlier entry.
            Stats.currentTeam.players[i] = Stats.currentTeam.oldPlayers[i];
        }
        // respaldo
        for (int i = 0; i < Stats.currentTeam.cardSlots.Length; i++) {
            Stats.currentTeam.cardSlots[i] = m_backupCards[i];
            Stats.currentTeam.cardsUsed[i] = m_backupUsed[i];
            Stats.currentTeam.cards.Clear();
            foreach (teamDescriptor.itemDescriptor item in m_backupDeck) {
                Stats.currentTeam.cards.Add(item);
            }
        }

        // manda el cancel al server
        sendServerInfo(new int[] { -1, -1, -1, -1, -1 }, new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 }, new byte[12]);
        // The waiting panel is shown after the cancel is sent, including on an automatic timeout.
        getChildByName("mcEsperar").visible = true;
    }



    void sendServerInfo(int[] _players, int[] _cards, byte[] _cardsChanged) {
        Debug.Log("*******************************************************");
        // Reads _cards[0..11], so callers must pass at least 12 card entries.
        for (int i = 0; i < 12; i++)
            Debug.Log("Cartas enviadas " + _cards[i]);
        CNetwork.getMessage<CMSGMNGEndTimeOut>().sendData(m_timeout, _players, _cards, _cardsChanged, false);

        if (medioTiempoGC.m_timeout == 0) // el primero no tiene timeout
            MatchManager.instance.sendBeginQuarter();

        Debug.Log("SLOT00 " + Stats.currentTeam.cardSlots[0] + " " + Stats.currentTeam.cardSlots[1] + " " + Stats.currentTeam.cardSlots[2]);
    }

    void Update() {
        // Seconds left out of 30, counted from Stats.startTimeTime in real time so that timeScale
        // has no effect. For example, 12.4 s elapsed gives round(17.6) = 18.
        int time = Mathf.RoundToInt(30.0f - (Time.realtimeSinceStartup - Stats.startTimeTime));
        if (time < 0) {
            time = 0;
            // onCancel shows the waiting panel, so this check lets the automatic cancel fire only
            // once; if the player already accepted, no cancel is sent.
            if (!getChildByName("mcEsperar").visible) {
                onCancel(true); // timeout!
            }
        }

        if ( m_timer != null )
            m_timer.text = time.ToString("00");
        if (m_timer2 != null)
            m_timer2.text = time.ToString("00");
    }


    void debugPlayers( int[] players ) {
        string str = "  __________________    players() => ";
        for( int i=0; i<players.Length; i++ )
        {
            str += "" + players[i] + ",";
        }

        MyDebug.Log( str );
    }

    void debugCardSlots( int[] cardSlots ) {
        string str = "  __________________    slots() => ";
        for( int i=0; i<cardSlots.Length; i++ )
        {
            str += "" + cardSlots[i] + ",";
        }

        MyDebug.Log( str );
    }



    ////////////////////////////////////////////////////////////////////
    // Para seleccion de los jugadores

    public int calcularTeamWork( int twk )
    {
        if( twk > 500 ) return 21;
        if( twk > 475 ) return 18;
        if( twk > 450 ) return 15;
        if( twk > 425 ) return 12;
        if( twk > 400 ) return 9;
        if( twk > 375 ) return 6;
        if( twk > 350 ) return 3;

        if( twk > 250 ) return 0;
        if( twk > 225 ) return -5;
        if( twk > 200 ) return -10;
        if( twk > 175 ) return -15;
        if( twk > 150 ) return -20;
        if( twk > 100 ) return -25;
                          return -30;
    }

    /// <summary>
    /// Power figure: the plain sum of the levels of the first five players in the current lineup.
    /// </summary>
    public int calcularPwp()
    {
        int pwp = 0;

        for( int i=0; i<5; i++ )
        {
            pwp += Stats.currentTeam.players[i].level;
        }

        return pwp;
    }

    public int calcularTeamwork() {
        // calculo del teamwork
        int twk = 0;
        for (int i = 0; i < 5; i++) {
            // Stat index 14 of each of the five players is summed, and the total is converted by
            // calcularTeamWork.
            twk += Stats.currentTeam.players[i].values[14];
        }

        return calcularTeamWork(twk);
    }

    // calcula TWK y PWP
    public void drawTeamworkAndPowerPlay()
    {
        int twk = calcularTeamwork();
        newCharacter mcTWK = getChildByName( "txtTwk" );
        // Red marks a penalty, green a bonus and white zero; the value is formatted into text
        // 10143 with a percent sign added.
        if ( twk < 0 ) mcTWK.color = newColor.red;
        else if ( twk > 0 ) mcTWK.color = newColor.green;
        else mcTWK.color = newColor.white;
        mcTWK.text = string.Format( newLocalization.getTextByID( 10143 ), twk ) + "%";

        int pwp = calcularPwp();
        getChildByName( "txtPwp" ).text = string.Format( newLocalization.getTextByID( 10141 ), pwp );
    }
}
