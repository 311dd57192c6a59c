/*
 * Runs the lineup screen for the current team's roster, which has 15 slots. Indices 0-4 are
 * starters, also mirrored in the quinteto panel; 5-9 are substitutes; 10-14 are players not called
 * up. onFrame0 caches the panel references, snapshots the slot-to-player-id order in
 * initPlantilla, and registers sendPlantilla to run when the window unloads. Dragging one slot's
 * image onto another swaps the two entries in Stats.currentTeam.players, then redraws both slots
 * and the teamwork and power-play labels. Dropping a non-starter on mcVender starts a sale. On
 * unload, the whole order is posted to the server if it differs from the snapshot.
 */
using System;
using UnityEngine;

public class plantillaGC : newSprite
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so refreshPlayers does nothing while no lineup screen
    /// exists.
    /// </summary>
    static plantillaGC m_instance;
    /// <summary>
    /// Set while a PlayerSlot drag is running (its 3D model is hidden meanwhile). Each slot's
    /// onDrag clears the other drag field, and Update restores visibility once the drag ends.
    /// </summary>
    newObject3DGC objectDragged;
    /// <summary>
    /// Set while a QuintetoSlot drag is running; the same drag rules apply as for objectDragged.
    /// </summary>
    playerGC playerDragged;
    newCharacter mc_quinteto;
    newCharacter mc_titulares;
    newCharacter mc_suplentes;
    newCharacter mc_noconvocados;
    newCharacter mc_Vender;
    /// <summary>
    /// Player id per slot as captured by initPlantilla, with -1 for empty slots. sendPlantilla
    /// compares the live roster against it to decide whether to save.
    /// </summary>
    int[] arrayIdsIniciales = new int[15];

    public plantillaGC() : base()
    {
        return;
    }

    public static plantillaGC instance
    {
        get
        {
            return m_instance;
        }
    }

    void Awake()
    {
        m_instance = this;
        return;
    }

    public override void OnDestroy()
    {
        m_instance = null;
        base.OnDestroy();
        return;
    }

    public void onFrame0()
    {
        mainGC.showedWindow = this;
        newCharacter child = null;
        child = this.getChildByName("mcIsologoEquipo");
        if (child != null)
        {
            child.texture = Stats.logoType;
        }
        this.mc_quinteto = this.getChildByName("mcQuinteto");
        this.mc_titulares = this.getChildByName("mcTitulares");
        this.mc_suplentes = this.getChildByName("mcSuplentes");
        this.mc_noconvocados = this.getChildByName("mcNoConvocados");
        this.mc_Vender = this.getChildByName("mcVender");
        if (this.mc_Vender != null)
        {
            // Dropping a dragged player image onto the sell area runs onDropVender.
            this.mc_Vender.onDrop = new newCharacter.dropEvent(this.onDropVender);
        }
        child = this.getChildByName("txtFaltasEquipo");
        if (child != null)
        {
            child.text = Stats.currentTeam.teamFouls.ToString();
        }
        // This must run after the panel fields above are cached, because updatePlayer and
        // updateQuinteto read them.
        this.initPlantilla();
        // Closing the window saves the lineup, but only if the order changed since the last
        // snapshot.
        this.onUnload = (_this) => 
        {
            this.sendPlantilla();
            return;
        }
;
        this.drawTeamworkAndPowerPlay();
        // Holds the timeline on this frame so onFrame0 does not run again.
        this.stop();
        return;
    }

    /// <summary>
    /// Visits all 15 slots whatever the roster size: ids are recorded and each slot is redrawn.
    /// Slots past players.Length get -1 and are hidden by updatePlayer. Calling it again (for
    /// example through refreshPlayers) also resets the baseline that sendPlantilla compares
    /// against.
    /// </summary>
    public void initPlantilla()
    {
        int index = 0;
        while (index < 15)
        {
            
            if (index < Stats.currentTeam.players.Length)
            {
                this.arrayIdsIniciales[index] = Stats.currentTeam.players[index].id;
            }
            else
            {
                this.arrayIdsIniciales[index] = -1;
            }
            this.updatePlayer(index);
            index++;
        }
        return;
    }

    /// <summary>
    /// A fresh QuintetoSlot captures this slot's playerGC, so the image's drag, drop and release
    /// handlers know which index they belong to. The index is stored in userValue, where
    /// onDropPlayer and the drag handlers read it.
    /// </summary>
    void updateQuinteto(int _idx)
    {
        newSprite image = null;
        var slot = new QuintetoSlot{ owner = this };
        slot.jugadorQuinteto = this.mc_quinteto.getChildByName("mcJugador" + _idx) as playerGC;
        slot.jugadorQuinteto.userValue = _idx;
        image = slot.jugadorQuinteto.getChildByName("mcImagenJugador") as newSprite;
        image.onDrag = slot.onDrag;
        image.onDrop = slot.onDrop;
        image.onRelease = slot.onRelease;
        return;
    }

    void updatePlayer(int _idx)
    {
        // Starters and substitutes show their 3D model at scale 50; players not called up are
        // drawn smaller, at 30.
        float scale = 50f;
        newCharacter container = null;
        // Only the first five indices are mirrored into the quinteto panel, and only when that
        // panel exists in this layout.
        if (this.mc_quinteto != null && _idx < 5)
        {
            this.updateQuinteto(_idx);
        }
        if (_idx < 5)
        {
            container = this.mc_titulares;
        }
        else if (_idx < 10)
        {
            container = this.mc_suplentes;
        }
        else
        {
            container = this.mc_noconvocados;
            scale = 30f;
        }
        // A layout without the matching panel simply skips the slot.
        if (container == null)
        {
            return;
        }
        var slot = new PlayerSlot{ owner = this };
        slot.jugador = container.getChildByName("mcJugador" + _idx) as playerGC;
        slot.jugador3D = container.getChildByName("mcJugador3D" + _idx) as newObject3DGC;
        if (_idx < Stats.currentTeam.players.Length)
        {
            slot.jugador.userValue = _idx;
            // The player's BasketPlayer component is disabled around Instantiate so that the clone
            // is created with it disabled and its OnEnable, Start and Update do not run on the
            // preview copy. The component is then re-enabled on the original only.
            var basketPlayer = Stats.currentTeam.players[_idx].gameObject.GetComponent<BasketPlayer>();
            if (basketPlayer != null)
            {
                basketPlayer.enabled = false;
            }
            slot.jugador3D.gameObject3d = UnityEngine.Object.Instantiate(Stats.currentTeam.players[_idx].gameObject) as GameObject;
            if (basketPlayer != null)
            {
                basketPlayer.enabled = true;
            }
            slot.jugador3D.transform.localScale = Vector3.one * scale;
            // Each preview picks one of two idle animations with equal odds, so the models don't
            // move in sync.
            slot.jugador3D.play = UnityEngine.Random.value > 0.5f ? ("IdleRelax02") : ("IdleRelax");
            var image = slot.jugador.getChildByName("mcImagenJugador");
            image.onDrag = slot.onDrag;
            image.onDrop = slot.onDrop;
            image.onRelease = slot.onRelease;
            slot.jugador.visible = true;
            slot.jugador3D.visible = true;
        }
        else
        {
            // An empty slot gets userValue -1 and is hidden together with its 3D model; its image
            // handlers are not reassigned.
            slot.jugador.userValue = -1;
            slot.jugador.visible = false;
            slot.jugador3D.visible = false;
        }
        return;
    }

    /// <summary>
    /// Slot indices come from the userValue of each image's parent playerGC. For example, dragging
    /// slot 7 onto slot 2 swaps players[2] and players[7]: the substitute becomes a starter, both
    /// slots are redrawn, and the labels are recomputed from the new first five. Dropping onto the
    /// same slot does nothing, and nothing happens unless the dragged item's parent is a playerGC.
    /// </summary>
    public void onDropPlayer(newCharacter _this, newCharacter _dragged)
    {
        int fromIndex = 0;
        int toIndex = 0;
        teamDescriptor.playerDescriptor swap = null;
        if (_dragged.parent is playerGC)
        {
            fromIndex = (int)_dragged.parent.userValue;
            toIndex = (int)_this.parent.userValue;
            if (fromIndex == toIndex)
            {
                return;
            }
            swap = Stats.currentTeam.players[fromIndex];
            Stats.currentTeam.players[fromIndex] = Stats.currentTeam.players[toIndex];
            Stats.currentTeam.players[toIndex] = swap;
            this.updatePlayer(fromIndex);
            this.updatePlayer(toIndex);
            this.drawTeamworkAndPowerPlay();
        }
        return;
    }

    /// <summary>
    /// Makes the hidden dragged object visible again and clears both drag references.
    /// </summary>
    void onReleaseDrag()
    {
        if (this.objectDragged != null)
        {
            this.objectDragged.visible = true;
            this.objectDragged = null;
        }
        if (this.playerDragged != null)
        {
            this.playerDragged.visible = true;
            this.playerDragged = null;
        }
        return;
    }

    void Update()
    {
        // Once no drag is in progress, any object hidden by a drag is restored.
        if (!newRoot.isDragging)
        {
            if (this.objectDragged != null || this.playerDragged != null)
            {
                this.onReleaseDrag();
            }
        }
        if (this.mc_Vender != null)
        {
            if (newRoot.isDragging)
            {
                // The sell area grows to 1.1 while the dragged 3D model's parent is not
                // mc_titulares, or the dragged quinteto player's parent is not mc_quinteto.
                // Otherwise it stays at normal size, and it always resets when no drag is running.
                if (this.objectDragged != null)
                {
                    if (this.objectDragged.parent != this.mc_titulares)
                    {
                        this.mc_Vender.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
                    }
                    else
                    {
                        this.mc_Vender.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                }
                if (this.playerDragged != null)
                {
                    if (this.playerDragged.parent != this.mc_quinteto)
                    {
                        this.mc_Vender.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
                    }
                    else
                    {
                        this.mc_Vender.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                }
            }
            else
            {
                this.mc_Vender.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        return;
    }

    /// <summary>
    /// Walks the slots in order and stops at the first one whose current id differs from the
    /// snapshot. It then posts idEquipo plus the id of every roster slot as pos1..posN and returns,
    /// so each call sends at most one request. For example, swapping slots 0 and 5 trips the check
    /// at index 0. With no differences, nothing is sent.
    /// </summary>
    public void sendPlantilla()
    {
        int index = 0;
        WWWForm form;
        while (index < Stats.currentTeam.players.Length)
        {
            
            if (this.arrayIdsIniciales[index] != Stats.currentTeam.players[index].id)
            {
                form = new WWWForm();
                form.AddField("idEquipo", Stats.currentTeam.id.ToString());
                int position = 0;
                while (position < Stats.currentTeam.players.Length)
                {
                    
                    // Field names are 1-based: slot 0 is sent as pos1.
                    form.AddField("pos" + (position + 1), Stats.currentTeam.players[position].id);
                    position++;
                }
                mainGC.showLoading = true;
                MyDebug.Log("Con cambios");
                newWSDaemon.callWS("/publicWS/grabar_plantilla.jsp", (_res) => 
                {
                    MyDebug.Log(_res);
                    mainGC.showLoading = false;
                    return;
                }, (_ret, _msg) => 
                {
                    mainGC.showLoading = false;
                    Debug.Log("SIN CAMBIOS");
                    // On failure, the popup shows text 10188 formatted with the returned code; the
                    // callback handed to the popup calls mainGC.resetGame(true).
                    popupGC.instance.showPopup(popupGC.Mode.Aceptar, string.Format(newLocalization.getTextByID(10188), _ret), (_chr) => 
                    {
                        mainGC.resetGame(true);
                        return;
                    }, null);
                    return;
                }, form);
                return;
            }
            index = index + 1;
        }
        return;
    }

    /// <summary>
    /// Lets other code rebuild the slots after the roster changes; it does nothing when no lineup
    /// screen is open.
    /// </summary>
    public static void refreshPlayers()
    {
        if (instance != null)
        {
            instance.initPlantilla();
        }
        return;
    }

    public void onDropVender(newCharacter _this, newCharacter _dragged)
    {
        int index = 0;
        int modelId = 0;
        newObject3DGC player3D = null;
        // The slot index comes from the dragged image's parent playerGC.
        index = (int)_dragged.parent.userValue;
        // Starters (slots 0-4) cannot be sold: message 10067 is shown instead.
        if (index < 5)
        {
            popupGC.instance.showPopup(popupGC.Mode.Aceptar, newLocalization.getTextByID(10067), null, (_t2) => 
            {
                MyDebug.Log("Se pulso aceptar");
                return;
            }
);
        }
        else
        {
            modelId = Stats.currentTeam.players[index].modelID;
            // The 3D model is looked up as the sibling "mcJugador3D" + index inside the same
            // panel. It is passed to the sale along with the model id and a quantity of 1.
            player3D = _dragged.parent.parent.getChildByName("mcJugador3D" + index) as newObject3DGC;
            confirmarCompraVentaGC.sell(confirmarCompraVentaGC.Types.Players, modelId, 1, player3D.gameObject3d);
        }
        return;
    }

    /// <summary>
    /// Maps the summed teamwork value of the starters to a percentage bonus through strict
    /// greater-than bands. For example: 501 gives 21 but 500 gives 18; 351 gives 3; anything from
    /// 251 to 350 gives 0; 101 gives -25; 100 or below gives -30.
    /// </summary>
    public int calcularTeamWork(int twk)
    {
        if (twk > 500)
        {
            return 21;
        }
        if (twk > 475)
        {
            return 18;
        }
        if (twk > 450)
        {
            return 15;
        }
        if (twk > 425)
        {
            return 12;
        }
        if (twk > 400)
        {
            return 9;
        }
        if (twk > 375)
        {
            return 6;
        }
        if (twk > 350)
        {
            return 3;
        }
        if (twk > 250)
        {
            return 0;
        }
        if (twk > 225)
        {
            return -5;
        }
        if (twk > 200)
        {
            return -10;
        }
        if (twk > 175)
        {
            return -15;
        }
        if (twk > 150)
        {
            return -20;
        }
        if (twk > 100)
        {
            return -25;
        }
        return -30;
    }

    /// <summary>
    /// Sums the level of the players in slots 0-4, so it reads at least five roster entries.
    /// </summary>
    public int calcularPwp()
    {
        int total = 0;
        int index = 0;
        while (index < 5)
        {
            
            total = total + Stats.currentTeam.players[index].level;
            index++;
        }
        return total;
    }

    /// <summary>
    /// Adds values[14] of the five starters and passes the sum through calcularTeamWork. For
    /// example, five starters at 80 sum to 400, which is not over 400, so the result falls in the
    /// over-375 band and gives 6.
    /// </summary>
    public int calcularTeamwork()
    {
        int total = 0;
        int index = 0;
        while (index < 5)
        {
            
            total = total + Stats.currentTeam.players[index].values[14];
            index++;
        }
        return this.calcularTeamWork(total);
    }

    void drawTeamworkAndPowerPlay()
    {
        newCharacter label = null;
        if (this.mc_titulares != null)
        {
            int teamwork = this.calcularTeamwork();
            label = this.mc_titulares.getChildByName("txtTwk");
            // The teamwork label turns red for a penalty, green for a bonus and white for zero.
            if (teamwork < 0)
            {
                label.color = newColor.red;
            }
            else if (teamwork > 0)
            {
                label.color = newColor.green;
            }
            else
            {
                label.color = newColor.white;
            }
            // The teamwork text is localized string 10143 formatted with the value, followed by a
            // literal "%". Power play uses string 10141 with the level sum.
            label.text = string.Format(newLocalization.getTextByID(10143), teamwork) + "%";
            this.mc_titulares.getChildByName("txtPwp").text = string.Format(newLocalization.getTextByID(10141), this.calcularPwp());
        }
        else if (mainGC.showedWindow.name == "medioTiempo")
        {
            medioTiempoGC.instance.drawTeamworkAndPowerPlay();
        }
        return;
    }

    /// <summary>
    /// Per-slot handler object for the quinteto panel; it captures that slot's playerGC and the
    /// owning screen.
    /// </summary>
    private sealed class QuintetoSlot
    {
        internal playerGC jugadorQuinteto;
        internal plantillaGC owner;

        public QuintetoSlot()
        {
            return;
        }

        /// <summary>
        /// The ref parameter lets the handler swap what gets dragged. It destroys the original
        /// image, creates a "dragger" instance, assigns it back through _this, and shows the
        /// player's front texture on it. It also records this slot as playerDragged and clears
        /// objectDragged.
        /// </summary>
        internal void onDrag(ref newCharacter _this)
        {
            this.owner.objectDragged = null;
            this.owner.playerDragged = this.jugadorQuinteto;
            UnityEngine.Object.Destroy(_this.gameObject);
            var draggerDef = this.owner.resources.getByName("dragger");
            _this = draggerDef.Create(null);
            var image = _this.getChildByName("mcImagenJugador");
            var player = Stats.currentTeam.players[(int)this.jugadorQuinteto.userValue];
            image.texture = player.front;
            return;
        }

        internal void onDrop(newCharacter _this, newCharacter _dragged)
        {
            this.owner.onDropPlayer(_this, _dragged);
            return;
        }

        /// <summary>
        /// A double-click opens equipment for this slot's player, but only while the window shown
        /// is named "plantilla".
        /// </summary>
        internal void onRelease(newCharacter _this)
        {
            if (newRoot.mouseDoubleClick)
            {
                if (mainGC.showedWindow.name == "plantilla")
                {
                    cabeceraGC.instance.goEquipar((int)this.jugadorQuinteto.userValue);
                }
            }
            return;
        }
    }

    /// <summary>
    /// Per-slot handler for the starters, substitutes and not-called-up panels. It captures the
    /// slot's playerGC and its 3D preview.
    /// </summary>
    private sealed class PlayerSlot
    {
        internal newObject3DGC jugador3D;
        internal playerGC jugador;
        internal plantillaGC owner;

        public PlayerSlot()
        {
            return;
        }

        /// <summary>
        /// Works like the quinteto drag, with two differences: it records the 3D preview as
        /// objectDragged, and it hides that preview until Update restores it after the drag.
        /// </summary>
        internal void onDrag(ref newCharacter _this)
        {
            this.owner.objectDragged = this.jugador3D;
            this.owner.playerDragged = null;
            UnityEngine.Object.Destroy(_this.gameObject);
            var draggerDef = this.owner.resources.getByName("dragger");
            _this = draggerDef.Create(null);
            var image = _this.getChildByName("mcImagenJugador");
            var player = Stats.currentTeam.players[(int)this.jugador.userValue];
            image.texture = player.front;
            this.jugador3D.visible = false;
            return;
        }

        internal void onDrop(newCharacter _this, newCharacter _dragged)
        {
            this.owner.onDropPlayer(_this, _dragged);
            return;
        }

        internal void onRelease(newCharacter _this)
        {
            // Unlike the quinteto version, a double-click here opens equipment without checking
            // which window is shown.
            if (newRoot.mouseDoubleClick)
            {
                cabeceraGC.instance.goEquipar((int)this.jugador.userValue);
            }
            return;
        }
    }
}
