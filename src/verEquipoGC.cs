/*
 * Shows a team's public card: it fetches the lineup of currentShow's team from a web service,
 * parses it into a team descriptor, fills name, level and match counts, and builds the team's 3D
 * models. Once the models are built it shows a five-slot roster that pages with wrap-around, plus
 * one selected player in detail. The loading indicator stays on from the request until the models
 * are ready or the request fails. Unloading the clip hides the indicator and releases the
 * descriptor.
 */
using System;
using UnityEngine;

public class verEquipoGC : newSprite
{
    /// <summary>
    /// Index of the player shown in detail. It starts at -1 and the first showPlayer does not set
    /// it, so the first click on a slot always redraws, even for player 0.
    /// </summary>
    private int m_current = -1;

    /// <summary>
    /// Static, so whoever sets it before the clip loads picks the team to show, and every instance
    /// shares it.
    /// </summary>
    private static chatUserInfo m_currentShow;
    private teamDescriptor m_desc;
    /// <summary>
    /// Roster offset for the first of the five slots; updatePlayerPage wraps it into range after
    /// each step.
    /// </summary>
    private int m_payerIdx;

    public static chatUserInfo currentShow
    {
        get { return verEquipoGC.m_currentShow; }
        set { verEquipoGC.m_currentShow = value; }
    }

    public void onFrame0()
    {
        // With nothing set, a placeholder user and team id fill in so the card can still load.
        if (currentShow == null)
        {
            currentShow = new chatUserInfo();

            currentShow.teamID = 76;
            currentShow.userName = "SuperFake";
            currentShow.rep = 50;
		}

        this.onUnload = delegate(newCharacter _this)
        {
            mainGC.showLoading = false;

            if (this.m_desc != null)
                this.m_desc.release();
        };

        // Kept hidden until TeamRenderer finishes, so half-filled fields are never shown.
        this.visible = false;

        mainGC.showLoading = true;

        newWSDaemon.callWS("/publicWS/datos_equipo_alineacion.jsp", delegate(string _res)
        {
            this.showData(_res);
        }, delegate(int _cod, string _msg)
        {
            // On a failed request the card unloads itself, which also runs onUnload.
            mainGC.showLoading = false;
            this.visible = false;

            this.unloadMovie();
        }, "idEquipo", currentShow.teamID.ToString());

        this.getChildByName("mcIsologotipo").loadURL("/equipos/publico/" + Utils.idToURL(currentShow.teamID) + ".png");
        this.getChildByName("mcImagenUsuario.mcImagen").loadURL("/managers/" + Utils.idToURL(currentShow.userID) + ".jpg");

        this.getChildByName("botCerrar").onRelease = delegate(newCharacter _this)
        {
            this.visible = false;
            this.unloadMovie();
        };

        this.getChildByName("mcVelo").onRollOver = delegate(newCharacter _this)
		{
		};
    }

    private void showData(string _res)
    {
        this.m_desc = teamDescriptor.parseDescriptor(_res);
        this.m_desc.fake = true;

        this.getChildByName("txtNombreUsuario").text = currentShow.userName;
        this.getChildByName("txtNombreEquipo").text = this.m_desc.name;
        this.getChildByName("txtSobrenombreEquipo").text = this.m_desc.nick;
        this.getChildByName("mcReputacion").userValue = currentShow.rep; 
        this.getChildByName("txtLevel").text = string.Format(newLocalization.getTextByID(10142), this.m_desc.level);
        // pwp is divided by 100 before formatting; with integer types 250 shows as 2.
        this.getChildByName("txtPwp").text = string.Format(newLocalization.getTextByID(10141), this.m_desc.pwp/100);
        this.getChildByName("txtPartidosJugados").text = this.m_desc.play.ToString();
        this.getChildByName("txtPartidosGanados").text = this.m_desc.win.ToString();

        // The lineup and first player need the built models, so they run only in this callback.
        TeamRenderer.createTeam(this.m_desc, false, delegate()
        {
            mainGC.showLoading = false;

            this.updatePlayerPage();
            this.showPlayer(this.m_desc.players[0]);

            this.visible = true;   
        }, 100);

        this.getChildByName("mcPlantilla.botPaginadorIzquierda").onRelease = delegate(newCharacter _this)
        {
            this.m_payerIdx--;
            this.updatePlayerPage();
        };

        this.getChildByName("mcPlantilla.botPaginadorDerecha").onRelease = delegate(newCharacter _this)
        {
            this.m_payerIdx++;
            this.updatePlayerPage();
        };
    }

