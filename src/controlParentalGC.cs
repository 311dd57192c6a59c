/*
 * Parental-control dialog, hidden when loaded. Accept stores a SHA-1 hash of the new password in
 * PlayerPrefs when it is non-empty and matches the confirmation, and a mismatch aborts with a
 * popup. It then applies the chat checkbox to Stats.chatOn and hides the dialog.
 */
using UnityEngine;

public class controlParentalGC : newSprite
{
	private bool chatOn;

	public void onFrame0()
	{
		base.visible = false;
		base.getChildByName("txtNewPass").text = string.Empty;
		base.getChildByName("txtConfirmPass").text = string.Empty;
		base.getChildByName("botCheckChat").userValue = Stats.chatOn;
		newCharacter botAceptar = base.getChildByName("botAceptar");
		botAceptar.onRelease = delegate(newCharacter _this)
		{
			((this.getChildByName("txtNewPass") as newText)).lostFocus();
			((this.getChildByName("txtConfirmPass") as newText)).lostFocus();

			// An empty new password leaves the stored hash untouched but still saves the chat
			// option.
			if (this.getChildByName("txtNewPass").text != string.Empty)
			{
				if (this.getChildByName("txtNewPass").text != this.getChildByName("txtConfirmPass").text)
				{
					popupGC.instance.showPopup(popupGC.Mode.Aceptar, newLocalization.getTextByID(10110), null, null);
					return;
				}
				PlayerPrefs.SetString("parentalPass", newCrypt.Sha1(this.getChildByName("txtNewPass").text));
			}
			Stats.chatOn = (bool)this.getChildByName("botCheckChat").userValue;
			
			this.visible = false;
		};
		base.getChildByName("mcVelo").onRollOver = delegate(newCharacter _this)
		{
		};
		base.getChildByName("botCancelar").onRelease = delegate(newCharacter _this)
		{
			this.visible = false;
		};
	}
}
