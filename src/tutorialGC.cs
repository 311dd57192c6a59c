/*
 * Drives an on-screen tutorial made of an upper panel, a lower panel, a transition panel and an
 * information panel, each with a professor picture and localized text chosen by the current step.
 * onFrame0 must run first, because it fills the text arrays, resolves the child sprites, switches
 * the match state and shows step 0. Outside callers move the tutorial with the show methods.
 * Update runs two timers: one swaps the upper panel for the lower one, the other closes the
 * information panel. Some steps also rewrite the local team's players, talents and card slots.
 */
using System;
using UnityEngine;

/// <summary>
/// Every panel is reached through getChildByName, so the child names used below must match the
/// sprite hierarchy.
/// </summary>
public class tutorialGC : newSprite {

    /// <summary>
    /// Counts the players still shown in the quintet panel. initQuinteto sets it to 5, and
    /// hideOldPlayer counts it down and hides the panel at 0.
    /// </summary>
    private int	m_nPlayers		= 5;
    /// <summary>
    /// Seconds the upper panel stays up, for steps above 0, before Update replaces it with the
    /// lower panel.
    /// </summary>
    private float m_time		= 7f;
    /// <summary>
    /// Seconds the information panel stays up. Each showContenedorInformacion(true) call overwrites
    /// it with its time argument.
    /// </summary>
    private float m_timeInformacion = 2f;

    private newText txt_Sup;
    private newText txt_Inf;
    private newText txt_Transition;

    private newSprite mc_ContenedorSup;
    private newSprite mc_ProfesorSup;
    private newSprite mc_ContenedorTransicion;
    private newSprite mc_ProfesorTransicion;
    private newSprite mc_ProfesorInf_1;
    private newSprite mc_ProfesorInf_2;
    private newSprite mc_ContenedorInf;
    private newSprite mc_Botones;
    private newSprite mc_Botones2;
    private newSprite mc_Quinteto;
    private newSprite mc_CartasTalentos;

    /// <summary>
    /// Current step, 0 to 14, used as the index into the three 15-entry text arrays.
    /// </summary>
    private int m_step = 0;
    /// <summary>
    /// Index into the four transition texts, set in showContenedorSuperior from m_step.
    /// </summary>
    private int m_stepTransition = 0;
    /// <summary>
    /// Frame shown by both button clips. It follows m_step whenever a step is passed in.
    /// </summary>
    private int m_stepButtons    = 0;
    /// <summary>
    /// Professor picture frame, cycled through 0, 1 and 2 by nextProfesorImage.
    /// </summary>
    private int m_profesor		 = 0;

    /// <summary>
    /// These flags are read back by the three IsShowed queries. The interaction flag also tells
    /// Update which lower-panel mode to restore.
    /// </summary>
    private bool m_contenedorSuperiorShowed		= false;
    private bool m_contenedorInferiorShowed		= false;
    private bool m_contenedorInteractionShowed	= false;

    private float m_deltaTime;

    /// <summary>
    /// Upper-panel timer. Despite its name, the value is seconds summed from Time.deltaTime.
    /// </summary>
    private bool timerStart			= false;
    private float m_realtimeSinceStartup;

    /// <summary>
    /// Information-panel timer. It is only acted on while timerStartInformacion is true.
    /// </summary>
    private bool timerStartInformacion			= false;
    private float m_realtimeSinceStartupInformacion;


    /// <summary>
    /// Tint of the first quintet image, read in initQuinteto.
    /// </summary>
    private newColor colorIni;

    #region Text
    /// <summary>
    /// All texts are fetched from newLocalization once, as field initializers, when the object is
    /// constructed. They are not re-read later.
    /// </summary>
    private string m_textInferior_DemasiadosIntentos = newLocalization.getTextByID(11031);

    #region Informacion
    private string m_textInformacion_0 = newLocalization.getTextByID(11046);
    private string m_textInformacion_1 = newLocalization.getTextByID(11047);
    private string m_textInformacion_2 = newLocalization.getTextByID(11048);
    private string m_textInformacion_3 = newLocalization.getTextByID(11049);
    #endregion

