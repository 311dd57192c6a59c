/*
 * A popup for removing tattoos from the player currently selected in the equipment screen
 * (equiparGC.m_current). onFrame0 wires close and cancel to unloadMovie, shows the player's nick
 * and a 3D copy, then configures two tattoo slots from inUse[0] and inUse[1]. A slot holding 0 is
 * disabled. Any other slot is enabled with a remove button that calls the web service. On success,
 * removeTatoo updates the local player data, refreshes the equipment screen if it is open, and
 * closes the popup.
 */
using System;
using UnityEngine;

public class quitarTatooGC : newSprite
{
    public quitarTatooGC() : base()
    {
        return;
    }

    public void onFrame0()
    {
        this.getChildByName("mcVelo").onRollOut = (_this) => 
        {
            return;
        }
;
        this.getChildByName("botCerrar").onRelease = (_this) => 
        {
            this.unloadMovie();
            return;
        }
;
        this.getChildByName("botCancelar").onRelease = (_this) => 
        {
            this.unloadMovie();
            return;
        }
;
        // The model lookup can come back empty; the name label is only set when a model is found.
        playerModelDescriptor? model = playerModelDescriptor.getByID(Stats.currentTeam.players[equiparGC.m_current].modelID);
        if (model != null)
        {
            this.getChildByName("txtNombreJugador").text = model.Value.nick;
        }
        newObject3DGC player3D = this.getChildByName("mcJugador") as newObject3DGC;
        player3D.gameObject3d = UnityEngine.Object.Instantiate(Stats.currentTeam.players[equiparGC.m_current].gameObject) as GameObject;
        // The 3D preview is shown at scale 125 with one of two idle animations picked at random.
        player3D.transform.localScale = Vector3.one * 125f;
        player3D.play = UnityEngine.Random.value > 0.5f ? ("IdleRelax02") : ("IdleRelax");
        // A 0 in inUse means the slot holds nothing. The slot is disabled, its image gets no value
        // and its remove button gets no handler.
        if (Stats.currentTeam.players[equiparGC.m_current].inUse[0] == 0)
        {
            this.getChildByName("mcTatoo1").enable = false;
            this.getChildByName("mcTatoo1.mcImagenTatoo").userValue = null;
            this.getChildByName("mcTatoo1.botQuitar").onRelease = null;
        }
        else
        {
            this.getChildByName("mcTatoo1").enable = true;
            // The image's userValue is set to the item id held in this slot.
            this.getChildByName("mcTatoo1.mcImagenTatoo").userValue = Stats.currentTeam.players[equiparGC.m_current].inUse[0];
            this.getChildByName("mcTatoo1.botQuitar").onRelease = (_this) => 
            {
                mainGC.showLoading = true;
                // The request sends the team id, the player id, and slot6/slot7 values: -1 for the
                // slot being removed and 0 for the other. The second slot's button mirrors this
                // pair.
                newWSDaemon.callWS("/publicWS/quitar_tatuaje.jsp", (_res) => 
                {
                    this.removeTatoo(0);
                    return;
                }, (_ret, _msg) => 
                {
                    // A failed request only logs the error and hides the loading indicator; the
                    // popup stays open.
                    mainGC.showLoading = false;
                    MyDebug.Log("quitar_tatuaje.jsp ERR: " + _ret + " " + _msg);
                    return;
                }, new string[]{"equipo_id", Stats.teamID.ToString(), "jugador_id", Stats.currentTeam.players[equiparGC.m_current].id.ToString(), "slot6", "-1", "slot7", "0"});
                return;
            }
;
        }
        if (Stats.currentTeam.players[equiparGC.m_current].inUse[1] == 0)
        {
            this.getChildByName("mcTatoo2").enable = false;
            this.getChildByName("mcTatoo2.mcImagenTatoo").userValue = null;
            this.getChildByName("mcTatoo2.botQuitar").onRelease = null;
        }
        else
        {
            this.getChildByName("mcTatoo2").enable = true;
            this.getChildByName("mcTatoo2.mcImagenTatoo").userValue = Stats.currentTeam.players[equiparGC.m_current].inUse[1];
            this.getChildByName("mcTatoo2.botQuitar").onRelease = (_this) => 
            {
                mainGC.showLoading = true;
                newWSDaemon.callWS("/publicWS/quitar_tatuaje.jsp", (_res) => 
                {
                    this.removeTatoo(1);
                    return;
                }, (_ret, _msg) => 
                {
                    mainGC.showLoading = false;
                    MyDebug.Log("quitar_tatuaje.jsp ERR: " + _ret + " " + _msg);
                    return;
                }, new string[]{"equipo_id", Stats.teamID.ToString(), "jugador_id", Stats.currentTeam.players[equiparGC.m_current].id.ToString(), "slot6", "0", "slot7", "-1"});
                return;
            }
;
        }
        return;
    }

    void removeTatoo(int _id)
    {
        mainGC.showLoading = false;
        // The item id is read from inUse before that slot is zeroed, so aplicarObjeto gets the id
        // of the item being removed.
        Stats.currentTeam.players[equiparGC.m_current].aplicarObjeto(Stats.currentTeam.players[equiparGC.m_current].inUse[_id], true);
        Stats.currentTeam.players[equiparGC.m_current].inUse[_id] = 0;
        // The card extraction and all equipment-screen refreshes happen only while that screen
        // exists; the player data above is updated either way.
        if (equiparGC.instance != null)
        {
            Stats.currentTeam.extractCard(10003, 1);
            equiparGC.instance.refreshCards();
            equiparGC.instance.updateInUseSlots();
            equiparGC.instance.updateItemsVisual();
            equiparGC.instance.updateControlsPageItems();
            equiparGC.instance.updatePlayer(equiparGC.m_current);
        }
        // The popup closes only after a successful removal.
        this.unloadMovie();
        return;
    }
}
