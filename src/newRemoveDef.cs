/*
 * Remove action: carries only the depth, and doAction marks the child at that depth deletePending
 * instead of destroying it, doing nothing if the slot is empty.
 */
using UnityEngine;
using System.IO;

public class newRemoveDef : newActionDef
{
	public override void serialize(BinaryWriter _writer)
	{
		_writer.Write((byte)type.Remove);
		base.serialize(_writer);
	}

	public override void deserialize(BinaryReader _reader)
	{
		base.deserialize(_reader);
	}

	public override void doAction (newSprite _parent, newFile _resources, int _currentframe)
	{
		newCharacter child = _parent.getChildByDepth(depth);
		if (child != null)
			child.setFlag(newCharacter.dirtyFlags.deletePending);
	}
};
