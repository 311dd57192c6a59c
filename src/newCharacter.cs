/*
 * Defines the base node of a display tree built on Unity GameObjects, plus the color value it
 * composes down that tree. Each node keeps a parent link, dirty flags and mouse handlers, and
 * having any of the counted handlers gives the node a BoxCollider. doColor uses the flags to push
 * combined colors from parent to child. Mouse events enter through sendEvent and bubble up the
 * parent chain to the first enabled node with a matching handler. newColor pairs a multiply color
 * with an add color, and flag bits decide which parts are combined, interpolated and serialized.
 */
using System.IO;
using UnityEngine;

public class newCharacter : MonoBehaviour
{
	/// <summary>
	/// color asks doColor to recompute this node; colorForChilds is set after a recompute and makes
	/// each child recompute when its own doColor runs.
	/// </summary>
	public enum dirtyFlags : byte { color = 0x1, colorForChilds = 0x2, deletePending = 0x4 }
	
	public delegate void mouseEvent (newCharacter _target);
	public delegate void dragEvent (ref newCharacter _target);
	public delegate void dropEvent (newCharacter _target, newCharacter _dragged);
	public delegate bool keyEvent (newCharacter _target, ref char _key);	
	public delegate string textChangeEvent (newCharacter _target, string _key);
	public delegate void loadURLCallback (Texture2D _texture, object _obj);

	//INTERNAL
	private newFile m_resources;
	private int m_id;
	private int m_depth = 0;
	private int m_clipDepth = 0;
	private newCharacter m_parent;
	protected dirtyFlags m_flags = dirtyFlags.color;		
	
	//EVENT
	protected object m_userValue = null;
	protected mouseEvent m_onUnload;
	protected mouseEvent m_onRollOver;
	protected mouseEvent m_onRollOut;
	protected mouseEvent m_onPress;
	protected mouseEvent m_onPressed;
	protected mouseEvent m_onRelease;
	protected mouseEvent m_onReleaseOutside;
	protected mouseEvent m_onDoubleClick;
	protected mouseEvent m_onValueChange;
	protected mouseEvent m_onShowToolTip;
	protected mouseEvent m_onHideToolTip;
	protected mouseEvent m_onShow;
	protected mouseEvent m_onHide;
	protected dragEvent m_onDrag;
	protected dropEvent m_onDrop;
	protected mouseEvent m_onSetFocus;
	protected mouseEvent m_onLostFocus;

	private bool m_enable = true;
	protected newColor m_color = newColor.white;
	public newColor m_globalColor = newColor.white;
	protected bool m_visible = true;
	private Vector3 m_offset = Vector3.zero;
	
	public T getCast<T>() where T : newCharacter { return this as T; }
	public void unloadMovie() { if (this is newSprite) ((newSprite)this).unloadMovie(); }

	/// <summary>
	/// True only when every bit of _flag is set, so a combined mask such as color | colorForChilds
	/// needs both.
	/// </summary>
	public bool isFlag(dirtyFlags _flag) {
		return ((m_flags & _flag) == _flag);
	}
	
	public void setFlag(dirtyFlags _flag) {
		m_flags|= _flag;
	}
	
	public void resetFlag(dirtyFlags _flag) {
		m_flags&=~_flag;
	}
	
	//**** INTERNAL *****************************************	
	
	public newFile resources { get { return m_resources; } set { m_resources = value; } }		
	
	public int id { get { return m_id; } set { m_id = value; } }
	
	/// <summary>
	/// Acts only on an actual change. Colliders on this object and its children follow the new
	/// value, and the color is marked dirty so doColor can dim or restore it.
	/// </summary>
	public bool enable { get { return m_enable; } set { if (m_enable != value) { enableCollider = m_enable = value; setFlag(dirtyFlags.color); newSprite.needColor = true; } } }
	
	public int depth { get { return m_depth; } set { m_depth = value; } }
	
	public int clipDepth { get { return m_clipDepth; } set { m_clipDepth = value; } }
	
	public virtual bool selected { get { return false; } set {} }
	
	public virtual string text { get { return string.Empty; } set {} }
	
