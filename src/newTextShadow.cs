/*
 * Draws a copy of a parent newText's string as a shadow. Awake makes sure a MeshRenderer and a
 * TextMesh exist, and Start clones the parent's material tinted with color, copies the parent's
 * font settings and registers itself as the parent's shadow. Each LateUpdate, when the parent is
 * marked dirty, it clears that flag and copies visibility, font size and text from the parent's
 * TextMesh.
 */
using UnityEngine;

public class newTextShadow : MonoBehaviour
{
	MeshRenderer m_meshRenderer;
	newText m_newText;
	TextMesh m_textMesh;
	
	Color m_color = Color.black;
	public Color color
	{
		// The colour is read only when Start builds the material, so it must be set before Start
		// runs.
		set{ m_color = value; }
	}
	
	TextMesh m_parentTextMesh;
	
	void Awake()
	{
		gameObject.layer = 30;
		m_meshRenderer = gameObject.GetComponent<MeshRenderer>();
		
		if(m_meshRenderer == null)
		{
			m_meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		m_meshRenderer.castShadows = m_meshRenderer.receiveShadows = false;
		
		m_textMesh = gameObject.GetComponent<TextMesh>();
		if(m_textMesh == null)
		{
			m_textMesh = gameObject.AddComponent<TextMesh>();
		}
	}
	
	void Start()
	{
		if(transform.parent != null)
		{
			m_parentTextMesh = transform.parent.gameObject.GetComponent<TextMesh>();
			
			if(m_meshRenderer.material != null) GameObject.DestroyImmediate(m_meshRenderer.material, false);

			m_meshRenderer.material = GameObject.Instantiate(transform.parent.renderer.material) as Material;
			m_meshRenderer.material.name = "newTextShadow";
			m_meshRenderer.material.color = m_color;
			
			m_newText = transform.parent.gameObject.GetComponent<newText>();
			
			if(m_textMesh.font != m_parentTextMesh.font) m_textMesh.font = m_parentTextMesh.font;
			if(m_textMesh.fontStyle != m_parentTextMesh.fontStyle) m_textMesh.fontStyle = m_parentTextMesh.fontStyle;
			if(m_textMesh.alignment != m_parentTextMesh.alignment) m_textMesh.alignment = m_parentTextMesh.alignment;
			if(m_textMesh.anchor != m_parentTextMesh.anchor) m_textMesh.anchor = m_parentTextMesh.anchor;
			if(m_textMesh.characterSize != m_parentTextMesh.characterSize) m_textMesh.characterSize = m_parentTextMesh.characterSize;
			if(m_textMesh.lineSpacing != m_parentTextMesh.lineSpacing) m_textMesh.lineSpacing = m_parentTextMesh.lineSpacing;
			
			m_newText = transform.parent.gameObject.GetComponent<newText>();
			
			m_newText.shadow = this;
		}
	}
	
	public void LateUpdate()
	{
		// The shadow consumes the parent's isDirty flag, so it is the component that resets it.
		if(m_newText.isDirty)
		{
			m_newText.isDirty = false;
			if(m_meshRenderer.enabled != m_parentTextMesh.gameObject.active)
				m_meshRenderer.enabled = m_parentTextMesh.gameObject.active;
			
			if(m_textMesh.fontSize != m_parentTextMesh.fontSize) m_textMesh.fontSize = m_parentTextMesh.fontSize;
			if(m_textMesh.text != m_parentTextMesh.text) m_textMesh.text = m_parentTextMesh.text;
		}
	}
}
