/*
 * Runs the shop popup. On its first frame it switches music to track 2, wires the close and
 * buy-currency buttons, and sets up three tabs that each place one module in "mcContenedor". Each
 * tab removes the other two modules before creating its own from resources, so at most one of
 * m_jugadores, m_cartas and m_equipacion is non-null. A tab does nothing when its module is
 * already shown. The players tab opens by default and the coin labels are filled. On unload it
 * plays music 1 again, releases the static m_shopTeam, and shows the header and main window again.
 */
using UnityEngine;
public class tiendaGC : newSprite
{
	/// <summary>
	/// Static, so it persists across shop instances until unload releases it and sets it to null.
	/// </summary>
	public static teamDescriptor m_shopTeam;

	private static tiendaGC m_instance;

	private newSprite m_jugadores;

	private newSprite m_cartas;

	private newSprite m_equipacion;

	public static tiendaGC instance
	{
		get
		{
			return tiendaGC.m_instance;
		}
		set
		{
			tiendaGC.m_instance = value;
		}
	}

	private void Awake()
	{
		tiendaGC.m_instance = this;
	}

	public override void OnDestroy()
	{
		tiendaGC.m_instance = null;
		base.OnDestroy();
	}

	public void onFrame0()
	{
		MusicDaemon.instance.playMusic(2);
		this.onUnload = delegate
		{
			MusicDaemon.instance.playMusic(1);
			// Release is called before the field is cleared, and only when a team is held.
			if (tiendaGC.m_shopTeam != null)
			{
				tiendaGC.m_shopTeam.release();
				tiendaGC.m_shopTeam = null;
			}
			// The header and the main window may already be gone at unload, so each is checked for
			// null.
			if (cabeceraGC.instance != null)
			{
				cabeceraGC.instance.visible = true;
			}
			if (mainGC.showedWindow != null)
			{
				mainGC.showedWindow.visible = true;
			}
			return;
		}
		;
		getChildByName("botComprarBitoons").onRelease = delegate
		{
			popupGC.instance.showPopup(popupGC.Mode.AceptarCancelar, newLocalization.getTextByID(10185), delegate
			{
				Utils.openURL(newLocalization.getTextByID(10133));
				return;
			}
			, null);
			return;
		}
		;
		getChildByName("botCerrar").onRelease = delegate
		{
			unloadMovie();
			return;
		}
		;
		newCharacter newCharacter = getChildByName("mcBotonera.botEquipacion");
		newCharacter.text = newLocalization.getTextByID(10148);
		newCharacter.onRelease = delegate
		{
			if (m_equipacion == null)
			{
				if (m_cartas != null)
				{
					m_cartas.remove();
					m_cartas = null;
				}
				if (m_jugadores != null)
				{
					m_jugadores.remove();
					m_jugadores = null;
				}
				this.m_equipacion = ((resources.getByName("moduloEquipacion").Create(getChildByName("mcContenedor") as newSprite) as newSprite));
				this.m_equipacion.name = "moduloJugadores";
				this.m_equipacion.transform.localPosition = new UnityEngine.Vector3(711f, -732f);
				// Marks sprites for re-sorting after a new module is added to the container.
				newSprite.needSort = true;
			}
			return;
		}
		;
		newCharacter = getChildByName("mcBotonera.botCartas");
		newCharacter.text = newLocalization.getTextByID(10149);
		newCharacter.onRelease = delegate
		{
			if (m_cartas == null)
			{
				if (m_equipacion != null)
				{
					m_equipacion.remove();
					m_equipacion = null;
				}
				if (m_jugadores != null)
				{
					m_jugadores.remove();
					m_jugadores = null;
				}
				this.m_cartas = ((resources.getByName("moduloCartas").Create(getChildByName("mcContenedor") as newSprite) as newSprite));
				this.m_cartas.name = "moduloJugadores";
				this.m_cartas.transform.localPosition = new UnityEngine.Vector3(765f, -724f);
				newSprite.needSort = true;
			}
			return;
		}
		;
		newCharacter = getChildByName("mcBotonera.botJugadores");
		newCharacter.text = newLocalization.getTextByID(10147);
		newCharacter.onRelease = delegate
		{
			if (m_jugadores == null)
			{
				if (m_equipacion != null)
				{
					m_equipacion.remove();
					m_equipacion = null;
				}
				if (m_cartas != null)
				{
					m_cartas.remove();
					m_cartas = null;
				}
				this.m_jugadores = (resources.getByName("moduloJugadores").Create(getChildByName("mcContenedor") as newSprite) as newSprite);
				this.m_jugadores.name = "moduloJugadores";
				this.m_jugadores.transform.localPosition = new UnityEngine.Vector3(511f, -390f);
				newSprite.needSort = true;
			}
			return;
		}
		;
		// Opens the players tab by default. The handler ignores its argument, so passing null is
		// accepted.
		newCharacter.onRelease.Invoke(null);
		updateCoins();
	}

	public void updateCoins()
	{
		// Uses the same currency formatting as the header's coin labels.
		getChildByName("txtBitoonsUsuario").text = Utils.currency((long)Stats.currentTeam.bitoons, Coins.Bitoons, true);
		getChildByName("txtDuddiesUsuario").text = Utils.currency((long)Stats.currentTeam.duddies, Coins.Duddies, true);
	}
}
