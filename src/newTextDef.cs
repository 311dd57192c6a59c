/*
 * Holds the saved settings of a text character and turns them into a Unity TextMesh object.
 * serialize writes a type byte of 4 and the base fields before its own fields; deserialize starts
 * at the base fields and does not read that byte. Instantiate creates a GameObject with newText,
 * MeshRenderer and TextMesh, scales the font to the screen height and sets alignment, offset and
 * an optional collider. It then fills in localized or stored text and can add a shadow child.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class newTextDef : newCharacterDef {
	
	public enum textFlags : byte {
		password = 0x01,
		multiline = 0x02,
		wordwrap = 0x04,
		editable = 0x08,
		noselect = 0x10,
		html = 0x20,
		border = 0x40
	}
	
	public int idFont;
	public int size;
	public textFlags flags;
	public byte align;
	public int indent;
	public float leading;
	public int maxLength;
	public Color baseColor = Color.white;
	public int idText;
	public string text = string.Empty;
	
	public newTextDef () {}
	
	public bool isSet(textFlags _flag) {
		// True only when every bit of _flag is set.
		return ((flags & _flag) == _flag);
	}
	
	// serialization	

	public override void serialize(BinaryWriter _writer) {
		
		_writer.Write((byte)4);
		
		base.serialize( _writer );

		_writer.Write(idFont);
		_writer.Write(size);
		_writer.Write((byte)flags);		
		_writer.Write(align);
		_writer.Write(indent);
		_writer.Write(leading);
		_writer.Write(maxLength);

		_writer.Write(baseColor.r);
		_writer.Write(baseColor.g);
		_writer.Write(baseColor.b);
		_writer.Write(baseColor.a);
		_writer.Write(idText);
		_writer.Write(text);
	}

	public override void deserialize(BinaryReader _reader) {

		base.deserialize( _reader );
		
		idFont = _reader.ReadInt32();
		size = _reader.ReadInt32();
		flags = (textFlags)_reader.ReadByte();
		align = _reader.ReadByte();
		indent = _reader.ReadInt32();
		leading = _reader.ReadSingle();		
		maxLength = _reader.ReadInt32();
		baseColor = new Color(
			_reader.ReadSingle(),
			_reader.ReadSingle(),
			_reader.ReadSingle(),
		 	_reader.ReadSingle()
		);
		idText = _reader.ReadInt32();
		text =	_reader.ReadString();
	}
	
	public override newCharacter Instantiate(newSprite _parent, object _param)
	{		
		newText _text = new GameObject().AddComponent<newText>();
		_text.id = this.id;		
		if (_parent != null) _text.parent = _parent;

		_text.gameObject.layer = 30;
		_text.name = "_text";

		MeshRenderer _renderer = _text.gameObject.GetComponent<MeshRenderer>();
		if (_renderer == null) _renderer = _text.gameObject.AddComponent<MeshRenderer>();

		TextMesh _textMesh = _text.gameObject.GetComponent<TextMesh>();
		if (_textMesh == null) _textMesh = _text.gameObject.AddComponent<TextMesh>();

		if ((flags & textFlags.border) != 0) _text.mesh = Resources.FindObjectsOfTypeAll(typeof(Mesh))[0] as Mesh;

		newFontDef _fontDef = resources.getByID(idFont) as newFontDef;
		_textMesh.font = Resources.Load("Fonts/" + _fontDef.fontName) as Font;
		
		if (_fontDef.fontName.Contains("Bold") && !Stats.forceLight) _textMesh.fontStyle = FontStyle.Bold;
		else _textMesh.fontStyle = FontStyle.Normal;

		// Size scales with Screen.height over 768: size 20 on a screen 1536 pixels high gives 40,
		// truncated to an int.
		_textMesh.fontSize = (int)(size * (Screen.height / 768.0f));
		_text.fontSize = (int)(size * (Screen.height / 768.0f));

		// A leading of 0 gives line spacing 1; otherwise leading is scaled by 72/96, so 12 gives
		// 9.
		if (leading == 0) _textMesh.lineSpacing = 1;
		else _textMesh.lineSpacing = leading * 72 / 96;
		
		// Shrinks as fontSize grows: at 1536 pixels the font doubles to 40 while characterSize
		// halves to 5, which keeps their product unchanged.
		_textMesh.characterSize = 10.0f / (Screen.height / 768.0f);

		// align 0 is left, 1 is right and any other value is centered, for both the alignment and
		// the anchor.
		_textMesh.alignment = align == 0 ? TextAlignment.Left : (align == 1 ? TextAlignment.Right : TextAlignment.Center);
		_textMesh.anchor = align == 0 ? TextAnchor.UpperLeft : (align == 1 ? TextAnchor.UpperRight : TextAnchor.UpperCenter);
		
		_renderer.castShadows = _renderer.receiveShadows = false;
		_renderer.material = new Material(Resources.Load("Shaders/frmFont") as Shader);
		_renderer.material.name = "newText";
		_renderer.material.mainTexture = _textMesh.font.material.mainTexture;
		// The filter mode is set on the font's own texture, which every TextMesh using that font
		// shares.
		_textMesh.font.material.mainTexture.filterMode = FilterMode.Point;

		_text.baseColor = new newColor(baseColor);

		Vector3 _offset = Vector3.zero;
		// Right-aligned text shifts by width minus 4 and centered text by half the width rounded
		// up, minus 4; a centered width of 101 gives x 47. Every case lowers y by 2.
		if (align == 1) _offset = new Vector3(bounds.width - 4, 0, 0);
		else if (align != 0) _offset = new Vector3(Mathf.Ceil(bounds.width / 2) - 4, 0, 0);
		_offset.y -= 2;

		_text.offset = _offset;
		
		if (isSet(newTextDef.textFlags.editable))
		{					
			BoxCollider _collider = _text.gameObject.AddComponent<BoxCollider>();
			// Subtracting the offset keeps the collider over bounds whatever shift the alignment
			// added.
			_collider.center = new Vector3(bounds.width / 2 - 2, bounds.height / -2 + 3, 0) - _text.offset;
			_collider.size = new Vector3(bounds.width, bounds.height, 0);
		}
		
		_text.anchor = _textMesh.anchor;
		_text.flags = (byte)flags;
		_text.bounds = bounds;
		_text.maxLength = maxLength;
		_text.userValue = idText;
		
		// Text is filled in only when empty: a nonzero idText with a loaded dictionary takes the
		// localized string, and otherwise the stored text is used.
		if (_text.text == string.Empty)
		{						
			if (idText != 0 && newLocalization.Dictionary != null)
			{												
				_text.text = newLocalization.getTextByID(idText);
			}
			else {

				_text.text = text;				
			}
		}

		// A shadow is added only when _param is given and the border flag is clear; its offsets
		// are rounded, dy is negated and z is 0.001.
		if (_param != null && (flags & newTextDef.textFlags.border) == 0) {

			newShadow _shadowDef = _param as newShadow;
			newTextShadow _textShadow = new GameObject("_shadow").AddComponent<newTextShadow>();
			_textShadow.color = _shadowDef.color;
			_textShadow.transform.parent = _text.transform;
			_textShadow.transform.localPosition = new Vector3(
				Mathf.Round(_shadowDef.dx),
				-Mathf.Round(_shadowDef.dy),
				0.001f
			);
		}
		
		return _text;
	}
}
