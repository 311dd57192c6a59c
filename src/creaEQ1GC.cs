/*
 * Drives the first step of team creation: the constructor stores four preset packs, each with five
 * player ids, five star ratings and two kit colours, and init resets the shared static selection,
 * name, nick and logo and text settings. onFrame0 wires the exit and next buttons, streams the
 * Logos pack and picks a pack. selectPack turns that pack into preview teams rendered into five
 * player slots, plus star ratings. State lives in static fields, so closeCreation and other code
 * can read or release the preview teams.
 */
using UnityEngine;


public class creaEQ1GC : newSprite
{
    /// <summary>
    /// Number of logo ids that init picks from at random.
    /// </summary>
    public const int ctotLogos = 48;

    /// <summary>
    /// Indexed by pack 0 to 3; each row holds the five ids passed to teamDescriptor, and its entry
    /// at index 1 also seeds m_fakeTeam2.
    /// </summary>
    private int[][] m_packs = new int[4][];
    /// <summary>
    /// Star counts per pack in skill order (shot, offence, defence, play, speed); each value is how
    /// many of the five stars setStars lights.
    /// </summary>
    private int[][] m_vals = new int[4][];
    private Color[] m_color1 = new Color[4];
    private Color[] m_color2 = new Color[4];

    /// <summary>
    /// Static, and reset to -1 by init to mean no pack yet; onFrame0 then selects one.
    /// </summary>
    public static int m_currentPack;

    /// <summary>
    /// Preview teams; each is released before being replaced, and again in closeCreation.
    /// </summary>
    public static teamDescriptor m_fakeTeam;
    public static teamDescriptor m_fakeTeam2;

    public static Texture2D m_paleta;

    public static LogoRenderer.LogoMod m_modLogo;
    public static LogoRenderer.LogoMod m_modText;

    public static string m_currentName, m_currentNick;

    public creaEQ1GC()
        : base()
    {
        // init runs before the pack tables are filled, so it must not read them.
        init();
        m_packs[0] = new int[]{15, 17, 8, 22, 20};
        m_vals[0] = new int[]{4, 4, 3, 2, 2};
        m_color1[0] = new Color(0.38039216f, 0.7176471f, 0.16078432f, 1);
        m_color2[0] = new Color(0.69803923f, 0.8666667f, 0.5921569f, 1);

        m_packs[1] = new int[]{31, 17, 14, 6, 16};
        m_vals[1] = new int[]{2, 4, 3, 3, 3};
        m_color1[1] = new Color(0.69803923f, 0.32156864f, 0.08235294f, 1);
        m_color2[1] = new Color(0.98039216f, 0.7411765f, 0.23137255f, 1);

        m_packs[2] = new int[]{31, 13, 24, 23, 20};
        m_vals[2] = new int[]{3, 3, 3, 4, 2};
        m_color1[2] = new Color(0.7529412f, 0.72156864f, 0.16078432f, 1);
        m_color2[2] = new Color(0.2901961f, 0.24313726f, 0.019607844f, 1);


        m_packs[3] = new int[]{3, 12, 24, 22, 16};
        m_vals[3] = new int[]{3, 3, 4, 3, 2};
        m_color1[3] = new Color(0.68235296f, 0.68235296f, 0.68235296f, 1);
        m_color2[3] = new Color(0.27058825f, 0.24705882f, 0.39607844f, 1);
    }

    public static Color randomColor
    {
        // Picks a random pixel of the palette texture; Random.Range with int bounds excludes the
        // upper bound, so indices stay inside the image. m_paleta is only set at the end of
        // onFrame0, so this needs that to have run.
        get { return m_paleta.GetPixel(Random.Range(0, m_paleta.width), Random.Range(0, m_paleta.height)); }
    }

