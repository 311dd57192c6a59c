/*
 * A selectable button driven by timeline frames: 0 is idle, 1 to 8 is a roll-over animation held
 * at 8, 9 to 17 is a roll-out animation that returns to 0, 18 is selected and 19 disabled.
 * onFrame0 installs mouse handlers that play these ranges, and a release notifies a
 * selectionGroupGC parent before the user handler runs.
 */
using UnityEngine;


public class selectButtonGC : newSprite 
{
    public const int NORMAL_DESELECTED = 0;
    public const int NORMAL_SELECTED = 18;
    public const int NORMAL_DISABLED = 19;


	protected bool m_selected = false;

    private object userObject = null;

	private string m_text;

    protected newCharacter.mouseEvent m_userOnRelease = null;

    protected bool m_enabled = true;

    public selectButtonGC()
        :base()
    {

    }

    public override string text
    {
        get{ return m_text;}
        set 
        {
            m_text = value;
            newCharacter textFrame = getChildByName("txtBoton");
            if (textFrame != null)
            {
                textFrame.text = m_text;
            }
        }
    }

    public void onFrame0()
    {
        addMouseEvents();
        stop();
    }

    /// <summary>
    /// Holds the end of the roll-over animation.
    /// </summary>
    public void onFrame8()
    {
        stop();
    }

    /// <summary>
    /// Ends the roll-out and deselect animation back at the idle frame.
    /// </summary>
    public void onFrame17()
    {
        gotoAndStop(0);
    }

    public override bool selected
    {
        get{ return m_selected; }
        set
        {
            // Selecting jumps to frame 18, and deselecting plays the roll-out range from frame 9;
            // the label is then rewritten with m_text.
            if (m_selected != value)
            {
                m_selected = value;
                if (m_selected)
                {
                    this.gotoAndStop(NORMAL_SELECTED);
                    (parent as newSprite).top(this);
                }
                else
                {
                    this.gotoAndPlay(9);
                }

                newCharacter textFrame = getChildByName("txtBoton");
                if (textFrame != null)
                {
                    textFrame.text = m_text;
                }
            }
        }
    }

    /// <summary>
    /// Disabling shows frame 19, and enabling restores frame 18 or 0 according to m_selected.
    /// </summary>
    public void setEnabled(bool enabled)
    {
        m_enabled = enabled;
        if (m_enabled)
        {
            if (m_selected)
                this.gotoAndStop(NORMAL_SELECTED);
            else
                this.gotoAndStop(0);
        }
        else
        {
            this.gotoAndStop(NORMAL_DISABLED);
        }
    }

    public bool isEnabled()
    {
        return m_enabled;
    }
    
    public void addMouseEvents()
	{		
		// Roll-over and roll-out animations are skipped while selected or disabled, so frame 18 or
		// 19 is kept.
		this.onRollOver = delegate(newCharacter _target)
		{
            if (!m_selected && m_enabled)
			    this.gotoAndPlay(1);
		};
		
		this.onRollOut = delegate(newCharacter _target)
		{
            if (!m_selected && m_enabled)
			    this.gotoAndPlay(9);
		};
		
        base.onRelease = delegate(newCharacter _target)
        {
            if (m_enabled)
            {
                // Setting the parent group's userValue is what deselects the previous button and
                // selects this one.
                if (parent is selectionGroupGC)
                {
                    (parent as selectionGroupGC).userValue = this;
                }
                if (m_userOnRelease != null)
                    m_userOnRelease(this);
            }
        };		
	}

    /// <summary>
    /// The setter stores the user handler rather than replacing the internal one from
    /// addMouseEvents, so it works before or after onFrame0; the getter returns the internal
    /// handler.
    /// </summary>
    public override newCharacter.mouseEvent onRelease
    {
        get { return m_onRelease; }
        set
        {
            m_userOnRelease = value;
        }
    }
}
