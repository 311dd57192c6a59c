/*
 * Runs the equipment screen, where the selected team player is dressed from the team's clothing
 * inventory and cards are listed and dropped. onFrame0 wires every button and drop target, sets up
 * a roster of five players, copies the team's clothes and its type-2 cards into local lists, and
 * shows the first clothing page. Drops on a player, a worn slot, the tab panel or the sell area go
 * through dropItemOnPlayer, ponerObjeto, dropItemOnPestanas or onDropVender. The clothing handlers
 * update the player's inUse slots and the inventory list, then redraw the slots and pages. The
 * static m_current index and the singleton instance are shared with other code. A changed player
 * is posted to the server when the selection changes or the screen unloads, and on unload the
 * clothing list is also written back to the team.
 */
using UnityEngine;
using System.Collections.Generic;

public class equiparGC : newSprite {

	/// <summary>
	/// Index of the selected player in Stats.currentTeam.players; onFrame0 reads it without
	/// resetting it, so the screen opens on the last selected player.
	/// </summary>
	public static int m_current;

	private newCharacter bot_CartasManager;
	private newCharacter bot_Equipacion;

	private newCharacter bot_PaginadorDerecho_Items;
	private newCharacter bot_PaginadorIzquierdo_Items;
	private newCharacter bot_PaginadorDerecho_Cards;
	private newCharacter bot_PaginadorIzquierdo_Cards;

	private newCharacter bot_PaginadorDerecho;
	private newCharacter bot_PaginadorIzquierdo;

	private newSprite mc_Pestanas;
	private newSprite mc_Items;
	private newSprite mc_Cartas;
	private newSprite mc_objetosUsados;
	private newSprite mc_Vender;
	
	/// <summary>
	/// Page counts and zero-based current pages for the card list (8 entries per page) and the
	/// clothing list (12 entries per page).
	/// </summary>
	private int m_pagTotalesCartas = 0;
	private int m_pageCartas = 0;
	private int m_pagTotalesItems = 0;
	private int m_pageItems = 0;

	/// <summary>
	/// Set through updatePlayer whenever a player's slots change, and cleared by sendPlayer; while
	/// it is set, switching the selection or unloading posts the last selected player.
	/// </summary>
	private bool player_changed = false;
	/// <summary>
	/// Index of the player whose pending changes are posted on the next selection change or unload.
	/// </summary>
	private int m_last_player_selected;

	/// <summary>
	/// Working copies of the team's type-2 cards and its clothes. The entries are the same
	/// itemDescriptor objects held by Stats.currentTeam, because their counts are changed in place,
	/// so count edits show in the team lists at once.
	/// </summary>
	private readonly List<teamDescriptor.itemDescriptor> m_managerCartas = new List<teamDescriptor.itemDescriptor>();
	private readonly List<teamDescriptor.itemDescriptor> m_listaClothes = new List<teamDescriptor.itemDescriptor>();

	/// <summary>
	/// Set by the onDrag handlers of inventory items and worn slots; Update clears it once dragging
	/// stops and reads it to size the sell area.
	/// </summary>
	public newCharacter itemDragged;

	private static equiparGC m_instance = null;

	public static equiparGC instance {
		get {
			return m_instance;
		}
	}

	/// <summary>
	/// Registers this object as the instance used by refreshPlayers; OnDestroy clears it, so that
	/// static call does nothing once the screen is gone.
	/// </summary>
	private void Awake() {
		m_instance = this;
	}

	public override void OnDestroy() {
		m_instance = null;
		base.OnDestroy();
	}

