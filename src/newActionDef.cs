/*
 * Base for frame actions: serializes only the depth slot it targets; doAction is empty until a
 * subclass overrides it.
 */
using UnityEngine;
using System.IO;

public class newActionDef
{
	public enum type : byte {Place,Remove};
	public int depth;

	public virtual void serialize(BinaryWriter _writer)
	{
		_writer.Write(depth);
	}

	public virtual void deserialize(BinaryReader _reader)
	{
		depth = _reader.ReadInt32();
	}

	public virtual void doAction(newSprite _parent, newFile _resources, int _currentframe)
	{
	}
};
