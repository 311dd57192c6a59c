/*
 * Drives the bottom HUD bar for the local team's three quarter cards, each player's three talents
 * and the timeout button. onFrame0 caches the card slots, builds every player's talent bar, labels
 * the indicators with the bound keys and registers this bar on the team descriptor. Update polls
 * the card, talent and timeout keys, and swaps which talent bar is visible when the controlled
 * player changes. A throw disables the slot's indicator before asking MatchManager for permission,
 * and doCard/doTalent animate the slot's mcVelo overlay to show the active time and the cooldown.
 */
using UnityEngine;
using System;

public class cartasTalentosGC:newSprite 
{
	static cartasTalentosGC m_instance;

	public static cartasTalentosGC instance
	{
		get{return m_instance;}
	}

	void Awake()
	{
		m_instance = this;
	}
	
	public override void OnDestroy()
	{
		m_instance = null;
		base.OnDestroy();
	}

	BasketPlayer m_oldMeOnControl;
	BasketPlayer m_oldYouOnControl;
	/// <summary>
	/// Indexes 0 to 2 hold the quarter card slots and index 3 holds mcSlot6; onFrame0 fills it, so
	/// every later method depends on that call having run.
	/// </summary>
	newCharacter[] acts = new newCharacter[4];

	/// <summary>
	/// Carries the bar, indicator and cooldown into the tween callbacks of doTalent through their
	/// untyped parameter.
	/// </summary>
	class talentDesc
	{
		public newCharacter barra;
		public newCharacter indicador;
		public float coolDown;

		public talentDesc(newCharacter _barra,newCharacter _indicador,float _coolDown)
		{
			barra = _barra;
			indicador = _indicador;
			coolDown = _coolDown;
		}
	}

	public void onFrame0()
	{
		for(int i = 0;i < 3;++i)
		{
			acts[i] = getChildByName("mcSlot" + i);
			// A y scale of 0 collapses the overlay, which shows the slot as available.
			acts[i].getChildByName("mcVelo").transform.localScale = new Vector3(1f,0f,1f);
		}
		acts[3] = getChildByName("mcSlot6");

		activateTalentsAndCards();

		getChildByName("mcIndicador0.txtActivar").text = CInput.GetKeyDescription(CInput.key.c1).ToUpper();
		getChildByName("mcIndicador1.txtActivar").text = CInput.GetKeyDescription(CInput.key.c2).ToUpper();
		getChildByName("mcIndicador2.txtActivar").text = CInput.GetKeyDescription(CInput.key.c3).ToUpper();
		getChildByName("mcIndicador6.txtActivar").text = CInput.GetKeyDescription(CInput.key.timeout).ToUpper();

		BasketTeam.me.descriptor.barraCartas = this;
	}

	public void activateTalentsAndCards()
	{
		try
		{
			for(int j = 0;j < 10;++j)
			{
				newCharacter barra = getChildByName("barraTalentos" + j);
				barra.visible = false;

				// Bars past the roster size stay hidden and are not bound to any player.
				if(j < BasketTeam.me.descriptor.players.Length)
				{
					barra.getChildByName("mcIndicador0.txtActivar").text = CInput.GetKeyDescription(CInput.key.t1).ToUpper();
					barra.getChildByName("mcIndicador1.txtActivar").text = CInput.GetKeyDescription(CInput.key.t2).ToUpper();
					barra.getChildByName("mcIndicador2.txtActivar").text = CInput.GetKeyDescription(CInput.key.t3).ToUpper();

					BasketTeam.me.descriptor.players[j].barraTalentos = barra;

					for(int i = 0;i < 3;++i)
					{
						talentGC talen = barra.getChildByName("mcSlot" + i) as talentGC;
						int idTalento = BasketTeam.me.descriptor.players[j].talents[i];
						talen.onShowToolTip = null;
						talen.userValue = idTalento;

						// An available talent gets an enabled key indicator and a collapsed
						// overlay; an empty or inactive one gets a disabled indicator and a full
						// overlay, and any running overlay tween is dropped first.
						if(idTalento != 0 && talen.isActive)
						{
							barra.getChildByName("mcIndicador" + i).enable = true;
							newCharacter velo = talen.getChildByName("mcVelo");
							newTweenerTalents.removeTweener(velo);
							velo.transform.localScale = new Vector3(1f,0f);
						}
						else
						{
							barra.getChildByName("mcIndicador" + i).enable = false;
							newCharacter velo = talen.getChildByName("mcVelo");
							newTweenerTalents.removeTweener(velo);
							velo.transform.localScale = new Vector3(1f,1f);
						}
					}
				}
			}
			// This sits inside the try, so an exception while building the talent bars also skips
			// the card setup and is only logged.
			setQCards();
		}
		catch(Exception e)
		{
			Debug.Log("Error " + e);
		}
	}

