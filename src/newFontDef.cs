/*
 * A font character definition: after the type byte and base fields it stores only a font name
 * string, read back in the same order.
 */
using UnityEngine;
using System.IO;

public class newFontDef : newCharacterDef
{
	public string fontName;

	public override void serialize(BinaryWriter _writer)
	{
		_writer.Write((byte)type.Font);
		base.serialize(_writer);
		_writer.Write(fontName);
	}
	
	public override void deserialize(BinaryReader _reader)
	{
		base.deserialize(_reader);
		fontName = _reader.ReadString();
	}
};
