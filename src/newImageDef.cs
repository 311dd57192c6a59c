/*
 * An image character definition storing pixel width and height; getTexture loads "texture" plus id
 * from the file's asset bundle on first use and caches it in this definition.
 */
using UnityEngine;
using System.IO;

public class newImageDef : newCharacterDef
{
	public int width;
	public int height;
	
	public override void serialize(BinaryWriter _writer)
	{
		_writer.Write((byte)type.Image);
		base.serialize(_writer);
		_writer.Write(width);
		_writer.Write(height);
	}
	
	public override void deserialize(BinaryReader _reader)
	{
		base.deserialize(_reader);
		width = _reader.ReadInt32();
		height = _reader.ReadInt32();
	}
	
	private Texture2D m_texture;
	public Texture2D getTexture(newFile _resources)
	{
		// A load that yields null is not cached, so the next call tries again.
		if (m_texture == null)
		{
			m_texture = _resources.assetBundle.Load("texture" + id, typeof(Texture2D)) as Texture2D;
		}
		return m_texture;
	}
};