    private void updatePlayerPage()
    {
        // Wraps both ways: with 8 players an index of 8 becomes 0 and -1 becomes 7.
        if (this.m_payerIdx > this.m_desc.players.Length - 1)
            this.m_payerIdx = 0;

        if (this.m_payerIdx < 0)
            this.m_payerIdx = this.m_desc.players.Length - 1;

        for (int i = 0; i < 5; i++)
        {
            playerGC ply = this.getChildByName("mcPlantilla.mcJugador" + i) as playerGC;
            ply.onShowToolTip = null;
            // Each slot shows player (i + offset) mod count, so with offset 6 and 8 players the
            // slots hold 6, 7, 0, 1, 2; with fewer than five players, indices repeat.
            ply.userValue = (i + this.m_payerIdx) % this.m_desc.players.Length;

            ply.onRelease = delegate(newCharacter _this)
            {
                // Reads the index stored on the clicked slot rather than capturing i, so the
                // handler stays right after paging.
                if (this.m_current != (int)_this.userValue)
                {
                    this.m_current = (int)_this.userValue;
                    this.showPlayer(this.m_desc.players[this.m_current]);
                }
            };

            newObject3DGC object3d = this.getChildByName("mcPlantilla.mcJugador3D" + i) as newObject3DGC;
            // Each page change instantiates a new copy of the player model for the slot.
            object3d.gameObject3d = GameObject.Instantiate(this.m_desc.players[(int)ply.userValue].gameObject) as GameObject;
            object3d.transform.localScale = Vector3.one * 30f;
            object3d.play = UnityEngine.Random.value > 0.5f ? "IdleRelax02" : "IdleRelax";
        }
    }

    private void showPlayer(teamDescriptor.playerDescriptor _ply)
    {
        newCharacter obj;

        // These fields are optional in the clip, so each is set only if found; mcImagenJugador
        // further down is used without that check.
        if ((obj = this.getChildByName("mcEscudos")) != null)
            (obj as levelGC).userValue = _ply.level;

        if ((obj = this.getChildByName("txtNumeroJugador")) != null)
            obj.text = _ply.number.ToString("00");

        if ((obj = this.getChildByName("mcObjetosUsados")) != null)
            obj.userValue = _ply;

        if ((obj = this.getChildByName("mcHabilidades")) != null)
            obj.userValue = _ply;

        playerModelDescriptor? mplayer = playerModelDescriptor.getByID((int)_ply.modelID);

        if (mplayer != null)
        {
            playerModelDescriptor md = (playerModelDescriptor)mplayer;

            if ((obj = this.getChildByName("txtPosicionNatural")) != null)
                obj.text = newLocalization.getTextByID(10050 + md.position-1);

            if ((obj = this.getChildByName("txtNombreJugador")) != null)
                obj.text = md.nick;
        }


        for (int t = 0; t < 3; t++)
            if ((obj = this.getChildByName("mcTalento" + t)) != null)
                obj.userValue = _ply.talents[t];

        newObject3DGC object3d = this.getChildByName("mcImagenJugador") as newObject3DGC;
        object3d.gameObject3d = GameObject.Instantiate(_ply.gameObject) as GameObject;
        object3d.transform.localScale = Vector3.one * 130f;
        object3d.play = UnityEngine.Random.value > 0.5f ? "IdleRelax02" : "IdleRelax";
    }
}
