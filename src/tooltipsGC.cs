/*
 * Hosts the child tooltips. Setting source picks the child that matches the source's type (card,
 * object, player or talent), passes it the source's userValue, and places it near the mouse inside
 * the viewport. A null source hides the host and clears the last child's value. The static
 * forceUses overrides the uses count shown by the item tooltip.
 */
using UnityEngine;
public class tooltipsGC : newSprite
{
	/// <summary>
	/// -1 means no override. Any other value is shown in the item tooltip in place of the uses from
	/// the descriptor.
	/// </summary>
	public static int forceUses = -1;

	private newCharacter m_toolTip;

	private static tooltipsGC m_instance;

	private newSprite m_source;

	private tooltipCartaGC m_cartas;

	private tooltipObjetoGC m_objeto;

	private tooltipJugadorGC m_jugador;

	private tooltipTextoGC m_texto;

	private tooltipTalentoGC m_talentos;

	public static tooltipsGC instance
	{
		get
		{
			return tooltipsGC.m_instance;
		}
	}

	public newSprite source
	{
		set
		{
			this.m_source = value;
			showToolTip();
		}
	}

	private void Awake()
	{
		tooltipsGC.m_instance = this;
	}

	public override void OnDestroy()
	{
		tooltipsGC.m_instance = null;
		base.OnDestroy();
	}

	public void onFrame0()
	{
		m_texto = (getChildByName("mcTooltipTexto") as tooltipTextoGC);
		m_cartas = (getChildByName("mcToolTipCarta") as tooltipCartaGC);
		m_objeto = (getChildByName("mcToolTipObjeto") as tooltipObjetoGC);
		m_jugador = (getChildByName("mcToolTipJugador") as tooltipJugadorGC);
		m_talentos = (getChildByName("mcTooltipTalento") as tooltipTalentoGC);
		visible = false;
	}

	private void showToolTip()
	{
		visible = false;
		if (m_source == null)
		{
			if (m_toolTip != null)
			{
				m_toolTip.userValue = null;
			}
			return;
		}
		visible = true;
		m_texto.visible = false;
		m_cartas.visible = false;
		m_objeto.visible = false;
		m_jugador.visible = false;
		// A card or object with a userValue of 0 clears the tooltip's value and returns before
		// positioning.
		if (m_source is cardGC)
		{
			m_toolTip = m_cartas;
			if ((int)m_source.userValue == 0)
			{
				m_toolTip.userValue = null;
				return;
			}
		}
		if (m_source is objectGC)
		{
			m_toolTip = m_objeto;
			if ((int)m_source.userValue == 0)
			{
				m_toolTip.userValue = null;
				return;
			}
		}
		if (m_source is playerGC)
		{
			m_toolTip = m_jugador;
		}
		if (m_source is talentGC)
		{
			m_toolTip = m_talentos;
		}
		m_toolTip.userValue = m_source.userValue;
		Rect rect = m_toolTip.getRect(true);
		float width = rect.width;
		float height = rect.height;
		Vector3 getWorldMouse = newRoot.instance.getWorldMouse;
		Vector3 vector = m_toolTip.transform.position;
		// The tooltip is placed to the left of the cursor first. If clamping pushes its right edge
		// past the cursor, it moves 10 units to the right of the cursor. For example, with mouse x
		// 50 and width 80, x is -30, which clamps to 0. Since 0+80 > 50, x becomes 60.
		vector.x = getWorldMouse.x - width;
		vector.y = getWorldMouse.y + height;
		vector = clampPosition(vector);
		if (vector.x + width > getWorldMouse.x)
		{
			vector.x = getWorldMouse.x + 10f;
			vector.y = getWorldMouse.y + height;
			vector = clampPosition(vector);
		}
		m_toolTip.transform.position = vector;
	}

	private Vector3 clampPosition(Vector3 _pos)
	{
		// Only the anchor point is clamped, to viewport coordinates 0 to 1 on each axis. The
		// tooltip's full rectangle can still extend past the screen edge.
		_pos = newRoot.instance.worldToViewport(_pos);
		if (_pos.x < 0f)
		{
			_pos.x = 0f;
		}
		if (_pos.x > 1f)
		{
			_pos.x = 1f;
		}
		if (_pos.y < 0f)
		{
			_pos.y = 0f;
		}
		if (_pos.y > 1f)
		{
			_pos.y = 1f;
		}
		return newRoot.instance.viewportToWorld(_pos);
	}
}
