/// <summary>
/// Player card bound to an index into Stats.currentTeam.players. Setting the user value fills the
/// name, position, portrait, level shield, number, items, experience bar, fouls, abilities and
/// talents from that player, by pushing the descriptor or its fields into the children's user
/// values. An out-of-range index hides the card, and a null value changes nothing. The Update
/// methods can also be called alone, and then they reread the player at the current user value.
/// </summary>
public class playerGC : newSprite
{
	public playerGC()
	{
	}
	
	public void onFrame0()
	{
		onShowToolTip = delegate( newCharacter _this )
		{
			if( tooltipsGC.instance != null)
			{
				tooltipsGC.instance.source = this;
			}
		}; 
		onHideToolTip = delegate( newCharacter _this )
		{
			if( tooltipsGC.instance != null)
			{
				tooltipsGC.instance.source = null;
			}
		}; 
	}
	
	protected override void onUserValueChange(object _old, object _new)
	{
		if(_new != null)
		{
			int pid = (int)_new;
			// Guards the array index, so -1 or players.Length hides the card instead of throwing.
			if(pid >= Stats.currentTeam.players.Length || pid < 0)
			{
				visible = false;
			}
			else
			{
				visible = true;
				teamDescriptor.playerDescriptor ply = Stats.currentTeam.players[pid];
				newCharacter _label = getChildByName("txtNombreJugador");
				if( _label != null)
				{
					_label.text = ply.modelDescriptor.nick;
				}
				_label = getChildByName("txtPosicionNatural");
				if( _label != null)
				{
					// Position text IDs start at 10050, so position 2 reads text 10052.
					_label.text = newLocalization.getTextByID(10050+ ply.position);
				}
				_label = getChildByName("mcImagenJugador");
				if( _label != null)
				{
					_label.visible = true;
					_label.texture = ply.front;
				}
				_label = getChildByName("mcEscudos");
				if( _label != null)
				{
					(_label as levelGC).userValue =  ply.level;
				}
				_label = getChildByName("txtNumeroJugador");
				if( _label != null)
				{
					_label.text = ply.number.ToString("00");
				}
				_label = getChildByName("mcObjetosUsados");
				if( _label != null)
				{
					_label.userValue = ply;
				}
				_label = getChildByName("mcBarraExperiencia");
				if( _label != null)
				{
					// The experience bar receives the raw exp and works out its own level
					// progress.
					_label.getChildByName("mcBarraProgreso").userValue = ply.exp;
				}
				UpdateFaltas(ply);
				UpdateAbilities(ply);
				UpdateTalents(ply);
			}
		}
	}
	public void UpdateFaltas(teamDescriptor.playerDescriptor ply = null)
	{
		faltasGC _label = getChildByName("faltas") as faltasGC;
		if( _label != null)
		{
			if(ply == null)
			{
				// With no argument, the player is looked up by the stored user value, which must
				// be a valid index here.
				ply = Stats.currentTeam.players[(int)userValue];
			}
			_label.userValue = ply.faltas;
		}		
	}
	public void UpdateAbilities(teamDescriptor.playerDescriptor _ply = null)
	{
		if(_ply == null)
		{
			int pid = (int)userValue;
			_ply = Stats.currentTeam.players[pid];
		}
		newCharacter _label = getChildByName("mcHabilidades");
		if( _label != null)
		{
			_label.userValue = _ply;
		}
	}
	public void UpdateTalents(teamDescriptor.playerDescriptor _ply = null)
	{
		if(_ply == null)
		{
			int pid = (int)userValue;
			_ply = Stats.currentTeam.players[pid];
		}
		for(int i=0;i<3;i++)
		{
			newCharacter _label = getChildByName("mcTalento" + i);
			if( _label != null)
			{
				_label.userValue = _ply.talents[i];
			}
		}
	}
	/// <summary>
	/// Returns the index of the last player whose modelID matches, or 0 when none matches, so a
	/// result of 0 can also mean no match.
	/// </summary>
	public int playerid(int _modelID)
	{
		int returnValue = 0;
		for(int pid = 0; pid < Stats.currentTeam.players.Length; pid++)
		{
			teamDescriptor.playerDescriptor _p = Stats.currentTeam.players[pid];
			if (_p.modelID == _modelID)
			{
				returnValue = pid;
			}
		}
		return returnValue;
	}
}