    #region Transicion
    // No hay transición entre el primero y el segundo
    private string m_textTransition_7_8		= newLocalization.getTextByID(11032);
    private string m_textTransition_8_9		= newLocalization.getTextByID(11033);
    // No hay transición entre el noveno y el décimo
    private string m_textTransition_10_11	= newLocalization.getTextByID(11034);
    // No hay transición entre el onceavo y el doceavo
    private string m_textTransition_13_14	= newLocalization.getTextByID(11035);
    // No hay transición entre el catorceavo y el final
    #endregion

    #region Superior
    private string m_textSuperior_0	= newLocalization.getTextByID(11000);
    private string m_textSuperior_1	= newLocalization.getTextByID(11002);
    private string m_textSuperior_2	= newLocalization.getTextByID(11004);
    private string m_textSuperior_3	= newLocalization.getTextByID(11006);
    private string m_textSuperior_4	= newLocalization.getTextByID(11008);
    private string m_textSuperior_5	= newLocalization.getTextByID(11010);
    private string m_textSuperior_6	= newLocalization.getTextByID(11012);
    private string m_textSuperior_7	= newLocalization.getTextByID(11014);
    private string m_textSuperior_8	= newLocalization.getTextByID(11016);
    private string m_textSuperior_9	= newLocalization.getTextByID(11018);
    private string m_textSuperior_10= newLocalization.getTextByID(11020);
    private string m_textSuperior_11= newLocalization.getTextByID(11022);
    private string m_textSuperior_12= newLocalization.getTextByID(11024);
    private string m_textSuperior_13= newLocalization.getTextByID(11026);
    /// <summary>
    /// Step 14 has no upper text and no plain lower text. Only its interaction text, shown by
    /// showContenedorFinal, is set.
    /// </summary>
    private string m_textSuperior_14 = string.Empty;
    #endregion

    #region Inferior
    private string m_textInferior_0 = newLocalization.getTextByID(11001);
    /// <summary>
    /// Step 0 uses the same text in plain and interaction mode.
    /// </summary>
    private string m_textInferior_Interaction_0 = newLocalization.getTextByID(11001);
    private string m_textInferior_1 = newLocalization.getTextByID(11003);
    private string m_textInferior_Interaction_1 = newLocalization.getTextByID(11036);
    private string m_textInferior_2 = newLocalization.getTextByID(11005);
    private string m_textInferior_Interaction_2 = newLocalization.getTextByID(11037);
    private string m_textInferior_3 = newLocalization.getTextByID(11007);
    private string m_textInferior_Interaction_3 = newLocalization.getTextByID(11038);
    private string m_textInferior_4 = newLocalization.getTextByID(11009);
    private string m_textInferior_Interaction_4 = newLocalization.getTextByID(11039);
    private string m_textInferior_5 = newLocalization.getTextByID(11011);
    private string m_textInferior_Interaction_5 = newLocalization.getTextByID(11039);
    private string m_textInferior_6 = newLocalization.getTextByID(11013);
    private string m_textInferior_Interaction_6 = newLocalization.getTextByID(11040);
    private string m_textInferior_7 = newLocalization.getTextByID(11015);
    private string m_textInferior_Interaction_7 = newLocalization.getTextByID(11041);
    private string m_textInferior_8 = newLocalization.getTextByID(11017);
    private string m_textInferior_Interaction_8 = newLocalization.getTextByID(11036);
    private string m_textInferior_9 = newLocalization.getTextByID(11019);
    private string m_textInferior_Interaction_9 = newLocalization.getTextByID(11042);
    private string m_textInferior_10= newLocalization.getTextByID(11021);
    private string m_textInferior_Interaction_10 = newLocalization.getTextByID(11043);
    private string m_textInferior_11= newLocalization.getTextByID(11023);
    private string m_textInferior_Interaction_11 = newLocalization.getTextByID(11044);
    private string m_textInferior_12= newLocalization.getTextByID(11025);
    private string m_textInferior_Interaction_12 = newLocalization.getTextByID(11045);
    private string m_textInferior_13= newLocalization.getTextByID(11027);
    private string m_textInferior_Interaction_13 = newLocalization.getTextByID(11036);
    private string m_textInferior_14 = string.Empty;
    private string m_textInferior_Interaction_14 = newLocalization.getTextByID(11030);
    #endregion