	public virtual Texture texture { get { return null; } set {} }
	
	public virtual Material material { get { return null; } set {} }
	
	/// <summary>
	/// value must be non-null, since its transform is read; the Unity transform is reparented along
	/// with m_parent.
	/// </summary>
	public newCharacter parent { get { return m_parent; } set { m_parent = value; transform.parent = value.transform; } }
	
	protected virtual void onUserValueChange (object _old, object _new) {}

	/// <summary>
	/// onUserValueChange runs on every assignment, even when the new value equals the old one.
	/// </summary>
	public object userValue { get { return m_userValue; } set { object _oldValue = m_userValue; m_userValue = value; onUserValueChange(_oldValue, m_userValue); } }	
	
	public virtual newColor color { get { return m_color; } set { m_color = value; setFlag(dirtyFlags.color); newSprite.needColor = true; } }
	
	public virtual Color colorMul { get { return m_color.mul; } set { m_color.mul = value; setFlag(dirtyFlags.color); newSprite.needColor = true; } }
	
	public virtual newColor globalColor {
		
		get { return m_globalColor; }
		
		set {
			
			m_globalColor = value;
			
			// Only the multiply part reaches the materials; the add part is stored but not applied
			// here.
			if (renderer != null) {
		
				foreach (Material _material in renderer.materials) {
					
					_material.color = m_globalColor.mul;
				}
			}
		}
	}
	
	public virtual void play() {}
	
	public virtual void stop() {}
	
	public virtual bool visible {
		
		get { return m_visible; }
		
		set {
			
			m_visible = value;
			
			doVisible(m_visible);
			
			if (value == true && onShow != null) onShow(this);
			if (value == false && onHide != null) onHide(this);
		}
	}
	
	public virtual void doVisible(bool _value) {
		
		// Reads as !_value || (visible && ...). Hiding always deactivates, while showing activates
		// only a node marked visible whose parent is absent or active. For example, showing a
		// child of an inactive parent leaves it inactive.
		if (!_value || visible && (parent == null || parent.gameObject.active)) gameObject.active = _value;
	}

	public virtual void loadURL(string _url, loadURLCallback _callback = null, object _param = null) {}

	public virtual int currentFrame { get { return 0; } }

	public virtual Vector3 offset { get { return m_offset; } set { m_offset = value; } }
	
	public virtual bool enableCollider {
		
		set {

			if (collider != null) collider.enabled = value;
			
			// GetComponentsInChildren also returns colliders on this object itself and, by
			// default, skips inactive children.
			Collider[] _colliders = gameObject.GetComponentsInChildren<Collider>();
			foreach (Collider _collider in _colliders) _collider.enabled = value;
		}
	}

	/// <summary>
	/// Places this node 0.01 below _depth on z and returns that value, so a caller can chain it
	/// into the next node: 1.0 places this at 0.99 and returns 0.99.
	/// </summary>
	public virtual float setOrder(float _depth) {
		
		Vector3 _position = transform.position;
		_position.z = _depth = _depth - 0.01f;
        transform.position = _position;
		return _depth;
	}					
	
	public virtual void doFrame() {}
	
	public virtual void doColor() {
		
		// Recomputes when this node is dirty or when its parent has just recomputed, so a change
		// at one node reaches each descendant as that descendant runs doColor.
		if (isFlag(dirtyFlags.color) || parent != null && parent.isFlag(dirtyFlags.colorForChilds)) {
			
			resetFlag(dirtyFlags.color);
			
			if (parent != null) globalColor = newColor.concat(parent.globalColor, color);
			else globalColor = newColor.concat(newColor.white, color);
			
			// Disabled nodes keep their alpha but scale red, green and blue to a quarter; a
			// combined mul of (1, 0.8, 0.4, 1) becomes (0.25, 0.2, 0.1, 1).
			if (!enable) {
				
				Color _color = globalColor.mul;
				_color.r *= 0.25f;
				_color.g *= 0.25f;
				_color.b *= 0.25f;
				globalColor.mul = _color;
			}
			
			setFlag(dirtyFlags.colorForChilds);
			newSprite.needColor = true;
		}
	}
	
