/*
 * Maps an integer position from 0 to countMax onto a slider between the up and down buttons.
 * onFrame0 caches the children, derives the track range from the buttons and wires up, down and
 * track clicks to moveSlider. moveSlider clamps, stores, calls onChange and redraws through
 * setSlider, while the current and countMax setters redraw without calling onChange.
 */
using UnityEngine;


public class scrollbarGC : newSprite {

    public delegate void callback(int _index);


    /// <summary>
    /// Track ends in local y, taken from the buttons in onFrame0; m_height is their difference.
    /// </summary>
    private float m_min, m_max, m_height;

    private int m_current;
    private int m_countMax = 10;

    private newCharacter m_slider, m_botUp, m_botDown, m_back;


    private scrollbarGC.callback m_onChange;

    public scrollbarGC()
        : base()
    {
    }

    
    public int countMax
    {
        get { return m_countMax; }
        // A negative value becomes 0, which hides the slider and centres nothing on the track.
        set 
        {
            m_countMax = value;
            if (m_countMax < 0)
                m_countMax = 0;

            setSlider();
        }
    }

    public int current
    {
        get { return m_current; }
        // Only the upper bound of m_countMax is applied here.
        set 
        {
            m_current = value;
            if (m_current > m_countMax)
                m_current = m_countMax;

            setSlider();
        }
    }


    public scrollbarGC.callback onChange
    {
        get { return m_onChange; }
        set { m_onChange = value; }
    }

    public void onFrame0()
    {
        // The setters call setSlider, which uses these children, so they depend on onFrame0 having
        // run.
        m_botUp = getChildByName("botUp");
        m_botDown = getChildByName("botDown");
        m_slider = getChildByName("mcSlider");
        m_back = getChildByName("mcBack");

        m_min = m_botUp.transform.localPosition.y - 27;
        m_max = m_botDown.transform.localPosition.y + 58;

        m_height = m_max - m_min;

        m_botUp.onRelease = delegate(newCharacter _this) 
            {
                moveSlider(-1);
            };

        m_botDown.onRelease = delegate(newCharacter _this) 
            {
                moveSlider(1);
            };

        if (m_back != null)
        {
            m_back.onRelease = delegate(newCharacter _this)
                {
                    // A click on the track above the slider's world y moves 27 steps up, and a
                    // click below it moves 27 down; moveSlider clamps the result.
                    if (newRoot.instance.getWorldMouse.y > m_slider.transform.position.y)
                        moveSlider(-27);
                    else
                        moveSlider(27);
                };
        }

        setSlider();
    }
    

    private void moveSlider(int _val)
    {
        // Example: current 8, countMax 10 and _val 27 give 35, which clamps to 10; onChange gets
        // 10 because it differs from 8.
        int newCurrent = m_current + _val;
        
        if (newCurrent <= 0)
            newCurrent = 0;

        if (newCurrent > m_countMax)
            newCurrent = m_countMax;


        if (newCurrent != m_current)
        {
            m_current = newCurrent;

            if (m_onChange != null)
                m_onChange(newCurrent);

            setSlider();
        }
    }

    private void setSlider()
    {
        m_slider.visible = m_countMax != 0;

        m_botUp.enable = m_current > 0;
        m_botDown.enable = m_current < m_countMax;

        
        // Converting to Vector2 and back leaves the slider's local z at 0.
        Vector2 v = m_slider.transform.localPosition;
        if (m_countMax == 0)
        {
            v.y = m_min;
        }
        else
        {
            // Linear placement: with m_min 0 and height 200, current 5 of 10 gives y 100.
            v.y = m_min + (m_height * m_current / m_countMax);
        }

        m_slider.transform.localPosition = v;
        
    }

}
