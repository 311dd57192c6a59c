/*
 * Runs the clothing shop screen. onFrame0 binds three collection buttons whose handler filters
 * clothDescriptor.descriptors into m_objetos, wires the pager and triggers the first collection.
 * updatePage fills six item slots per page, choosing each icon by item type. updateSelected fills
 * the detail panel for m_selected with its modifiers, a type-specific preview and two buy buttons.
 * m_selected and m_objetos are the state these steps share, and the handlers call updatePage and
 * updateSelected again whenever the collection, page or selection changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class moduloEquipacionGC : newSprite
{
    /// <summary>
    /// Collection number compared with clothDescriptor.collection; it comes from the pressed
    /// button's userValue.
    /// </summary>
    private int m_currentCollection;

    /// <summary>
    /// Zero-based page of six items, clamped by updatePage to 0 through m_objetos.Length / 6.
    /// </summary>
    private int m_page;

    private clothDescriptor[] m_objetos;

    /// <summary>
    /// Counter clip looked up once here. onFrame0 hides it, and updateSelected shows it for items
    /// whose usos is not -1.
    /// </summary>
    private newSprite mc_pila;

    /// <summary>
    /// Id of the chosen item. updateSelected looks it up even when the item is not in the current
    /// list.
    /// </summary>
    private int m_selected = 278;

    public void onFrame0()
    {
        this.mc_pila = (getChildByName("mcPila") as newSprite);
        if (this.mc_pila != null)
        {
            this.mc_pila.visible = false;
        }
        for (int i = 0; i < 3; i++)
        {
            newCharacter newCharacter = getChildByName("mcColecciones.botColeccion" + i);
            // Buttons 0 and 1 carry collections 1 and 2, and button 2 carries 500, so the filter
            // below compares against these values rather than the button index.
            newCharacter.userValue = ((i >= 2) ? 500 : (i + 1));
            newCharacter.onRelease = delegate(newCharacter _this)
            {
                m_currentCollection = (int)_this.userValue;
                // The list is rebuilt on every press, even of the same collection, and paging
                // restarts at 0.
                List<clothDescriptor> list = new List<clothDescriptor>();
                foreach (KeyValuePair<int, clothDescriptor> descriptor in clothDescriptor.descriptors)
                {
                    // Only items of this collection with the lowest state bit set are listed.
                    if (descriptor.Value.collection == m_currentCollection && (descriptor.Value.state & 1) == 1)
                    {
                        list.Add(descriptor.Value);
                    }
                }
                m_objetos = list.ToArray();
                m_page = 0;
                updatePage();
            };
        }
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
        // Runs the first collection's handler so that m_objetos is filled before any paging or
        // selection refresh.
        getChildByName("mcColecciones.botColeccion0").onRelease(null);
    }

    private void updatePage()
    {
        // With 13 items the last page is 13 / 6 = 2; it shows only item 12 and hides the other
        // five slots.
        if (m_page <= 0)
        {
            m_page = 0;
            getChildByName("botPaginadorIzquierdo").enable = false;
        }
        else if (m_page > 0)
        {
            getChildByName("botPaginadorIzquierdo").enable = true;
        }
        if (m_page >= m_objetos.Length / 6)
        {
            m_page = m_objetos.Length / 6;
            getChildByName("botPaginadorDerecho").enable = false;
        }
        else if (m_page < m_objetos.Length / 6)
        {
            getChildByName("botPaginadorDerecho").enable = true;
        }
        selectionGroupGC selectionGroupGC = getChildByName("mcEquipaciones") as selectionGroupGC;
        selectionGroupGC.userValue = null;
        for (int i = 0; i < 6; i++)
        {
            // Slot i shows m_objetos[m_page * 6 + i]; slots past the end of the list are hidden.
            int num = m_page * 6 + i;
            selectableItemGC selectableItemGC = getChildByName("mcEquipaciones.mcEquipacion" + i) as selectableItemGC;
            selectableItemGC.stop();
            if (num < m_objetos.Length)
            {
                clothDescriptor clothDescriptor = m_objetos[num];
                MyDebug.Log("moduloEquipacionGC => obj.usos => " + clothDescriptor.usos);
                // A usos of -1 hides the slot's counter; any other value shows it.
                if (clothDescriptor.usos != -1)
                {
                    selectableItemGC.showPila(true);
                }
                else
                {
                    selectableItemGC.showPila(false);
                }
                // The type selects the pack and the icon name. Type 0 uses only the texture, types
                // 1 to 3 join model and texture with an underscore, and any other type leaves face
                // as it was.
                switch (clothDescriptor.type)
                {
                    case 0:
                        selectableItemGC.face = (StreamingDaemon.getPackFile("Tattoes").Load("Itattoo" + clothDescriptor.texture, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
                        break;
                    case 1:
                        selectableItemGC.face = (StreamingDaemon.getPackFile("Shoes").Load("IShoes" + clothDescriptor.model + "_" + clothDescriptor.texture, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
                        break;
                    case 2:
                        selectableItemGC.face = (StreamingDaemon.getPackFile("Wristbands").Load("Iwristband" + clothDescriptor.model + "_" + clothDescriptor.texture, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
                        break;
                    case 3:
                        selectableItemGC.face = (StreamingDaemon.getPackFile("Armbands").Load("Iarmband" + clothDescriptor.model + "_" + clothDescriptor.texture, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
                        break;
                }
                selectableItemGC.level = clothDescriptor.level;
                selectableItemGC.userValue = clothDescriptor.id;
                newCharacter newCharacter = selectableItemGC.getChildByName("mcDetalles");
                // Type names are consecutive text ids from 10150, so type 2 reads text 10152; item
                // names come from group 11 keyed by item id.
                newCharacter.getChildByName("txtTipo").text = newLocalization.getTextByID(10150 + clothDescriptor.type);
                newCharacter.getChildByName("txtNombre").text = newLocalization.getTextByID(11, clothDescriptor.id).ToUpper();
                newCharacter.getChildByName("txtBitoons").text = Utils.currency(clothDescriptor.bitoons, Coins.Bitoons, false);
                newCharacter.getChildByName("txtDuddies").text = Utils.currency(clothDescriptor.duddies, Coins.Duddies, false);
                // The handler acts only when a different item is pressed. m_selected lives in a
                // field, so the selection survives page and collection changes.
                selectableItemGC.onRelease = delegate(newCharacter _this)
                {
                    if (m_selected != (int)_this.userValue)
                    {
                        m_selected = (int)_this.userValue;
                        updateSelected();
                    }
                };
                // Replays the release for the slot holding the current selection. Because the ids
                // match, the handler does not refresh, and the call after the loop does.
                if (clothDescriptor.id == m_selected)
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
        // Always refreshes the panel, so it keeps showing m_selected even when that item is on
        // another page or in another collection.
        updateSelected();
    }

    /// <summary>
    /// When m_selected has no descriptor, nothing on the panel changes.
    /// </summary>
    private void updateSelected()
    {
        clothDescriptor? byID = clothDescriptor.getByID(m_selected);
        if (byID.HasValue)
        {
            clothDescriptor dat = byID.Value;
            newCharacter newCharacter = getChildByName("mcNivelBloq");
            // The lock overlay appears only when the item level is above the team level and is
            // filled through format text 10142.
            if (dat.level > Stats.currentTeam.level)
            {
                newCharacter.visible = true;
                newCharacter.getChildByName("txtNivel").text = string.Format(newLocalization.getTextByID(10142), dat.level);
            }
            else
            {
                newCharacter.visible = false;
            }
            getChildByName("mcNivel").userValue = dat.level;
            getChildByName("txtTipo").text = newLocalization.getTextByID(10150 + dat.type);
            getChildByName("txtNombre").text = newLocalization.getTextByID(11, dat.id).ToUpper();
            getChildByName("txtDescripcion").text = newLocalization.getTextByID(12, dat.id);
            // The four indicator rows read dat.modifiers[0] through [3], so each descriptor needs
            // at least four modifiers.
            for (int i = 0; i < 4; i++)
            {
                newCharacter = getChildByName("mcIndicadorHabilidad" + i);
                clothDescriptor.Modifier modifier = dat.modifiers[i];
                // A modifier property of 0 hides its row.
                if (modifier.property != 0)
                {
                    newCharacter.visible = true;
                    newCharacter.getChildByName("txtIndicador").text = tooltipObjetoGC.getValor(modifier.modifier, modifier.value);
                    newCharacter.getChildByName("txtHabilidad").text = tooltipObjetoGC.getPropiedad(modifier.property);
                    // Green shows for a value >= 0 and red for a value <= 0, so 5 shows green, -3
                    // shows red and 0 shows both.
                    newCharacter.getChildByName("mcIndicadorVerde").visible = (modifier.value >= 0);
                    newCharacter.getChildByName("mcIndicadorRojo").visible = (modifier.value <= 0);
                }
                else
                {
                    newCharacter.visible = false;
                }
            }
            newCharacter = getChildByName("mcTatooContainer");
            // Type 0 shows a flat texture in the container and hides the 3D view. Types 1 to 3
            // hide the container and instantiate a model from the ModelsShop pack into
            // mcImagenObjeto, each type with its own scale, height and rotation.
            switch (dat.type)
            {
                case 0:
                    getChildByName("mcImagenObjeto").visible = false;
                    newCharacter.texture = (StreamingDaemon.getPackFile("Tattoes").Load("Ftattoo" + dat.texture, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
                    newCharacter.visible = true;
                    break;
                case 1:
                    newCharacter.visible = false;
                    {
                        // Type 1 picks its model by model number, while types 2 and 3 each use a
                        // single model; in all three cases the model and texture pair picks the
                        // texture.
                        UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(StreamingDaemon.getPackFile("ModelsShop").Load("II_Shoes" + dat.model, typeof(UnityEngine.GameObject))) as UnityEngine.GameObject;
                        UnityEngine.Material[] materials = gameObject.renderer.materials;
                        // Every material of this model gets the same texture and the same grey
                        // tint.
                        foreach (UnityEngine.Material material in materials)
                        {
                            material.mainTexture = (StreamingDaemon.getPackFile("Shoes").Load("Shoes" + dat.model + "_" + dat.texture, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
                            material.color = new UnityEngine.Color(0.31f, 0.31f, 0.31f);
                        }
                        newObject3DGC newObject3DGC = getChildByName("mcImagenObjeto") as newObject3DGC;
                        newObject3DGC.gameObject3d = gameObject;
                        newObject3DGC.transform.localScale = new UnityEngine.Vector3(500f, 500f, 500.1f);
                        // localPosition returns a copy, so y is changed on the copy and written
                        // back; x and z keep their current values.
                        UnityEngine.Vector3 localPosition = newObject3DGC.transform.localPosition;
                        localPosition.y = 300f;
                        newObject3DGC.transform.localPosition = localPosition;
                        newObject3DGC.transform.localRotation = UnityEngine.Quaternion.Euler(281f, 171f, 18f);
                        break;
                    }
                case 2:
                    newCharacter.visible = false;
                    {
                        UnityEngine.GameObject gameObject2 = UnityEngine.Object.Instantiate(StreamingDaemon.getPackFile("ModelsShop").Load("II_Wristband", typeof(UnityEngine.GameObject))) as UnityEngine.GameObject;
                        gameObject2.renderer.material.mainTexture = (StreamingDaemon.getPackFile("Wristbands").Load("wristband" + dat.model + "_" + dat.texture, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
                        gameObject2.renderer.material.color = new UnityEngine.Color(0.31f, 0.31f, 0.31f);
                        newObject3DGC newObject3DGC2 = getChildByName("mcImagenObjeto") as newObject3DGC;
                        newObject3DGC2.gameObject3d = gameObject2;
                        newObject3DGC2.transform.localScale = new UnityEngine.Vector3(1200f, 1200f, 1200.01f);
                        UnityEngine.Vector3 localPosition2 = newObject3DGC2.transform.localPosition;
                        localPosition2.y = 390f;
                        newObject3DGC2.transform.localPosition = localPosition2;
                        newObject3DGC2.transform.localRotation = UnityEngine.Quaternion.Euler(293f, 241.5f, 296.5f);
                        break;
                    }
                case 3:
                    newCharacter.visible = false;
                    {
                        UnityEngine.GameObject gameObject3 = UnityEngine.Object.Instantiate(StreamingDaemon.getPackFile("ModelsShop").Load("II_Armband", typeof(UnityEngine.GameObject))) as UnityEngine.GameObject;
                        gameObject3.renderer.material.mainTexture = (StreamingDaemon.getPackFile("Armbands").Load("armband" + dat.model + "_" + dat.texture, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
                        gameObject3.renderer.material.color = new UnityEngine.Color(0.31f, 0.31f, 0.31f);
                        newObject3DGC newObject3DGC3 = getChildByName("mcImagenObjeto") as newObject3DGC;
                        newObject3DGC3.gameObject3d = gameObject3;
                        newObject3DGC3.transform.localScale = new UnityEngine.Vector3(900f, 900f, 900.1f);
                        UnityEngine.Vector3 localPosition3 = newObject3DGC3.transform.localPosition;
                        localPosition3.y = 390f;
                        newObject3DGC3.transform.localPosition = localPosition3;
                        newObject3DGC3.transform.localRotation = UnityEngine.Quaternion.Euler(296f, 46f, 123.5f);
                        break;
                    }
            }
            newCharacter = getChildByName("mcBitoons");
            newCharacter.getChildByName("txtCantidad").text = Utils.currency(dat.bitoons, Coins.Bitoons, false);
            // Buying in a currency needs a nonzero price in it, enough funds and the required team
            // level.
            if (dat.bitoons != 0 && dat.bitoons <= Stats.currentTeam.bitoons && dat.level <= Stats.currentTeam.level)
            {
                newCharacter.getChildByName("botComprar").enable = true;
            }
            else
            {
                newCharacter.getChildByName("botComprar").enable = false;
            }
            newCharacter.getChildByName("botComprar").onRelease = delegate
            {
                // The purchase type is the item type plus 3, so type 2 passes (Types)5. dat comes
                // from this call, while m_selected and the preview object are read at the moment
                // of the press.
                confirmarCompraVentaGC.buy((confirmarCompraVentaGC.Types)(dat.type + 3), m_selected, Coins.Bitoons, 20, (getChildByName("mcImagenObjeto") as newObject3DGC).gameObject3d);
            };
            newCharacter = getChildByName("mcDuddies");
            newCharacter.getChildByName("txtCantidad").text = Utils.currency(dat.duddies, Coins.Duddies, false);
            if (dat.duddies != 0 && dat.duddies <= Stats.currentTeam.duddies && dat.level <= Stats.currentTeam.level)
            {
                newCharacter.getChildByName("botComprar").enable = true;
            }
            else
            {
                newCharacter.getChildByName("botComprar").enable = false;
            }
            newCharacter.getChildByName("botComprar").onRelease = delegate
            {
                confirmarCompraVentaGC.buy((confirmarCompraVentaGC.Types)(dat.type + 3), m_selected, Coins.Duddies, 20, (getChildByName("mcImagenObjeto") as newObject3DGC).gameObject3d);
            };
            MyDebug.Log("obj.Value.usos => " + byID.Value.usos);
            // Limited items show usos as text in the counter clip; -1 hides it.
            if (byID.Value.usos != -1)
            {
                mc_pila.visible = true;
                newCharacter newCharacter2 = mc_pila.getChildByName("txtDuracion");
                clothDescriptor value = byID.Value;
                newCharacter2.text = value.usos.ToString();
            }
            else
            {
                mc_pila.visible = false;
            }
        }
    }
}
