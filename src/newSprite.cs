/*
 * Node of the display tree that plays a frame timeline. Each nextFrame step advances
 * m_currentFrame, runs that frame's actions and removes children marked deletePending. It then
 * invokes, by reflection, a public method named onFrame plus the frame number if one exists.
 * Children sit in a depth-sorted list through which visibility, colour, frame ticks and z ordering
 * all recurse. The statics needSort and needColor, shared by every sprite, tell the root loop when
 * to redo ordering and colour, and texture, material and loadURL calls go to the first newShape
 * child.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

public class newSprite : newCharacter
{
	private newFrameDef[] m_frames;
	protected bool m_play = true;
	protected int m_currentFrame = -1;
	protected List<newCharacter> m_childs = new List<newCharacter>();
	public newSprite()
	{
	}
	
	private newWSDaemon.wwwCall m_onProgress = null;
	protected static bool m_needColor = true;
	protected static bool m_needSort = false;
	public newFrameDef[] frames
	{
		get { return (m_frames); }
		set { m_frames = value; }
	}

	public override void play()
	{
		m_play = true;
	}

	public override void stop()
	{
		m_play = false;
	}

	public override void doVisible(bool _value)
	{
		base.doVisible(_value);
		// A child is shown only if its parent is shown and this sprite's own visible flag is set;
		// otherwise false is passed down.
		if (_value)
			if (!visible)	// My parent is visible -> but this is invisible!!
				_value = false;

		foreach (newCharacter itChild in m_childs)
			itChild.doVisible(_value);
	}
	
	public override Rect getRect(bool _reset = true)
	{
		Vector3 v = transform.position;
		// With _reset the sprite moves to the origin so child bounds come out relative to it, then
		// it is put back.
		if (_reset)
			transform.position = Vector3.zero;
		// The rect starts inverted so child rects replace its edges; with no children this start
		// value is returned unchanged.
		Rect r = new Rect(9999, 9999, -9999, -9999);
		foreach (newCharacter itChild in m_childs)
		{
			Rect r1 = itChild.getRect(false);
			if (r.xMin > r1.xMin) r.xMin = r1.xMin;
			if (r.yMin > r1.yMin) r.yMin = r1.yMin;
			if (r.xMax < r1.xMax) r.xMax = r1.xMax;
			if (r.yMax < r1.yMax) r.yMax = r1.yMax;
		}
		if (_reset)
			transform.position = v;
		return (r);
	}

	public override Texture texture
	{
		get 
		{
			foreach (newCharacter itChild in m_childs)
			{
				if (itChild is newShape)
					return ((itChild as newShape).texture);
			}
			return (null);
		}
		set 
		{
			foreach (newCharacter itChild in m_childs)
			{
				if (itChild is newShape)
				{
					newShape sh = itChild as newShape; 
					// A previous texture named Download is destroyed before it is replaced.
					if (sh.texture != null && sh.texture.name == "Download")
						DestroyImmediate(sh.texture);
					sh.texture = value;
					break;
				}
			}
		}
	}

	public override Material material
	{
		get
		{
			foreach (newCharacter itChild in m_childs)
			{
				if (itChild is newShape)
					return ((itChild as newShape).material);
			}
			return (null);
		}
		set
		{
			foreach (newCharacter itChild in m_childs)
			{
				if (itChild is newShape)
				{
					(itChild as newShape).material = value;
					break;
				}
			}
		}
	}

	public override void loadURL(string _url, newCharacter.loadURLCallback _callback = null, object _param = null)
	{
		visible = false;
		newWSDaemon.removeCall(m_onProgress);
		m_onProgress = newWSDaemon.callIMG(_url,
			(Texture2D _texture, object _userParam) =>
			{
				m_onProgress = null;
				if (_texture != null)
				{
					texture = _texture;
					_texture.wrapMode = TextureWrapMode.Clamp;
				}
				visible = true;
				// The user callback and its parameter travel together in the object array built at
				// the end of the call.
				object[] objs = ((object[])_userParam);
				if (objs[0] != null && (objs[0] is newCharacter.loadURLCallback))
					(objs[0] as newCharacter.loadURLCallback).Invoke(_texture, objs[1]);
			},

			(object _userParam) =>
			{
				object[] objs = ((object[])_userParam);
				if (objs[0] != null && (objs[0] is newCharacter.loadURLCallback))
					(objs[0] as newCharacter.loadURLCallback).Invoke(null, objs[1]);
			}, new object [] {_callback, _param});
	}

	public override int currentFrame
	{
		get { return (m_currentFrame); }
	}

	public override void doFrame()
	{
		if (gameObject.active)
		{
			if (m_play)
				nextFrame();
			else
			{
				foreach (newCharacter itChild in m_childs)
					itChild.doFrame();
			}
			doColor();
		}
	}

	public override void doColor()
	{
		base.doColor();
		foreach (newCharacter itChild in m_childs)
			itChild.doColor();
		resetFlag(dirtyFlags.colorForChilds);
	}

	public void gotoFrame(int _frame)
	{
		// Targets past the end clamp to the last frame. Going backwards rewinds to -1 and steps
		// forward without onFrame calls, e.g. from 5 to 2 it steps through frames 0, 1 and 2.
		if (_frame >= m_frames.Length)
			_frame = m_frames.Length - 1;
		play();
		if (m_currentFrame > _frame)
			rewind();

		while (m_currentFrame != _frame)
			nextFrame(false);

		if (needColor)
			doColor();
	}

	public override void gotoAndPlay(int _frame)
	{
		gotoFrame(_frame);
		play();
	}

	public override void gotoAndStop(int _frame)
	{
		gotoFrame(_frame);
		stop();
	}

	public int numChilds
	{
		get { return(m_childs.Count); }
	}

	public List<newCharacter> childs
	{
		get { return (m_childs); }
	}

	public static bool needSort
	{
		get { return (m_needSort); }
		set
		{
			m_needSort = value;
		}
	}

	public static bool needColor
	{
		get { return (m_needColor); }
		set { m_needColor = value; }
	}

	public void addChild(newCharacter _child)
	{
		int i = 0;
		// Inserts after every child of equal or lower depth, so children with equal depth keep
		// their arrival order.
		for (; i < m_childs.Count; i++)
			if (m_childs[i].depth > _child.depth)
				break;
		m_childs.Insert(i, _child);
	}

	public void top(newCharacter _child)
	{
		if (m_childs.Contains(_child))
		{
			m_childs.Remove(_child);
			m_childs.Add(_child);
			m_needSort = true;
		}
	}

	public override newCharacter getChildByName(string _name)
	{
		// Dot-separated names walk down nested sprites: a.b.c looks up a, then b inside it, then
		// c, and a middle part that is not a newSprite gives null.
		newSprite found = this;
		int pos = _name.IndexOf('.');

		while(found != null && pos != -1)
		{
			found = found._getChildByName(_name.Substring(0, pos)) as newSprite;
			_name = _name.Substring(pos+1);
			pos = _name.IndexOf('.');
		}
		return (found != null ? found._getChildByName(_name) : null);
	}

	public void unloadMovie()
	{
		visible = false;
		if (onUnload != null)
			onUnload(this);
		resources.unload = true;
	}

	protected newCharacter _getChildByName(string _name)
	{
		foreach (newCharacter itChild in m_childs)
			if (itChild.name == _name)
				return (itChild);

		return (null);
	}

	public void removeChildByDepth(int _depth)
	{
		removeChildByRef(getChildByDepth(_depth));
	}

	public void removeChildByRef(newCharacter chr)
	{
		if (chr != null)
			chr.remove();
	}

	public newCharacter getChildByDepth(int _depth)
	{
		foreach (newCharacter itChild in m_childs)
			if (itChild.depth == _depth)
				return (itChild);

		return (null);
	}

	public override float setOrder(float _depth)
	{
		_depth = base.setOrder(_depth);
		foreach (newCharacter itChild in m_childs)
			_depth = itChild.setOrder(_depth);
		return (_depth);
	}

	public void nextFrame(bool _doActions = true)
	{
		if (m_frames == null)
			return;

		// From the last frame the sprite rewinds, so playback loops.
		if (m_currentFrame == m_frames.Length - 1)
			rewind();

		if (m_frames.Length != 1)
			m_currentFrame ++;
		else
		{	// ONE FRAME HAS PLAY TRUE AND SOONER OR LATER STOP
			stop();
			m_currentFrame = 0;
		}

		m_frames[m_currentFrame].doActions(this, resources, m_currentFrame);
		bool again = true;
		// The scan restarts after every removal instead of continuing the same enumeration, until
		// no child is marked deletePending.
		while (again)
		{
			again = false;
			foreach (newCharacter itChild in m_childs)
			{
				if (itChild.isFlag(dirtyFlags.deletePending))
				{
					itChild.remove();
					again = true;
					break;
				}
			}
		}

		if (_doActions)
		{
			Type t = GetType();
			if (t != null)
			{
				MethodInfo mi = t.GetMethod("onFrame" + m_currentFrame);
				if (mi != null)
					mi.Invoke(this, null);
			}
		}
	}

	public void rewind()
	{
		// Children are only marked here; nextFrame removes the ones still marked after the new
		// frame's actions have run.
		foreach (newCharacter itChild in m_childs)
			itChild.setFlag(dirtyFlags.deletePending);

		m_currentFrame = -1;
	}

	public override void OnDestroy()
	{
		if (m_onProgress != null)
			newWSDaemon.removeCall(m_onProgress);
	}
}