    /// <summary>
    /// Placeholders. onFrame0 replaces each one with an array built from the fields above.
    /// </summary>
    private string[]  m_textSuperiorArray = new string[15];
    private string[]  m_textInferiorArray = new string[15];
    private string[]  m_textInferiorArray_Interaction = new string[15];
    /// <summary>
    /// Four entries, selected for steps 7, 8, 10 and 13, in that order.
    /// </summary>
    private string[]  m_textTransitionArray = new string[4];
    private string[]  m_textInformacionArray = new string[4];
    #endregion

    /// <summary>
    /// Setup entry point. The sprite fields stay null and the arrays stay empty placeholders until
    /// this runs, so the other methods depend on it.
    /// </summary>
    public void onFrame0()
    {
        // Built here because C# field initializers cannot read other instance fields. Each array's
        // order is the step index.
        m_textSuperiorArray    = new string[] { m_textSuperior_0, m_textSuperior_1, m_textSuperior_2, m_textSuperior_3, m_textSuperior_4, m_textSuperior_5, m_textSuperior_6, m_textSuperior_7, m_textSuperior_8, m_textSuperior_9, m_textSuperior_10, m_textSuperior_11, m_textSuperior_12, m_textSuperior_13, m_textSuperior_14 };
        m_textInferiorArray    = new string[] { m_textInferior_0, m_textInferior_1, m_textInferior_2, m_textInferior_3, m_textInferior_4, m_textInferior_5, m_textInferior_6, m_textInferior_7, m_textInferior_8, m_textInferior_9, m_textInferior_10, m_textInferior_11, m_textInferior_12, m_textInferior_13, m_textInferior_14 };
        m_textInferiorArray_Interaction = new string[] { m_textInferior_Interaction_0, m_textInferior_Interaction_1, m_textInferior_Interaction_2, m_textInferior_Interaction_3, m_textInferior_Interaction_4, m_textInferior_Interaction_5, m_textInferior_Interaction_6, m_textInferior_Interaction_7, m_textInferior_Interaction_8, m_textInferior_Interaction_9, m_textInferior_Interaction_10, m_textInferior_Interaction_11, m_textInferior_Interaction_12, m_textInferior_Interaction_13, m_textInferior_Interaction_14 };
        m_textTransitionArray  = new string[] { m_textTransition_7_8, m_textTransition_8_9, m_textTransition_10_11, m_textTransition_13_14};
        m_textInformacionArray = new string[] { m_textInformacion_0, m_textInformacion_1, m_textInformacion_2, m_textInformacion_3};

        mc_ContenedorSup			  = getChildByName("mcContenedorSup") as newSprite;
        mc_ContenedorInf			  = getChildByName("mcContenedorInf") as newSprite;
        mc_ContenedorTransicion		  = getChildByName("mcContenedorTransicion") as newSprite;
        // A dotted name reaches a child inside a container, for example the professor inside the
        // upper container.
        mc_ProfesorSup				  = getChildByName("mcContenedorSup.mcProfesor") as newSprite;
        mc_ProfesorInf_1			  = getChildByName("mcContenedorInf.mcProfesor1") as newSprite;
        mc_ProfesorInf_2			  = getChildByName("mcContenedorInf.mcProfesor2") as newSprite;
        mc_ProfesorTransicion		  = getChildByName("mcContenedorTransicion.mcProfesor") as newSprite;
        mc_Botones					  = getChildByName("mcBotones") as newSprite;
        mc_Botones2					  = getChildByName("mcBotones2") as newSprite;
        mc_Quinteto                   = getChildByName("mcQuinteto") as newSprite;
        // The quintet stays hidden until initQuinteto shows it at step 8 or 11.
        mc_Quinteto.visible           = false;

        txt_Sup						  = getChildByName("mcContenedorSup.txt") as newText;
        txt_Inf						  = getChildByName("mcContenedorInf.txt") as newText;
        txt_Transition				  = getChildByName("mcContenedorTransicion.txt") as newText;

        // The exit button ends the tutorial from any step.
        getChildByName("botSalir").onRelease = (x) =>
        {
            endTutorial();
        };

        // Clips are stopped and the professors hidden, so nothing shows until a show method picks
        // a frame with gotoAndStop.
        mc_Botones.stop();
        mc_Botones2.stop();
        mc_ProfesorSup.stop();
        mc_ProfesorSup.visible = false;
        mc_ProfesorTransicion.stop();
        mc_ProfesorTransicion.visible = false;
        mc_ProfesorInf_1.stop();
        mc_ProfesorInf_1.visible = false;
        mc_ProfesorInf_2.stop();
        mc_ProfesorInf_2.visible = false;
        mc_ContenedorTransicion.visible = false;

        // Change to TutoState:0 just setup Match
        MatchManager.instance.stateMachine.changeState(MatchTutoStarter.instance, 0);
        this.startTutorial();
    }
	
