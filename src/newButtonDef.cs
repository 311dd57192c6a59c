/*
 * Defines a button character. It is written as a type byte, the base fields, a menu-tracking flag
 * and a short-counted list of state records. Instantiate builds a newButton component and files
 * each state into one of four slots by its flag bits. It also builds the slot-3 state as a hidden
 * child of the button. newButtonSateDef holds one state's depth, character id, color, 2D transform
 * and name, and its doAction instantiates that character under a parent.
 */
using UnityEngine;
using System.IO;

public class newButtonDef : newCharacterDef
{
	public bool trackAsMenu = false;
	public newButtonSateDef[] states;
	
	public override void serialize(BinaryWriter _writer)
	{
		// The type byte goes first so newFileDef.deserialize can choose the subclass; deserialize
		// here does not read it because the caller has already consumed it.
		_writer.Write((byte)type.Button);
		base.serialize(_writer);
		_writer.Write(trackAsMenu);
		// The count is a 16-bit short, so the states array must stay within short range to
		// round-trip.
		_writer.Write((short)states.Length);
		for (int i = 0; i<states.Length; i++)
		{
			states[i].serialize(_writer);
		}
	}

	public override void deserialize(BinaryReader _reader)
	{
		base.deserialize(_reader);
		trackAsMenu = _reader.ReadBoolean();
		states = new newButtonSateDef[_reader.ReadInt16()];
		for (int i = 0; i<states.Length; i++)
		{
			states[i] = new newButtonSateDef();
			states[i].deserialize(_reader);
		}
	}

	public override newCharacter Instantiate(newSprite _parent, object _param)
	{
		newButton nButton = new GameObject("_button").AddComponent<newButton>();
		nButton.resources = resources;
		nButton.id = id;
		nButton.parent = _parent;
		nButton.trackAsMenu = trackAsMenu;
		nButton.gameObject.layer = 30;
		// Slots follow flag bits 0x01, 0x02, 0x04 and 0x08 in order. A state with several bits
		// fills several slots, and a later state with the same bit overwrites an earlier one.
		// Example: flags 0x05 puts the state in slots 0 and 2.
		nButton.states = new newButtonSateDef[4];
		foreach (newButtonSateDef i_newSDef in states)
		{
			if ((i_newSDef.flags & 0x01) != 0)
			{
				nButton.states[0] = i_newSDef;
			}
			if ((i_newSDef.flags & 0x02) != 0)
			{
				nButton.states[1] = i_newSDef;
			}
			if ((i_newSDef.flags & 0x04) != 0)
			{
				nButton.states[2] = i_newSDef;
			}
			if ((i_newSDef.flags & 0x08) != 0)
			{
				nButton.states[3] = i_newSDef;
			}
		}
		
		// The slot-3 state (bit 0x08) is renamed "_hit" and instantiated at frame 0 as a child of
		// the button, with its renderer disabled so it exists in the scene but draws nothing.
		if (nButton.states[3] != null)
		{
			newCharacterDef nCharDef = _parent.resources.getByID(nButton.states[3].character);
			nButton.states[3].name = "_hit";
			nButton.states[3].doAction(nButton, resources, 0).renderer.enabled = false;
		}
		return nButton;
	}
};

public class newButtonSateDef
{
	public int depth = 0;
	public byte flags = 0;
	public int character = 0;
	public Vector3 position = Vector3.zero;
	public float rotation = 0;
	public Vector3 scale = Vector3.one;
	public newColor color = newColor.white;
	public string name = "_state";
	
	/// <summary>
	/// Write order is depth, character, flags, color, then transform, not declaration order;
	/// deserialize must read in exactly this order. Only x and y of position and scale are stored,
	/// so z keeps its default after reading.
	/// </summary>
	public void serialize(BinaryWriter _writer)
	{
		_writer.Write(depth);
		_writer.Write(character);
		_writer.Write(flags);
		color.serialize(_writer);
		_writer.Write(position.x);
		_writer.Write(position.y);
		_writer.Write(rotation);
		_writer.Write(scale.x);
		_writer.Write(scale.y);
		_writer.Write(name);
	}
	
	public void deserialize(BinaryReader _reader)
	{
		depth = _reader.ReadInt32();
		character = _reader.ReadInt32();
		flags = _reader.ReadByte();
		color.deserialize(_reader);
		position.x = _reader.ReadSingle();
		position.y = _reader.ReadSingle();
		rotation = _reader.ReadSingle();
		scale.x = _reader.ReadSingle();
		scale.y = _reader.ReadSingle();
		name = _reader.ReadString();
	}
	
	/// <summary>
	/// Looks up the definition by id and instantiates it with no parameter. It logs and returns
	/// null if the id is unknown or instantiation fails. Otherwise it sets the depth, adds the
	/// result to the parent, and multiplies its color with this state's color via newColor.concat.
	/// </summary>
	public newCharacter doAction(newSprite _parent, newFile _resources, int _currentframe)
	{
		newCharacter nChar = null;
		newCharacterDef nDef = _resources.getByID(character);
		if (nDef!=null)
		{
			nChar = nDef.Instantiate(_parent, null);
		}
		if (nChar == null)
		{
			MyDebug.Log("Error al instanciar " + character + " [" + nDef + "] ");
			return null;
		}
		nChar.depth = depth;
		if (_parent!=null)
		{
			_parent.addChild(nChar);
		}
		nChar.gameObject.layer = 30;
		nChar.color = newColor.concat(nChar.color, color);
		Vector3 aux = nChar.transform.localPosition;
		aux = position + nChar.offset;
		// The stored position plus the character's own offset replaces x and y, but the instance
		// keeps the z it already had.
		aux.z = nChar.transform.localPosition.z;
		nChar.transform.localPosition = aux;
		nChar.transform.localRotation = Quaternion.Euler(0, 0, rotation);
		nChar.transform.localScale = scale;
		nChar.name = name;
		return nChar;
	}
};