	/// <summary>
	/// Must run before every other method here, because it resolves every child reference and fills
	/// both lists; all later handlers assume these fields are set.
	/// </summary>
	public void onFrame0() {

		mainGC.showedWindow = this;
		mc_Pestanas = (newSprite)getChildByName("mcPestanas");
		mc_Items = (newSprite)getChildByName("mcPestanas.mcItems");
		mc_Cartas = (newSprite)getChildByName("mcPestanas.mcCartas");
		mc_objetosUsados = (newSprite)getChildByName("mc_objetosUsados");
		mc_Vender = (newSprite)getChildByName("mcVender");

		bot_CartasManager = getChildByName("mcPestanas.botCartasManager");
		bot_Equipacion = getChildByName("mcPestanas.botEquipacion");

		bot_PaginadorIzquierdo_Items = getChildByName("mcPestanas.mcItems.botPaginadorIzquierdo");
		bot_PaginadorDerecho_Items = getChildByName("mcPestanas.mcItems.botPaginadorDerecho");
		bot_PaginadorIzquierdo_Cards = getChildByName("mcPestanas.mcCartas.botPaginadorIzquierdo");
		bot_PaginadorDerecho_Cards = getChildByName("mcPestanas.mcCartas.botPaginadorDerecho");

		// The card-manager button switches to the card tab and the equipment button switches back;
		// the clothing tab starts selected, so its own button starts disabled.
		bot_CartasManager.onRelease = delegate(newCharacter _this) {  showItems(false); }; 
		bot_Equipacion.onRelease = delegate(newCharacter _this) { showItems(); }; 

		bot_Equipacion.enable = false;

		// Each paging button moves the page, then recomputes which buttons are enabled;
		// updateItemsVisual pulls an overflowing item page back, but the card view does not, so
		// the disabled buttons are what keep m_pageCartas in range.
		bot_PaginadorIzquierdo_Items.onRelease = delegate(newCharacter _this) { m_pageItems--; updateControlsPageItems(); updateItemsVisual(); };
		bot_PaginadorDerecho_Items.onRelease = delegate(newCharacter _this) { m_pageItems++; updateControlsPageItems(); updateItemsVisual(); };
		bot_PaginadorIzquierdo_Cards.onRelease = delegate(newCharacter _this) { m_pageCartas--; updateControlsPageCards(); updateCartasVisual(); };
		bot_PaginadorDerecho_Cards.onRelease = delegate(newCharacter _this) { m_pageCartas++; updateControlsPageCards(); updateCartasVisual(); };

		bot_PaginadorIzquierdo_Cards.enable = false;
		bot_PaginadorDerecho_Cards.enable = false;

		// Inventory objects sit three levels below mc_Pestanas, so this test lets only worn-slot
		// objects through. Their names are mcObjeto plus the slot index, and Substring(8) skips
		// those eight letters: mcObjeto4 gives slot 4.
		mc_Pestanas.onDrop = delegate (newCharacter _dest, newCharacter _source) {
			if(_source.parent.parent.parent != mc_Pestanas){
				dropItemOnPestanas((int)_source.userValue, int.Parse(_source.name.Substring(8)));
			}
		};

		mc_Vender.onDrop = onDropVender;

		getClothes();
		getCards();

		playerGC player = (playerGC)getChildByName("mcJugadorSeleccionado");
		// The large view's userValue holds the selected index; the talent popup's unload handler
		// sets it to null and back to m_current.
		player.userValue = m_current;
		m_last_player_selected = m_current;

		player.onShowToolTip = null;

		mc_Pestanas.gotoAndStop(0);

		getChildByName("mcPuntosTalento.txtPuntosTalento").text = Stats.currentTeam.talPoints.ToString();

		getChildByName("mcPuntosTalento.botAsignarTalento").onPress = delegate(newCharacter _this) {

			newRoot.loadMovie("asignarTalento", delegate(newCharacter _this2) {

				_this2.onUnload = delegate (newCharacter _this3) {
					player.userValue = null;
					player.userValue = m_current;
				};

			}, mainGC.mc_contenedorPopup);	
		};
		
		Vector3 v3_playerPos = player.transform.position;
		v3_playerPos.z = 0f;
		player.transform.position = v3_playerPos;

		newObject3DGC plyr = (newObject3DGC)player.getChildByName("mcImagenJugador");
		// The large view gets its own instantiated copy of the player's model at scale 150, while
		// roster entries use scale 50.
		plyr.gameObject3d = (GameObject)Instantiate(Stats.currentTeam.players[m_current].gameObject);
		plyr.transform.localScale = Vector3.one * 150f;
		plyr.play = Random.value>0.5f ? "IdleRelax02" : "IdleRelax";

		updatePlayerPage();
		getChildByName("mcPlantilla.botPaginadorIzquierda").onRelease = delegate(newCharacter _this) { m_playerIdx--; updatePlayerPage(); };
		getChildByName("mcPlantilla.botPaginadorDerecha").onRelease = delegate(newCharacter _this) { m_playerIdx++; updatePlayerPage(); };

		// The grandparent of the dropped object tells an inventory item (mc_Items) from a card
		// (mc_Cartas); either way it is applied to the selected player.
		getChildByName("mcFondoJugador").onDrop = delegate (newCharacter _dest, newCharacter _source) {
			if (_source.parent.parent == mc_Items) {
				dropItemOnPlayer((int)_source.userValue, m_current);
			} else if (_source.parent.parent == mc_Cartas) {
				dropCardOnPlayer((int)_source.userValue, m_current);
			}
		};

		// On unload, the local clothing list replaces the team's, and the last selected player is
		// posted only if its slots have unsent changes.
		onUnload = delegate (newCharacter _this) {
			sendTeam();
			if (player_changed) {
				sendPlayer(m_last_player_selected, Stats.currentTeam.players[m_last_player_selected].id);
			}
		};

		// The slot drop handlers depend on which tab is visible, so they are built here after the
		// tab has been reset to frame 0.
		updateInUseSlots();

		updateItemsVisual();
		updateControlsPageItems();

	}