    #region Funciones Generales
    public void startTutorial()
    {
        // With m_step still 0, the upper panel starts no timer, so Update never swaps it out; it
        // stays until an outside call moves the step. Only here is the lower panel shown alongside
        // it, with the step 0 text.
        this.showContenedorSuperior(true);
		mc_ContenedorInf.visible  = true;

        txt_Inf.text  = m_textInferiorArray[0];
    }

    public void endTutorial()
    {
        // All four player action groups are switched back on before going to the main screen.
        PLAYERS_OFFENSIVE_ACTIONS.SetPlayerOffensiveActions(true);
        PLAYERS_CARD_ACTIONS.SetPlayerCardActions(true);
        PLAYERS_TALENT_ACTIONS.SetPlayerTalentActions(true);
        PLAYERS_DEFENSIVE_ACTIONS.SetPlayerDefensiveActions(true);

        // GOTO Main
        preloadGC.goMain();
    }
    #endregion

    #region Gestión de los Contenedores y Llamadas a Scripts Externos
    // Funciones de los contenedores
    public void showContenedorInformacion(bool b, int n = 0, float time = 2f)
    {
        // Only when b is true does the panel get text n (0 to 3), professor frame 3 and a fresh
        // timer; Update then closes it after time seconds and reopens the lower panel. When b is
        // false, the lower panel and its first professor are simply hidden.
        m_contenedorInferiorShowed		= b;
        mc_ContenedorInf.visible		= b;
        mc_ProfesorInf_1.visible		= b;
        mc_ProfesorInf_2.visible		= false;
        mc_Botones2.visible				= false;

        if (b)
        {
            m_timeInformacion = time;
            startTimerInfo();
            mc_ProfesorInf_1.gotoAndStop(3);
            txt_Inf.text = m_textInformacionArray[n];
        }
        // Siempre dejo sin visibilidad en contenedor transicion
        mc_ProfesorTransicion.visible = false;
        mc_ContenedorTransicion.visible = false;
    }

    /// <summary>
    /// Final view: the lower panel with the step 14 interaction text and no professor or buttons.
    /// No timer starts, so it stays until another call.
    /// </summary>
    public void showContenedorFinal()
    {
        m_contenedorInferiorShowed	= true;
        mc_ContenedorInf.visible	= true;
        mc_ProfesorInf_1.visible	= false;
        mc_ProfesorInf_2.visible	= false;
        mc_Botones2.visible			= false;

        txt_Inf.text = m_textInferiorArray_Interaction[14];
        // Siempre dejo sin visibilidad en contenedor transicion
        mc_ProfesorTransicion.visible = false;
        mc_ContenedorTransicion.visible = false;

    }

    public void showContenedorTransicion(bool b)
    {
        // Every other panel and both button clips are hidden first, so only the transition panel
        // can remain.
        mc_ContenedorSup.visible		= false;
        mc_ContenedorInf.visible		= false;
        mc_ProfesorSup.visible			= false;
        mc_ProfesorInf_1.visible		= false;
        mc_ProfesorInf_2.visible		= false;
        mc_Botones.visible				= false;
        mc_Botones2.visible				= false;

        mc_ProfesorTransicion.visible	= b;
        mc_ContenedorTransicion.visible = b;

        if (b)
        {
            nextProfesorImage();
            // m_stepTransition keeps the value from the last showContenedorSuperior call for step
            // 7, 8, 10 or 13; after step 10, for example, it is 2 and the 10_11 text appears.
            // nextProfesorImage runs after visibility is set because it only moves visible clips.
            txt_Transition.text = m_textTransitionArray[m_stepTransition];
        }
    }

