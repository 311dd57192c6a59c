/*
 * Base for library character definitions: serializes id and bounds, binds each definition to the
 * file being loaded, and Create wraps a subclass's Instantiate by giving the result depth 9999,
 * attaching it to an optional parent and running its first frame.
 */
using System.IO;
using UnityEngine;

public class newCharacterDef
{
	public enum type : byte {Image, Font, Shape, Sprite, Text, Button};
	public int id;
	public Rect bounds;
	private newFile m_resources;

	public newFile resources {
		get {
			return m_resources;
		}
		set {
			m_resources = value;
		}
	}

	public virtual void serialize(BinaryWriter _writer)
	{
		_writer.Write(id);
		_writer.Write(bounds.x);
		_writer.Write(bounds.y);
		_writer.Write(bounds.width);
		_writer.Write(bounds.height);
	}
	
	public virtual void deserialize(BinaryReader _reader)
	{
		// Resources come from the static newFile.current at read time, so that must point at the
		// file being loaded when deserialize runs.
		resources = newFile.current;
		id = _reader.ReadInt32();
		bounds = new Rect();
		bounds.x = _reader.ReadSingle();
		bounds.y = _reader.ReadSingle();
		bounds.width = _reader.ReadSingle();
		bounds.height = _reader.ReadSingle();
	}

	/// <summary>
	/// The base type has no visual; with this default, Create returns null and does nothing else.
	/// </summary>
	public virtual newCharacter Instantiate(newSprite _parent, object _param)
	{
		return null;
	}

	public virtual newCharacter Create(newSprite _parent = null)
	{
		newCharacter nChar = null;

		nChar = Instantiate(_parent, null);
		
		if (nChar != null) {
			nChar.depth = 9999;
			if (_parent != null) {
				_parent.addChild(nChar);
			}
			nChar.doFrame();
		}
		
		return nChar;
	}
};
