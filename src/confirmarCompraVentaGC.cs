/*
 * Confirmation popup for buying or selling one shop item, optionally in several units. The static
 * buy and sell entry points reach the single instance stored by onFrame0 and call _show. _show
 * picks a preview (card, pack, tattoo or 3D model), sets the unit price and sale value, wires the
 * quantity and accept buttons, and syncs the labels. On accept, the quantity is posted to a
 * purchase or sale web service; the reply updates the coin balances and then, by server object
 * type, the local inventory and open screens. m_unids, m_price and m_sellPrice are shared between
 * the button handlers and updatePrice.
 */
using System.Collections;
using System.Globalization;

using UnityEngine;

/// <summary>
/// Only one instance is used, reached through the static m_this, so onFrame0 must have run before
/// buy or sell is called.
/// </summary>
public class confirmarCompraVentaGC : newSprite {

  /// <summary>
  /// The ordinal of each value indexes the tipos array in the accept handler and offsets the
  /// category text ID, so reordering or inserting values changes both.
  /// </summary>
  public enum Types {
    Players,
    Equipation,
    Cards,
    Tatoos,
    Sneakers,
    Wristbands,
    Armbands,
    Packs
  }

  /// <summary>
  /// 3D object cloned for the preview; this popup owns it and destroys it in onHide.
  /// </summary>
  private GameObject m_current;

  /// <summary>
  /// Registers this instance for the static entry points, starts hidden and installs the cleanup
  /// that runs on hide.
  /// </summary>
  public void onFrame0() {

    m_this = this;

    this.visible = false;

    // Destroys the model cloned by the last _show so it is not left in the scene after the popup
    // closes, whether through accept, cancel or close.
    this.onHide = (_this) => {
      if(m_current != null) {
        Object.Destroy(m_current);
        m_current = null;
      }
    };
  }


  static private confirmarCompraVentaGC m_this;

  
  /// <summary>
  /// Unit price in the chosen coin; a purchase total is m_price times m_unids.
  /// </summary>
  private int     m_price;
  /// <summary>
  /// Per-unit sale value, kept as float and rounded only when multiplied by the quantity.
  /// </summary>
  private float   m_sellPrice;
  /// <summary>
  /// Selected quantity; the plus and minus handlers keep it between 1 and _max.
  /// </summary>
  private int     m_unids;
  /// <summary>
  /// Quantity saved before the sell-all check jumps to _max, restored when the check is cleared.
  /// </summary>
  private int     m_antUnids;

  /// <summary>
  /// Text nodes chosen in _show for the active layout, so updatePrice writes to the visible panel.
  /// </summary>
  private newCharacter m_precioTxt;
  private newCharacter m_cantidadTxt;