	/// <summary>
	/// Redraws every view of player _idPlayer after its slots have changed, and marks that player's
	/// changes as unsent.
	/// </summary>
	public void updatePlayer(int _idPlayer){

		// The value passes through null before m_current is assigned again, so the assignment
		// never repeats the previous value.
		getChildByName("mcJugadorSeleccionado").userValue = null;
		getChildByName("mcJugadorSeleccionado").userValue = m_current;

		// TeamRenderer calls back when it has updated the player; the callback gives a new model
		// copy to each roster entry that shows this player, and to the large view when this is the
		// selected player.
		TeamRenderer.updatePlayer(Stats.currentTeam, _idPlayer, delegate {

			for (int j = 0; j < 5; j++) {
				// Roster entry j shows player (j + m_playerIdx) mod the team size, the same
				// mapping updatePlayerPage uses.
				int jp = (j + m_playerIdx) % Stats.currentTeam.players.Length;

				if (jp == _idPlayer) {
					newObject3DGC plyr = (newObject3DGC)getChildByName("mcPlantilla.mcJugador3D" + j);
					plyr.gameObject3d = (GameObject)Instantiate(Stats.currentTeam.players[jp].gameObject);
					plyr.transform.localScale = Vector3.one * 50f;
				}

				if (_idPlayer == m_current) {
					newObject3DGC plyr = (newObject3DGC)getChildByName("mcJugadorSeleccionado.mcImagenJugador");
					plyr.gameObject3d = (GameObject)Instantiate(Stats.currentTeam.players[m_current].gameObject);
					plyr.transform.localScale = Vector3.one * 150f;
				}
			}
		});

		player_changed = true;
	}

	/// <summary>
	/// Rebuilds the drag and drop handlers of the seven worn slots of the large view from the item
	/// id in each slot's userValue, where 0 means empty.
	/// </summary>
	public void updateInUseSlots() {

		for (int iObject = 0; iObject < 7; iObject++) {
			newCharacter mcObjeto;
			
			mcObjeto = getChildByName("mcJugadorSeleccionado.mcObjetosUsados.mcObjeto" + iObject);

			if ((int)mcObjeto.userValue != 0) {
				// Slots 0 and 1 can never be dragged out; a filled slot from 2 up can be dragged
				// to the tab panel or to the sell area.
				if (iObject > 1) {
					mcObjeto.onDrag = delegate(ref newCharacter _this) {
						itemDragged = _this;
						Utils.activeRecursive(_this.transform.FindChild("mcPila").gameObject, false);
					};
				} else {
					mcObjeto.onDrag = null;
				}
			} else {
				mcObjeto.onDrag = null;
			}
			
			
			// A filled slot 0 or 1 accepts only cards, and only while the card tab is shown. Every
			// other slot takes any drop not coming from the card panel and passes its slot index,
			// parsed from its name, to dropItemOnSlot.
			if ((int)mcObjeto.userValue != 0 && iObject < 2) {
				
				if (mc_Cartas.visible) {
					mcObjeto.onDrop = delegate(newCharacter _dest, newCharacter _source) {
						dropCardOnSlot((int)_source.userValue, int.Parse(_dest.name.Substring(8)));
					};
				} else {
					mcObjeto.onDrop = null;
				}

				
			} else {
				mcObjeto.onDrop = delegate (newCharacter _dest, newCharacter _source) {
					if(_source.parent.parent != mc_Cartas){
						dropItemOnSlot((int)_source.userValue, int.Parse(_dest.name.Substring(8)), false);
					}
				};
			}
		}		
	}

	void Update() {
		if (!newRoot.isDragging && itemDragged != null) {
			onReleaseDrag();
		}

		// The sell area grows to 1.1 only while an inventory item is dragged; a worn item, whose
		// parent is mcObjetosUsados, leaves it at 1, matching onDropVender's refusal of worn
		// items.
		if (mc_Vender != null) {
			if (newRoot.isDragging) {
				if (itemDragged != null) {
					if (itemDragged.parent.name == "mcObjetosUsados") {
						mc_Vender.transform.localScale = new Vector3(1, 1, 1);
					} else {
						mc_Vender.transform.localScale = new Vector3(1.1f, 1.1f, 1);
					}
				}
			} else {
				mc_Vender.transform.localScale = new Vector3(1, 1, 1);
			}
		}

		
	}
	
	/// <summary>
	/// Player index shown by the first of the five roster entries.
	/// </summary>
	int m_playerIdx = 0;