	public void setQCards()
	{
		int idCard;
		// Each quarter owns three consecutive card entries; in quarter 2, first is 3 and slots 3,
		// 4 and 5 are read.
		int first = (MatchManager.instance.quarter - 1) * 3;
		for(int i = 0;i < 3;++i)
		{
			idCard = Stats.currentTeam.cardSlots[first + i];
			cardGC card = acts[i] as cardGC;
			card.onShowToolTip = null;
			card.userValue = idCard;

			// A negative id that also belongs to an active card reaches both branches, so
			// removeSlot runs before doSlot.
			if(idCard == 0 || card.isActive)
			{
				BasketTeam.me.removeSlot(-1,i,0);
			}
			if(idCard < 0)
			{
				BasketTeam.me.doSlot(-1,i,idCard,0,0);
			}

			if(idCard != 0 && card.isActive)
			{
				newCharacter velo = acts[i].getChildByName("mcVelo");
				// Cards already spent this quarter (cardsUsed equal to 1) keep their indicator and
				// overlay as they are.
				if(Stats.currentTeam.cardsUsed[first + i] != 1)
				{
					getChildByName("mcIndicador" + i).enable = true;
					newTweenerTalents.removeTweener(velo);
					velo.transform.localScale = new Vector3(1f,0f);
				}
			}
			else
			{
				newCharacter velo = acts[i].getChildByName("mcVelo");
				if(Stats.currentTeam.cardsUsed[first + i] != 1)
				{
					getChildByName("mcIndicador" + i).enable = false;
					newTweenerTalents.removeTweener(velo);
					velo.transform.localScale = new Vector3(1f,1f);
				}
			}
		}
	}

	void Update()
	{
		if(MatchManager.instance.useCards)
		{
			if(ControlPlay.pressC1)
				throwCard(0);
			if(ControlPlay.pressC2)
				throwCard(1);
			if(ControlPlay.pressC3)
				throwCard(2);
			if(ControlPlay.pressT1)
				throwTalent(0);
			if(ControlPlay.pressT2)
				throwTalent(1);
			if(ControlPlay.pressT3)
				throwTalent(2);
			if(ControlPlay.pressTO)
				throwTimeOut();
		}

		// The talent bar follows the controlled player: the old player's bar is hidden and the new
		// one's shown, only when control actually changes.
		if(BasketTeam.me != null && m_oldMeOnControl != BasketTeam.me.onControl)
		{
			if(m_oldMeOnControl != null)
				m_oldMeOnControl.descriptor.barraTalentos.visible = false;

			m_oldMeOnControl = BasketTeam.me.onControl;

			if(m_oldMeOnControl != null)
				m_oldMeOnControl.descriptor.barraTalentos.visible = true;
		}

		if(BasketTeam.you != null && m_oldYouOnControl != BasketTeam.you.onControl)
		{
			m_oldYouOnControl = BasketTeam.you.onControl;
		}
	}

	public void doCard(int _slot,float _time)
	{
		newCharacter indicador = getChildByName("mcIndicador" + _slot);
		if((acts[_slot] as cardGC).isActive)
		{
			// Fades the card over 0.5 s while the overlay grows from height 0 to full over _time.
			newTweener.Create(acts[_slot],
								new newColor(Color.white,new Color(1f,1f,1f,0f)),
								new newColor(Color.white,new Color()),
								0.5f,null,null,null);
			newCharacter velo = acts[_slot].getChildByName("mcVelo");
			newTweenerTalents.CreateTalents(velo,new Vector2(1f,0f),new Vector2(1f,1f),_time,null,null,null);
		}
	}

	public void throwCard(int _slot)
	{
		// Uses the same quarter offset as setQCards, read from the descriptor's cardSlots.
		int idCard = BasketTeam.me.descriptor.cardSlots[(MatchManager.instance.quarter - 1) * 3 + _slot];
		newCharacter indicador = getChildByName("mcIndicador" + _slot);
		if(idCard != 0 && indicador.enable)
		{
			// The indicator is disabled before the request, so a refused card stays disabled until
			// activateSlot re-enables it.
			indicador.enable = false;
			if(MatchManager.instance.onCard(-1,BasketTeam.me.id,_slot,idCard))
			{
				// Needs a controlled player, whose id is passed as the slot's owner.
				BasketTeam.me.doSlot(m_oldMeOnControl.descriptor.id,_slot,idCard,5,5);
			}
		}
	}

