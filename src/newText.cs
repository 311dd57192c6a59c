/*
 * A Unity text component that lays a string out into lines on a TextMesh and shows a scrolling
 * window of those lines. It measures the renderer's width as it builds each line. Setting text or
 * calling addString wraps input into m_lines, lineStart and checkMax pick the visible slice, and
 * updateMultilines writes that slice to the TextMesh. Characters from U+16A0 to U+16FF act as
 * hidden tint markers, which LateUpdate reads to colour each glyph's vertices after the mesh is
 * rebuilt. LateUpdate also re-wraps and resizes the font when the parent's scale changes, and
 * isDirty tells a newTextShadow to copy the result.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class newText : newCharacter
{
	public delegate void callback(int _lines);
	/// <summary>
	/// Only bit 0x01 is named here; the code also tests bit 0x02 as multi-line mode, where text is
	/// wrapped into many lines instead of kept as a single line.
	/// </summary>
	public enum Flags : byte { isPassword = 0x01 }

	callback m_onAddLine;

	public callback onAddLine
	{
		get{ return m_onAddLine; }
		set{ m_onAddLine = value; }
	}

	/// <summary>
	/// Parent's world Y scale; it multiplies m_bounds.width when deciding whether a line fits, so
	/// wrapping follows the size on screen.
	/// </summary>
	private float m_localScale = 1f;

	public byte m_flagsTxt = 0;
	public byte flags
	{
		get{ return m_flagsTxt; }
		set{ m_flagsTxt = value; }
	}

	public override Vector3 offset
	{
		get{ return m_offset; }
		set{ m_offset = value; }
	}
	
	Vector3 m_offset = new Vector3();

	private bool m_isDirty = true;
	public bool isDirty
	{
		get{ return m_isDirty; }
		set{ m_isDirty = value; }
	}

	public Mesh mesh = null;
	
	private newTextShadow m_shadow = null;
	public newTextShadow shadow {
		get{ return m_shadow; }
		set{ m_shadow = value; }
	}

	private Rect m_bounds = new Rect();
	public Rect bounds {
		get{ return m_bounds; }
		set{ m_bounds = value; }
	}
	
	int m_fontSize;
	public int fontSize
	{
		get{ return m_fontSize; }
		set{ m_fontSize = value; }
	}

	int m_maxLines = 60;
	public int maxLines
	{
		get{ return m_maxLines; }
		set{ m_maxLines = value; }
	}

	int m_maxShowLines = 20;
	public int maxShowLines
	{
		get{ return m_maxShowLines; }
		set{ m_maxShowLines = value; }
	}

	protected keyEvent m_onKeyPress;
	public override keyEvent onKeyPress
	{
		get{ return m_onKeyPress; }
		set{ m_onKeyPress = value; }
	}

	protected textChangeEvent m_onTextChange;
	public override textChangeEvent onTextChange
	{
		get{ return m_onTextChange; }
		set{ m_onTextChange = value; }
	}

	TextAnchor m_anchor = new TextAnchor();
	public TextAnchor anchor
	{
		get{ return m_anchor; }
		set{ m_anchor = value; }
	}
		
	int m_maxLength = 0;
	public int maxLength
	{
		get{ return m_maxLength; }
		// A value of 0 is stored as 256.
		set{ m_maxLength = value == 0 ? 256 : value;}
	}

	newColor m_baseColor = default(newColor);

	public newColor baseColor
	{
		get{ return m_baseColor; }
		set{ base.color = m_baseColor = value; }
	}

	public override newColor color
	{
		get{ return m_color; }
		// The given colour is combined with baseColor through newColor.concat, so callers such as
		// tweens modulate the base colour instead of replacing it.
		set{ base.color = newColor.concat(m_baseColor, value); }
	}

	public override void doVisible(bool _value)
	{
		base.doVisible(_value);

		if(m_shadow != null) m_shadow.gameObject.active = _value;
	}

	protected string m_text = string.Empty;

	public override string text
	{
		get{ return m_text; }
		set{
			isDirty = true;
			m_text = value;
			
			// The object is switched on for the rebuild and put back to its earlier active state
			// at the end.
			bool lActive = gameObject.active;

			gameObject.active = true;

			m_lines.Clear();
			
			if((m_flagsTxt & 2) != 0)
			{
				splitInLines(m_text);
			}
			else
			{
				// In single-line mode with the password bit set, the line is one '▪' per character
				// capped at 16, so a 20-character text shows 16 marks.
				m_lines.Add((m_flagsTxt & 1) == 1 ? new string('▪', m_text.Length < 16 ? m_text.Length : 16) : m_text);
			}
			
			// Reassigning the current value re-clamps it against the new line count; checkMax runs
			// only if the clamp changes it.
			lineStart = m_lineStart;
			updateMultilines();
			
			gameObject.active = lActive;
		}
	}

	public void addString(string _string)
	{
		if((m_flagsTxt & 2) != 0)
		{
			// Works only in multi-line mode. The prefix ᚢ is tint marker offset 0x02, which
			// LateUpdate colours red until a later marker switches back, such as the white one
			// addLine puts after each colon.
			splitInLines("ᚢ" + _string);
			updateMultilines();
		}
	}

	void splitInLines(string _text)
	{
		MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
		TextMesh tm = gameObject.GetComponent<TextMesh>();
		
		// Is forced lines
		if(Stats.wrapMode)
			splitInLinesBySpace(_text, mr, tm);
		else
			splitInLinesByCharacter(_text, mr, tm);
	}

	void splitInLinesBySpace(string _text, MeshRenderer _mr, TextMesh _tm)
	{
		// '~' and newlines become "\r " so each line break ends a word that carries '\r', and that
		// word forces the pending line out below.
		string[] lWords = _text.Replace('~', '\n').Replace("\n", "\r ").Split(' ');
		
		m_stringBuilder.Length = 0;
		m_stringBuilderOk.Length = 0;
		
		for(int i=0; i< lWords.Length; i++)
		{
			int lLength = m_stringBuilder.Length;

			m_stringBuilder.Append(lWords[i] + " ");
			
			_tm.text = m_stringBuilder.ToString();
			
			// Positive when the measured TextMesh is wider than the allowed width; m_stringBuilder
			// holds the trial line and m_stringBuilderOk the words known to fit.
			float ms = _mr.bounds.size.x - (m_bounds.width * m_localScale);
			
			if(ms <= 0f)
			{
				m_stringBuilderOk.Append(lWords[i] + " ");

				if(lWords[i].Contains("\r")) {	addLine(m_stringBuilderOk.ToString());	m_stringBuilder.Length = 0;	m_stringBuilderOk.Length = 0; }
			}
			else
			{
				if(m_stringBuilderOk.Length != 0) {
					addLine(m_stringBuilderOk.ToString());
					m_stringBuilder.Length = 0;
					m_stringBuilderOk.Length = 0;
					// The word that overflowed is retried at the start of the fresh line.
					i--;
				}
				else {
					// A single word wider than the limit is broken up character by character.
					splitInLinesByCharacter(lWords[i], _mr, _tm);
					m_stringBuilder.Length = 0;
				}
			}
		}

		if(m_stringBuilderOk.Length != 0) addLine(m_stringBuilderOk.ToString());
	}

	void splitInLinesByCharacter(string _text, MeshRenderer _mr, TextMesh _tm)
	{
		_text = _text.Replace('~', '\n');
				
		int lStx = 0;
		int pos = 0;
		
		// Split in lines
		m_stringBuilder.Length = 0;

		for(int i=0; i< _text.Length; i++)
		{
			int lLength = m_stringBuilder.Length;

			m_stringBuilder.Append(_text[i]);
			
			_tm.text = m_stringBuilder.ToString();
			
			float ms = _mr.bounds.size.x - (m_bounds.width * m_localScale);
			
			// On overflow at a character that is not the first after the last break, that
			// character is taken back, the line is emitted, and i-- retries it on a new line.
			if(ms >= 0f)
			{
				if(i != lStx +1)
				{
					i--;
					m_stringBuilder = m_stringBuilder.Remove(lLength, m_stringBuilder.Length - lLength);
					lStx = i;
					addLine(m_stringBuilder.ToString());
					m_stringBuilder.Length = 0;
				}
				else
				{
					// When the character right after a break overflows, it is kept and emitted as
					// its own line if no mesh is set or the overflow is under 5 units; otherwise
					// it is dropped without a retry.
					if(mesh == null || ms < 5f) {
						addLine(m_stringBuilder.ToString());
						m_stringBuilder.Length = 0;
					}
					else
						m_stringBuilder = m_stringBuilder.Remove(lLength, m_stringBuilder.Length - lLength);
					
					lStx = i;
				}
			}
			pos++;
		}
		
		if(m_stringBuilder.Length != 0) addLine(m_stringBuilder.ToString());
	}

	public int lineStart {
		get{ return m_lineStart; }
		set
		{ 
			// Clamps to 0..Count-maxShowLines; with 30 lines and 20 shown, 15 becomes 10, and with
			// 5 lines any value becomes 0.
			if(value > m_lines.Count - m_maxShowLines) value = m_lines.Count - m_maxShowLines;
			if(value < 0)	value = 0;
			if(m_lineStart != value)
			{
				m_lineStart = value;

				checkMax();
			}
		}
	}

	int m_lineStart = 0;
	public void checkMax()
	{
		// The visible window is lineStart up to lineStart+maxShowLines, cut to the line count.
		m_lineMax = m_lineStart + m_maxShowLines;
		if(m_lineMax > m_lines.Count) m_lineMax = m_lines.Count;
		updateMultilines();
	}

	void addLine(string _str)
	{
		// The oldest line is dropped so at most maxLines lines are kept.
		if(m_lines.Count >= maxLines) m_lines.RemoveAt(0);

		// A marker at offset 0x07 after every colon makes LateUpdate switch to white there, so a
		// line "Bob: hi" added by addString is red up to the colon and white after it.
		_str = _str.Replace(":", ":" + '\x16A7');

		m_lines.Add(_str);
		m_lineMax = m_lines.Count;
		checkMax();
		// The callback receives the new line count.
		if(onAddLine != null)
			onAddLine(m_lines.Count);
	}

	/// <summary>
	/// Static builders are shared by every newText; each split method resets and reuses them, so
	/// their contents are meaningful only during one call.
	/// </summary>
	static StringBuilder m_stringBuilder = new StringBuilder();
	static StringBuilder m_stringBuilderOk = new StringBuilder();
	
	List<string> m_lines = new List<string>();
	int m_lineMax = 1;

	void updateMultilines()
	{
		bool lActive = gameObject.active;

		gameObject.active = true;

		TextMesh tm = gameObject.GetComponent<TextMesh>();

		m_stringBuilder.Length = 0;

		for(int i = m_lineStart; i < m_lineMax && i < m_lines.Count; i++)
		{			
			char[] chars = m_lines[i].ToCharArray();

			for(int j=0; j<chars.Length; j++)
				if(chars[j] >= '\x16A0' && chars[j] <= '\x16FF') chars[j] = '\x000C';

			m_stringBuilder.Append(new string(chars) + '\n');
		}
		
		tm.text = m_stringBuilder.ToString();
		
		gameObject.active = lActive;
	}

	void LateUpdate()
	{
		// A mismatch between vertex and colour counts means the TextMesh rebuilt its mesh, so the
		// colours are regenerated.
		if(mesh != null && mesh.vertexCount != mesh.colors.Length)
		{
			Color[] colors = new Color[mesh.vertexCount];
			int j = 0;
			Color lColor = Color.white;
			for(int i = m_lineStart; i<m_lineMax && i<m_lines.Count; i++)
			{
				char color;
				string _lines = m_lines[i];
				for(int n=0; n<_lines.Length; n++)
				{
					color = _lines[n];

					// tints
					if(color >= '\x16A0' && color <= '\x16FF')
					{
						int lTint = color - '\x16A0';
						switch(lTint)
						{
						case 0x02: lColor = Color.red; break;
						case 0x07: lColor = Color.white; break;
						}
					}
					
					// Each character takes four vertices; the extra j+=4 after each line skips the
					// quad for the '\n' appended in updateMultilines.
					colors[j] = colors[j+1] = colors[j+2] = colors[j+3] = lColor;
					j+=4;
				}
				j+=4;
			}

			mesh.colors = colors;
		}

		// Mesh update scale
		if(transform.parent.lossyScale != Vector3.one)
		{
			// With parent scale 2 and fontSize 14, the text is re-wrapped against twice the bound
			// width, the local scale becomes 0.5 and the TextMesh font size becomes 28, so the
			// on-screen size stays the same.
			if(m_localScale != transform.parent.lossyScale.y)
			{
				m_localScale = transform.parent.lossyScale.y;

				text = m_text;

				transform.localScale = new Vector3(1f/transform.parent.lossyScale.x, 1f/transform.parent.lossyScale.y, 1f);
				gameObject.GetComponent<TextMesh>().fontSize = Mathf.RoundToInt((float)fontSize * transform.parent.lossyScale.y);
				
				// Mark that we need to update
				isDirty = true;
			}
		}
		else if(transform.localScale != Vector3.one && m_localScale != 1f)
		{
			m_localScale = 1f;

			text = m_text;

			// Recalc fontSize
			gameObject.GetComponent<TextMesh>().fontSize = fontSize;

			// Scale
			transform.localScale = Vector3.one;

			// Mark that we need to update
			isDirty = true;
		}
	}

	protected override void OnMouseOver()
	{
		newRoot.mouseFocus = this;
	}

	public void setFocus()
	{
		newRoot.setFocus(this);	
	}

	public void lostFocus()
	{
		newRoot.setFocus(null);
	}

	public override void OnDestroy()
	{
		// Destroys the material instance obtained through renderer.material.
		GameObject.DestroyImmediate(renderer.material, false);
	}
}
