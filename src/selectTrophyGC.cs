/*
 * A selection button whose selected setter jumps the timeline: selecting stops at frame 18,
 * deselecting plays from frame 9. Setting the current value again does nothing, so the animation
 * never restarts.
 */
using UnityEngine;

public class selectTrophyGC : selectButtonGC
{

    public selectTrophyGC() : base()
    {
        return;
    }

    public override bool selected
    {
        get
        {
            return this.m_selected;
        }
        set
        {
            if (this.m_selected != value)
            {
                this.m_selected = value;
                if (this.m_selected)
                {
                    this.gotoAndStop(18);
                }
                else
                {
                    this.gotoAndPlay(9);
                }
            }
            return;
        }
    }
}
