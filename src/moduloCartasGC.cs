/*
 * Runs the card shop screen. onFrame0 collects the available packs, wires the five power-level
 * buttons and the pager, then fires the first level button so the card list is built for power 0.
 * updatePower filters cards by the chosen power. updatePage fills three pack slots and four card
 * slots for the current page. updateSelected shows the details and buy buttons for whatever
 * m_selected holds. All three share m_selected: a positive value is a card id, a negative value is
 * a negated pack id, and the sign picks the branch in updateSelected.
 */
using System.Collections.Generic;

public class moduloCartasGC : newSprite
{
    /// <summary>
    /// Zero-based index of the four-card page; updatePage clamps it to the range 0 through
    /// m_cartas.Length / 4.
    /// </summary>
    private int m_page;

    /// <summary>
    /// Base block of the three pack slots; slot i reads m_packs[m_pagePack * 3 + i].
    /// </summary>
    private int m_pagePack;

    /// <summary>
    /// Power filter for the card list. It starts at a value no level button carries, so the first
    /// press on any level button passes the change test and rebuilds the list.
    /// </summary>
    private int m_power = -2;

    private cardDescriptor[] m_cartas;

    private packDescriptor[] m_packs;

    /// <summary>
    /// Current selection, positive for a card id and negated for a pack id; zero makes
    /// updateSelected change nothing.
    /// </summary>
    private int m_selected = 105;

    /// <summary>
    /// Image of the last selected card; updatePower uses it to keep the same card picture selected
    /// when the power filter changes.
    /// </summary>
    private int m_modelo = 1004;

    /// <summary>
    /// Must run before the other members, because it fills m_packs, which updatePage indexes, and
    /// updatePower binds the level buttons that the next lines trigger.
    /// </summary>
    public void onFrame0()
    {
        List<packDescriptor> list = new List<packDescriptor>();
        foreach (KeyValuePair<int, packDescriptor> descriptor in packDescriptor.descriptors)
        {
            // Only descriptors with the lowest bit of state set are offered; updatePower applies
            // the same test to cards.
            if ((descriptor.Value.state & 1) == 1)
            {
                list.Add(descriptor.Value);
            }
        }
        m_packs = list.ToArray();
        // Binds the level-button handlers and builds a first list while m_power still holds its
        // initial value, so at this point only cards whose power is -1 or equal to that value pass
        // the filter.
        updatePower();
        newCharacter newCharacter = getChildByName("mcNiveles.botNivel0");
        // Calls the level 0 handler directly. Its userValue 0 differs from m_power, so m_power
        // becomes 0, the level text and marker update, and updatePower rebuilds the list for power
        // 0.
        newCharacter.onRelease(newCharacter);
        // The pager handlers only step m_page; updatePage clamps it and decides which arrows stay
        // enabled.
        getChildByName("botPaginadorIzquierdo").onRelease = delegate
        {
            m_page--;
            updatePage();
        };
        getChildByName("botPaginadorDerecho").onRelease = delegate
        {
            m_page++;
            updatePage();
        };
    }

    private void updatePower()
    {
        // Rebinds all five level buttons on every call, including when called from inside a
        // handler; the handler's equality test stops a repeated press on the same level from
        // rebuilding.
        for (int i = 0; i < 5; i++)
        {
            newCharacter newCharacter = getChildByName("mcNiveles.botNivel" + i);
            newCharacter.userValue = i;
            newCharacter.onRelease = delegate(newCharacter _this)
            {
                if (m_power != (int)_this.userValue)
                {
                    m_power = (int)_this.userValue;
                    if (m_power >= 0)
                    {
                        // The label text id is 10028 offset by the power, so level 3 reads text
                        // 10031.
                        getChildByName("mcNivelCartas.txtNivel").text = newLocalization.getTextByID(10028 + m_power);
                    }
                    for (int j = 0; j < 5; j++)
                    {
                        // Only the marker whose index equals m_power stays visible.
                        getChildByName("mcNivelCartas.mcNivel" + j).visible = (j == m_power);
                    }
                    updatePower();
                }
            };
        }
        List<cardDescriptor> list = new List<cardDescriptor>();
        foreach (KeyValuePair<int, cardDescriptor> descriptor in cardDescriptor.descriptors)
        {
            if ((descriptor.Value.state & 1) != 1)
            {
                continue;
            }
            // A card passes when its power equals m_power or is -1, so cards of power -1 appear at
            // every level.
            if (descriptor.Value.power != m_power)
            {
                if (descriptor.Value.power != -1)
                {
                    continue;
                }
            }
            // If several cards share m_modelo's image, the last one met in the dictionary becomes
            // m_selected. For example, with a selected card of image 7 at power 0, pressing level
            // 2 selects the power 2 card with image 7 if one exists; otherwise m_selected keeps
            // its old id.
            if (descriptor.Value.image == m_modelo)
            {
                m_selected = descriptor.Value.id;
            }
            list.Add(descriptor.Value);
        }
        m_cartas = list.ToArray();
        // A new filter always starts again from the first page.
        m_page = 0;
        updatePage();
    }