	//**** EVENTS ********************************************
	public mouseEvent onUnload { get { return m_onUnload; } set { m_onUnload = value; } }
	
	/// <summary>
	/// Most handler setters call setCollider, so assigning or clearing one of them adds or removes
	/// this object's BoxCollider.
	/// </summary>
	public virtual mouseEvent onRollOver { get { return m_onRollOver; } set { m_onRollOver = value; setCollider(); } }
	
	public virtual mouseEvent onRollOut { get { return m_onRollOut; } set { m_onRollOut = value; setCollider(); } }
	
	public virtual mouseEvent onPress { get { return m_onPress; } set { m_onPress = value; setCollider(); } }
	
	public virtual mouseEvent onPressed { get { return m_onPressed; } set { m_onPressed = value; setCollider(); } }
	
	public virtual mouseEvent onRelease { get { return m_onRelease; } set { m_onRelease = value; setCollider(); } }
	
	public virtual mouseEvent onReleaseOutside { get { return m_onReleaseOutside; } set { m_onReleaseOutside = value; } }
	
	public virtual mouseEvent onDoubleClick { get { return m_onDoubleClick; } set { m_onDoubleClick = value; setCollider(); } }
	
	public virtual mouseEvent onValueChange { get { return m_onValueChange; } set { m_onValueChange = value; } }
	
	public mouseEvent onShowToolTip { get { return m_onShowToolTip; } set { m_onShowToolTip = value; setCollider(); } }
	
	public mouseEvent onHideToolTip { get { return m_onHideToolTip; } set { m_onHideToolTip = value; setCollider(); } }
	
	public mouseEvent onShow { get { return m_onShow; } set { m_onShow = value; } }
	
	public mouseEvent onHide { get { return m_onHide; } set { m_onHide = value; } }
	
	public dragEvent onDrag { get { return m_onDrag; } set { m_onDrag = value; setCollider(); } }
	
	public dropEvent onDrop { get { return m_onDrop; } set { m_onDrop = value; setCollider(); } }
	
	public virtual keyEvent onKeyPress { get { return null; } set {} }
	
	public virtual textChangeEvent onTextChange { get { return null; } set {} }
	
	public mouseEvent onSetFocus { get { return m_onSetFocus; } set { m_onSetFocus = value; } }
	
	public mouseEvent onLostFocus { get { return m_onLostFocus; } set { m_onLostFocus = value; } }
    
	//**** HIERARCHY *****************************************
	public newCharacter eventable {
		
		get {
			
			// Counts the same handlers as setCollider; onHideToolTip and onDrag are not counted,
			// so a node with only those passes focus on to its ancestors.
			if (
				m_onRollOver != null ||
				m_onRollOut != null ||
				m_onPress != null ||
				m_onPressed != null ||
				m_onRelease != null ||
				m_onReleaseOutside != null ||
				m_onShowToolTip != null ||
				m_onDrop != null ||
				m_onDoubleClick != null
			) {
				
				return this;
			}
			// Recurses up the parent chain and returns null when no ancestor has a counted
			// handler.
			if (parent) return parent.eventable;
			return null;
		}
	}	
	
	private void setCollider() {
		
		if (
			m_onRollOver != null ||
			m_onRollOut != null ||
			m_onPress != null ||
			m_onPressed != null ||
			m_onRelease != null ||
			m_onReleaseOutside != null ||
			m_onShowToolTip  != null ||
			m_onDrop != null ||
			m_onDoubleClick != null
		) {
			
			// An existing collider is kept as it is, so a later change in getRect does not resize
			// it here.
			if (gameObject.collider != null) return;
			
			Rect _collisionRect = getRect();
			BoxCollider _collider = gameObject.AddComponent<BoxCollider>();			
			// The center's y is negated relative to the rect: a rect at xMin 10, yMin 5, 40 by 20
			// gives size (40, 20) and center (30, -15).
			_collider.size = new Vector2(_collisionRect.width, _collisionRect.height);
			_collider.center = new Vector2(_collisionRect.width * 0.5f + _collisionRect.xMin, -_collisionRect.height * 0.5f - _collisionRect.yMin);			
		}
		else if (gameObject.collider != null) DestroyImmediate(gameObject.collider);
	}
	
