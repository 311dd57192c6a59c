/*
 * A vector shape character. It is written as a byte-counted list of sub-shapes, each with an image
 * id and color. Instantiate creates a newShape object, assigns the bundle mesh named "mesh" plus
 * id, and builds one material from the Shaders/frmShape shader for each sub-shape. A material is
 * textured from the referenced image definition when its image id is non-zero.
 */
using UnityEngine;
using System;
using System.IO;

public class newShapeDef : newCharacterDef
{
	public newSubShapeDef[] subShapes;

	public override void serialize(BinaryWriter _writer)
	{
		_writer.Write((byte)type.Shape);
		base.serialize(_writer);
		// The count is a single byte, so at most 255 sub-shapes round-trip.
		_writer.Write((byte)subShapes.Length);
		for (int i = 0; i<subShapes.Length; i++)
		{
			subShapes[i].serialize(_writer);
		}
	}
	
	public override void deserialize(BinaryReader _reader)
	{
		base.deserialize(_reader);
		subShapes = new newSubShapeDef[_reader.ReadByte()];
		for (int i = 0; i<subShapes.Length; i++)
		{
			subShapes[i] = new newSubShapeDef();
			subShapes[i].deserialize(_reader);
		}
	}
	
	public override newCharacter Instantiate(newSprite _parent, object _param)
	{
		newShape nShape = new GameObject("_shape").AddComponent<newShape>();
		nShape.id = id;
		if (_parent!=null) {
			nShape.parent = _parent;
		}
		nShape.gameObject.layer = 30;
		MeshRenderer nMeshRenderer = nShape.gameObject.GetComponent<MeshRenderer>();
		if (nMeshRenderer==null) {
			nMeshRenderer = nShape.gameObject.AddComponent<MeshRenderer>();
		}

		MeshFilter nMeshFilter = nShape.gameObject.GetComponent<MeshFilter>();
		if (nMeshFilter == null)
		{
			nMeshFilter = nShape.gameObject.AddComponent<MeshFilter>();
		}
		nMeshFilter.sharedMesh = resources.assetBundle.Load("mesh" + id, typeof(Mesh)) as Mesh;
		
		nMeshRenderer.castShadows = false;
		nMeshRenderer.receiveShadows = false;
		// One material per sub-shape in sub-shape order, assigned together as the renderer's
		// materials array.
		Material[] aMat = new Material[subShapes.Length];
		nShape.subShapes = subShapes;
		for (int i = 0; i<subShapes.Length; i++)
		{
			aMat[i] = new Material(Resources.Load("Shaders/frmShape") as Shader);
			aMat[i].name = "newShapeDef";
			aMat[i].color = subShapes[0].color.m_mul;
			// If the id is missing or not an image, the cast or call throws; the exception is
			// caught and logged, and that material stays untextured.
			try {
				if (subShapes[i].imageID!=0)
				{	
					aMat[i].mainTexture = (resources.getByID(subShapes[i].imageID) as newImageDef).getTexture(resources);
				}
			}catch (Exception) {
				MyDebug.Log("subShapes[i].imageID "+subShapes[i].imageID+" "+resources.packName);
			}
		}
		nMeshRenderer.materials = aMat;
		// Placed at the bounds origin with y negated, so a larger bounds.y puts the shape lower.
		nShape.transform.localPosition = new Vector3(bounds.x, - bounds.y, 0);

		return nShape;
	}
};