	/// <summary>
	/// Wraps m_playerIdx around at either end, then maps the five entries modulo the team size:
	/// with 8 players and m_playerIdx 6 the entries show 6, 7, 0, 1, 2. With fewer than five
	/// players some indices repeat.
	/// </summary>
	void updatePlayerPage() {
		if (m_playerIdx > Stats.currentTeam.players.Length - 1) m_playerIdx = 0;
		if (m_playerIdx < 0) m_playerIdx = Stats.currentTeam.players.Length - 1;

		for (int i = 0; i < 5; i++) {

			playerGC player = (playerGC)getChildByName("mcPlantilla.mcJugador" + i);
			player.userValue = (i + m_playerIdx) % Stats.currentTeam.players.Length;

			// Picking a different player rebuilds the large view and the slots, posts the
			// previously selected player first if it has unsent changes, and then records the new
			// player as the last selected.
			player.onRelease = delegate(newCharacter _this) {
				if (m_current != (int)_this.userValue) {

					m_current = (int)_this.userValue;

					newObject3DGC plyr = (newObject3DGC)getChildByName("mcJugadorSeleccionado.mcImagenJugador");
					plyr.gameObject3d = (GameObject)Instantiate(Stats.currentTeam.players[m_current].gameObject);
					plyr.transform.localScale = Vector3.one * 150f;
					plyr.play = Random.value > 0.5f ? "IdleRelax02" : "IdleRelax";

					getChildByName("mcJugadorSeleccionado").userValue = m_current;

					updateInUseSlots();
					updateItemsVisual();
					updateControlsPageItems();

					if (player_changed) {
						sendPlayer(m_last_player_selected, Stats.currentTeam.players[m_last_player_selected].id);
					}

					m_last_player_selected = m_current;
				}
			};

			// Drops on a roster entry target the player index stored in that entry's userValue,
			// not the selected player.
			player.onDrop = delegate (newCharacter _dest, newCharacter _source) {
				if (_source.parent.parent == mc_Items) {
					dropItemOnPlayer((int)_source.userValue, (int)_dest.userValue);
				} else if (_source.parent.parent == mc_Cartas) {
					dropCardOnPlayer((int)_source.userValue, (int)_dest.userValue);
				}
			};

			newObject3DGC plyr3D = (newObject3DGC)getChildByName("mcPlantilla.mcJugador3D" + i);
			// Every page turn instantiates fresh model copies for all five entries.
			plyr3D.gameObject3d = (GameObject)Instantiate(Stats.currentTeam.players[(int)player.userValue].gameObject);
			plyr3D.transform.localScale = Vector3.one * 50f;
			plyr3D.play = Random.value>0.5f ? "IdleRelax02":"IdleRelax";

		}
	}

	/// <summary>
	/// Picks a slot by clothing type: type 0 uses slots 0–1, type 3 uses slots 2–3, type 2 uses
	/// slots 4–5 and type 1 uses slot 6. A _slot hint outside the type's range is turned into -1.
	/// An id with no clothDescriptor does nothing.
	/// </summary>
	void dropItemOnPlayer(int _idObject, int _idPlayer, int _slot = -1) {
		clothDescriptor? cd = clothDescriptor.getByID(_idObject);
		int currentSlot = _slot;

		if (cd != null) {

			if (currentSlot != -1) {
				switch (cd.Value.type) {
					case 0:
						if (currentSlot != 0 && currentSlot != 1) currentSlot = -1;
						break;
					case 3:
						if (currentSlot < 2 || currentSlot > 3) currentSlot = -1;
						break;
					case 2:
						if (currentSlot < 4 || currentSlot > 5) currentSlot = -1;
						break;
					case 1:
						if (currentSlot != 6) currentSlot = -1;
						break;
				}
			}


			// Without a valid hint the first empty slot of the pair is used. When both are full,
			// types 3 and 2 replace the first slot, while type 0 gets -1 and nothing is placed.
			// Example: a type 2 item with slot 4 filled and slot 5 empty goes to 5.
			if (currentSlot == -1) {
				switch (cd.Value.type) {

					case 0:
						if (Stats.currentTeam.players[_idPlayer].inUse[0] == 0) {
							currentSlot = 0;
						} else if (Stats.currentTeam.players[_idPlayer].inUse[1] == 0) {
							currentSlot = 1;
						} else {
							currentSlot = -1;
						}
						break;
					case 3:
						if (Stats.currentTeam.players[_idPlayer].inUse[2] == 0) {
							currentSlot = 2;
						} else if (Stats.currentTeam.players[_idPlayer].inUse[3] == 0) {
							currentSlot = 3;
						} else {
							currentSlot = 2;
						}
						break;
					case 2:
						if (Stats.currentTeam.players[_idPlayer].inUse[4] == 0) {
							currentSlot = 4;
						} else if (Stats.currentTeam.players[_idPlayer].inUse[5] == 0) {
							currentSlot = 5;
						} else {
							currentSlot = 4;
						}
						break;
					case 1:
						currentSlot = 6;
						break;
				}
			}


			if (currentSlot != -1) {
				// For slots 0 and 1, a popup with text 10081 is shown for each of the two slots
				// that is empty; accepting places the item in the currentSlot captured by the
				// callback, and cancelling changes nothing.
				if (currentSlot == 0 || currentSlot == 1){
					if (Stats.currentTeam.players[_idPlayer].inUse[0] == 0) {
						
						popupGC.instance.showPopup(popupGC.Mode.AceptarCancelar, newLocalization.getTextByID(10081), delegate(newCharacter _t1) {
							MyDebug.Log("Se pulso Aceptar");
							ponerObjeto(_idPlayer, currentSlot, _idObject, false);
							
						}, delegate(newCharacter _t2) {
							MyDebug.Log("Se pulso cancelar");
						});
					}

					
					if (Stats.currentTeam.players[_idPlayer].inUse[1] == 0) {
						
						popupGC.instance.showPopup(popupGC.Mode.AceptarCancelar, newLocalization.getTextByID(10081), delegate(newCharacter _t1) {
							MyDebug.Log("Se pulso Aceptar");
							ponerObjeto(_idPlayer, currentSlot, _idObject, false);
							
						}, delegate(newCharacter _t2) {
							MyDebug.Log("Se pulso cancelar");
						});
					}
				} else {

					// An occupied slot whose item has a limited number of uses that is already
					// partly spent needs confirmation; accepting passes inUse=true, so the worn
					// item is not returned to the inventory.
					if (Stats.currentTeam.players[_idPlayer].inUse[currentSlot] != 0) {
						
						clothDescriptor? cd2 = clothDescriptor.getByID(Stats.currentTeam.players[_idPlayer].inUse[currentSlot]);
						if (cd2.Value.usos > 0) {
							if (cd2.Value.usos != Stats.currentTeam.players[_idPlayer].inUseUses[currentSlot]) {
								popupGC.instance.showPopup(popupGC.Mode.AceptarCancelar, newLocalization.getTextByID(10199), delegate(newCharacter _t2) {
									MyDebug.Log("Se pulso aceptar");
									ponerObjeto(_idPlayer, currentSlot, _idObject, true);

								}, delegate(newCharacter _t2) {
									MyDebug.Log("Se pulso cancelar");
								});

							} else {
								ponerObjeto(_idPlayer, currentSlot, _idObject, false);
							}
						} else {
							ponerObjeto(_idPlayer, currentSlot, _idObject, false);
						}
					} else {
						ponerObjeto(_idPlayer, currentSlot, _idObject, false);
					}
					
				}

			}

		}


	}