	public void activateSlot(int _slot)
	{
		newCharacter velo = acts[_slot].getChildByName("mcVelo");
		getChildByName("mcIndicador" + _slot).enable = true;
		newTweenerTalents.removeTweener(velo);
		velo.transform.localScale = new Vector3(1f,0f);
	}

	public void deactivateSlot(int _slot)
	{
		newCharacter velo = acts[_slot].getChildByName("mcVelo");
		getChildByName("mcIndicador" + _slot).enable = false;
		newTweenerTalents.removeTweener(velo);
		velo.transform.localScale = new Vector3(1f,1f);
	}

	public void doTalent(newCharacter _barra,int _slot,float _time,float _coolDown)
	{
		try
		{
			newCharacter indicador = _barra.getChildByName("mcIndicador" + _slot);
			talentGC talen = _barra.getChildByName("mcSlot" + _slot) as talentGC;
			if(talen.isActive)
			{
				newTweener.Create(talen,
									new newColor(Color.white,new Color(1f,1f,1f,0f)),
									new newColor(Color.white,new Color()),
									0.5f,null,null,null);
				newCharacter velo = talen.getChildByName("mcVelo");
				// Two chained tweens: the overlay fills over _time, then empties over the stored
				// cooldown, and only after that is the indicator re-enabled and the slot faded.
				newTweenerTalents.CreateTalents(velo,new Vector2(1f,0f),new Vector2(1f,1f),_time,
					delegate(newCharacter _this,System.Object _param)
					{
						newTweenerTalents.CreateTalents(_this,new Vector2(1f,1f),new Vector2(1f,0f),(_param as talentDesc).coolDown,
							delegate(newCharacter _this2,System.Object _param2)
							{
								(_param2 as talentDesc).indicador.enable = true;
								newTweener.Create(_this2.parent,
													new newColor(Color.white,new Color(1f,1f,1f,0f)),
													new newColor(Color.white,new Color()),
													0.5f,null,null,null);
							},_param,null);
					},new talentDesc(_barra,indicador,_coolDown),null);
			}
		}
		catch(Exception)
		{
			Debug.LogError("!!!!!!! ERRROR EN SLOT!!!!");
		}
	}

	public void throwTalent(int _slot)
	{
		teamDescriptor.playerDescriptor player = m_oldMeOnControl.descriptor;
		if(player != null)
		{
			newCharacter indicador = player.barraTalentos.getChildByName("mcIndicador" + _slot);
			int idTalento = player.talents[_slot];
			if(idTalento != 0 && indicador.enable)
			{
				indicador.enable = false;
				// The position passed is the player's demarcacion minus one.
				if(MatchManager.instance.onTalent(m_oldMeOnControl.descriptor.id,BasketTeam.me.id,_slot,m_oldMeOnControl.descriptor.demarcacion - 1,idTalento))
				{
					GameObject effect = effectManager.doEffect(BasketTeam.me.id,200,new int[]{player.id},5f);
					if(effect != null)
					{
						Material mat = effect.transform.FindChild("talento").renderer.material;
						// The texture name pads the talent id to two digits, so id 7 loads
						// "talento07"; the same texture goes on both renderers of the effect.
						Texture tex = StreamingDaemon.getPackFile("Talentos").Load("talento" + idTalento.ToString("00"),typeof(Texture2D)) as Texture2D;
						effect.transform.FindChild("talento_doble").renderer.material.mainTexture = tex;
						mat.mainTexture = tex;
					}
					// Talents last 5 s with a 10 s cooldown here.
					doTalent(m_oldMeOnControl.descriptor.barraTalentos,_slot % 3,5f,10f);
				}
			}
		}
	}

	public void throwTimeOut()
	{
		newCharacter indicador = getChildByName("mcIndicador6");
		// The timeout indicator is never re-enabled in this class, so each bar sends the timeout
		// request once.
		if(indicador.enable)
		{
			indicador.enable = false;
			CNetwork.getMessage<CMSGMNGCallTimeOut>().sendData();
		}
	}
}