    private void updatePage()
    {
        // Clamping example: with 9 cards the last page is 9 / 4 = 2, so pressing right on page 2
        // keeps m_page at 2 and disables the right arrow. On that page slot 0 shows card 8 and
        // slots 1 to 3 are hidden.
        if (m_page <= 0)
        {
            m_page = 0;
            getChildByName("botPaginadorIzquierdo").enable = false;
        }
        else if (m_page > 0)
        {
            getChildByName("botPaginadorIzquierdo").enable = true;
        }
        if (m_page >= m_cartas.Length / 4)
        {
            m_page = m_cartas.Length / 4;
            getChildByName("botPaginadorDerecho").enable = false;
        }
        else if (m_page < m_cartas.Length / 4)
        {
            getChildByName("botPaginadorDerecho").enable = true;
        }
        selectionGroupGC selectionGroupGC = getChildByName("mcCartas") as selectionGroupGC;
        selectionGroupGC.userValue = null;
        for (int i = 0; i < 3; i++)
        {
            // m_packs needs at least m_pagePack * 3 + 3 entries for these indexes.
            int index = m_pagePack * 3 + i;
            selectableItemGC selectableItemGC = getChildByName("mcCartas.mcPack" + i) as selectableItemGC;
            selectableItemGC.stop();
            selectableItemGC.face = (StreamingDaemon.getPackFile("Cartas").Load("FPack" + m_packs[index].category, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
            newCharacter detalles = selectableItemGC.getChildByName("mcDetalles");
            detalles.getChildByName("txtBitoons").text = Utils.currency(m_packs[index].bitoons, Coins.Bitoons, false);
            detalles.getChildByName("txtDuddies").text = Utils.currency(m_packs[index].duddies, Coins.Duddies, false);
            // Packs store their id negated so the shared handler and updateSelected can tell them
            // from cards; pack id 3 is stored as -3.
            selectableItemGC.userValue = -m_packs[index].id;
            selectableItemGC.onRelease = delegate(newCharacter _this)
            {
                // The handler reads m_selected at click time and calls updateSelected only when
                // the selection actually changes.
                if (m_selected != (int)_this.userValue)
                {
                    m_selected = (int)_this.userValue;
                    updateSelected();
                }
            };
            selectableItemGC.visible = true;
        }
        for (int j = 0; j < 4; j++)
        {
            int index = m_page * 4 + j;
            selectableItemGC mcCarta = getChildByName("mcCartas.mcCarta" + j) as selectableItemGC;
            mcCarta.stop();
            if (index < m_cartas.Length)
            {
                cardDescriptor cardDescriptor = m_cartas[index];
                mcCarta.face = (StreamingDaemon.getPackFile("Cartas").Load("FCarta" + cardDescriptor.image, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
                // Cards of type 2 get a fixed level value; the others get power * 6 + 1, so power
                // 2 yields 13.
                if (cardDescriptor.type == 2)
                {
                    mcCarta.level = 10001;
                }
                else
                {
                    mcCarta.level = cardDescriptor.power * 6 + 1;
                }
                mcCarta.userValue = cardDescriptor.id;
                newCharacter detalles = mcCarta.getChildByName("mcDetalles");
                // Card names come from text group 22 keyed by the card image, not by the card id.
                detalles.getChildByName("txtNombre").text = newLocalization.getTextByID(22, cardDescriptor.image).ToUpper();
                detalles.getChildByName("txtBitoons").text = Utils.currency(cardDescriptor.bitoons, Coins.Bitoons, false);
                detalles.getChildByName("txtDuddies").text = Utils.currency(cardDescriptor.duddies, Coins.Duddies, false);
                mcCarta.onRelease = delegate(newCharacter _this)
                {
                    if (m_selected != (int)_this.userValue)
                    {
                        m_selected = (int)_this.userValue;
                        updateSelected();
                    }
                };
                // Replays the release on the slot holding the current selection. Because the ids
                // already match, the handler skips updateSelected, and the call after the loop
                // does the refresh.
                if (cardDescriptor.id == m_selected)
                {
                    mcCarta.onRelease(mcCarta);
                }
                mcCarta.visible = true;
            }
            else
            {
                mcCarta.visible = false;
            }
        }
        // Runs even when the selection is not on this page, so the panel keeps showing the last
        // chosen card or pack.
        updateSelected();
    }

    /// <summary>
    /// The card branch enables the level buttons and shows the card viewer; the pack branch
    /// disables them and shows the pack image. An id with no descriptor skips the lock, price and
    /// buy part.
    /// </summary>
    private void updateSelected()
    {
        if (m_selected > 0)
        {
            getChildByName("mcNiveles").enable = true;
            getChildByName("mcImagenPack").visible = false;
            getChildByName("mcCartaVisor").visible = true;
            getChildByName("mcCartaVisor").userValue = m_selected;
            cardDescriptor? byID = cardDescriptor.getByID(m_selected);
            if (byID.HasValue)
            {
                cardDescriptor value = byID.Value;
                newCharacter newCharacter = getChildByName("mcNivelBloq");
                // The lock overlay appears only when the required level is above the current team
                // level; text 10142 is a format string filled with that level.
                if (value.level > Stats.currentTeam.level)
                {
                    newCharacter.visible = true;
                    newCharacter.getChildByName("txtNivel").text = string.Format(newLocalization.getTextByID(10142), value.level);
                }
                else
                {
                    newCharacter.visible = false;
                }
                // Remembered so the next power change in updatePower reselects the card with the
                // same image.
                m_modelo = value.image;
                newCharacter = getChildByName("mcBitoons");
                newCharacter.getChildByName("txtCantidad").text = Utils.currency(value.bitoons, Coins.Bitoons, false);
                // Buying in a currency needs a nonzero price in it, enough funds and the required
                // team level; a price of 0 disables that button.
                if (value.bitoons != 0 && value.bitoons <= Stats.currentTeam.bitoons && value.level <= Stats.currentTeam.level)
                {
                    newCharacter.getChildByName("botComprar").enable = true;
                }
                else
                {
                    newCharacter.getChildByName("botComprar").enable = false;
                }
                // The delegate reads m_selected when pressed, not when bound, and every selection
                // change reruns this method, so the purchase matches the card shown. Cards pass 20
                // as the fourth argument, packs below pass 1.
                newCharacter.getChildByName("botComprar").onRelease = delegate
                {
                    confirmarCompraVentaGC.buy(confirmarCompraVentaGC.Types.Cards, m_selected, Coins.Bitoons, 20, null);
                };
                newCharacter = getChildByName("mcDuddies");
                newCharacter.getChildByName("txtCantidad").text = Utils.currency(value.duddies, Coins.Duddies, false);
                if (value.duddies != 0 && value.duddies <= Stats.currentTeam.duddies && value.level <= Stats.currentTeam.level)
                {
                    newCharacter.getChildByName("botComprar").enable = true;
                }
                else
                {
                    newCharacter.getChildByName("botComprar").enable = false;
                }
                newCharacter.getChildByName("botComprar").onRelease = delegate
                {
                    confirmarCompraVentaGC.buy(confirmarCompraVentaGC.Types.Cards, m_selected, Coins.Duddies, 20, null);
                };
            }
        }
        else if (m_selected < 0)
        {
            getChildByName("mcNiveles").enable = false;
            // Negating again recovers the pack id: -3 looks up pack 3.
            packDescriptor? byID2 = packDescriptor.getByID(-m_selected);
            if (byID2.HasValue)
            {
                packDescriptor value2 = byID2.Value;
                newCharacter newCharacter2 = getChildByName("mcNivelBloq");
                if (value2.level > Stats.currentTeam.level)
                {
                    newCharacter2.visible = true;
                    newCharacter2.getChildByName("txtNivel").text = string.Format(newLocalization.getTextByID(10142), value2.level);
                }
                else
                {
                    newCharacter2.visible = false;
                }
                getChildByName("mcImagenPack").visible = true;
                // The card viewer is hidden for packs and made visible again on the card
                // branch.
                getChildByName("mcCartaVisor").visible = false;
                // Uses the same "FPack" plus category texture as the pack slots.
                getChildByName("mcImagenPack").texture = (StreamingDaemon.getPackFile("Cartas").Load("FPack" + value2.category, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
                newCharacter2 = getChildByName("mcBitoons");
                newCharacter2.getChildByName("txtCantidad").text = Utils.currency(value2.bitoons, Coins.Bitoons, false);
                if (value2.bitoons != 0 && value2.bitoons <= Stats.currentTeam.bitoons && value2.level <= Stats.currentTeam.level)
                {
                    newCharacter2.getChildByName("botComprar").enable = true;
                }
                else
                {
                    newCharacter2.getChildByName("botComprar").enable = false;
                }
                newCharacter2.getChildByName("botComprar").onRelease = delegate
                {
                    // -m_selected turns the stored negative value back into the positive pack id
                    // for the purchase.
                    confirmarCompraVentaGC.buy(confirmarCompraVentaGC.Types.Packs, -m_selected, Coins.Bitoons, 1, null);
                };
                newCharacter2 = getChildByName("mcDuddies");
                newCharacter2.getChildByName("txtCantidad").text = Utils.currency(value2.duddies, Coins.Duddies, false);
                if (value2.duddies != 0 && value2.duddies <= Stats.currentTeam.duddies && value2.level <= Stats.currentTeam.level)
                {
                    newCharacter2.getChildByName("botComprar").enable = true;
                }
                else
                {
                    newCharacter2.getChildByName("botComprar").enable = false;
                }
                newCharacter2.getChildByName("botComprar").onRelease = delegate
                {
                    confirmarCompraVentaGC.buy(confirmarCompraVentaGC.Types.Packs, -m_selected, Coins.Duddies, 1, null);
                };
            }
        }
    }
}
