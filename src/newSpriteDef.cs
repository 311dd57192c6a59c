/*
 * A sprite character definition holding a component type name and a short-counted list of frames.
 * Instantiate adds the component named by customType, or newSprite when Type.GetType cannot
 * resolve that name. It then hands the new sprite the definition's frames and resources without
 * running any frame; Create or the caller does that.
 */
using UnityEngine;
using System;
using System.IO;

public class newSpriteDef : newCharacterDef
{
	public newFrameDef[] frames;
	public string customType = "newSprite";

	public override void serialize(BinaryWriter _writer)
	{
		_writer.Write((byte)type.Sprite);
		base.serialize(_writer);
		_writer.Write(customType);

		_writer.Write((short)frames.Length);
		for (int i = 0; i<frames.Length; i++)
		{
			frames[i].serialize(_writer);
		}
	}

	public override void deserialize(BinaryReader _reader)
	{
		base.deserialize(_reader);
		customType = _reader.ReadString();

		frames = new newFrameDef[_reader.ReadInt16()];
		for (int i = 0; i<frames.Length; i++)
		{
			frames[i] = new newFrameDef();
			frames[i].deserialize(_reader);
		}
	}

	public override newCharacter Instantiate(newSprite _parent, object _param)
	{
		Type t = Type.GetType(customType);
		newSprite nSprite;
		
		if (t == null) {
			nSprite = new GameObject().AddComponent("newSprite") as newSprite;
		}else{
			nSprite = new GameObject().AddComponent(customType) as newSprite;
		}
		nSprite.name = "_sprite";
		nSprite.id = id;
		if (_parent != null) {
			nSprite.parent = _parent;
		}
		nSprite.gameObject.layer = 30;
		nSprite.resources = resources;
		// The frames array is assigned by reference, so every instance of this definition shares
		// the same frame objects.
		nSprite.frames = frames;
		return nSprite;
	}
};