    // Función que muestra el Contenedor superior
    public void showContenedorSuperior(bool b, int step = -1)
    {
        m_contenedorSuperiorShowed = b;

        // A step of -1 keeps the current step. Any other value moves both m_step and the button
        // frame to it.
        if (step != -1)
        {
            m_step			 = step;
            m_stepButtons	 = step;
        }

        // Steps without a transition leave m_stepTransition unchanged; step 9, for example, keeps
        // the 1 set at step 8.
        if (m_step == 7)
        {
            m_stepTransition = 0;
        }
        else if (m_step == 8)
        {
            m_stepTransition = 1;
        }
        else if (m_step == 10)
        {
            m_stepTransition = 2;
        }
        else if (m_step == 13)
        {
            m_stepTransition = 3;
        }

        mc_ContenedorSup.visible = b;
        mc_Botones.visible		 = b;
        mc_ProfesorSup.visible	 = b;
        
        if (b)
        {
            // Showing the upper panel always clears interaction mode.
            m_contenedorInteractionShowed = false;
            // For steps above 0, the lower panel is hidden and the upper timer started, so Update
            // swaps back to the lower panel about m_time seconds later. Step 0 gets neither.
            if (m_step > 0)
            {
                showContenedorInferior(false, false, false);
                startTimer();
            }
            mc_Botones.gotoAndStop(m_stepButtons);
            // m_step must be 0 to 14 here, or the array lookup throws.
            txt_Sup.text = m_textSuperiorArray[m_step];
            nextProfesorImage();
        }

        // Siempre dejo sin visibilidad en contenedor transicion
        mc_ProfesorTransicion.visible   = false;
        mc_ContenedorTransicion.visible = false;
    }

    public void showContenedorInferior(bool b, bool interaction = false, bool demasiadosintentos = false)
    {
        mc_ProfesorInf_1.visible = false;
        mc_ProfesorInf_2.visible = false;
        mc_ContenedorInf.visible = b;
        mc_Botones2.visible		 = false;

        if (b)
        {
            // showContenedorSuperior(false) hides the upper panel without touching the step, and
            // resetTimer zeroes the upper timer.
            showContenedorSuperior(!b);
            resetTimer();
            // Plain mode shows the step text with button frame m_stepButtons. Interaction with
            // demasiadosintentos shows professor frame 3 and the m_textInferior_DemasiadosIntentos
            // text without setting the interaction flag. Other interaction calls set the flag and
            // show the step's interaction text.
            if (!interaction)
            {
                txt_Inf.text = m_textInferiorArray[m_step];
                mc_Botones2.visible = true;
                mc_Botones2.gotoAndStop(m_stepButtons);
            }
            else
            {
                if (demasiadosintentos)
                {
                    mc_ProfesorInf_1.visible = true;
                    mc_ProfesorInf_1.gotoAndStop(3);
                    txt_Inf.text = m_textInferior_DemasiadosIntentos;
                }
                else
                {
                    m_contenedorInteractionShowed = true;

                    // Step 12 uses the second lower professor clip; every other step uses the
                    // first.
                    if (m_step != 12)
                    {
                        mc_ProfesorInf_1.visible = true;
                        mc_ProfesorInf_1.gotoAndStop(0);
                    }
                    else
                    {
                        mc_ProfesorInf_2.visible = true;
                        mc_ProfesorInf_2.gotoAndStop(0);
                    }
                        
                    txt_Inf.text = m_textInferiorArray_Interaction[m_step];
                }
                // Buttons stay hidden in both interaction variants.
                mc_Botones2.visible = false;
            }
        }

        // Siempre dejo sin visibilidad en contenedor transicion
        mc_ProfesorTransicion.visible = false;
        mc_ContenedorTransicion.visible = false;
    }

    /// <summary>
    /// Each query returns the flag as last set by the show methods.
    /// </summary>
    public bool contenedorSuperiorIsShowed()
    {
        return m_contenedorSuperiorShowed;
    }

    public bool contenedorInferiorIsShowed()
    {
        return m_contenedorInferiorShowed;
    }

    public bool contenedorInteractionIsShowed()
    {
        return m_contenedorInteractionShowed;
    }