	public void sendEvent (newEvent _event, newCharacter _this, newCharacter _that = null) {
		
		// Walks from this node toward the root. A disabled node is skipped without stopping the
		// walk, and the first matching handler runs and ends the call. The handler receives _this,
		// not the node that owns the handler.
		for (newCharacter _target = this as newCharacter; _target != null; _target = _target.parent) {
			
			if (_target.enable) {
				
				switch (_event) {
					
					case newEvent.RollOver:
						
						if (_target.onRollOver != null) {
							
							_target.onRollOver(_this);
							return;
						}
					
						break;
					
					case newEvent.RollOut:
						
						if (_target.onRollOut != null) {
							
							_target.onRollOut(_this);
							return;
						}
						
						break;
					
					case newEvent.Press:
						
						if (_target.onPress != null) {
							
							_target.onPress(_this);
							return;
						}
						
						break;
					
					case newEvent.Pressed:
						
						if (_target.onPressed != null) {
							
							_target.onPressed(_this);
							return;
						}
					 				 
						break;
					
					case newEvent.Release:
						
						if (_target.onRelease != null) {
							
							_target.onRelease(_this);
							return;
						}
					
						break;
					
					case newEvent.ReleaseOutside:
					
						if (_target.onReleaseOutside != null) {
							
							_target.onReleaseOutside(_this);
							return;
						}
					
						break;
					
					case newEvent.ShowToolTip:
					
						if (_target.onShowToolTip != null) {
							
							_target.onShowToolTip(_this);
							return;
						}
					
						break;

					case newEvent.HideToolTip:

						if (_target.onHideToolTip != null) {
							
							_target.onHideToolTip(_this);
							return;
						}
						
						break;
					
					case newEvent.Drag:
						
						if (_target.onDrag != null) {
							
							// The handler may replace _this through ref, but the replacement goes
							// no further, since the call returns right after.
							_target.onDrag( ref _this);
							return;
						}
					
						break;
					
					case newEvent.Drop:
					
						if (_target.onDrop != null) {
							
							_target.onDrop(_this, _that);
							return;
						}
					 				 
						break;
					
					case newEvent.DoubleClick:
					
						if (_target.onDoubleClick != null) {
							
							_target.onDoubleClick(_this);
							return;
						}
					
						break;
				}
			}
		}
	}
	
	protected virtual void OnMouseOver() {

		// Unity calls this every frame while the pointer is over this object's collider; focus
		// goes to the nearest node with a counted handler, or to null.
		newRoot.mouseFocus = eventable;
	}	
		
	public Vector3 globalToLocal(Vector3 _global) {
		
		// Converts a world-space point into this node's local space, taking in its position,
		// rotation and scale.
		return transform.worldToLocalMatrix.MultiplyPoint(_global);
	}
	
	public virtual Rect getRect(bool _reset = true) {

		return new Rect();
	}
	
	public virtual newCharacter getChildByName(string _name) { return null; }
	
	public virtual void gotoAndPlay (int _frame) {}
	
	public virtual void gotoAndStop (int _frame) {}

	public override string ToString() {
		
		// Builds a dotted path from the root down, such as root.menu.button.
		string _path = string.Empty;
		if (parent != null) _path = parent.ToString() + ".";
		return _path + this.name;
	}

	public virtual void remove() {

		(parent as newSprite).childs.Remove(this);
		// The node leaves its parent's child list at once, while Unity destroys the GameObject at
		// the end of the frame.
		Destroy(gameObject);
	}

	public virtual void OnDestroy() {

		newTweener.checkCharacter(this);
	}
}

public class newColor
{
	/// <summary>
	/// Bit 0x01 marks mul as set and 0x02 marks add. Only the property setters raise them, so
	/// writing m_mul or m_add directly leaves the flags unchanged.
	/// </summary>
	public byte m_flags;

	public Color m_mul = Color.white;
	public Color m_add = new Color(0, 0, 0, 0);

	public newColor () {}

	public newColor (Color _mul) { mul = _mul; }

