/*
 * Shows a reputation value passed as userValue, either by switching between four background clips
 * or, when there is no mcFondoRojo, by tinting the text with getColor.
 */
using UnityEngine;

public class reputationGC : newSprite 
{
    protected override void onUserValueChange(object _old, object _new)
    {
        // userValue must hold a boxed ushort, because a boxed int fails this unboxing cast.
        ushort repu = (ushort) _new;
        newCharacter mcFondoRojo = getChildByName("mcFondoRojo");
        Color c = Color.white;
        if (mcFondoRojo != null)
        {
            // Bands are below 30 red, 30 to 59 orange, 60 to 79 yellow and 80 and up green, so
            // exactly one is visible; 45 shows orange.
            getChildByName("mcFondoRojo").visible = repu < 30;
            getChildByName("mcFondoNaranja").visible = repu < 60 && !(repu < 30);
            getChildByName("mcFondoAmarillo").visible = repu < 80 && !(repu < 60);
            getChildByName("mcFondoVerde").visible = repu >= 80;
        }
        else
        {
            c = getColor(repu);
        }
        newCharacter text = getChildByName("txtReputacion");
        // Pads to two digits, so 7 becomes 07; the text stays white when backgrounds are used.
        text.text = repu.ToString("00");
        text.colorMul = c;
    }

    public static Color getColor(int _rep)
    {
        Color c = Color.white;
        if (_rep < 30)
        {
            c = Color.red;
        }
        else if (_rep < 60)
        {
            c = new Color(1, 0.54f, 0);
        }
        else if (_rep < 80)
        {
            c = new Color(1, 0.96f, 0);
        }
        else 
        {
            c = new Color(0.13f, 0.96f, 0);
        }
        return c;
    }
}