  /// <summary>
  /// Resets the quantity to 1, installs handlers that capture the arguments, fills preview, price
  /// and labels, and ends by syncing price and buttons.
  /// </summary>
  public void _show(Types _type, int _id, Coins _coin, int _max, GameObject _model, bool _compra) {

    this.m_unids = 1;

    this.visible = true;

    this.getChildByName("mcVelo").onRollOver = ((_this) => {});

    // The handler reads m_unids when clicked, so quantity changes made after the popup opened are
    // what gets sent.
    this.getChildByName("botAceptar").onRelease = ((_this) => {

      // The loading indicator is cleared further down, in each branch once its last request or
      // load finishes, or in the error handlers.
      mainGC.showLoading = true;

      WWWForm form = new WWWForm();

      form.AddField("equipo_id", Stats.teamID.ToString());
      form.AddField("unidades", this.m_unids);
      form.AddField("moneda", (int)_coin);
      // Maps the Types ordinal to a server object type: Players 1, Cards 5, Packs 9, every other
      // value 2. The same code picks the branch that handles the reply below.
      int[] tipos = new int[] { 1, 2, 5, 2, 2, 2, 2, 9};
      form.AddField("objeto_tipo", tipos[(int)_type]);

      // When a player is sold, _id is a model ID, so it is converted to the team's own player id;
      // purchases send _id as given.
      if(tipos[(int)_type] == 1 && !_compra) {
        form.AddField("objeto_id", Stats.currentTeam.getPlayerByModelID(_id).id);
      } else {
        form.AddField("objeto_id", _id);
      }

      // The endpoint depends on _compra; the form carries team, quantity, coin and object.
      newWSDaemon.callWS(_compra ? "/tiendaWS/comprar.jsp" : "/tiendaWS/vender.jsp", (_resp) => {

        // The reply is split on ';' into a Hashtable whose values are read as strings below.
        Hashtable response = newWSDaemon.split(_resp, ';');

        // The credit is parsed with the invariant culture as a float and truncated, e.g. "120.75"
        // becomes 120; the loginInfo copy is kept in step with it.
        Stats.currentTeam.bitoons = (int)float.Parse((string)response["credito"], CultureInfo.InvariantCulture);
        Stats.currentTeam.duddies = int.Parse((string)response["puntos"]);
        Stats.loginInfo["bitoones"] = Stats.currentTeam.bitoons.ToString();

        if(cabeceraGC.instance != null) {
          cabeceraGC.instance.updateCoins();
        }

        if(tiendaGC.instance != null) {
          tiendaGC.instance.updateCoins();
        }

        // Only the branches for types 1, 5 and 9 and the clothing branch change local data; the
        // default just closes.
        switch(tipos[(int)_type]) {
          case 1:
            // A player change reloads the whole lineup and replaces Stats.currentTeam with the
            // parsed descriptor before the team renderers are rebuilt.
            newWSDaemon.callWS("/publicWS/datos_equipo_alineacion.jsp", (_resp2) => {

              teamDescriptor td = Stats.currentTeam;
              Stats.currentTeam = teamDescriptor.parseDescriptor(_resp2);
              Stats.currentTeam.fake = true;
              TeamRenderer.createTeam(Stats.currentTeam, false, () => {

                inicioGC.refreshPlayers();
                plantillaGC.refreshPlayers();
                equiparGC.refreshPlayers();

                if(tiendaGC.instance != null) {
                  moduloJugadoresGC modJug = tiendaGC.instance.getChildByName("mcContenedor.moduloJugadores") as moduloJugadoresGC;
                  if(modJug != null) {
                    modJug.updateSelected();
                  }
                }

                // The previous descriptor is released only after the screens have refreshed
                // against the new one.
                td.release();
                this.visible = false;

              }, 100);

              // Starts right after createTeam is called, without waiting for it to finish; cards
              // and then wardrobe are fetched in sequence, each parsed into the new
              // Stats.currentTeam.
              newWSDaemon.callWS("/publicWS/consultar_carta_equipo.jsp", (_resp3) => {

                teamDescriptor.parseCardsDescriptor(_resp3, Stats.currentTeam);

                newWSDaemon.callWS("/publicWS/consultar_armario_equipo.jsp", (_resp4) => {

                  teamDescriptor.parseInvetoryDescriptor(_resp4, Stats.currentTeam);
                  mainGC.showLoading = false;

                }, (_err, _msg) => {
                  
                  mainGC.showLoading = false;

                }, new string[]{ "equipo_id", Stats.currentTeam.id.ToString()});

              }, (_err, _msg) => {

                mainGC.showLoading = false;

              }, new string[]{ "equipo_id", Stats.currentTeam.id.ToString()});

            }, (_ret, _msg) => {

              mainGC.showLoading = false;

            }, new string[]{ "idEquipo", Stats.currentTeam.id.ToString() });
            break;
          // Clothing is updated locally by m_unids without asking the server for the new wardrobe.
          case 2:
            mainGC.showLoading = false;
            if(_compra) {
              Stats.currentTeam.addCloth(_id, this.m_unids);
            } else {
              Stats.currentTeam.extractCloth(_id, this.m_unids);
            }
            if(equiparGC.instance != null) {
              equiparGC.instance.getClothes();
              equiparGC.instance.updateItemsVisual();
            }
            this.visible = false;
            break;
          case 5:
            mainGC.showLoading = false;
            if(_compra) {
              Stats.currentTeam.addCard(_id, this.m_unids);
            } else {
              Stats.currentTeam.extractCard(_id, this.m_unids);
            }
            if(equiparGC.instance != null) {
              equiparGC.instance.refreshCards();
            }
            if(cartasGC.instance != null) {
              cartasGC.instance.refresh();
            }

            this.visible = false;
            break;
          // A pack purchase reply carries six card IDs, carta1 to carta6; each is stored for the
          // pack screen and added once to the team before that screen is loaded into the popup
          // container.
          case 9:
            if(_compra) {
              Debug.Log("_resp " + _resp);
              for(int i = 0; i < 6; ++i) {
                packCartasGC.m_cartas[i] = int.Parse((string)response["carta" + (i + 1)]);
                Stats.currentTeam.addCard(packCartasGC.m_cartas[i], 1);
              }
              if(equiparGC.instance != null) {
                equiparGC.instance.refreshCards();
              }
              if(cartasGC.instance != null) {
                cartasGC.instance.refresh();
              }
              newRoot.loadMovie("packCartas", (_this2) => {

                mainGC.showLoading = false;

              }, mainGC.mc_contenedorPopup);
            }
            this.visible = false;
            break;
          default:
            this.visible = false;
            break;
        }

      }, (_ret, _msg) => {
        // On any service error the error text is formatted into a message, and accepting it resets
        // the game.
        mainGC.showLoading = false;
        popupGC.instance.showPopup(popupGC.Mode.Aceptar, string.Format(newLocalization.getTextByID(10188), _ret), (_chr) => {
          mainGC.resetGame(true);
        });
      }, form);
    });


    newCharacter cancelar = this.getChildByName("botCancelar");


    // Shared by close and cancel; it only hides, and onHide then destroys the preview model.
    newCharacter.mouseEvent cerrar = (_this) => { this.visible = false; };

    this.getChildByName("botCerrar").onRelease = cerrar;
    cancelar.onRelease = cerrar;

    newCharacter mcPack = this.getChildByName("mcPack");
    newCharacter mcTatoo = this.getChildByName("mcTatoo");
    newCharacter mcCarta = this.getChildByName("mcCarta");
    newObject3DGC mcObjeto3d = this.getChildByName("mcObjeto3d") as newObject3DGC;
    
    // Filled by the type switches below and written to txtNombre afterwards; it stays empty when
    // the descriptor lookup fails.
    string nombre = string.Empty;

    // Sneakers show mcZapatillas and hide the armband shadow; every other type does the reverse.
    if(_type == Types.Sneakers) {
      this.getChildByName("mcZapatillas").visible = true;
      this.getChildByName("mcBrazaleteSombra").visible = false;
    } else {
      this.getChildByName("mcZapatillas").visible = false;
      this.getChildByName("mcBrazaleteSombra").visible = true;
    }

    // Sets up the 2D previews and their prices. For sneakers, wristbands and armbands with no
    // _model given, it instantiates the shop model into m_current; their prices are set in the
    // next switch.
    switch(_type) {
      case Types.Cards:

        mcPack.visible = false;
        mcObjeto3d.visible = false;
        mcTatoo.visible = false;
        mcCarta.userValue = _id;
        mcCarta.visible = true;

        cardDescriptor? cd = cardDescriptor.getByID(_id);
        if(cd != null) {
          nombre = newLocalization.getTextByID(22, cd.Value.image).ToUpper();
          this.m_price = _coin == Coins.Bitoons ? cd.Value.bitoons : cd.Value.duddies;
          // Sale value is a tenth of the duddies price when that is nonzero, else the bitoons
          // price: duddies 250 gives 25.0, duddies 0 with bitoons 40 gives 40.
          this.m_sellPrice = cd.Value.duddies != 0 ? cd.Value.duddies * 0.1f : cd.Value.bitoons;
        }
        break;

      case Types.Packs:

        mcObjeto3d.visible = false;
        mcTatoo.visible = false;
        mcCarta.visible = false;
        mcPack.visible = true;

        packDescriptor? pd = packDescriptor.getByID(_id);
        if(pd != null) {
          // Pack art is loaded from the "Cartas" pack file by the pack's category.
          mcPack.texture = StreamingDaemon.getPackFile("Cartas").Load("FPack" + pd.Value.category, typeof(Texture2D)) as Texture2D;
          this.m_price = _coin == Coins.Bitoons ? pd.Value.bitoons : pd.Value.duddies;
          this.m_sellPrice = pd.Value.duddies != 0 ? pd.Value.duddies * 0.1f : pd.Value.bitoons;
        }
        nombre = newLocalization.getTextByID(25, _id).ToUpper();
        break;

      case Types.Tatoos:

        mcObjeto3d.visible = false;
        mcCarta.visible = false;
        mcPack.visible = false;
        mcTatoo.visible = true;

        clothDescriptor? cd2 = clothDescriptor.getByID(_id);
        if(cd2 != null) {
          mcTatoo.texture = StreamingDaemon.getPackFile("Tattoes").Load("Ftattoo" + cd2.Value.texture, typeof(Texture2D)) as Texture2D;
          this.m_price = _coin == Coins.Bitoons ? cd2.Value.bitoons : cd2.Value.duddies;
          this.m_sellPrice = cd2.Value.duddies != 0 ? cd2.Value.duddies * 0.1f : cd2.Value.bitoons;
        }

        string nombreTatoo = newLocalization.getTextByID(11, _id).ToUpper();
        this.getChildByName("txtNombre").text = nombreTatoo;
        nombre = nombreTatoo;
        break;

      case Types.Sneakers:
        if(_model == null) {
          clothDescriptor? clo = clothDescriptor.getByID(_id);
          if(clo != null) {
            clothDescriptor cl = clo.Value;
            this.m_current = Object.Instantiate(StreamingDaemon.getPackFile("ModelsShop").Load("II_Shoes" + cl.model, typeof(GameObject))) as GameObject;
            this.m_current.renderer.material.mainTexture = StreamingDaemon.getPackFile("Shoes").Load("Shoes" + cl.model + "_" + cl.texture, typeof(Texture2D)) as Texture2D;
            this.m_current.renderer.material.color = new Color(0.31f, 0.31f, 0.31f);
          }
        }
        break;
      case Types.Wristbands:
        if(_model == null) {
          clothDescriptor? clo2 = clothDescriptor.getByID(_id);
          if(clo2 != null) {
            clothDescriptor cl = clo2.Value;
            this.m_current = Object.Instantiate(StreamingDaemon.getPackFile("ModelsShop").Load("II_Wristband", typeof(GameObject))) as GameObject;
            this.m_current.renderer.material.mainTexture = StreamingDaemon.getPackFile("Wristbands").Load("wristband" + cl.model + "_" + cl.texture, typeof(Texture2D)) as Texture2D;
            this.m_current.renderer.material.color = new Color(0.31f, 0.31f, 0.31f);
          }
        }
        break;
      case Types.Armbands:
        if(_model == null) {
          clothDescriptor? clo3 = clothDescriptor.getByID(_id);
          if(clo3 != null) {
            clothDescriptor cl = clo3.Value;
            this.m_current = Object.Instantiate(StreamingDaemon.getPackFile("ModelsShop").Load("II_Armband", typeof(GameObject))) as GameObject;
            this.m_current.renderer.material.mainTexture = StreamingDaemon.getPackFile("Armbands").Load("armband" + cl.model + "_" + cl.texture, typeof(Texture2D)) as Texture2D;
            this.m_current.renderer.material.color = new Color(0.31f, 0.31f, 0.31f);
          }
        }
        break;
      case Types.Players:
        
        break;
    }

    // Every 3D type shares mcObjeto3d. A supplied _model is cloned and the clone stored in
    // m_current, so onHide destroys the clone and not the caller's object.
    switch(_type) {
      case Types.Players:
      case Types.Sneakers:
      case Types.Wristbands:
      case Types.Armbands:
        // The animation is cleared before the object is swapped; players get an idle animation
        // again below.
        mcObjeto3d.play = null;

        if(_model != null) {
          this.m_current = mcObjeto3d.gameObject3d = Object.Instantiate(_model) as GameObject;
        } else {
          mcObjeto3d.gameObject3d = this.m_current;
        }

        mcObjeto3d.visible = true;
        mcCarta.visible = false;
        mcPack.visible = false;
        mcTatoo.visible = false;

        if(mcObjeto3d != null) {
          // Base placement for the 3D preview; the accessory cases below override scale, position
          // and rotation.
          mcObjeto3d.transform.localPosition = new Vector3(180.0f, -448.0f, 1.0f);
          mcObjeto3d.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
          mcObjeto3d.transform.localScale = new Vector3(130.0f, 130.0f, 130.0f);
        }

        switch(_type) {
          case Types.Players:
            playerModelDescriptor? pd = playerModelDescriptor.getByID(_id);
            if(pd != null) {
              this.m_price = _coin == Coins.Bitoons ? pd.Value.bitoons : pd.Value.duddies;
              this.m_sellPrice = pd.Value.duddies != 0 ? pd.Value.duddies * 0.1f : pd.Value.bitoons;
              nombre = pd.Value.nick.ToUpper();
            }
            // Random.value picks one of two idle animations with roughly equal chance.
            mcObjeto3d.play = Random.value > 0.5f ? "IdleRelax02" : "IdleRelax";
            break;
          case Types.Sneakers:
            mcObjeto3d.transform.localScale = new Vector3(500.0f, 500.0f, 500.1f);
            Vector3 po = mcObjeto3d.transform.localPosition;
            po.x = 223.0f;
            po.y = -435.0f;
            mcObjeto3d.transform.localPosition = po;
            mcObjeto3d.transform.localRotation = Quaternion.Euler(281, 171.0f, 18.0f);
            clothDescriptor? cd1 = clothDescriptor.getByID(_id);
            if(cd1 != null) {
              this.m_price = _coin == Coins.Bitoons ? cd1.Value.bitoons : cd1.Value.duddies;
              this.m_sellPrice = cd1.Value.duddies != 0 ? cd1.Value.duddies * 0.1f : cd1.Value.bitoons;
            }
            nombre = newLocalization.getTextByID(11, _id).ToUpper();
            break;
          case Types.Armbands:
            mcObjeto3d.transform.localScale = new Vector3(900.0f, 900.0f, 900.1f);
            Vector3 po1 = mcObjeto3d.transform.localPosition;
            po1.y = -258.0f;
            mcObjeto3d.transform.localPosition = po1;
            mcObjeto3d.transform.localRotation = Quaternion.Euler(296.0f, 46.0f, 123.5f);
            clothDescriptor? cd2 = clothDescriptor.getByID(_id);
            if(cd2 != null) {
              this.m_price = _coin == Coins.Bitoons ? cd2.Value.bitoons : cd2.Value.duddies;
              this.m_sellPrice = cd2.Value.duddies != 0 ? cd2.Value.duddies * 0.1f : cd2.Value.bitoons;
            }
            nombre = newLocalization.getTextByID(11, _id).ToUpper();
            break;
          case Types.Wristbands:
            mcObjeto3d.transform.localScale = new Vector3(1200.0f, 1200.0f, 1200.01f);
            Vector3 po2 = mcObjeto3d.transform.localPosition;
            po2.y = -258.0f;
            mcObjeto3d.transform.localPosition = po2;
            mcObjeto3d.transform.localRotation = Quaternion.Euler(293, 241.5f, 296.5f);
            clothDescriptor? cd3 = clothDescriptor.getByID(_id);
            if(cd3 != null) {
              this.m_price = _coin == Coins.Bitoons ? cd3.Value.bitoons : cd3.Value.duddies;
              this.m_sellPrice = cd3.Value.duddies != 0 ? cd3.Value.duddies * 0.1f : cd3.Value.bitoons;
            }
            nombre = newLocalization.getTextByID(11, _id).ToUpper();
            break;
        }

        break;
    }

    this.getChildByName("txtNombre").text = nombre;

    if(!_compra) {
      this.getChildByName("txtConfirma").text = newLocalization.getTextByID(10190);
      this.getChildByName("txtTextoIntroduccion").text = newLocalization.getTextByID(10191);
    } else {
      this.getChildByName("txtConfirma").text = newLocalization.getTextByID(10192);
      this.getChildByName("txtTextoIntroduccion").text = newLocalization.getTextByID(10193);
    }
    

    // Category text ID is 10147 plus the Types ordinal, e.g. Cards (2) gives 10149.
    this.getChildByName("txtCategoria").text = newLocalization.getTextByID(10147 + (int)_type);

    newCharacter mcCComp = this.getChildByName("mcCantidadCompra");
    newCharacter mcCVent = this.getChildByName("mcCantidadVenta");
    newCharacter mcPrecio = this.getChildByName("mcPrecio");



    // With a maximum of one there are no quantity controls; only the fixed price panel shows and
    // m_unids stays 1.
    if(_max == 1) {
      mcCComp.visible = false;
      mcCVent.visible = false;
      mcPrecio.visible = true;
      this.m_precioTxt = mcPrecio.getChildByName("txtPrecio");

    } else {

      mcPrecio.visible = false;

      if(_compra) {
        mcCVent.visible = false;
        mcCComp.visible = true;

        this.m_precioTxt = mcCComp.getChildByName("mcPrecio.txtPrecio");
        this.m_cantidadTxt = mcCComp.getChildByName("txtCantidad");
        // Minus starts disabled because the quantity starts at 1.
        mcCComp.getChildByName("botMenos").enable = false;

        mcCComp.getChildByName("botMenos").onRelease = ((_this) => {
          m_unids--;
          if(m_unids <= 1) {
            m_unids = 1;
          }
          updateMasMenosCompra(_max);
          updatePrice(_coin, true);
        });

        mcCComp.getChildByName("botMas").onRelease = ((_this) => {
          // Clamped at _max: with _max 5 and 5 selected, another press stays at 5.
          m_unids++;
          if(m_unids >= _max) {
            m_unids = _max;
          }
          updateMasMenosCompra(_max);
          updatePrice(_coin, true);
        });

      } else {
        mcCComp.visible = false;
        mcCVent.visible = true;

        this.m_precioTxt = mcCVent.getChildByName("mcPrecio.txtPrecio");
        this.m_cantidadTxt = mcCVent.getChildByName("txtCantidad");

        // The check starts false; the handler reads its userValue as a bool, jumping to _max when
        // true and restoring m_antUnids when false.
        mcCVent.getChildByName("botCheck").userValue = false;

        mcCVent.getChildByName("botCheck").onRelease = ((_this) => {

          if((bool)_this.userValue) {
            this.m_antUnids = m_unids;
            m_unids = _max;
            updateMasMenosVenta(_max);
          } else {
            m_unids= m_antUnids;
            updateMasMenosVenta(_max);
          }

          updatePrice(_coin, false);
        });

        mcCVent.getChildByName("botMenos").enable = false;

        mcCVent.getChildByName("botMenos").onRelease = ((_this) => {
          m_unids--;
          if(m_unids <= 1) {
            m_unids = 1;
          }
          updateMasMenosVenta(_max);
          updatePrice(_coin, false);
        });

        mcCVent.getChildByName("botMas").onRelease = ((_this) => {
          m_unids++;
          if(m_unids >= _max) {
            m_unids = _max;
          }
          updateMasMenosVenta(_max);
          updatePrice(_coin, false);
        });

      }
    }

    // Syncs the initial total, the accept button and both sets of quantity buttons, whichever
    // layout is showing.
    this.updatePrice(_coin, _compra);
    this.updateMasMenosCompra(_max);
    this.updateMasMenosVenta(_max);
  }