    // Función en la que se actualiza el tiempo
    void Update () {
        // Both timers accumulate every frame whether or not they are running. The start flags and
        // panel visibility decide when the elapsed time counts.
        m_deltaTime = Time.deltaTime;
        m_realtimeSinceStartup		+=  Time.deltaTime;
        m_realtimeSinceStartupInformacion += Time.deltaTime;

        // The upper timer only acts from step 1 on, matching showContenedorSuperior, which starts
        // it only then.
        if (m_step > 0)
        {

            // Once the upper panel has been up longer than m_time, steps 8 and 11 fill the
            // quintet, step 12 sets up talents, and step 13 sets up cards and clears talents. Then
            // the lower panel replaces the upper one in plain mode.
            if (m_realtimeSinceStartup > m_time && mc_ContenedorSup.visible)
            {
                if (m_step == 8 && mc_ContenedorSup.visible)
                {
                    initQuinteto();
                }

                if (m_step == 11 && mc_ContenedorSup.visible)
                {
                    initQuinteto();
                }
                if (m_step == 12 && mc_ContenedorSup.visible)
                {
                    initTalentos();
                }
                if (m_step == 13 && mc_ContenedorSup.visible)
                {
                    initCards();
                    resetTalentos();
                }

                showContenedorSuperior(false);
                showContenedorInferior(true);

            }
            else if (m_realtimeSinceStartup > 0 && m_realtimeSinceStartup <= m_time && mc_ContenedorSup.visible && timerStart)
            {
                // The first frame after startTimer lands here while timerStart is true, zeroing
                // the count and clearing the flag. Counting then continues, so with m_time 7 a
                // panel shown at t=0 switches just after t=7 plus one frame.
                resetTimer();
            }
        }

        // showContenedorInformacion(false) leaves m_contenedorInteractionShowed untouched, so the
        // check below still sees the mode that was active before the information panel. With time
        // 2, for example, the information text shows for about two seconds.
        if (m_realtimeSinceStartupInformacion > m_timeInformacion && mc_ContenedorInf.visible && timerStartInformacion)
        {
            showContenedorInformacion(false);
            resetTimerInformacion();
            if (m_contenedorInteractionShowed)
            {
                showContenedorInferior(true, true);
            }
            else
            {
                showContenedorInferior(true);
            }
        }
	}

    private void resetTimer()
    {
        // Stops and zeroes the upper timer.
        m_realtimeSinceStartup	= 0;
        timerStart				= false;
    }

    private void startTimer()
    {
        // Starts the upper timer from zero. Update clears the flag again on its next frame while
        // the upper panel is visible.
        timerStart			   = true;
        m_realtimeSinceStartup = 0;
    }

    private void resetTimerInformacion()
    {
        // Stops and zeroes the information timer.
        m_realtimeSinceStartupInformacion	= 0;
        timerStartInformacion				= false;
    }

    private void startTimerInfo()
    {
        // Starts the information timer from zero. Unlike the upper timer, its flag stays set until
        // the panel closes.
        timerStartInformacion = true;
        m_realtimeSinceStartupInformacion = 0;
    }

    public void showNextPlayer( int id )
    {
        // Sets the player's quintet image tint to white, undoing the black tint initQuinteto
        // applies at step 11. id must name an existing mcImagen child, 0 to 4 as filled by
        // initQuinteto.
        newCharacter qui = (newCharacter)getChildByName("mcQuinteto");
        qui.getChildByName("mcImagen" + id).color = new newColor(UnityEngine.Color.white);
    }

    public void hideOldPlayer(int id)
    {
        newCharacter qui = (newCharacter)getChildByName("mcQuinteto");
        // Hides one player's image and clears its position and nick texts.
        qui.getChildByName("mcImagen" + id).visible			= false;
        newCharacter datos		= qui.getChildByName("mcDatos" + id);
        datos.getChildByName("txtPosicion").text			= string.Empty;
        datos.getChildByName("txtNick").text				= string.Empty;

        // Every call counts, even for an id already hidden; the whole quintet hides when the count
        // reaches 0.
        m_nPlayers--;
        if(m_nPlayers == 0)
        {
            mc_Quinteto.visible = false;
        }
    }
    #endregion

