/*
 * Drives the whole 2D interface from one MonoBehaviour. Awake sets up an orthographic camera that
 * renders only layer 30 and creates the stopped root sprite, Start queues the first pack through
 * loadMovie, and Update runs a fixed tick of 24 per second. Each tick updates loaded files, plays
 * the root's frames, unloads at most one finished file, turns raw mouse state into press, drag,
 * drop, roll and tooltip events, and re-sorts depth when needSort is set. OnGUI lays a real text
 * field over the focused newText, whose own renderer is hidden. Most state is static and reached
 * through instance.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class newRoot : MonoBehaviour
{
	public string				m_packName;
	private static newSprite	m_root;
	private static newRoot		m_this;
	public newSpriteDef			baseSpriteDef;
	// mouse
	private static Vector3		m_mouseOffset = Vector3.zero;
	// tooltip
	private float				m_deltaTipTime;
	private bool				m_filesPending;
	private int					m_serial;

	public newRoot()
	{
	}

	private static List<newFile> m_guiFiles = new List<newFile>();
	private static float m_tipTime = 0.5f;
	private static Vector3 m_alingDesp = Vector3.zero;

	#region ConfigProperties

	public static newSprite root
	{
		get
		{
			return (m_root);
		}
		set
		{
			if (m_root == null)
			{
				m_root = value;
				m_root.transform.parent = m_this.transform;
			}
		}
	}

	public static float tipTime
	{
		get
		{
			return (m_tipTime);
		}
		set
		{
			m_tipTime = value;
		}
	}
	
	public static Vector3 alingDesp
	{
		get
		{
			return (m_alingDesp);
		}
		set
		{
			m_alingDesp = value;
		}
	}

	public static newRoot instance
	{
		get
		{
			return (m_this);
		}
		set
		{
			m_this = value;
		}
	}

	#endregion

	#region EntryPoint

	private void Awake()
	{
		m_this = this;

		if (camera == null)
			gameObject.AddComponent<Camera>();

		// Clearing only depth lets whatever earlier cameras drew show behind the interface.
		camera.clearFlags = CameraClearFlags.Depth;
		camera.backgroundColor = Color.black;
		camera.orthographic = true;
		camera.farClipPlane = 10000;
		camera.nearClipPlane = 1;
		// Only objects on layer 30 are drawn by this camera.
		camera.cullingMask = 1 << 30;

		changeSize();

		// The root sprite is stopped, so doFrame on it just ticks its children.
		m_root = gameObject.AddComponent<newSprite>();
		m_root.stop();
	}

	private void Start()
	{
		Stats.readStats();
		loadMovie(m_packName);
	}
	#endregion

	#region Controller
	private static float m_elapsed_time = 0;
	private static float m_next_frame = 0;
	public float elapsedTime
	{
		get { return (m_elapsed_time); }
	}

	private static bool m_oldMouseButton = false;
	private static bool m_mouseButton = false;

	public static bool mousePress
	{
		get { return (m_mouseButton); }
	}
	public static bool mouseClick
	{
		get { return (m_mouseButton && !m_oldMouseButton); }
	}
	public static bool mouseRelease
	{
		get { return (!m_mouseButton && m_oldMouseButton); }
	}

	private static bool m_mouseDoubleClick = false;
	private static float m_lastClick = 0;
	public static bool mouseDoubleClick
	{
		get { return (m_mouseDoubleClick); }
		set { m_mouseDoubleClick = value;}
	}

	private static newCharacter m_mouseFocus = null;
	public static newCharacter mouseFocus
	{
		get { return (m_mouseFocus); }
		set { m_mouseFocus = value; }
	}

	private static newCharacter m_mouseOver = null;
	private static newCharacter m_mousePress = null;
	private static newCharacter m_mouseDrag = null;
	public static bool isDragging
	{
		get {return(m_fakeDrag != null);}
	}
	private static newCharacter m_fakeDrag = null;
	private static newCharacter m_toolTip = null;

	private void checkEvents()
	{
		// No input is processed while any file reported pending work in the last tick.
		if (m_filesPending)
			return;

		m_oldMouseButton = m_mouseButton;
		m_mouseButton = Input.GetMouseButton(0);

		if (m_mouseButton)
		{
			// Any held button restarts the tooltip delay and hides a shown tooltip.
			m_deltaTipTime = Time.realtimeSinceStartup;

			if (m_toolTip != null)
			{
				m_toolTip.sendEvent(newEvent.HideToolTip, m_mouseFocus, null);
				m_toolTip = null;
			}

			if (m_mouseDrag != null)
			{
				m_mouseFocus = null;
				return;
			}
			else if (!m_oldMouseButton)
			{
				// On the first tick of a press, the hovered character becomes the pressed one and
				// the mouse position is kept as the drag origin.
				if (m_mouseOver != null)
				{
					m_mousePress = m_mouseOver;
					m_mouseOffset = Input.mousePosition;
					m_mousePress.sendEvent(newEvent.Press, m_mousePress, null);
					// Pressing a newText moves text focus to it, and pressing on empty space
					// clears text focus.
					if (m_mousePress != m_textFocus)
					{
						if (m_mousePress is newText)
							setFocus(m_mousePress as newText);
					}
					m_mouseOver = null;
				}
				else if (m_textFocus != null)
					setFocus(null);
			}
			else
			{
				if (m_mousePress != null)
				{
					// Pressed repeats each tick only while the pointer is still over the pressed
					// character.
					if (m_mouseFocus == m_mousePress)
						m_mousePress.sendEvent(newEvent.Pressed, m_mousePress, null);

					if (m_mousePress.onDrag != null)
					{
						Vector3 v = m_mouseOffset - Input.mousePosition;
						// A drag starts once the pointer has moved more than 2 pixels (squared
						// length over 4), e.g. a move of (2,1) gives 5 and starts it.
						if (v.sqrMagnitude > 4)
						{
							// Start Drag
							m_mouseDrag = m_mousePress;

							// El sprite que arrastra es una copia exacta del sprite -> Sin visible
							m_fakeDrag = (Instantiate(m_mouseDrag.gameObject) as GameObject).GetComponent<newSprite>();
							m_fakeDrag.name = m_mouseDrag.gameObject.name;
							m_fakeDrag.parent = m_mouseDrag.parent;
							if (m_mousePress.onDrag != null)
								m_mousePress.onDrag(ref m_fakeDrag);

							// Desactivar todos los Collider
							m_fakeDrag.transform.localScale = m_fakeDrag.transform.localScale * 1.1f;
							m_fakeDrag.transform.parent = transform;
							Collider[] cs = m_fakeDrag.gameObject.GetComponentsInChildren<Collider>();
							foreach (Collider c in cs)
								c.enabled = false;

							// Reset para el nuevo offset del drag
							m_mouseOffset = new Vector3(-15, 15, 1.1f);

							// ojo con usar el drag and copy por que un sprite no puede tener dos padres al mismo tiempo
							m_mouseDrag.visible = false;
							m_mousePress = null;
						}
					}
				}
			}
		}
		else
		{
			if (m_mouseDrag != null)
			{
				// On release after a drag, the copy is destroyed, the source is shown again and
				// Drop is sent to the character under the pointer, if any, with the source as its
				// argument.
				Destroy(m_fakeDrag.gameObject);
				m_fakeDrag = null;

				m_mouseDrag.visible = true;
				if (m_mouseFocus != null)
					m_mouseFocus.sendEvent(newEvent.Drop, m_mouseFocus, m_mouseDrag);
				m_mouseDrag = null;
				m_mouseFocus = null;
				return;
			}

			// A release sends Release if the pointer is still over the pressed character, else
			// ReleaseOutside; after Release the character stays hovered, so no new RollOver fires.
			if (m_oldMouseButton)
			{
				if (m_mousePress != null)
				{
					if (m_mousePress != m_mouseFocus)
						m_mousePress.sendEvent(newEvent.ReleaseOutside, m_mousePress, null);
					else
					{
						m_mousePress.sendEvent(newEvent.Release, m_mousePress, null);
						m_mouseOver = m_mousePress;
					}
					m_mousePress = null;
				}
			}
			else
			{
				// With no button held, a change of hovered character sends RollOut to the old one
				// and RollOver to the new one, and restarts the tooltip timer.
				if (m_mouseFocus != m_mouseOver)
				{
					if (m_toolTip != null)
					{
						m_toolTip.sendEvent(newEvent.HideToolTip, m_mouseFocus, null);
						m_toolTip = null;
					}

					m_deltaTipTime = Time.realtimeSinceStartup;
					if (m_mouseOver != null)
					{
						m_mouseOver.sendEvent(newEvent.RollOut, m_mouseOver, null);
						m_mouseOver = null;
					}
					if (m_mouseFocus != null)
					{
						m_mouseOver = m_mouseFocus;
						m_mouseOver.sendEvent(newEvent.RollOver, m_mouseFocus, null);
					}
				}
				else
				{
					// A tooltip shows once the pointer has rested on one character longer than
					// tipTime seconds, and only once per character.
					if (m_mouseFocus != null && Time.realtimeSinceStartup - m_deltaTipTime > tipTime)
					{
						if (m_toolTip != m_mouseFocus)
						{
							m_toolTip = m_mouseFocus;
							m_toolTip.sendEvent(newEvent.ShowToolTip, m_mouseFocus, null);
						}
					}
				}
			}
		}

		// Compruebo si es doble click
		if (mouseClick)
		{
			// Two presses less than 0.4 s apart in tick time count as a double click, and the flag
			// holds until the next press.
			if (elapsedTime - m_lastClick < 0.4)
			{
				m_mouseDoubleClick = true;
				m_lastClick = elapsedTime;
			}
			else
			{
				m_mouseDoubleClick = false;
				m_lastClick = elapsedTime;
			}
		}

		// Focus lasts for one check only and must be set again before the next tick.
		m_mouseFocus = null;
	}
	#endregion

	#region VARIABLE_SIZE
	public static Vector2 size
	{
		get { return (instance.m_size); }
		set
		{
			instance.m_size = value;
			instance.changeSize();
		}
	}

	private Vector2 m_size = new Vector2(1024, 768);

	private void changeSize()
	{
		// Places the camera so world x runs 0 to width and y runs 0 to -height, e.g. 1024x768
		// centres it at (512,-384) with half-height 384.
		camera.transform.position = new Vector3(m_size.x / 2, -m_size.y / 2, 0);
		camera.orthographicSize = m_size.y / 2;
		camera.ResetProjectionMatrix();
		camera.ResetAspect();
	}
	#endregion

	private void Update()
	{
		m_alingDesp = new Vector3(Mathf.RoundToInt(camera.WorldToScreenPoint(Vector3.zero).x), 0, 0);
		newWSDaemon.checkAutosesion();

		newTweener.Update();

		// Frame logic runs only when elapsed time reaches the next slot, and m_next_frame advances
		// by exactly 1/24, so the tick rate stays at 24 per second however often Update runs.
		if (m_elapsed_time >= m_next_frame)
		{
			m_filesPending = false;
			// All files update before the root ticks, and any one returning true blocks input for
			// this tick.
			for (int i = 0; i < m_guiFiles.Count; i++)
			{
				if (m_guiFiles[i].Update())
					m_filesPending = true;
			}

			if (m_root != null)
				m_root.doFrame();

			newSprite.needColor = false;
			for (int i = 0; i < m_guiFiles.Count; i++)
			{
				// The loop stops after removing one file, so at most one file unloads per tick.
				if (m_guiFiles[i].unload)
				{
					m_guiFiles[i].unloadFile();
					m_guiFiles.Remove(m_guiFiles[i]);
					break;
				}
			}
			checkEvents(); // after depth z update

			// Sorting walks the tree from the far clip plane toward the camera; each node takes a
			// depth and returns what is left for the next.
			if (newSprite.needSort)
			{
				newSprite.needSort = false;
				float depth = camera.farClipPlane;
				foreach (newCharacter itChild in m_root.childs)
					depth = itChild.setOrder(depth);
			}

			// Deltatime fijo :P
			m_next_frame += 1 / 24.0f;
		}

		m_elapsed_time += Time.deltaTime;
	}

	private void LateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.F12))
		{
			// Picks the first four-digit serial whose file does not exist yet, so earlier
			// screenshots are kept.
			while (File.Exists(Application.dataPath + "/../BasketDudes" + m_serial.ToString("0000") + ".png"))
				m_serial++;
			Application.CaptureScreenshot(Application.dataPath + "/../BasketDudes" + m_serial.ToString("0000") + ".png");
			m_serial++;
		}

		if (m_fakeDrag != null)
			m_fakeDrag.transform.position = instance.getWorldMouse + m_mouseOffset;
		}
	
	#region EXTERN FUNCTIONS
	public static void loadMovie(string _name, newCharacter.mouseEvent _event = null, newSprite _parent = null)
	{
		// A file with no parent is loaded under the root sprite.
		m_guiFiles.Add(new newFile(_name, (_parent != null) ? _parent : m_root, _event));
	}

	public static void unloadAllMovies()
	{
		while (m_guiFiles.Count != 0)
		{
			m_guiFiles[0].unloadFile();
			m_guiFiles.Remove(m_guiFiles[0]);
		}
	}
	#endregion

	#region IMPLEMENT ONGUI
	private static newText m_textFocus = null;

	public static newCharacter getFocus()
	{
		return (m_textFocus);
	}

	private static bool m_newFocus = false;
	public static void setFocus(newText _textFocus)
	{
		if (m_textFocus != _textFocus)
		{
			// m_newFocus makes OnGUI select all text once, when the field first appears.
			m_newFocus = true;
			if (m_textFocus != null)
			{
				// Losing focus shows the rendered text again, with the edited string written back.
				m_textFocus.gameObject.renderer.enabled = true;
				m_textFocus.text = m_stringToEdit;
				if (m_textFocus.onLostFocus != null)
					m_textFocus.onLostFocus(m_textFocus);
				m_textFocus = null;
			}
		}
		m_textFocus = _textFocus;
		if (m_textFocus != null)
		{
			m_textFocus.gameObject.renderer.enabled = false;
			if (m_textFocus.onSetFocus != null)
				m_textFocus.onSetFocus(m_textFocus);
			TextMesh tm = m_textFocus.GetComponent<TextMesh>();
			m_gs.font = tm.font;
			m_gs.fontSize = tm.fontSize;
			m_gs.fontStyle = tm.fontStyle;
			m_gs.normal.textColor = m_textFocus.globalColor.mul;
			m_gs.alignment = m_textFocus.anchor;

			m_stringToEdit = m_textFocus.text;
			// Puts the edit box over the text in GUI pixels: world x plus the side offset m_desp,
			// times m_scale, with small nudges; world y is negated because it runs downward.
			m_rect = new Rect((m_textFocus.transform.position.x - m_textFocus.offset.x + m_desp) * m_scale - 4, -m_textFocus.transform.position.y * m_scale - 2, m_textFocus.bounds.width * m_scale, m_textFocus.bounds.height * m_scale);
		}
	}

	public Vector3 worldToViewport(Vector3 _point)
	{
		return (camera.WorldToViewportPoint(_point));
	}

	public Vector3 viewportToWorld(Vector3 _point)
	{
		return (camera.ViewportToWorldPoint(_point));
	}

	public Vector3 getWorldMouse
	{
		get { return camera.ScreenToWorldPoint(Input.mousePosition); }
	}

	private static GUIStyle m_gs;
	static Rect m_rect;
	static string m_stringToEdit;
	int m_screenHeight;
	int m_screenWidth;
	static float m_scale;
	Matrix4x4 m_guiMatrix;

	public static Event m_lastKeyEvent = null;
	private static float m_desp = 0;
	private void OnGUI()
	{
		if (Event.current.type == EventType.KeyDown)
		{
			if (Event.current.keyCode != KeyCode.None)
				m_lastKeyEvent = new Event(Event.current);
		}
		else if (Event.current.type == EventType.KeyUp)
			m_lastKeyEvent = null;

		if (m_screenWidth != Screen.width || m_screenHeight != Screen.height)
		{
			m_screenWidth = Screen.width;
			m_screenHeight = Screen.height;

			// m_scale fits the virtual height to the screen and m_desp is half the extra width.
			// For example, 1280x720 against 1024x768 gives a scale of 0.9375 and a desp of
			// round((768*1.778-1024)/2) = 171.
			float r1 = (float)m_screenWidth / m_screenHeight;

			m_scale = m_screenHeight / m_size.y;
			m_desp = Mathf.Round((m_size.y * r1 - m_size.x) / 2);
			m_guiMatrix = Matrix4x4.identity;
		}

		// Focus Edit
		GUI.matrix = m_guiMatrix;

		// The text field style is built once from the default skin, with no border, margin or
		// background.
		if (m_gs == null)
		{
			GUI.skin.settings.cursorColor = new Color(0, 0, 0, 1);
			GUI.skin.settings.selectionColor = new Color(0.75f, 0.75f, 0.75f, 1);
			GUI.skin.settings.cursorFlashSpeed = 1;
			m_gs = GUI.skin.textField;
			m_gs.border.bottom = m_gs.border.top = m_gs.border.right = m_gs.border.left = 0;
			m_gs.margin.bottom = m_gs.margin.top = m_gs.margin.right = m_gs.margin.left = 0;
			m_gs.normal.textColor = Color.white;
			m_gs.normal.background = m_gs.hover.background = m_gs.focused.background = null;
		}

		if (m_textFocus != null)
		{
			char c = Event.current.character;
			if (Event.current.type == EventType.KeyDown)
			{
				// onKeyPress may change the typed character or return false to swallow the key,
				// and Escape is offered to it as well.
				if (Event.current.character != 0 && m_textFocus.onKeyPress != null && !m_textFocus.onKeyPress(m_textFocus, ref c))
				{
					Event.current.Use();
					return;
				}

				if (Event.current.keyCode == KeyCode.Escape)
				{
					c = (char)KeyCode.Escape;
					if (m_textFocus.onKeyPress != null && !m_textFocus.onKeyPress(m_textFocus, ref c))
					{
						Event.current.Use();
						return;
					}
				}
			}
			Event.current.character = c;
			// A callback may have removed focus, so focus is checked again here.
			if (m_textFocus == null)
				return;

			GUI.SetNextControlName("edit");
			string vRet = m_stringToEdit;
			if ((m_textFocus.flags & (int)newText.Flags.isPassword) == (int) newText.Flags.isPassword)
				m_stringToEdit = GUI.PasswordField(m_rect, m_stringToEdit, '▪', m_textFocus.maxLength, m_gs);
			else
				m_stringToEdit = GUI.TextField(m_rect, m_stringToEdit, m_textFocus.maxLength, m_gs);
			// onTextChange may rewrite the string after any edit.
			if (vRet != m_stringToEdit && m_textFocus.onTextChange != null)
				m_stringToEdit = m_textFocus.onTextChange(m_textFocus, m_stringToEdit);

			if (GUI.GetNameOfFocusedControl() != "edit")
				GUI.FocusControl("edit");

			TextEditor textEditor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
			if (textEditor != null && m_newFocus)
			{
				m_newFocus = false;
				if (textEditor != null)
					textEditor.SelectAll();
			}
		}
	}
	#endregion
}