  /// <summary>
  /// Writes the quantity and total. A purchase total is integer m_price times m_unids; a sale total
  /// is m_sellPrice times m_unids rounded, e.g. 1.7 times 3 = 5.1 shows 5.
  /// </summary>
  private void updatePrice(Coins _coin, bool _compra) {
    if(this.m_cantidadTxt != null) {
      this.m_cantidadTxt.text = this.m_unids.ToString();
    }

    int pr;
    if(_compra) {
      pr = this.m_price * this.m_unids;
    } else {
      pr = Mathf.RoundToInt(this.m_sellPrice * this.m_unids);
    }

    if(this.m_precioTxt != null) {
          this.m_precioTxt.text = Utils.currency(pr, _coin, false);
      this.m_precioTxt.color = _coin == Coins.Bitoons ? Utils.ColorBitoons : Utils.ColorDuddies;
    }

    // Sales are always allowed; a purchase is allowed only if the balance in the chosen coin
    // covers the total. Price 30 times 4 units is 120, so a balance of 100 disables accept.
    if(!_compra || (_coin == Coins.Bitoons ? Stats.currentTeam.bitoons >= pr : Stats.currentTeam.duddies >= pr)) {
      this.getChildByName("botAceptar").enable = true;
    } else {
      this.getChildByName("botAceptar").enable = false;
    }
  }

