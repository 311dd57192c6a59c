/*
 * Shows a talent icon for the talent id written to userValue and stays hidden for 0. It looks the
 * id up with talentDescriptor.getByID, loads the icon from the Talentos pack and fills the type,
 * cost and level children. While a tooltip is shown it registers itself as the tooltip source.
 */
using UnityEngine;

public class talentGC : newSprite 
{
    private bool m_isActive = false;
    private talentDescriptor td;

	public talentGC()
        :base()
	{
        
	}

    public talentDescriptor talentDescriptor
    {
        get { return td; }
    }

    public bool isActive
    {
        get { return m_isActive; }
    }

    public void onFrame0()
    {
        visible = false;
        onShowToolTip = delegate (newCharacter _this)
        {
            tooltipsGC.instance.source = this;
        };
        onHideToolTip = delegate (newCharacter _this)
        {
            tooltipsGC.instance.source = null;
        };
    }
    protected override void onUserValueChange(object _old, object _new)
    {
        // userValue must hold a boxed int, and an id with no descriptor leaves the previous state
        // and visibility unchanged.
        if ((int) _new != 0)
        {
            // global:: is needed because the talentDescriptor property shadows the type name
            // inside this class.
            talentDescriptor? temp = global::talentDescriptor.getByID((int)_new);
            if (temp.HasValue)
            {
                td = temp.Value;
                visible = true;
                // Icon names pad the id to two digits, so id 7 loads talento07.
                getChildByName("mcImagen").texture = StreamingDaemon.getPackFile("Talentos").Load("talento" + ((int)_new).ToString("00"), typeof(Texture2D)) as Texture2D;
                (getChildByName("mcNivel") as newSprite).gotoAndStop(0);
                newCharacter mcTipo = getChildByName("mcTipo");
                // Type 1 shows frame 1 and any other type shows frame 0; isActive is true only for
                // type 2.
                if (mcTipo != null)
                    mcTipo.gotoAndStop(td.tipo == 1 ? 1 : 0);
                m_isActive = td.tipo == 2;
                mcTipo = getChildByName("mcCosto");
                if (mcTipo != null)
                    mcTipo.getChildByName("txtCosto").text = td.coste.ToString();
                mcTipo = getChildByName("txtLevel");
                if (mcTipo != null)
                    mcTipo.text = td.nivel.ToString();
            }
        }
        else
        {
            this.visible = false;
        }
    }
}
