/*
 * Holds a whole character library. serialize writes a short count, then every character
 * definition, each prefixing its own type byte, then the base sprite definition. deserialize reads
 * each type byte to pick the subclass and lets that subclass read its own fields. It then reads
 * the base sprite and stores it on newRoot.instance as well as here.
 */
using UnityEngine;
using System.IO;

public class newFileDef
{
	public newCharacterDef[] characters;
	public newSpriteDef baseSpriteDef;
	
	public byte[] serialize()
	{
		MemoryStream mStream = new MemoryStream();
		BinaryWriter bWriter = new BinaryWriter(mStream);
		
		bWriter.Write((short)characters.Length);
		for (int i = 0; i<characters.Length; i++)
		{
			characters[i].serialize(bWriter);
		}
		baseSpriteDef.serialize(bWriter);
		
		bWriter.Close();
		
		// GetBuffer returns the stream's internal buffer, which can be longer than the bytes
		// written; deserialize stops after the base sprite, so trailing bytes are never read.
		return mStream.GetBuffer();
	}
	
	public void deserialize(byte[] _bytes)
	{
		MemoryStream mStream = new MemoryStream(_bytes);
		BinaryReader bReader = new BinaryReader(mStream);
		
		characters = new newCharacterDef[bReader.ReadInt16()];
		for (int i = 0; i<characters.Length; i++)
		{
			newCharacterDef.type t = (newCharacterDef.type)bReader.ReadByte();
			switch (t)
			{
				case newCharacterDef.type.Image:
					characters[i] = new newImageDef();
					break;
				case newCharacterDef.type.Font:
					characters[i] = new newFontDef();
					break;
				case newCharacterDef.type.Shape:
					characters[i] = new newShapeDef();
					break;
				case newCharacterDef.type.Sprite:
					characters[i] = new newSpriteDef();
					break;
				case newCharacterDef.type.Text:
					characters[i] = new newTextDef();
					break;
				case newCharacterDef.type.Button:
					characters[i] = new newButtonDef();
					break;
				default:
					MyDebug.LogError("Error en la deserializacion");
					break;
			}
			
			characters[i].deserialize(bReader);
		}
		
		baseSpriteDef = new newSpriteDef();
		// Skips the Sprite type byte that newSpriteDef.serialize wrote in front of the base
		// sprite, since its type is already known.
		bReader.ReadByte();
		baseSpriteDef.deserialize(bReader);
		newRoot.instance.baseSpriteDef = baseSpriteDef;
		
		mStream.Close();
	}
}
