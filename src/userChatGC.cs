/*
 * chatUserInfo holds one lobby user's data together with the userChatGC row that draws it; it
 * creates the row only when needed and drops it once the user is scrolled far out of view.
 * userChatGC redraws a row whenever its userValue changes, but update redraws it only when the
 * info is marked dirty. The manager photo is requested once per user and cached on the info for
 * later redraws.
 */
using UnityEngine;

public class chatUserInfo
{
	public	userChatGC	slotChat;

	public	uint						userID;
	public	uint						teamID;
	public	string						userName;
	public	string						teamName;
	public	short						level;
	public	byte						state;
	public	ushort						userType;
	public	ushort						rep;
	public	ushort						torneoWeek;
	public	ushort						division;
	public	ushort						posicion;
	public	ushort						torneoUser;
	public	ushort						pwp;
	public	uint						matches;
	public	uint						matchesWon;
	public	string						teamNameLarge;
	public	Texture2D					image;
	public	bool						imagePetiton;
	public	bool						dirty;

	public	chatUserInfo()
	{
		// New info starts dirty, so its first update draws it.
		dirty = true;
	}

	public	void	createUserSlot()
	{
		if (chatGC.instance == null)
			return;

		if (slotChat == null)
		{
			dirty = true;
			slotChat = chatGC.instance.resources.getByName("userChat").Create(chatGC.instance.getChildByName("mcContenedorUsers") as newSprite) as userChatGC;
		}
		// The local user's own row gets no context handler.
		if (this != chatGC.me)
			slotChat.onRelease = openContext;
		slotChat.userValue = this;
		slotChat.update();
	}

	void	openContext(newCharacter _this)
	{
		if (chatGC.instance == null)
			return;

		infoUserGC	info = chatGC.instance.getChildByName("mcInfo") as infoUserGC;

		Vector3		pos = info.transform.position;
		// The info panel is placed 147 units to the right of the pressed row, at the same height.
		pos.x = 147 + _this.transform.position.x;
		pos.y = _this.transform.position.y;
		info.transform.position = pos;

		info.userValue = this;
	}

	public	void	removeUserSlot()
	{
		if (chatGC.instance == null)
			return;

		slotChat.remove();
		slotChat = null;
	}

	public	void	setUserAt(int _idx)
	{
		// Rows 0 to 8 are shown at y = -50 * index, so index 3 sits at -150; indices -4 to -1 and
		// 9 to 11 are hidden but keep their row, and anything farther out has its row destroyed.
		if (_idx < 0 || _idx > 8)
		{
			if (slotChat != null)
			{
				slotChat.visible = false;
				if (_idx < -4 || _idx > 11)
					removeUserSlot();
			}
		}
		else
		{
			if (slotChat == null)
				createUserSlot();
			slotChat.visible = true;
			slotChat.transform.localPosition = new Vector3(0, -50 * _idx, 0);
		}
	}
}

public class userChatGC : newSprite
{
	public	void	onFrame0()
	{
		visible = false;
	}

	protected override void	onUserValueChange(object _old, object _new)
	{
		chatUserInfo	info = _new as chatUserInfo;
		updateValues(info);
	}

	public	void	update()
	{
		chatUserInfo	info = userValue as chatUserInfo;
		if (info.dirty)
		{
			updateValues(info);
			info.dirty = false;
		}
	}

	public	void	updateValues(chatUserInfo _info)
	{
		getChildByName("txtNombre").text = _info.userName;
		getChildByName("txtReputacion").text = string.Format(newLocalization.getTextByID(10146), _info.rep);
		getChildByName("txtReputacion").colorMul = reputationGC.getColor(_info.rep);
		getChildByName("txtLevel").text = string.Format(newLocalization.getTextByID(10142), _info.level);
		// The ranking position is shown only for values from 1 to 100.
		if (_info.posicion > 0 && _info.posicion < 101)
		{
			getChildByName("mcPosicion.txtPosicion").text = (_info.posicion).ToString();
			getChildByName("mcPosicion").visible = true;
		}
		else
			getChildByName("mcPosicion").visible = false;

		// The photo is requested only once; the callback caches the texture on the info, and later
		// redraws use that cache.
		if (!_info.imagePetiton)
		{
			_info.imagePetiton = true;
			getChildByName("mcLogo").loadURL("/managers/" + Utils.idToURL(_info.userID) + ".jpg",
				delegate(Texture2D _texture, object _obj)
				{
					((chatUserInfo)_obj).image = _texture;
				},
					_info);
		}
		else if (_info.image != null)
		{
			getChildByName("mcLogo").texture = _info.image;
		}
		getChildByName("mcVersus").visible = false;
		// The weekly badge marks other users who share the local user's nonzero tournament week
		// and division.
		if (_info.torneoWeek != 0 && _info.torneoWeek == chatGC.me.torneoWeek && _info.division == chatGC.me.division && chatGC.me != _info)
			getChildByName("mcWeekly").visible = true;
		else
			getChildByName("mcWeekly").visible = false;

		getChildByName("mcLatencia").stop();
		// The latency clip is stopped, and it is shown only for state 203.
		if (_info.state == 203)
		{
			getChildByName("mcLatencia").visible = true;
		}
		else
			getChildByName("mcLatencia").visible = false;

		visible = true;
	}

	public	void	updateLatency(chatUserInfo _info)
	{
		if (_info.state == 203)
			getChildByName("mcLatencia").visible = true;
		else
			getChildByName("mcLatencia").visible = false;
	}

}