    public void init()
    {
        m_currentPack = -1;

        m_currentName = newLocalization.getTextByID(10200);
        m_currentNick = newLocalization.getTextByID(10201);

        m_modLogo = new LogoRenderer.LogoMod();
        m_modText = new LogoRenderer.LogoMod();

        m_modText.m_id = 1;
        m_modText.m_color1 = uintToColor(0x44524C);
        m_modText.m_color2 = uintToColor(0xffffff);
        m_modText.m_color3 = uintToColor(0x10BBA5);

        // Random.value times 48, truncated, plus one; for example 0.5 gives logo id 25.
        m_modLogo.m_id = (int) (Random.value * ctotLogos) + 1;
        m_modLogo.m_offset = new Vector3(264.2f, 251.6f, 0);
        m_modLogo.m_scale = 1.95f;

        m_modText.m_offset = new Vector3(484, 129, 100);
        m_modText.m_scale = 0.9f;
        m_modText.m_angle = 0.0f;
    }

    public static void closeCreation(newSprite _this)
    {
        // The loading flag stays on until miniCabecera has loaded into mc_contenedor; only then is
        // the creation screen unloaded and both preview teams released.
        mainGC.showLoading = true;
        
        newRoot.loadMovie("miniCabecera", delegate(newCharacter _mov)
            {
                mainGC.showLoading = false;
                _this.unloadMovie();

                if (m_fakeTeam != null)
                {
                    m_fakeTeam.release();
                    m_fakeTeam = null;
                }

                if (m_fakeTeam2 != null)
                {
                    m_fakeTeam2.release();
                    m_fakeTeam2 = null;
                }
                
            },
            mainGC.mc_contenedor);
        
    }


    public void onFrame0()
    {
        // Stops the star tweens of all five skill rows when this movie unloads, since setStars may
        // still be animating them.
        onUnload = delegate(newCharacter _this)
        {
            resetStars("mcHabilidadTiro");
            resetStars("mcHabilidadOfensivas");
            resetStars("mcHabilidadDefensivas");
            resetStars("mcHabilidadJuego");
            resetStars("mcHabilidadVelocidad");
        };

        // Expects loginInfo["equipos"] to be a string array; an empty one hides the exit button.
        if (((Stats.loginInfo["equipos"]) as string[]).Length == 0)
        {
            getChildByName("botSalir").visible = false;
        }

        getChildByName("botSalir").onPress = delegate(newCharacter _this)
            {
                closeCreation(this);
            };

        getChildByName("botSiguiente").onPress = delegate(newCharacter _this) 
            {
                mainGC.showLoading = true;
                newRoot.loadMovie("creaEQ2", delegate(newCharacter chr)
                    {
                        mainGC.showLoading = false;

                        this.unloadMovie();
                    },
                    mainGC.mc_contenedorPopup);
            };

        // Next stays disabled until the Stats streaming pack, with Logos added before close is
        // called, finishes and its callback re-enables it.
        getChildByName("botSiguiente").enable = false;
        StreamingPack pack = new StreamingPack("Stats", delegate(object _userData)
            {
                getChildByName("botSiguiente").enable = true;
            }, null);
        pack.addPackFile("Logos");
        pack.close();

        string[] packs = new string[]{"botFox", "botUrban", "botBright", "botBastion"};
        for (int i = 0; i < packs.Length; i++)
        {
            newCharacter newCreatePackBot = getChildByName("mcPacks." + packs[i]);
            // Button order and pack index differ: botFox maps to pack 1, botUrban to pack 0,
            // botBright to 2 and botBastion to 3.
            newCreatePackBot.userValue = (i == 0) ? 1 : (i == 1) ? 0 : i;
            newCreatePackBot.onRelease = delegate(newCharacter _this)
                {
                    // Releasing the already selected button does nothing, so the preview is not
                    // rebuilt.
                    if (m_currentPack != (int) _this.userValue)
                    {
                        m_currentPack = (int) _this.userValue;
                        selectPack(m_currentPack);
                    }
                };

            if (i == m_currentPack)
            {
                newCreatePackBot.onRelease(newCreatePackBot);
            }
        }

        // With no stored pack, botFox is triggered, and its userValue selects pack 1.
        if (m_currentPack == -1)
        {
            newCharacter newCreatePackBot = getChildByName("mcPacks." + packs[0]);
            newCreatePackBot.onRelease(newCreatePackBot);
        }

        m_paleta = StreamingDaemon.getPackFile("BBDD").Load("paleta", typeof(Texture2D)) as Texture2D;
    }