	/// <summary>
	/// Equips _idObject in the given slot of player _idPlayer. Pass inUse true to discard the
	/// displaced item instead of returning it to the inventory.
	/// </summary>
	public void ponerObjeto(int _idPlayer, int slot, int _idObject, bool inUse = false) {
		MyDebug.Log(">>> ponerObjeto");

		clothDescriptor? cd = clothDescriptor.getByID(_idObject);
		MyDebug.Log(">>> ponerObjeto => cd.Value.usos => " + cd.Value.usos);
		
		// The displaced item's stats are removed before the new one is applied, and it goes back
		// to the inventory unless the caller chose to discard it.
		if (Stats.currentTeam.players[_idPlayer].inUse[slot] != 0) {
			if (!inUse) addItemToMyItems(Stats.currentTeam.players[_idPlayer].inUse[slot]);

			clothDescriptor? cdActual = clothDescriptor.getByID(Stats.currentTeam.players[_idPlayer].inUse[slot]);
			Stats.currentTeam.players[_idPlayer].aplicarObjeto(cdActual, true);

		}
		// The new item leaves the inventory: its count drops by one, or the entry is removed at
		// count 1.
		extractItemOfMyItems(_idObject);

		Stats.currentTeam.players[_idPlayer].inUse[slot] = _idObject;
		
		// The slot's remaining uses restart at the item's full usos, the value the partial-use
		// checks compare against.
		Stats.currentTeam.players[_idPlayer].inUseUses[slot] = cd.Value.usos;
		Stats.currentTeam.players[_idPlayer].aplicarObjeto(cd, false);

		updatePlayer(_idPlayer);
		// A player other than the selected one is posted at once, because the post on selection
		// change covers only the last selected player.
		if (_idPlayer != m_current) {
			sendPlayer(_idPlayer, Stats.currentTeam.players[_idPlayer].id);
			player_changed = true;
		}
		updateInUseSlots();
		updateItemsVisual();
		updateControlsPageItems();
	}


	/// <summary>
	/// Only card id 10003 acts here: if the player has something in slot 0 or 1, the quitarTatoo
	/// movie opens in the popup container.
	/// </summary>
	void dropCardOnPlayer(int _idObject, int _idPlayer, int _slot = -1) {

		bool hay_objetos_en_slot01 = Stats.currentTeam.players[_idPlayer].inUse[0] != 0 || Stats.currentTeam.players[_idPlayer].inUse[1] != 0;

		if (_idObject == 10003 && hay_objetos_en_slot01) { 
			
			newRoot.loadMovie("quitarTatoo", null, mainGC.mc_contenedorPopup);
		}

	}
	/// <summary>
	/// Runs the same test as dropCardOnPlayer, always on the selected player.
	/// </summary>
	void dropCardOnSlot(int _idObject, int _idPlayer) {

		bool hay_objetos_en_slot01 = Stats.currentTeam.players[m_current].inUse[0] != 0 || Stats.currentTeam.players[m_current].inUse[1] != 0;

		if (_idObject == 10003 && hay_objetos_en_slot01) {
			
			newRoot.loadMovie("quitarTatoo", null, mainGC.mc_contenedorPopup);
		}

	}

	/// <summary>
	/// The slot handlers pass _inventory false, so the slot index becomes the preferred slot for
	/// dropItemOnPlayer, which still checks it against the item's type.
	/// </summary>
	void dropItemOnSlot(int _idObject, int _idSlot, bool _inventory) {

		MyDebug.Log("");
		MyDebug.Log("dropItemOnSlot");

		if (_inventory) {
			MyDebug.Log("dropItemOnSlot => INVENTARIO ");
			clothDescriptor? cd = clothDescriptor.getByID(_idObject);

			Stats.currentTeam.players[m_current].aplicarObjeto(cd, false);
			addItemToMyItems(Stats.currentTeam.players[m_current].inUse[_idSlot]);
			Stats.currentTeam.players[m_current].inUse[_idSlot] = 0;
		} else {
			dropItemOnPlayer(_idObject, m_current, _idSlot);
		}

		// The redraw runs right away, even when dropItemOnPlayer is still waiting on a popup;
		// ponerObjeto redraws again after it is accepted.
		updateInUseSlots();
		updateItemsVisual();
		updateControlsPageItems();
	}

