/// <summary>
/// Quantity badge that starts hidden and shows txtCantidad only when the assigned value is greater
/// than 1.
/// </summary>
public class counterGC : newSprite
{
	private int m_value;
	
	public counterGC()
	{
	}
	
	public void onFrame0()
	{
		visible = false;
	}
	
	public int value
	{
		get
		{
			return m_value;
		}
		set
		{
			if (m_value != value)
			{
				m_value = value;
			}
			
			if(m_value > 1)
			{
				visible = true;
				getChildByName("txtCantidad").text = m_value.ToString();
			}
			else
			{
				visible = false;
			}
		}
	}
}
