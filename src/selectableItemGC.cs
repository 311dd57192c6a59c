/*
 * A list item with a level, position and face that switches between two frames, 0 unselected and 1
 * selected. Each setter stores its value and pushes it into the matching child if that child
 * exists, and the selected setter re-runs all three after changing frame. onFrame0 hides the
 * mcPila clip and installs a release handler that informs a selectionGroupGC parent before the
 * user handler runs.
 */
using UnityEngine;

public class selectableItemGC : newSprite
{
    private bool m_selected = false;

    private newSprite mc_pila;

    private int m_level;

    private string m_position;

    private Texture2D m_face;

    protected newCharacter.mouseEvent m_userOnRelease; 

    public selectableItemGC()
        : base()
    {
    }

    public int level
    {
        set
        {
            m_level = value;
            newCharacter nivelChar = getChildByName("mcNivel");
            // A missing mcNivel leaves only the stored value.
            if (nivelChar != null)
            {
                nivelChar.userValue = m_level;
            }
        }

        get
        {
            return m_level;
        }
    }

    public string position
    {
        set
        {
            m_position = value;
            newCharacter posChar = getChildByName("txtPosicion");
            if (posChar != null)
            {
                posChar.text = m_position;
            }
        }

        get
        {
            return m_position;
        }
    }

    public Texture2D face
    {
        set
        {
            m_face = value;
            newCharacter frame = getChildByName("mcImagen");
            if (frame != null)
            {
                // The texture goes to mcImagen.mcCara, and if either child is missing it is not
                // applied.
                frame = frame.getChildByName("mcCara");
                if (frame != null)
                    frame.texture = m_face;
            }
        }

        get
        {
            return m_face;
        }
    }

    public void onFrame0()
    {
        mc_pila = getChildByName("mcImagen.mcPila") as newSprite;
        if (mc_pila != null)
        {
            mc_pila.visible = false;
        }
        base.onRelease = delegate(newCharacter _target)
        {
            if (parent is selectionGroupGC)
            {
                (parent as selectionGroupGC).userValue = (object)this;
            }
            if (m_userOnRelease != null)
                m_userOnRelease(this);
        };

        this.stop();
    }

    public override bool selected
    {
        get
        {
            return m_selected;
        }
        set
        {
            if (m_selected != value)
            {
                m_selected = value;
                if (m_selected)
                {
                    this.gotoAndStop(1);
                    (parent as newSprite).top(this);
                }
                else
                {
                    this.gotoAndStop(0);
                }

                // Assigning each property to itself re-runs its setter, pushing the stored values
                // into the children of the new frame.
                level = level;
                position = position;
                face = face;
            }
        }
    }

    public void showPila(bool b)
    {
        // Before onFrame0 mc_pila is null, so this does nothing.
        if (mc_pila != null)
        {
            mc_pila.visible = b;
        }
    }

    public override newCharacter.mouseEvent onRelease
    {
        get { return m_onRelease; }
        // Stores the user handler rather than replacing the internal one, so the group is still
        // notified.
        set
        {
            m_userOnRelease = value;
        }
    }
}