	void dropItemOnPestanas(int _idObject, int _idSlot) {
		clothDescriptor? cd = clothDescriptor.getByID(_idObject);
		Stats.currentTeam.players[m_current].aplicarObjeto(cd, true);
		
		// Returning a partly used item asks first; accepting clears the slot without adding it
		// back, so the spent item is lost. Stats are removed before the answer and applied again if
		// the popup is cancelled.
		if (cd.Value.usos > 0) {
			if (cd.Value.usos != Stats.currentTeam.players[m_current].inUseUses[_idSlot]) {
				popupGC.instance.showPopup(popupGC.Mode.AceptarCancelar, newLocalization.getTextByID(10199), delegate(newCharacter _t2) {
					MyDebug.Log("Se pulso aceptar");

					dropItemInUse(_idObject, _idSlot);
				}, delegate(newCharacter _t2) {
					MyDebug.Log("Se pulso cancelar");
					Stats.currentTeam.players[m_current].aplicarObjeto(cd, false);
				});
			} else {
				if (cd.Value.usos != 0) {
					addItemToMyItems(_idObject);
				}
				dropItemInUse(_idObject, _idSlot);
			}
		} else {
			// An item with usos below 0 goes back to the inventory; one with usos exactly 0 is
			// cleared from its slot without being returned.
			if (cd.Value.usos != 0) {
				addItemToMyItems(_idObject);
			}
			dropItemInUse(_idObject, _idSlot);
		}
	}
	/// <summary>
	/// Empties each visual slot whose userValue equals _idObject and clears inUse[_idSlot]; if no
	/// visual slot holds that id, the player's data is left unchanged, but the views are still
	/// refreshed.
	/// </summary>
	public void dropItemInUse(int _idObject, int _idSlot) {
		
		for (int iObject = 0; iObject < 7; iObject++) {

			newCharacter mcObjeto = getChildByName("mcJugadorSeleccionado.mcObjetosUsados.mcObjeto" + iObject);
				
			if ((int)mcObjeto.userValue == _idObject) {
				mcObjeto.userValue = 0;
				Stats.currentTeam.players[m_current].inUse[_idSlot] = 0;
			}
		}

		updatePlayer(m_current);
		updateInUseSlots();
		updateItemsVisual();
		updateControlsPageItems();
	}

	/// <summary>
	/// Passing true shows the clothing tab (frame 0) and false shows the card tab (frame 1). Each
	/// side disables its own tab button and the other side's paging buttons, then rebuilds the slot
	/// handlers, since filled slots 0 and 1 take drops only while cards are shown.
	/// </summary>
	public void showItems(bool b = true){

		if (b) {
			mc_Items.visible = true;
			bot_Equipacion.enable = false;
			bot_CartasManager.enable = true;
			mc_Pestanas.gotoAndStop(0);
			updateItemsVisual();

			bot_PaginadorIzquierdo_Cards.enable = false;
			bot_PaginadorDerecho_Cards.enable = false;

			mc_Cartas.visible = false;
			updateControlsPageItems();
		} else {
			mc_Cartas.visible = true;
			bot_Equipacion.enable = true;
			bot_CartasManager.enable = false;
			mc_Pestanas.gotoAndStop(1);
			updateCartasVisual();
			bot_PaginadorIzquierdo_Items.enable = false;
			bot_PaginadorDerecho_Items.enable = false;

			mc_Items.visible = false;
			updateControlsPageCards();
		}
		updateInUseSlots();
	}

	/// <summary>
	/// The page count is the ceiling of count/12: 25 items give 25/12 = 2, plus 1, which is 3
	/// pages; 24 items give 2 and 0 give 0. One page or none disables both buttons, and middle
	/// pages enable both.
	/// </summary>
	public void updateControlsPageItems() {

		if (m_listaClothes.Count % 12 == 0) m_pagTotalesItems = m_listaClothes.Count / 12;
		else m_pagTotalesItems = m_listaClothes.Count / 12 + 1;

		bot_PaginadorIzquierdo_Items.enable = true;
		bot_PaginadorDerecho_Items.enable = true;
		
		if (m_pagTotalesItems <= 1) {
			bot_PaginadorIzquierdo_Items.enable = false;
			bot_PaginadorDerecho_Items.enable = false;
		} else if ((m_pageItems + 1) == m_pagTotalesItems) {
			bot_PaginadorIzquierdo_Items.enable = true;
			bot_PaginadorDerecho_Items.enable = false;
		} else if (m_pageItems == 0) {
			bot_PaginadorIzquierdo_Items.enable = false;
			bot_PaginadorDerecho_Items.enable = true;
		}
	}
	/// <summary>
	/// Same rule with 8 cards per page: 17 cards give 17/8 = 2, plus 1, which is 3 pages.
	/// </summary>
	void updateControlsPageCards() {

		if (m_managerCartas.Count % 8 == 0) m_pagTotalesCartas = m_managerCartas.Count / 8;
		else m_pagTotalesCartas = m_managerCartas.Count / 8 + 1;
		
		bot_PaginadorIzquierdo_Cards.enable = true;
		bot_PaginadorDerecho_Cards.enable = true;
		
		if (m_pagTotalesCartas <= 1) {
			bot_PaginadorIzquierdo_Cards.enable = false;
			bot_PaginadorDerecho_Cards.enable = false;
		} else if ((m_pageCartas + 1) == m_pagTotalesCartas) {
			bot_PaginadorIzquierdo_Cards.enable = true;
			bot_PaginadorDerecho_Cards.enable = false;
		} else if (m_pageCartas == 0) {
			bot_PaginadorIzquierdo_Cards.enable = false;
			bot_PaginadorDerecho_Cards.enable = true;
		}
	}

