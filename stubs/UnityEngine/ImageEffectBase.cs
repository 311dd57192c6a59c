// Stand-in for the standard-asset ImageEffectBase (base class of image effects): a shader and the material made from it.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material m_material;

	protected Material material
	{
		get
		{
			if (m_material == null) m_material = new Material(shader) { hideFlags = HideFlags.DontSave };
			return m_material;
		}
	}
}