  /// <summary>
  /// The default _max of 1 hides the quantity controls.
  /// </summary>
  static public void buy(Types _type, int _id, Coins _coin, int _max = 1, GameObject _model = null) {
    m_this._show(_type, _id, _coin, _max, _model, true);
  }

  /// <summary>
  /// The quantity limit is the amount owned: the matching card's count, 1 for a player, or
  /// otherwise the matching clothing item's count. Sales always use duddies.
  /// </summary>
  static public void sell(Types _type, int _id, int _max = 1, GameObject _model = null) {

    int val = 1;
    switch(_type) {
      case Types.Cards:
        val = Stats.currentTeam.cards.Find((_card) => { return _card.id == _id; }).count;
        break;

      case Types.Players:
        val = 1;
        break;

      default:
        val = Stats.currentTeam.clothes.Find((_cloth) => { return _cloth.id == _id; }).count;
        break;
    }

    m_this._show(_type, _id, Coins.Duddies, val, _model, false);
  }

  /// <summary>
  /// Enables both buttons, then disables them by bounds: both when _max is below 1, plus when at
  /// _max, minus when at 1.
  /// </summary>
  public void updateMasMenosCompra(int _max) {
    newCharacter mcCComp = this.getChildByName("mcCantidadCompra");

    mcCComp.getChildByName("botMenos").enable = true;
    mcCComp.getChildByName("botMas").enable = true;

    if(_max < 1) {
      mcCComp.getChildByName("botMenos").enable = false;
      mcCComp.getChildByName("botMas").enable = false;
    } else if(m_unids == _max) {
      mcCComp.getChildByName("botMenos").enable = true;
      mcCComp.getChildByName("botMas").enable = false;
    } else if(m_unids == 1) {
      mcCComp.getChildByName("botMenos").enable = false;
      mcCComp.getChildByName("botMas").enable = true;
    }
  }

  /// <summary>
  /// Same bounds as updateMasMenosCompra, applied to the sale panel's buttons.
  /// </summary>
  public void updateMasMenosVenta(int _max) {
    newCharacter mcCVent = this.getChildByName("mcCantidadVenta");

    mcCVent.getChildByName("botMenos").enable = true;
    mcCVent.getChildByName("botMas").enable = true;

    if(_max < 1) {
      mcCVent.getChildByName("botMenos").enable = false;
      mcCVent.getChildByName("botMas").enable = false;
    } else if(m_unids == _max) {
      mcCVent.getChildByName("botMenos").enable = true;
      mcCVent.getChildByName("botMas").enable = false;
    } else if(m_unids == 1) {
      mcCVent.getChildByName("botMenos").enable = false;
      mcCVent.getChildByName("botMas").enable = true;
    }
  }
}
