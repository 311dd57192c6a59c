/*
 * Runs the player shop screen. onFrame0 wires six school buttons that filter
 * playerModelDescriptor.descriptors into m_players, the pager, and a toggle between ability bars
 * and description, then selects the first school. updatePage fills six player slots.
 * updateSelected shows the chosen model's details, bars and buy buttons. When m_dirtyPlayer is set
 * it also rebuilds a one-player team in the shared tiendaGC.m_shopTeam for the 3D preview, and
 * onUnload releases that team when the screen is unloaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class moduloJugadoresGC : newSprite
{
    private int m_currentSchool;

    private int m_page;

    private playerModelDescriptor[] m_players;

    /// <summary>
    /// Model id of the chosen player; updateSelected compares it with each current team player's
    /// modelID to find out whether the model is already owned.
    /// </summary>
    private int m_selected = 6;

    /// <summary>
    /// Set only when the selection changes, so updateSelected rebuilds the preview model then and
    /// not on page changes.
    /// </summary>
    private bool m_dirtyPlayer = true;

    private static newCharacter.mouseEvent nt;

    public void onFrame0()
    {
        this.m_dirtyPlayer = true;
        getChildByName("mcHabilidades").stop();
        // The preview team lives in a static on tiendaGC, so it is released here as well as before
        // each rebuild.
        this.onUnload = delegate
        {
            if (tiendaGC.m_shopTeam != null)
            {
                tiendaGC.m_shopTeam.release();
                tiendaGC.m_shopTeam = null;
            }
        };
        for (int j = 0; j < 6; j++)
        {
            newCharacter newCharacter = getChildByName("mcEscuelas.botEscuela" + j);
            newCharacter.userValue = j;
            newCharacter.onRelease = delegate(newCharacter _this)
            {
                // Button j filters school j + 1, so the schools are 1 to 6, and pressing the
                // current school again does nothing. m_currentSchool starts at 0, so the first
                // press always builds the list.
                if (this.m_currentSchool != (int)_this.userValue + 1)
                {
                    this.m_currentSchool = (int)_this.userValue + 1;
                    List<playerModelDescriptor> list = new List<playerModelDescriptor>();
                    foreach (KeyValuePair<int, playerModelDescriptor> descriptor in playerModelDescriptor.descriptors)
                    {
                        if (descriptor.Value.school == this.m_currentSchool && (descriptor.Value.state & 1) == 1)
                        {
                            list.Add(descriptor.Value);
                        }
                    }
                    this.m_players = list.ToArray();
                    m_page = 0;
                    updatePage();
                }
            };
        }
        // The screen starts on the ability bars view.
        setAbilities();
        getChildByName("botPaginadorIzquierdo").onRelease = delegate
        {
            this.m_page--;
            updatePage();
        };
        getChildByName("botPaginadorDerecho").onRelease = delegate
        {
            this.m_page++;
            updatePage();
        };
        getChildByName("mcEscuelas.botEscuela0").onRelease(null);
    }

    /// <summary>
    /// setAbilities and setDescription each show one view, frame 0 with the 15 bars or frame 1 with
    /// the text, and each binds the button that switches to the other.
    /// </summary>
    private void setAbilities()
    {
        newCharacter newCharacter = getChildByName("mcHabilidades");
        newCharacter.gotoAndStop(0);
        newCharacter.getChildByName("txtDescripcion").visible = false;
        for (int i = 0; i < 15; i++)
        {
            newCharacter.getChildByName("mcBarra" + i).visible = true;
        }
        newCharacter.getChildByName("botDescripcion").onRelease = delegate
        {
            setDescription();
        };
    }

    private void setDescription()
    {
        newCharacter newCharacter = getChildByName("mcHabilidades");
        newCharacter.gotoAndStop(1);
        newCharacter.getChildByName("txtDescripcion").visible = true;
        for (int i = 0; i < 15; i++)
        {
            newCharacter.getChildByName("mcBarra" + i).visible = false;
        }
        newCharacter.getChildByName("botHabilidades").onRelease = delegate
        {
            setAbilities();
        };
    }

    private void updatePage()
    {
        // Six players per page, with m_page clamped to 0 through m_players.Length / 6; 7 players
        // give a last page of 1 holding only player 6.
        if (m_page <= 0)
        {
            m_page = 0;
            getChildByName("botPaginadorIzquierdo").enable = false;
        }
        else if (m_page > 0)
        {
            getChildByName("botPaginadorIzquierdo").enable = true;
        }
        if (m_page >= m_players.Length / 6)
        {
            m_page = m_players.Length / 6;
            getChildByName("botPaginadorDerecho").enable = false;
        }
        else if (m_page < m_players.Length / 6)
        {
            getChildByName("botPaginadorDerecho").enable = true;
        }
        selectionGroupGC selectionGroupGC = getChildByName("mcJugadores") as selectionGroupGC;
        selectionGroupGC.userValue = null;
        for (int i = 0; i < 6; i++)
        {
            int num = m_page * 6 + i;
            selectableItemGC selectableItemGC = getChildByName("mcJugadores.botJugador" + i) as selectableItemGC;
            selectableItemGC.stop();
            if (num < m_players.Length)
            {
                playerModelDescriptor playerModelDescriptor = m_players[num];
                selectableItemGC.face = (StreamingDaemon.getPackFile("PlayersFront").Load(playerModelDescriptor.model, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
                selectableItemGC.level = playerModelDescriptor.initLevel;
                // The slot's position label is text 10049 plus the position value, while the
                // detail panel uses 10054 plus the same value.
                selectableItemGC.position = newLocalization.getTextByID(10049 + playerModelDescriptor.position);
                selectableItemGC.userValue = playerModelDescriptor.id;
                newCharacter newCharacter = selectableItemGC.getChildByName("mcDetalles");
                newCharacter.getChildByName("txtNombre").text = playerModelDescriptor.name;
                newCharacter.getChildByName("txtNick").text = playerModelDescriptor.nick;
                newCharacter.getChildByName("txtApellido").text = playerModelDescriptor.surname;
                newCharacter.getChildByName("txtBitoons").text = Utils.currency(playerModelDescriptor.bitoons, Coins.Bitoons, false);
                newCharacter.getChildByName("txtDuddies").text = Utils.currency(playerModelDescriptor.duddies, Coins.Duddies, false);
                selectableItemGC.onRelease = delegate(newCharacter _this)
                {
                    if (m_selected != (int)_this.userValue)
                    {
                        m_selected = (int)_this.userValue;
                        // Setting the flag before updateSelected makes it release the previous
                        // preview and build one for the new model.
                        m_dirtyPlayer = true;
                        updateSelected();
                    }
                };
                // As on the other shop pages, the replayed release does not refresh because the
                // ids match; the call after the loop does.
                if (playerModelDescriptor.id == m_selected)
                {
                    selectableItemGC.onRelease(selectableItemGC);
                }
                selectableItemGC.visible = true;
            }
            else
            {
                selectableItemGC.visible = false;
            }
        }
        updateSelected();
    }

    public void updateSelected()
    {
        // Becomes true when any player of the current team already uses this model, which blocks
        // both buy buttons.
        bool flag = false;
        teamDescriptor.playerDescriptor[] players = Stats.currentTeam.players;
        foreach (teamDescriptor.playerDescriptor playerDescriptor in players)
        {
            if (playerDescriptor.modelID == this.m_selected)
            {
                flag = true;
                break;
            }
        }
        playerModelDescriptor? byID = playerModelDescriptor.getByID(m_selected);
        if (byID.HasValue)
        {
            playerModelDescriptor value = byID.Value;
            newCharacter newCharacter = getChildByName("mcNivelBloq");
            if (value.level > Stats.currentTeam.level)
            {
                newCharacter.visible = true;
                newCharacter.getChildByName("txtNivel").text = string.Format(newLocalization.getTextByID(10142), value.level);
            }
            else
            {
                newCharacter.visible = false;
            }
            // The preview is built asynchronously. createTeam receives a one-player team of this
            // model, and its callback puts the first player's object into mcJugadorVisor with the
            // idle animation.
            if (this.m_dirtyPlayer)
            {
                this.m_dirtyPlayer = false;
                if (tiendaGC.m_shopTeam != null)
                {
                    tiendaGC.m_shopTeam.release();
                    tiendaGC.m_shopTeam = null;
                }
                tiendaGC.m_shopTeam = new teamDescriptor(1, 1, Color.black, Color.black, Color.red, new int[1]
                {
                    value.id
                });
                TeamRenderer.createTeam(tiendaGC.m_shopTeam, false, delegate
                {
                    newObject3DGC newObject3DGC = getChildByName("mcJugadorVisor") as newObject3DGC;
                    newObject3DGC.gameObject3d = tiendaGC.m_shopTeam.players[0].gameObject;
                    newObject3DGC.transform.localScale = new Vector3(200f, 200f, 200.1f);
                    newObject3DGC.play = "IdleInterface";
                }, 100);
            }
            getChildByName("txtPosicionJugador").text = newLocalization.getTextByID(10054 + value.position);
            getChildByName("mcNivel").userValue = value.initLevel;
            getChildByName("txtNombre").text = value.nick;
            getChildByName("mcHabilidades.txtDescripcion").text = newLocalization.getTextByID(31, this.m_selected);
            // Each of the 15 bars receives the model's value as both its first and third argument,
            // with 0 as the second.
            for (int i = 0; i < 15; i++)
            {
                (getChildByName("mcHabilidades.mcBarra" + i) as abilityBarGC).setValues(value.values[i], 0, value.values[i]);
            }
            newCharacter = getChildByName("mcBitoons");
            newCharacter.getChildByName("txtCantidad").text = Utils.currency(value.bitoons, Coins.Bitoons, false);
            // Buying needs a nonzero price, enough funds, the required team level, a model not
            // already owned and fewer than 15 players in the team.
            if (value.bitoons != 0 && value.bitoons <= Stats.currentTeam.bitoons && value.level <= Stats.currentTeam.level && !flag && Stats.currentTeam.players.Length < 15)
            {
                newCharacter.getChildByName("botComprar").enable = true;
            }
            else
            {
                newCharacter.getChildByName("botComprar").enable = false;
            }
            newCharacter.getChildByName("botComprar").onRelease = delegate
            {
                // m_selected and the viewer's object are read when the button is pressed, so the
                // purchase matches the preview built for the current selection.
                confirmarCompraVentaGC.buy(confirmarCompraVentaGC.Types.Players, m_selected, Coins.Bitoons, 1, (getChildByName("mcJugadorVisor") as newObject3DGC).gameObject3d);
            };
            newCharacter = getChildByName("mcDuddies");
            newCharacter.getChildByName("txtCantidad").text = Utils.currency(value.duddies, Coins.Duddies, false);
            if (value.duddies != 0 && value.duddies <= Stats.currentTeam.duddies && value.level <= Stats.currentTeam.level && !flag && Stats.currentTeam.players.Length < 15)
            {
                newCharacter.getChildByName("botComprar").enable = true;
            }
            else
            {
                newCharacter.getChildByName("botComprar").enable = false;
            }
            newCharacter.getChildByName("botComprar").onRelease = delegate
            {
                confirmarCompraVentaGC.buy(confirmarCompraVentaGC.Types.Players, m_selected, Coins.Duddies, 1, (getChildByName("mcJugadorVisor") as newObject3DGC).gameObject3d);
            };
        }
    }
}
