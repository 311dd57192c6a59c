/*
 * Shows a modal message with accept and/or cancel buttons through a single static instance, set in
 * Awake and cleared in OnDestroy. onFrame0 caches the children and starts hidden. showPopup lays
 * out the buttons for the mode, binds fresh handlers and sets mainGC.isShowedPopup; hidePopup
 * undoes both the visibility and the flag.
 */
using UnityEngine;

public class popupGC : newSprite 
{
    public enum Mode
    {
        AceptarCancelar, Aceptar, Cancelar
    }


    /// <summary>
    /// Only the most recently awakened popup is reachable, and instance is null after it is
    /// destroyed.
    /// </summary>
    private static popupGC m_instance;
    public static popupGC instance
    {
        get{return m_instance;}
    }

    private newCharacter bot_cancelar;
    private newCharacter bot_aceptar;
    private newText txt_mensaje;

    private void Awake()
    {
        m_instance = this;
    }


    public override void OnDestroy()
    {
        m_instance = null;
        base.OnDestroy();
    }

    public void onFrame0()
    {
        // showPopup uses these cached children, so it needs onFrame0 to have run.
        bot_cancelar = getChildByName("botCancelar");
        bot_aceptar = getChildByName("botAceptar");
        txt_mensaje = getChildByName("txtMensaje") as newText;

        getChildByName("mcVelo").onRollOver = delegate(newCharacter _this) { return;};


        visible = false;
    }

    public void refreshButtons()
    {
        // Each button label's userValue holds a localization id, unboxed as int; a value of zero,
        // or a dictionary not yet loaded, leaves the current text.
        newCharacter text = getChildByName("botCancelar.text");
        int value = (int) text.userValue;
        if (value != 0 && newLocalization.Dictionary != null)
        {
            text.text = newLocalization.getTextByID(value);
        }

        text = getChildByName("botAceptar.text");
        value = (int) text.userValue;
        if (value != 0 && newLocalization.Dictionary != null)
        {
            text.text = newLocalization.getTextByID(value);
        }

    }

    public void showPopup(int _mode, string _message, newCharacter.mouseEvent _onAccept = null, newCharacter.mouseEvent _onCancel = null)
    {
         // Casts 0, 1 and 2 to AceptarCancelar, Aceptar and Cancelar; any other int matches no
         // branch, so both buttons are hidden.
         showPopup((popupGC.Mode)_mode, _message, _onAccept, _onCancel); 
    }

    // _mode == 0/1/2 (Aceptar/Cancelar, Aceptar, Cancelar)
    public void showPopup(popupGC.Mode _mode, string _message, newCharacter.mouseEvent _onAccept = null, newCharacter.mouseEvent _onCancel = null)
    {
        // The flag is set here and cleared by hidePopup, which both buttons call when closing.
        mainGC.isShowedPopup = true;
        this.visible = true;

        if (_mode == Mode.AceptarCancelar || _mode == Mode.Cancelar)
        {
            // With both buttons, cancel sits at x 416 and accept at 506; a lone button is placed
            // at 461. Only x changes, and the world position's y and z are kept.
            Vector3 v3 = this.bot_cancelar.transform.position;
            if (_mode == Mode.AceptarCancelar)
                v3.x = 416;
            else
                v3.x = 461;

            this.bot_cancelar.transform.position = v3;
            this.bot_cancelar.visible = true;

            // Handlers are replaced on every call, so callbacks from an earlier popup never fire.
            this.bot_cancelar.onRelease = delegate(newCharacter _this)
                {
                    // Hides before the callback, so a callback may open a new popup with
                    // showPopup.
                    hidePopup();
                    if (_onCancel != null)
                        _onCancel(_this);
                };
        }
        else
        {
            MyDebug.Log("Ocultando botCancelar ");
            this.bot_cancelar.visible = false;
        }

        if (_mode == Mode.AceptarCancelar || _mode == Mode.Aceptar)
        {
            Vector3 v3 = this.bot_aceptar.transform.position;
            if (_mode == Mode.AceptarCancelar)
                v3.x = 506;
            else
                v3.x = 461;

            this.bot_aceptar.transform.position = v3;
            this.bot_aceptar.visible = true;

            this.bot_aceptar.onRelease = delegate(newCharacter _this)
                {
                    hidePopup();
                    if (_onAccept != null)
                        _onAccept(_this);
                };
        }
        else
        {
            this.bot_aceptar.visible = false;
        }

        this.txt_mensaje.text = _message;
    }


    public void hidePopup()
    {
        this.visible = false;
        mainGC.isShowedPopup = false;
    }
}
