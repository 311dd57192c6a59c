/*
 * One timeline frame: a short-counted list of actions, each recreated as Place or Remove from its
 * type byte, and doActions runs them in stored order against the parent sprite.
 */
using UnityEngine;
using System.IO;

public class newFrameDef
{
	public newActionDef[] actions;

	public void serialize(BinaryWriter _writer)
	{
		_writer.Write((short)actions.Length);
		for (int i = 0; i<actions.Length; i++)
		{
			actions[i].serialize(_writer);
		}
	}

	public void deserialize(BinaryReader _reader)
	{
		actions = new newActionDef[_reader.ReadInt16()];
		for (int i = 0; i<actions.Length; i++)
		{
			newActionDef.type actionType = (newActionDef.type)_reader.ReadByte();
			switch (actionType)
			{
				case newActionDef.type.Place: actions[i] = new newPlaceDef(); break;
				case newActionDef.type.Remove: actions[i] = new newRemoveDef(); break;
			}
			actions[i].deserialize(_reader);
		}
	}

	public void doActions (newSprite _parent, newFile _resources, int _currentframe)
	{
		// Order matters: a Place after a Remove at the same depth clears the deletePending flag
		// the Remove set.
		foreach (newActionDef i_newAction in actions)
		{
			i_newAction.doAction(_parent, _resources, _currentframe);
		}
	}
};