	public void updateItemsVisual(){

		// When removals leave the page past the end, it moves to the last page: page 2 with 24
		// items becomes (24 - 1) / 12 = 1.
		if (m_pageItems > 0 && m_pageItems * 12 >= m_listaClothes.Count) m_pageItems = (m_listaClothes.Count - 1) / 12;

		for (int iItem = 0; iItem < 12; iItem++) {

			newCharacter mc_item = getChildByName("mcPestanas.mcItems.mcObjetoIndicador" + iItem);
			// Indicator i of page p shows list entry p*12 + i; indicators past the end hide both
			// their object and their counter.
			int index = m_pageItems * 12 + iItem;

			if (Stats.currentTeam != null) {
				objectGC _cobject = (objectGC)mc_item.getChildByName("mcObjeto");
				
				if (index < m_listaClothes.Count) {
					_cobject.visible = true;
					_cobject.userValue = m_listaClothes[index].id;
					
					counterGC _counter = (counterGC)mc_item.getChildByName("mcCounter");
					_counter.value = m_listaClothes[index].count;
					
					// Dragging an inventory item records it and hides its mcPila child.
					_cobject.onDrag = delegate(ref newCharacter _this) {
						itemDragged = _this;
						Utils.activeRecursive(_this.transform.FindChild("mcPila").gameObject, false);
					};
				} else {
					_cobject.visible = false;
					counterGC _counter = (counterGC)mc_item.getChildByName("mcCounter");
					_counter.visible = false;
				}
				
			}
		}
		updateInUseSlots();
		
	}
	void updateCartasVisual(){
		MyDebug.Log("");
		MyDebug.Log("updateCartasVisual()");

		for (int iItem = 0; iItem < 8; iItem++) {

			newCharacter mc_item = getChildByName("mcPestanas.mcCartas.mcCartaIndicador" + iItem);
			int index = m_pageCartas * 8 + iItem;

			if (Stats.currentTeam != null) {
				cardGC _cobject = (cardGC)mc_item.getChildByName("mcCarta");

				if (index < m_managerCartas.Count) {
					_cobject.visible = true;
					// Cards get a drag handler that records nothing, so itemDragged stays null and
					// the sell area keeps its size while a card is dragged.
					_cobject.onDrag = delegate(ref newCharacter _this) {
					};
					_cobject.userValue = m_managerCartas[index].id;
					
					counterGC _counter = (counterGC)mc_item.getChildByName("mcCounter");
					_counter.value = m_managerCartas[index].count;
					
				} else {
					_cobject.visible = false;
					counterGC _counter = (counterGC)mc_item.getChildByName("mcCounter");
					_counter.visible = false;
				}
				
			}
		}

	}

	/// <summary>
	/// Copies references to the team's clothing entries; with no team loaded the list is left as it
	/// was.
	/// </summary>
	public void getClothes() {
		if(Stats.currentTeam != null){
			m_listaClothes.Clear();
			
			for (int i = 0; i < Stats.currentTeam.clothes.Count; i++) {
				teamDescriptor.itemDescriptor td = Stats.currentTeam.clothes[i];


				m_listaClothes.Add(td);
			}
		}
	}
	/// <summary>
	/// Keeps only cards whose cardDescriptor has type 2; ids with no descriptor are skipped.
	/// </summary>
	public void getCards() {

		MyDebug.Log("getCards() => Stats.currentTeam.cards.Count => " + Stats.currentTeam.cards.Count);
		MyDebug.Log("getCards() => 1 m_managerCartas.Count => " + m_managerCartas.Count);

		if(Stats.currentTeam != null){
			m_managerCartas.Clear();
			for (int i = 0; i < Stats.currentTeam.cards.Count; i++) {
				teamDescriptor.itemDescriptor td = Stats.currentTeam.cards[i];

				cardDescriptor? cd = cardDescriptor.getByID(td.id);
				if (cd != null) {
					int type = cd.Value.type;
					if (type == 2) {
						m_managerCartas.Add(td);
					}

				}

			}
		}
		MyDebug.Log("getCards() => 2 m_managerCartas.Count => " + m_managerCartas.Count);
	}

