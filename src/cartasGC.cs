/*
 * Drives the card-deck screen: a paged, filterable grid of the team's owned cards, plus four
 * quarters of three card slots each, edited by drag and drop. A drag records its source in
 * m_fromSlot, which is -1 for the grid and 0–11 for a slot. The drop handlers read it to decide
 * between moving a grid card into a slot, swapping two slots, returning a slot card to the grid,
 * or selling. Every edit goes straight into Stats.currentTeam and is then redrawn through
 * updateMazo and updateQuarters. onFrame0 must run before any drag or paging, and outside
 * half-time unloading the screen posts the slot layout to the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cartasGC : newSprite
{
	private newCharacter bot_PaginadorDerecho;
	private newCharacter bot_PaginadorIzquierdo;
	/// <summary>
	/// Written by both filtrarMisCartas (as the last page index) and updateControlsPage (as the
	/// page count); updateMazo always ends in updateControlsPage, so the paging buttons see the
	/// count.
	/// </summary>
	private int m_pagTotales;
	/// <summary>
	/// Zero-based page of the owned grid; only filtrarMisCartas clamps it, so doPage depends on the
	/// paging buttons being disabled at the ends.
	/// </summary>
	private int m_page;
	private newCharacter mc_Vender;
	private comboGC mc_comboFiltroCartas;
	/// <summary>
	/// Owned cards that pass the current filter, in team order; the grid shows a window of
	/// m_maxMisCartas of them.
	/// </summary>
	private readonly List<teamDescriptor.itemDescriptor> m_filtroCartas = new List<teamDescriptor.itemDescriptor>();
	private readonly string[] m_textosFiltroCartas = new string[6];
	/// <summary>
	/// Grid cells per page; onFrame0 lowers it to the number of consecutive mcCartaN children
	/// found.
	/// </summary>
	private int m_maxMisCartas = 12;
	private newCharacter m_mazoDrop;
	private newCharacter m_mazo;
	/// <summary>
	/// Source of the drag in progress: -1 when it started in the owned grid, otherwise the slot
	/// index (quarter * 3 + position).
	/// </summary>
	private int m_fromSlot = -1;

	/// <summary>
	/// One flag per slot, set to 1 when a used card is cleared from that slot during half-time;
	/// allocated in onFrame0.
	/// </summary>
	public byte[] changedCards;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so instance is null whenever no deck screen exists.
	/// </summary>
	private static cartasGC m_instance;

	public static cartasGC instance
	{
		get
		{
			return cartasGC.m_instance;
		}
	}

	private void Awake()
	{
		cartasGC.m_instance = this;
	}

	public override void OnDestroy()
	{
		cartasGC.m_instance = null;
		base.OnDestroy();
	}

	public void onFrame0()
	{
		this.changedCards = new byte[12];

		mainGC.showedWindow = this;
		this.m_mazo = base.getChildByName("mcMisCartas");
		this.m_mazoDrop = this.m_mazo.getChildByName("mcDropMisCartas");
		this.m_mazoDrop.onDrop = new newCharacter.dropEvent(this.onDropMazo);
		// Stops at the first missing mcCartaN: if only mcCarta0 to mcCarta7 exist, m_maxMisCartas
		// becomes 8; if all 12 exist, it stays 12.
		for (int cont = 0; cont < 12; cont++)
		{
			if (this.m_mazo.getChildByName("mcCarta" + cont) == null)
			{
				this.m_maxMisCartas = cont;
				break;
			}
		}
		this.mc_comboFiltroCartas = (this.m_mazo.getChildByName("mcFiltro") as comboGC);
		this.mc_Vender = base.getChildByName("mcVender");
		if (this.mc_Vender != null)
		{
			this.mc_Vender.onDrop = new newCharacter.dropEvent(this.onDropVender);
		}
		newCharacter newCharacter = base.getChildByName("mcCartaEntrenador");
		if (newCharacter != null)
		{
			newCharacter.visible = false;
		}
		this.bot_PaginadorIzquierdo = this.m_mazo.getChildByName("botPaginadorIzquierdo");
		this.bot_PaginadorDerecho = this.m_mazo.getChildByName("botPaginadorDerecho");
		this.bot_PaginadorIzquierdo.onRelease = delegate(newCharacter _this)
		{
			this.doPage(-1);
		};
		this.bot_PaginadorDerecho.onRelease = delegate(newCharacter _this)
		{
			this.doPage(1);
		};
		// The first page is shown, so left starts disabled; updateControlsPage re-evaluates both
		// buttons after the first updateMazo.
		this.bot_PaginadorIzquierdo.enable = false;
		if (this.mc_comboFiltroCartas != null)
		{
			// Entry 0 is the all-cards text and entries 1–5 take consecutive text IDs from 10028;
			// filtrarMisCartas reads the chosen index back as a power filter.
			for (int cont = 0; cont < 6; cont++)
			{
				if (cont == 0)
				{
					this.m_textosFiltroCartas[cont] = newLocalization.getTextByID(10017);
				}
				else
				{
					this.m_textosFiltroCartas[cont] = newLocalization.getTextByID(10028 + (cont - 1));
				}
			}
			this.mc_comboFiltroCartas.setCombo(this.m_textosFiltroCartas);
			this.mc_comboFiltroCartas.onValueChange = delegate(newCharacter _this)
			{
				this.updateMazo(true);
			};
		}

		// Only when no half-time screen exists does unloading save the slots.
		if (medioTiempoGC.instance == null)
		{
			base.onUnload = delegate(newCharacter _this)
			{
				this.sendSlotsCards();
			};
		}

		this.updateMazo(true);
		this.updateQuarters();
	}

	/// <summary>
	/// Cell i shows m_filtroCartas[m_page * m_maxMisCartas + i], so page 1 with 12 cells shows
	/// indices 12–23, and cells past the end are hidden. Paging passes false to reuse the existing
	/// filter list.
	/// </summary>
	private void updateMazo(bool _filter = true)
	{
		if (_filter)
		{
			this.filtrarMisCartas();
		}
		for (int i = 0; i < this.m_maxMisCartas; i++)
		{
			newCharacter newCharacter = this.m_mazo.getChildByName("mcCarta" + i);
			int index = this.m_page * this.m_maxMisCartas + i;
			cardGC cardGC = newCharacter.getChildByName("mcCarta") as cardGC;
			if (index < this.m_filtroCartas.Count)
			{
				newCharacter.visible = true;
				cardGC.onDrag = new newCharacter.dragEvent(this.onDragMazo);
				cardGC.onDrop = new newCharacter.dropEvent(this.onDropMazo);
				cardGC.userValue = this.m_filtroCartas[index].id;
				newCharacter mcCounter = newCharacter.getChildByName("mcCounter");
				// The counter appears only for stacks of two or more.
				if (this.m_filtroCartas[index].count > 1)
				{
					mcCounter.visible = true;
					mcCounter.getChildByName("txtCantidad").text = this.m_filtroCartas[index].count.ToString();
				}
				else
				{
					mcCounter.visible = false;
				}
			}
			else
			{
				newCharacter.visible = false;
			}
		}
		this.updateControlsPage();
	}

	/// <summary>
	/// Slot index is j * 3 + i, so quarter 2, position 1 is slot 7. Each drop zone keeps its slot
	/// index in userValue and each card widget keeps the card id in that slot; used cards are drawn
	/// gray.
	/// </summary>
	private void updateQuarters()
	{
		for (int j = 0; j < 4; j++)
		{
			newCharacter newCharacter = base.getChildByName("mcCuarto" + j);
			newCharacter.getChildByName("txtCuarto").text = string.Format(newLocalization.getTextByID(10093), j + 1);

			for (int i = 0; i < 3; i++)
			{
				cardGC cardGC = newCharacter.getChildByName("mcCarta" + i) as cardGC;

				newCharacter dropper = newCharacter.getChildByName("mcDrop" + i);
				dropper.userValue = i + j * 3;
				dropper.onDrop = new newCharacter.dropEvent(this.onDropQuartDroper);

				cardGC.onDrop = new newCharacter.dropEvent(this.onDropQuartCard);
				cardGC.color = Stats.currentTeam.cardsUsed[j * 3 + i] == 1 ? new newColor(Color.gray) : new newColor(Color.white);
				cardGC.userValue = Stats.currentTeam.cardSlots[j * 3 + i];
				cardGC.onDrag = new newCharacter.dragEvent(this.onDragQuart);
			}

			// The clear button stores its quarter's first slot; the handler returns all three slot
			// cards to the collection, then redraws both views.
			newCharacter botClear = newCharacter.getChildByName("botClear");
			botClear.userValue = j * 3;
			botClear.onRelease = delegate(newCharacter _this)
			{
				for (int i = 0; i < 3; i++)
				{
					Stats.currentTeam.addCard(Stats.currentTeam.removeCardSlot((int)_this.userValue + i), 1);
				}
				this.updateQuarters();
				this.updateMazo(true);
			};
		}
	}

	private void doPage(int _inc)
	{
		this.m_page += _inc;
		this.updateMazo(false);
	}

	/// <summary>
	/// A drop from the grid does nothing. A used slot card is flagged in changedCards, unmarked and
	/// removed from its slot without returning to the collection. An unused slot card goes back to
	/// the collection and both views are redrawn.
	/// </summary>
	public void onDropMazo(newCharacter _this, newCharacter _dragged)
	{
		if (this.m_fromSlot != -1)
		{
			if (Stats.currentTeam.cardsUsed[this.m_fromSlot] == 1)
			{
				this.changedCards[this.m_fromSlot] = 1;
				Stats.currentTeam.cardsUsed[this.m_fromSlot] = 0;
				Stats.currentTeam.removeCardSlot(this.m_fromSlot);
			}
			else
			{
				int id = Stats.currentTeam.removeCardSlot(this.m_fromSlot);
				Stats.currentTeam.addCard(id, 1);
				this.updateMazo(true);
				this.updateQuarters();
			}
		}
	}

	public void onDropQuartDroper(newCharacter _this, newCharacter _dragged)
	{
		int dropperIdx = (int)_this.userValue;

		if (_dragged is cardGC)
		{
			// A card id is passed only for a drag from the grid; a slot-to-slot drag passes -1
			// because onDropQuart moves the slot contents itself.
			this.onDropQuart(this.m_fromSlot, dropperIdx, this.m_fromSlot == -1 ? (int)_dragged.userValue : -1);
		}
	}

	public void onDropQuartCard(newCharacter _this, newCharacter _dragged)
	{
		// Maps the card to its sibling drop zone through the name's numeric suffix, e.g. mcCarta2
		// to mcDrop2, and reads the target slot from it.
		int dropperIdx = (int)_this.parent.getChildByName("mcDrop" + _this.name.Substring("mcCarta".Length)).userValue;

		if (_dragged is cardGC)
		{
			this.onDropQuart(this.m_fromSlot, dropperIdx, this.m_fromSlot == -1 ? (int)_dragged.userValue : -1);
		}
	}

	/// <summary>
	/// Puts a card into slot _to, either by swapping with slot _from or by taking card _id from the
	/// collection. All 12 slots are backed up first; if putCardSlot refuses, they are restored and
	/// a popup is shown, so the team's slots are never left half-changed.
	/// </summary>
	public void onDropQuart(int _from, int _to, int _id)
	{
		if (_from == _to)
		{
			return;
		}

		if (medioTiempoGC.instance != null)
		{
			// Slot 7 belongs to quarter 7 / 3 + 1 = 3, so drops there are ignored once
			// MatchManager.instance.quarter is 4.
			int opQuarter = _to / 3 + 1;

			if (MatchManager.instance.quarter > opQuarter)
			{
				return;
			}

			// Si estaban usadas, las marco reset
			if (_from != -1 && Stats.currentTeam.cardsUsed[_from] == 1)
			{
				changedCards[_from] = 1;
				Stats.currentTeam.cardsUsed[_from] = 0;
				Stats.currentTeam.removeCardSlot(_from);
				return;
			}

			// A used card in the target is flagged and removed, then normal placement continues.
			if (Stats.currentTeam.cardsUsed[_to] == 1)
			{
				changedCards[_to] = 1;
				Stats.currentTeam.cardsUsed[_to] = 0;
				Stats.currentTeam.removeCardSlot(_to);
			}
		}

		int[] backUpSlots = new int[12];
		for (int i = 0; i < 12; i++)
		{
			backUpSlots[i] = Stats.currentTeam.cardSlots[i];
		}

		if (_from != -1)
		{
			// Makes _from the higher index; both cards are taken out, then each goes into the
			// other's slot, and the second put is skipped if the first fails.
			if (_from < _to)
			{
				int tmp = _to;
				_to = _from;
				_from = tmp;
			}
			int removed1 = Stats.currentTeam.removeCardSlot(_from);
			int removed2 = Stats.currentTeam.removeCardSlot(_to);

			bool put1 = Stats.currentTeam.putCardSlot(removed2, _from);
			bool put2 = put1 && Stats.currentTeam.putCardSlot(removed1, _to);

			if (!put1 || !put2)
			{
				for (int i = 0; i < 12; i++)
				{
					Stats.currentTeam.cardSlots[i] = backUpSlots[i];
				}

				popupGC.instance.showPopup(popupGC.Mode.Aceptar, newLocalization.getTextByID(10205), null, null);

				return;
			}

			this.updateQuarters();
		}
		else
		{
			// The displaced slot card goes back to the collection and the dropped card leaves it,
			// both only after the put has succeeded.
			int tmp = Stats.currentTeam.removeCardSlot(_to);
			if (!Stats.currentTeam.putCardSlot(_id, _to))
			{
				for (int i = 0; i < 12; i++)
				{
					Stats.currentTeam.cardSlots[i] = backUpSlots[i];
				}

				popupGC.instance.showPopup(popupGC.Mode.Aceptar, newLocalization.getTextByID(10205), null, null);

				return;
			}

			Stats.currentTeam.extractCard(_id, 1);
			Stats.currentTeam.addCard(tmp, 1);

			this.updateMazo(true);
			this.updateQuarters();
		}
	}

	public void onDropVender(newCharacter _this, newCharacter _dragged)
	{
		if (this.m_fromSlot != -1)
		{
			// La has cogido de la hucha (para mandar reset, p.e.)
			popupGC.instance.showPopup(popupGC.Mode.Aceptar, newLocalization.getTextByID(10182), null, null);
		}
		else
		{
			// Only cards dragged from the grid are sold, one at a time.
			confirmarCompraVentaGC.sell(confirmarCompraVentaGC.Types.Cards, (int)_dragged.userValue, 1, null);
		}
	}

	/// <summary>
	/// Skips cards without a descriptor or of type 2. Filter 0 keeps all the rest, and filter n
	/// keeps power n - 1, so filter 3 keeps power 2.
	/// </summary>
	private void filtrarMisCartas()
	{
		int num = 0;
		if (this.mc_comboFiltroCartas != null)
		{
			num = (int)this.mc_comboFiltroCartas.userValue;
		}
		this.m_filtroCartas.Clear();
		if (num == 0)
		{
			for (int i = 0; i < Stats.currentTeam.cards.Count; i++)
			{
				cardDescriptor? current = cardDescriptor.getByID(Stats.currentTeam.cards[i].id);
				if (current != null)
				{
					int type = (int)current.Value.type;
					if (type != 2)
					{
						this.m_filtroCartas.Add(Stats.currentTeam.cards[i]);
					}
				}
			}
		}
		else
		{
			for (int i = 0; i < Stats.currentTeam.cards.Count; i++)
			{
				cardDescriptor? current = cardDescriptor.getByID(Stats.currentTeam.cards[i].id);
				if (current != null)
				{

					int type = (int)current.Value.type;
					if (type != 2)
					{
						if (current.Value.power == num - 1)
						{
							this.m_filtroCartas.Add(Stats.currentTeam.cards[i]);
						}
					}
				}
			}
		}
		// With 25 cards at 12 per page the last index is (25 - 1) / 12 = 2. With no cards, (0 - 1)
		// / 12 truncates to 0, so the page resets to 0.
		this.m_pagTotales = (this.m_filtroCartas.Count - 1) / this.m_maxMisCartas;
		if (this.m_page > this.m_pagTotales)
		{
			this.m_page = this.m_pagTotales;
		}
	}

	public void refresh()
	{
		this.updateMazo(true);
	}

	private void Update()
	{
		if (this.mc_Vender != null)
		{
			if (newRoot.isDragging && this.m_fromSlot == -1)
			{
				// The sell target grows by 10% only while a grid card is being dragged.
				this.mc_Vender.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
			}
			else
			{
				this.mc_Vender.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
	}

	/// <summary>
	/// Reads card ids from the slot widgets, so it reflects the last updateQuarters. It posts one
	/// field slot_q{quarter}_{position} (both 1-based) per id of 0 or more, and omits negative
	/// ones. A server error shows a popup whose confirm resets the game.
	/// </summary>
	private void sendSlotsCards()
	{
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("idEquipo", Stats.currentTeam.id.ToString());
		for (int i = 0; i < 4; i++)
		{
			newSprite newSprite = this.getChildByName("mcCuarto" + i) as newSprite;
			for (int j = 0; j < 3; j++)
			{
				cardGC cardGC = newSprite.getChildByName("mcCarta" + j) as cardGC;
				int num = (int)cardGC.userValue;
				if (num >= 0)
				{
					wWWForm.AddField("slot_q" + (i + 1) + "_" + (j + 1), num);
				}
			}
		}
		mainGC.showLoading = true;
		newWSDaemon.callWS("/publicWS/grabar_mazo.jsp", delegate(string _res)
		{
			MyDebug.Log(_res);
			mainGC.showLoading = false;
		}, delegate(int _ret, string _msg)
		{
			mainGC.showLoading = false;
			popupGC.instance.showPopup(popupGC.Mode.Aceptar, string.Format(newLocalization.getTextByID(10188), _ret), delegate(newCharacter _chr)
			{
				mainGC.resetGame(true);
			}, null);
		}, wWWForm);
	}

	public void updateControlsPage()
	{
		// Uses ceiling division: 25 cards at 12 per page gives 3 pages, 24 gives 2, and 0 gives 0.
		if (this.m_filtroCartas.Count % this.m_maxMisCartas == 0)
		{
			this.m_pagTotales = this.m_filtroCartas.Count / this.m_maxMisCartas;
		}
		else
		{
			this.m_pagTotales = this.m_filtroCartas.Count / this.m_maxMisCartas + 1;
		}
		this.bot_PaginadorIzquierdo.enable = true;
		this.bot_PaginadorDerecho.enable = true;
		// With one page or fewer both buttons are off; on the last page only left is on, on the
		// first only right, and on middle pages both stay on.
		if (this.m_pagTotales <= 1)
		{
			this.bot_PaginadorIzquierdo.enable = false;
			this.bot_PaginadorDerecho.enable = false;
		}
		else if (this.m_page + 1 == this.m_pagTotales)
		{
			this.bot_PaginadorIzquierdo.enable = true;
			this.bot_PaginadorDerecho.enable = false;
		}
		else if (this.m_page == 0)
		{
			this.bot_PaginadorIzquierdo.enable = false;
			this.bot_PaginadorDerecho.enable = true;
		}
	}

	private void onDragMazo(ref newCharacter _this)
	{
		this.m_fromSlot = -1;
	}

	private void onDragQuart(ref newCharacter _this)
	{
		// Uses the same suffix lookup as onDropQuartCard to record the source slot index.
		this.m_fromSlot = (int)_this.parent.getChildByName("mcDrop" + _this.name.Substring("mcCarta".Length)).userValue;
	}
}
