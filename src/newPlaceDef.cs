/*
 * Places or updates a character at a depth slot of a sprite. The serialized form is the base
 * depth, the character id, a flag byte, color, 2D transform, clip depth, an optional shadow and a
 * name. doAction reuses the child already at that depth when the id matches or is 0. Otherwise it
 * replaces or creates the child from the library. It then applies only the properties whose flag
 * bits are set.
 */
using UnityEngine;
using System.IO;

public class newPlaceDef : newActionDef
{
	public int character = 0;
	public byte flags = 0;
	public Vector3 position = Vector3.zero;
	public float rotation = 0;
	public Vector3 scale = Vector3.one;
	public newColor color = newColor.white;
	public int clipDepth = 0;
	public string name = "_unknow";
	public newShadow shadow = null;

	public override void serialize(BinaryWriter _writer)
	{
		_writer.Write((byte)type.Place);
		base.serialize(_writer);
		_writer.Write(character);
		_writer.Write(flags);
		color.serialize(_writer);
		_writer.Write(position.x);
		_writer.Write(position.y);
		_writer.Write(rotation);
		_writer.Write(scale.x);
		_writer.Write(scale.y);
		_writer.Write(clipDepth);
		// A boolean marker says whether four color floats and the dx, dy offsets follow;
		// deserialize reads the same marker to decide.
		if (shadow!=null) {
			_writer.Write(true);
			_writer.Write(shadow.color.r);
			_writer.Write(shadow.color.g);
			_writer.Write(shadow.color.b);
			_writer.Write(shadow.color.a);

			_writer.Write(shadow.dx);
			_writer.Write(shadow.dy);
		}else{
			_writer.Write(false);
		}
		_writer.Write(name);
	}
	
	public override void deserialize(BinaryReader _reader)
	{
		base.deserialize(_reader);
		character = _reader.ReadInt32();
		flags = _reader.ReadByte();
		color.deserialize(_reader);
		position.x = _reader.ReadSingle();
		position.y = _reader.ReadSingle();
		rotation = _reader.ReadSingle ();
		scale.x = _reader.ReadSingle();
		scale.y = _reader.ReadSingle();
		clipDepth = _reader.ReadInt32();
		if (_reader.ReadBoolean()) {
			shadow = new newShadow();
			shadow.color.r = _reader.ReadSingle();
			shadow.color.g = _reader.ReadSingle();
			shadow.color.b = _reader.ReadSingle();
			shadow.color.a = _reader.ReadSingle();
			
			shadow.dx = _reader.ReadSingle();
			shadow.dy = _reader.ReadSingle();
		}else{
			shadow = null;
		}
		name = _reader.ReadString();
	}
	
	public override void doAction (newSprite _parent, newFile _resources, int _currentframe)
	{
		// Character 0 means modify whatever already sits at this depth; if that slot is empty, the
		// action does nothing.
		newCharacter nChar = _parent.getChildByDepth(depth);
		if (nChar == null || (character!=0 && nChar.id != character))
		{
			if (character != 0)
			{
				// Replacing or adding a child changes depth order, so sprites are marked for
				// re-sorting.
				newSprite.needSort = true;
				if (nChar!=null) 
				{
					_parent.removeChildByDepth(depth);
				}
				
				newCharacterDef nDef = _resources.getByID(character);
				if (nDef!=null)
				{
					// The shadow is passed as the instantiate parameter, so a definition can use
					// it when building the character.
					nChar = nDef.Instantiate(_parent, shadow);
				}else{
					return;
				}
				if (nChar == null)
				{
					MyDebug.Log("Error al instanciar " + character + " [" + nDef + "] ");
					return;
				}
				nChar.depth = depth;
				if (_parent!=null) 
				{
					_parent.addChild(nChar);
				}
			}else{
				return;
			}
		}
		
		// Flag bits are 0x1 color, 0x4 position, 0x8 rotation, 0x10 scale, 0x20 name and 0x40
		// clip. Example: flags 0x15 sets color, position and scale, while rotation keeps its
		// previous value.
		if ((flags & 0x1) == 1) {
			nChar.color = color;
		}
		Vector3 pos = nChar.transform.localPosition;
		if ((flags & 0x4) == 4) {
			// Position is the stored value plus the character's offset; z is then restored from
			// the current transform.
			pos = position + nChar.offset;
			// Text is nudged half a unit right whenever its position is set.
			if (nChar is newText) pos.x += 0.5f;
		}
		pos.z = nChar.transform.localPosition.z;
		nChar.transform.localPosition = pos;
		if ((flags & 0x8) == 8) {
			nChar.transform.localRotation = Quaternion.Euler(0, 0, rotation);
		}
		// Without bit 0x10 the scale is reset to one on each place rather than kept from the
		// previous frame.
		if ((flags & 0x10) == 16) {
			nChar.transform.localScale = scale;
		}else{
			nChar.transform.localScale = Vector3.one;
		}

		newSprite.needSort = true;
		if ((flags & 0x20) == 32) {
			nChar.name = name;
		}
		// The clip bit overrides any name set by bit 0x20 with "mask", and a shape is renamed
		// "_shape" after that regardless of either.
		if ((flags & 0x40) == 64) {
			nChar.clipDepth = clipDepth;
			nChar.name = "mask";
		}
		
		if (nChar is newShape) {
			nChar.name = "_shape";
		}
		// Clearing deletePending keeps a child that an earlier Remove marked in this frame,
		// because it was placed again.
		nChar.resetFlag(newCharacter.dirtyFlags.deletePending);
		nChar.doFrame();
	}
};