	/// <summary>
	/// Increments the count of the entry with this id, or appends a new entry with count 1; the
	/// increment also shows in any team list holding the same entry object.
	/// </summary>
	public void addItemToMyItems(int id) {

		bool encontrado = false;

		foreach (teamDescriptor.itemDescriptor td in m_listaClothes) {
			if (td.id == id) {
				encontrado = true;
				td.count ++;
				break;
			}
		}

		if (!encontrado) {
			teamDescriptor.itemDescriptor new_td = new teamDescriptor.itemDescriptor();
			new_td.id = id;
			new_td.count = 1;

			m_listaClothes.Add(new_td);
		}
	}

	/// <summary>
	/// Decrements the first matching entry and removes it when its count is 1; an id not in the
	/// list is ignored.
	/// </summary>
	public void extractItemOfMyItems(int id) {

		for (int i = 0; i < m_listaClothes.Count; i++) {
			if (m_listaClothes[i].id == id) {

				if (m_listaClothes[i].count > 1) {
					m_listaClothes[i].count --;
				} else {
					m_listaClothes.RemoveAt(i);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Worn items cannot be sold: a drop from mcObjetosUsados only shows a notice with text 10180.
	/// A card is sold one at a time under the Cards type; clothing is sold under the sale type
	/// numbered its clothing type plus 3, and an unknown clothing id is ignored.
	/// </summary>
	public void onDropVender(newCharacter _this, newCharacter _source) {

		if (_source.parent.name == "mcObjetosUsados") {

			popupGC.instance.showPopup(popupGC.Mode.Aceptar, newLocalization.getTextByID(10180), null, delegate(newCharacter _t2) {
				MyDebug.Log("Se pulso aceptar");
			});
		} else {
			if (_source is cardGC) {
				confirmarCompraVentaGC.sell(confirmarCompraVentaGC.Types.Cards, (int)_source.userValue, 1, null);
			} else {
				clothDescriptor? cd = clothDescriptor.getByID((int)_source.userValue);
				if (cd != null) {
					confirmarCompraVentaGC.sell((confirmarCompraVentaGC.Types)(cd.Value.type + 3), (int)_source.userValue, 1, null);
				}
			}
		}
	}

	/// <summary>
	/// Makes no network call; it replaces the team's clothing list with the local one, which
	/// onUnload relies on to keep inventory changes.
	/// </summary>
	void sendTeam() {
		Stats.currentTeam.clothes.Clear();

		for (int id = 0; id < m_listaClothes.Count; id++) {
			Stats.currentTeam.clothes.Add(m_listaClothes[id]);
		}
	}
	
	/// <summary>
	/// Posts the seven slot ids of player numJugador, under server id m_jugador_id, to vestir.jsp,
	/// with the loading indicator shown until either callback runs. A failure shows text 10188 with
	/// the error code and resets the game when accepted.
	/// </summary>
	public void sendPlayer(int numJugador, int m_jugador_id) {

		mainGC.showLoading = true;

		WWWForm postData = new WWWForm();

		postData.AddField("jugador_id", m_jugador_id);
		
		// Maps each inUse index to its server field: 0 to slot7, 1 to slot6, 2 to slot2, 3 to
		// slot1, 4 to slot4, 5 to slot3 and 6 to slot5. Changing either order sends items to the
		// wrong fields.
		string[] slots = new string[] {"slot7", "slot6", "slot2", "slot1", "slot4", "slot3", "slot5"};

		for (int slot = 0; slot < 7; slot++) {
			postData.AddField(slots[slot], Stats.currentTeam.players[numJugador].inUse[slot]);
		}

		newWSDaemon.callWS("/publicWS/vestir.jsp", delegate(string _res) {

			
			MyDebug.Log(_res); 
			mainGC.showLoading = false;

		}, delegate(int _ret, string _msg) {
			mainGC.showLoading = false;
			popupGC.instance.showPopup(popupGC.Mode.Aceptar, string.Format(newLocalization.getTextByID(10188), _ret), delegate(newCharacter _chr) {
				mainGC.resetGame(true);
			}, null);

		}, postData);

		// player_changed is cleared as soon as the request is sent, before its result is known.
		player_changed = false;
	}

	/// <summary>
	/// Lets other code redraw the roster and the selected player without holding a reference; does
	/// nothing while no screen is loaded.
	/// </summary>
	public static void refreshPlayers() {
		if (instance != null) {
			instance.updatePlayerPage();
			instance.updatePlayer(m_current);
		}
	}

	/// <summary>
	/// Rebuilds the card list from the team; the card panel is redrawn only while it is visible,
	/// and showItems(false) redraws it on the next switch.
	/// </summary>
	public void refreshCards() {
		getCards();
		if (mc_Cartas.visible) {
			updateCartasVisual();
			updateControlsPageCards();
			updateInUseSlots();
		}
	}

	/// <summary>
	/// Besides redrawing, marks the selected player as changed through updatePlayer, so it is
	/// posted on the next selection change or unload.
	/// </summary>
	public void refreshALL() {
		updatePlayer(m_current);
		updateInUseSlots();
		updateItemsVisual();
		updateControlsPageItems();
	}

	void onReleaseDrag() {
		if (itemDragged != null) {
			itemDragged = null;
		}
	}
}
