/*
 * Keeps one child selected: when a child writes itself to userValue, the previous one is
 * deselected and the new one selected.
 */
using UnityEngine;

public class selectionGroupGC : newSprite {

    private newCharacter m_selected;

	public selectionGroupGC()
        :base()
	{
        
	}

    protected override void onUserValueChange(object _old, object _new)
    {
        if (m_selected != null)
        {
            m_selected.selected = false;
        }
        // A null value only deselects, and m_selected keeps the old reference.
        if (_new != null)
        {
            m_selected = _new as newCharacter;

            m_selected.selected = true;
        }
    }
}
