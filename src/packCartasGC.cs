/// <summary>
/// Shows the cards from an opened pack. onFrame0 hides the shop and copies the six ids in the
/// static m_cartas, which must be filled beforehand, into the card slots; either close button
/// unloads this clip and shows the shop again.
/// </summary>
public class packCartasGC : newSprite
{
    public static int[] m_cartas = new int[6];

    public void onFrame0()
    {
        if (tiendaGC.instance != null)
        {
            tiendaGC.instance.visible = false;
        }
        getChildByName("botAceptar").onRelease = cerrarPackCartas;
        newCharacter newCharacter = getChildByName("botCerrar");
        if (newCharacter != null)
        {
            newCharacter.onRelease = cerrarPackCartas;
        }
        for (int i = 0; i < 6; i++)
        {
            getChildByName("mcCarta" + i).userValue = m_cartas[i];
        }
    }

    private void cerrarPackCartas(newCharacter _this)
    {
        this.unloadMovie();
        if (tiendaGC.instance != null)
        {
            tiendaGC.instance.visible = true;
        }
    }
}