	public newColor (Color _mul, Color _add) {

		mul = _mul;
		add = _add;
	}

	private static newColor m_temporal = new newColor();

	public Color mul {
		
		get { return m_mul; }

		set {

			m_mul = value;
			m_flags |= 0x01;
		}
	}

	public Color add {
		
		get { return m_add; }

		set {

			m_add = value;
			m_flags |= 0x02;
		}
	}

	/// <summary>
	/// Multiplies mul and adds add, but only for parts flagged in a or b; unflagged parts stay
	/// white and clear. For example, mul (1, 0.5, 1, 1) with (0.5, 1, 1, 0.5) gives (0.5, 0.5, 1,
	/// 0.5).
	/// </summary>
	public static newColor concat(newColor a, newColor b) {

		newColor _colorDef = new newColor();
		_colorDef.m_flags = (byte)(a.m_flags | b.m_flags);
		
		if ((_colorDef.m_flags & 0x01) == 0x01) {

			_colorDef.m_mul = a.m_mul * b.m_mul;
		}

		if ((_colorDef.m_flags & 0x02) == 0x02) {

			_colorDef.m_add = a.m_add + b.m_add;
		}

		return _colorDef;
	}

	/// <summary>
	/// Interpolates each flagged part with Color.Lerp, which clamps _t to 0..1; unflagged parts
	/// stay white and clear.
	/// </summary>
	public static newColor Lerp(newColor a, newColor b, float _t) {

		newColor _colorDef = new newColor();
		_colorDef.m_flags = (byte)(a.m_flags | b.m_flags);
		
		if ((_colorDef.m_flags & 0x01) == 0x01) {

			_colorDef.m_mul = Color.Lerp(a.m_mul, b.m_mul, _t);
		}

		if ((_colorDef.m_flags & 0x02) == 0x02) {

			_colorDef.m_add = Color.Lerp(a.m_add, b.m_add, _t);
		}

		return _colorDef;
	}

	~newColor() {}

	public static newColor white {

		// Returns a new instance with no flags on every read, so a caller can change it without
		// affecting anyone else.
		get { return new newColor(); }
	}

	public static newColor red {
		
		get { return new newColor(Color.red); }
	}

	public static newColor green {
		
		get { return new newColor(Color.green); }
	}

	//** serialization ********************************************
	
	public void serialize(BinaryWriter _writer) {

		// Writes the flag byte, then four floats in r, g, b, a order for each flagged part: 1, 17
		// or 33 bytes, for example 33 when flags is 0x03.
		_writer.Write(m_flags);

		if ((m_flags & 0x01) == 0x01) {

			_writer.Write(mul.r);
			_writer.Write(mul.g);
			_writer.Write(mul.b);
			_writer.Write(mul.a);
		}

		if ((m_flags & 0x02) == 0x02) {

			_writer.Write(add.r);
			_writer.Write(add.g);
			_writer.Write(add.b);
			_writer.Write(add.a);
		}
	}

	public void deserialize(BinaryReader _reader) {

		// Reads in the order serialize writes; a part whose flag is clear keeps its current value.
		m_flags = _reader.ReadByte();

		if ((m_flags & 0x01) == 0x01) {

			m_mul = new Color(
				_reader.ReadSingle(),
				_reader.ReadSingle(),
				_reader.ReadSingle(),
				_reader.ReadSingle()
			);
		}

		if ((m_flags & 0x02) == 0x02) {

			m_add = new Color(
				_reader.ReadSingle(),
				_reader.ReadSingle(),
				_reader.ReadSingle(),
				_reader.ReadSingle()
			);
		}
	}

	public override string ToString() {

		return "m: " + m_mul + " a: " + m_add;
	}

	public static newColor operator+ (newColor a, newColor b) {

		m_temporal.m_flags = (byte)(a.m_flags | b.m_flags);
		
		if ((m_temporal.m_flags & 0x01) == 0x01) {

			m_temporal.m_mul = a.m_mul * b.m_mul;
		}

		if ((m_temporal.m_flags & 0x02) == 0x02) {

			m_temporal.m_add = a.m_add + b.m_add;
		}

		return m_temporal;
	}
}