    #region Funciones Particulares
    private void initQuinteto()
    {
        // Each fill restores the count of five visible players.
        m_nPlayers = 5;
        mc_Quinteto.visible		= true;
        newCharacter qui		= (newCharacter)getChildByName("mcQuinteto");
        qui.getChildByName("mcImagen" + 0).texture  = BasketTeam.me.descriptor.players[0].front;
        // colorIni is read before the loop, so it holds the tint image 0 has before this call
        // changes it.
        colorIni				    = qui.getChildByName("mcImagen" + 0).color;

        for (int i = 0; i < 5; i++)
        {
            qui.getChildByName("mcImagen" + i).visible = true;
            qui.getChildByName("mcImagen" + i).texture = BasketTeam.me.descriptor.players[i].front;
            // Only step 11 blacks out the images. showNextPlayer turns them white again one at a
            // time.
            if (m_step == 11)
            {
                qui.getChildByName("mcImagen" + i).color = new newColor(UnityEngine.Color.black);
            }

            newCharacter datos		= qui.getChildByName("mcDatos" + i);
            // The position text ID is 10050 plus the player's position; position 2, for example,
            // reads ID 10052.
            datos.getChildByName("txtPosicion").text	= newLocalization.getTextByID(10050 + BasketTeam.me.descriptor.players[i].position);
            datos.getChildByName("txtNick").text		= BasketTeam.me.descriptor.players[i].modelDescriptor.nick.ToUpper();

        }
    }

    // Inicializa las cartas y los talentos de tal forma que al jugador le aparecen los talentos "ciegos" y la carta 1
    private void initTalentos()
    {
        // Both resets run first. Then talent slots 0 to 2 of the player from MatchTutoStepTwelve2
        // become 53, 54 and 55 before cartasTalentosGC activates talents and cards.
        inGameGC.instance.visible = true;
        BasketPlayer bp = MatchTutoStepTwelve2.instance.TalentedPlayer;
        resetCartas();
        resetTalentos();

        bp.descriptor.talents[0] = (5 * 10) + 3;
        bp.descriptor.talents[1] = (5 * 10) + 4;
        bp.descriptor.talents[2] = (5 * 10) + 5;

        cartasTalentosGC.instance.activateTalentsAndCards();
    }

    // Inicializa todo a 0 y de primeras con 3 Q cards sin bloqueo
    private void initCards()
    {
        // Card slots are cleared, then the first three are set to 180. setQCards only runs if the
        // lookup yields a cartasTalentosGC, since as gives null otherwise.
        inGameGC.instance.visible = true;
        resetCartas();
        resetTalentos();
        for (int i = 0; i < 3; i++)
        {
            BasketTeam.me.descriptor.cardSlots[i] = 180;
        }

        cartasTalentosGC cartasTalentosGC = inGameGC.instance.getChildByName("mcCartasTalentos") as cartasTalentosGC;
        if (cartasTalentosGC != null)
        {
            cartasTalentosGC.setQCards();
        }
    }

    // Reset todos los talentos
    public void resetTalentos()
    {
        // Zeroes talent slots 0 to 2 for players 0 to 4 of the local team. initTalentos and step
        // 13 both call it before writing new values.
        for (int i = 0; i < 5; i++)
        {
            BasketTeam.me.players[i].descriptor.talents[0] = 0;
            BasketTeam.me.players[i].descriptor.talents[1] = 0;
            BasketTeam.me.players[i].descriptor.talents[2] = 0;
        }
    }

    // Reset todas las cartas
    private void resetCartas()
    {
        // Clears card slots 0 to 2 of the local team.
        for (int i = 0; i < 3; i++)
        {
            BasketTeam.me.descriptor.cardSlots[i] = 0;
        }
    }

    // Función que va cambiando la imagen del profesor
    private void nextProfesorImage()
    {
        // Advances 0→1→2→0 before use, so the first call shows frame 1. Only visible professor
        // clips are moved, which is why callers set visibility first.
        m_profesor++;
        if (m_profesor > 2)
            m_profesor = 0;

        if (mc_ProfesorTransicion.visible)
            mc_ProfesorTransicion.gotoAndStop(m_profesor);
        if(mc_ProfesorSup.visible)
            mc_ProfesorSup.gotoAndStop(m_profesor);
        if(mc_ProfesorInf_1.visible)
            mc_ProfesorInf_1.gotoAndStop(m_profesor);
    }

    // Función que compone el valor de los talentos asignados a cada jugador
    public void showTalentos(string str)
    {
        // Builds one string from str followed, for each of the five players, by "Player_i  >>
        // talentos >>  a, b, c" with its three talent values.
        string prin = str + " >>>>  ";
        for (int i = 0; i < 5; i++)
        {
            prin += "Player_" + i + "  >> talentos >>  " + BasketTeam.me.players[i].descriptor.talents[0] + ", " + BasketTeam.me.players[i].descriptor.talents[1]+ ", " + BasketTeam.me.players[i].descriptor.talents[2];
        }
    }
    #endregion
}
