/*
 * Shows the starting-five presentation for both teams: names, manager nicks, logos, and each
 * player's picture, level, position text and nick. The continue button disables itself and tells
 * the server this side is ready to start, so the ready message cannot be sent twice from the
 * button.
 */
using UnityEngine;

public class presentacionQuintetoGC : newSprite {
    private static presentacionQuintetoGC m_instance = null;
    private static newCharacter.mouseEvent dz = null;

    public static presentacionQuintetoGC instance {
        get {
            return m_instance;
        }
    }

    void Awake() {
        m_instance = this;
    }

    public override void OnDestroy () {
        m_instance = null;
       base.OnDestroy ();
    }

    public void onFrame0() {
        getChildByName("txtEquipoLocal").text = BasketTeam.me.descriptor.name + " " + BasketTeam.me.descriptor.nick;
        getChildByName("txtManagerLocal").text = BasketTeam.me.descriptor.userNick;
        getChildByName("mcLogo1").texture = BasketTeam.me.logo;
        Material mat = getChildByName("mcLogo1").material;
        // The logo texture is cropped to a band a third of its height, starting 0.2 up from the
        // bottom of the texture.
        mat.mainTextureOffset = new Vector2(0,0.2f);
        mat.mainTextureScale = new Vector2(1,0.33f);

        getChildByName("txtEquipoVisitante").text = BasketTeam.you.descriptor.name + " " + BasketTeam.you.descriptor.nick;
        getChildByName("txtManagerVisitante").text = BasketTeam.you.descriptor.userNick;
        getChildByName("mcLogo2").texture = BasketTeam.you.logo;
        mat = getChildByName("mcLogo2").material;
        mat.mainTextureOffset = new Vector2(0,0.2f);
        mat.mainTextureScale = new Vector2(1,0.33f);

        for( int i=0; i<5; i++) {
            newCharacter mc = getChildByName("mcEquipo1");
            // Reads players 0..4 of each descriptor, so both teams must have at least five
            // players; the position text ID is 10050 plus the player's position value.
            mc.getChildByName("mcImagen" + i).texture = BasketTeam.me.descriptor.players[i].front;
            mc.getChildByName("mcNivel" + i).userValue = BasketTeam.me.descriptor.players[i].level;
            newCharacter datos = mc.getChildByName("mcDatos" + i);
            datos.getChildByName("txtPosicion").text = newLocalization.getTextByID( 10050 + BasketTeam.me.descriptor.players[i].position );
            datos.getChildByName("txtNick").text = BasketTeam.me.descriptor.players[i].modelDescriptor.nick;

        }

        for( int i=0; i<5; i++) {
            newCharacter mc = getChildByName("mcEquipo2");
            mc.getChildByName("mcImagen" + i).texture = BasketTeam.you.descriptor.players[i].front;
            mc.getChildByName("mcNivel" + i).userValue = BasketTeam.you.descriptor.players[i].level;
            newCharacter datos = mc.getChildByName("mcDatos" + i);
            datos.getChildByName("txtPosicion").text = newLocalization.getTextByID( 10050 + BasketTeam.you.descriptor.players[i].position );
            datos.getChildByName("txtNick").text = BasketTeam.you.descriptor.players[i].modelDescriptor.nick;

        }

        getChildByName("botContinuar").onRelease = (_this) => {
            _this.enable = false;
            // Envia al servidor que estoy listo para empezar el partido
            // recibira uno y cuando este el otro empieza el partido...
            CNetwork.getMessage<CMSGARBBeginGame>().send(BasketTeam.me.cpu);
        };
    }
}
