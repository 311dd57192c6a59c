/*
 * One sub-shape: a 16-bit id, a 16-bit image id (0 means untextured in newShapeDef) and a color,
 * written and read in that order.
 */
using System.IO;

public class newSubShapeDef
{
	public short id = 0;
	public short imageID = 0;
	public newColor color = new newColor();

	public void serialize(BinaryWriter _writer)
	{
		_writer.Write(id);
		_writer.Write(imageID);
		color.serialize(_writer);
	}
	
	public void deserialize(BinaryReader _reader)
	{
		id = _reader.ReadInt16();
		imageID = _reader.ReadInt16();
		color.deserialize(_reader);
	}
};
