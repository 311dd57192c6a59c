/*
 * Wraps a mesh renderer as a tree node. Texture, material and bounds come straight from the
 * renderer, and the global colour is pushed into each material mixed with the matching sub-shape
 * colour.
 */
using UnityEngine;

public class newShape : newCharacter
{
	public newSubShapeDef[] subShapes;

	public newShape(){}

	public override Texture texture
	{
		get { return (renderer.material.mainTexture); }
		set {
			renderer.material.mainTexture = value;
			// A null texture hides the shape; any other texture shows it.
			if (value == null)
				visible = false;
			else
				visible = true;
		}
	}

	public override Material material
	{
		get { return (renderer.material); }
		set { renderer.material = value;  }
	}

	public override Rect getRect(bool _reset = true)
	{
		return (new Rect(renderer.bounds.min.x, -renderer.bounds.max.y, renderer.bounds.size.x, renderer.bounds.size.y));
	}

	public override newColor globalColor
	{
		get { return (m_globalColor); }
		set
		{
			m_globalColor = value;
			if (renderer != null)
			{// SOLO TEAM RENDERER

				int i = 0;
				// Materials and subShapes are paired by index: the multiply parts are multiplied,
				// and the additive parts are summed into _Specular.
				foreach (Material mat in renderer.materials)
				{
					mat.color = m_globalColor.mul * subShapes[i].color.mul;
					mat.SetColor("_Specular", m_globalColor.add + subShapes[i].color.add);
					i++;
				}
			}
		}
	}

	public override void OnDestroy()
	{
		if (subShapes != null)
		{
			for (int i = 0; i < subShapes.Length; i++ )
			{
				// Destruible
				if (renderer.materials[i].mainTexture != null && renderer.materials[i].mainTexture.name == "destructible")
					DestroyImmediate(renderer.materials[i].mainTexture, true);
				DestroyImmediate(renderer.materials[i], false);
			}
		}
	}
}