    private void selectPack(int _pack)
    {
        // Releases the previous preview teams before building new ones, so switching packs leaves
        // no old team alive.
        if (m_fakeTeam != null)
        {
            m_fakeTeam.release();
            m_fakeTeam = null;
        }
        if (m_fakeTeam2 != null)
        {
            m_fakeTeam2.release();
            m_fakeTeam2 = null;
        }
        for (int i = 0; i < 5; i++)
        {
            getChildByName("mcJugador" + (i)).visible = false;
        }

        // The second team has a white kit and only the pack's second player id.
        m_fakeTeam2 = new teamDescriptor(1, 1, Color.white, Color.white, Color.black, new int[]{m_packs[_pack][1]});
        m_fakeTeam = new teamDescriptor(1, 1, m_color1[_pack], m_color2[_pack], Color.black, m_packs[_pack]);

        // Player models, star ratings and the second team are set up only inside the callback,
        // after the first team exists. Player i of m_fakeTeam is cloned into slot mcJugador i, so
        // the team needs five players.
        TeamRenderer.createTeam(m_fakeTeam, false, delegate()
            {
                for (int i = 0; i < 5; i++)
                {
                    newObject3DGC object3d = getChildByName("mcJugador" + (i)) as newObject3DGC;
                    object3d.gameObject3d = GameObject.Instantiate(m_fakeTeam.players[i].gameObject) as GameObject;
                    object3d.play = "IdleInterface";
                }

                setStars("mcHabilidadTiro", m_vals[_pack][0]);
                setStars("mcHabilidadOfensivas", m_vals[_pack][1]);
                setStars("mcHabilidadDefensivas", m_vals[_pack][2]);
                setStars("mcHabilidadJuego", m_vals[_pack][3]);
                setStars("mcHabilidadVelocidad", m_vals[_pack][4]);

                TeamRenderer.createTeam(m_fakeTeam2, false, delegate()
                    {
                    },100);
            }, 100);

            // Passes pack + 1 as the second argument of text id 41, for example 1 for pack 0.
            getChildByName("txtDescripcion").text = newLocalization.getTextByID(41, _pack + 1);
    }

    private void resetStars(string _char)
    {
        for (int i = 0; i < 5;++i )
        {
            // Removes any running tweener on each of the five starON clips.
            newTweener.removeTweener(getChildByName(_char + ".mcEstrella" + (i) + ".starON"));
        }
    }
    private void setStars(string _char, int _val)
    {
        // i carries over between the loops: with _val 3, stars 0 to 2 fade in and stars 3 and 4
        // fade out, each over 0.5.
        int i = 0;
        for (; i < _val; i++)
            newTweener.Show(getChildByName(_char + ".mcEstrella" + (i) + ".starON"), 0.5f);
        for (; i < 5; ++i)
            newTweener.Hide(getChildByName(_char + ".mcEstrella" + (i) + ".starON"), 0.5f);
    }

    private Color uintToColor(uint _color)
    {
        // Reads 0xRRGGBB: the low byte is blue, the middle byte green and the high byte red, each
        // divided by 255; 0xffffff gives white. Bits above the low three bytes are ignored, and
        // alpha is 1.
        float f3 = (float)(_color & 0xff) / 255;
        float f2 = (float)((_color >> 8) & 0xff) / 255;
        float f1 = (float)((_color >> 16) & 0xff) / 255;


        return new Color(f1, f2, f3);
    }
}
