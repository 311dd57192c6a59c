/*
 * Keeps a static list of tweens that move a newCharacter's colour, local scale or local position
 * from a start value to an end value over time. Show, Hide, CreateBright and Create add entries.
 * The static Update must be called once per frame, and it removes a tween when that tween's Update
 * reports it finished or threw. The type of the start value picks the property: newColor for
 * colour, Vector2 for scale, Vector3 for position.
 */
using UnityEngine;
using System.Collections.Generic;

public class newTweener
{
	static List<newTween> m_tweens = new List<newTween>();
	
	static public void Show(newCharacter _character, float _time = 0.5f)
	{			
		// The target is the current multiply colour with alpha forced to 1.
		Color w = _character.color.mul;
		w.a = 1f;
		
		m_tweens.Add(new newTween(
			_character,
			_character.color, new newColor(w),
			_time,
			delegate(newCharacter _this, object _param){
				_this.visible = true;
			},
			null, null));
	}
	
	static public void Hide(newCharacter _character, float _time = 0.5f)
	{			
		Color w = _character.color.mul;
		w.a = 0f;
		
		m_tweens.Add(new newTween(
			_character,
			_character.color, new newColor(w),
			_time,
			delegate(newCharacter _this, object _param){
				_this.visible = true;
			},
			null, null));
	}
	
	static public void CreateBright(newCharacter _character, float _time)		
	{
		// Chains two tweens of _time each: the first one's completion callback starts the second,
		// which ends at plain white.
		Create(_character, new newColor(new Color(1f,1f,1f,0f)), new newColor(new Color(1f,1f,1f,1f), new Color(1f,1f,1f,0f)), _time,
			delegate(newCharacter _this, object _param){
				
				Create(_this, new newColor(new Color(1f,1f,1f,1f), new Color(1f,1f,1f,0f)), new newColor(Color.white), _time, null, null, null);
				
			},
			null, null);
	}	
			
	static public void Create(newCharacter _character, object _init, object _end, float _time, callback _callback = null, object _param = null, callbackUpdate _update = default(callbackUpdate))
	{
		m_tweens.Add(new newTween(_character, _init, _end, _time, _callback, _param, _update));
	}

	static public void removeTweener(newCharacter _character)
	{
		for(int i=0; i<m_tweens.Count; i++)
		{
			if(m_tweens[i].character == _character)
			{
				m_tweens.RemoveAt(i);
				// Stepping back after RemoveAt makes the element that moved into slot i get
				// checked as well.
				i--;
			}
		}
	}

	static public void checkCharacter(newCharacter _this)
	{
		for(int i=0; i<m_tweens.Count; i++)
		{
			if(m_tweens[i].character == _this)
			{
				m_tweens.RemoveAt(i);
				i--;
			}
		}
	}

	static public void removeAll()
	{
		m_tweens.Clear();
	}
	
	static public void Update()
	{
		for(int i=0; i<m_tweens.Count; i++)
		{
			// The post-decrement after removal keeps the next tween from being skipped.
			if(m_tweens[i].Update(Time.deltaTime)) m_tweens.RemoveAt(i--);
		}
	}
	
	public delegate void callback(newCharacter _this, object _param);
	public delegate void callbackUpdate(newCharacter _this, object _param, float _value);
	
	                                    public class newTween
	{
		public newTween(newCharacter _character, object _init, object _end, float _time, callback _callback, object _param, callbackUpdate _callbackUpdate)
		{
			m_character = _character;
			
			m_iniTime = 0f;
			m_totTime = _time;
			
			m_init = _init;
			m_end = _end;
			
			m_callback = _callback;
			m_callbackUpdate = _callbackUpdate;
			
			m_param = _param;
			
			// The start value is applied at once, then Update(0f) runs one interpolation step at
			// zero progress.
			if(m_init is newColor)		m_character.color = m_init as newColor;
			if(m_init is Vector2)		m_character.transform.localScale = (Vector2)m_init;
			if(m_init is Vector3)		m_character.transform.localPosition = (Vector3)m_init;
			
			Update(0f);
		}
		
		newCharacter m_character;
		public newCharacter character{ get{ return m_character; } }
		
		object	m_init,
				m_end;

		float	m_iniTime,
				m_totTime;
		
		callback m_callback;
		callbackUpdate m_callbackUpdate;
		object m_param;
		
		public bool Update(float _diff)
		{
			try
			{
				// Completion comes one call after progress passes 1. With _time 0.5 and 0.2 s
				// frames, elapsed time goes 0.2, 0.4, 0.6, and the fourth call snaps to the end
				// value, runs the callback and returns true.
				if(m_iniTime > m_totTime)
				{
					if(m_init is newColor)		m_character.color = m_end as newColor;
					if(m_init is Vector2)		m_character.transform.localScale = (Vector2)m_end;
					if(m_init is Vector3)		m_character.transform.localPosition = (Vector3)m_end;
					
					if(m_callback != null) m_callback(m_character, m_param);
					return true;
				}
				else
				{
					m_iniTime += _diff;
					// porc can exceed 1 on the last step; Vector2.Lerp and Vector3.Lerp clamp it.
					float porc = m_iniTime/m_totTime;
					
					if(m_init is newColor)		m_character.color = newColor.Lerp(m_init as newColor, m_end as newColor, porc);
					if(m_init is Vector2)		m_character.transform.localScale = Vector2.Lerp((Vector2)m_init, (Vector2)m_end, porc);
					if(m_init is Vector3)		m_character.transform.localPosition = Vector3.Lerp((Vector3)m_init, (Vector3)m_end, porc);
					
					if(m_callbackUpdate != null) m_callbackUpdate(m_character, m_param, porc);
					
				}
			}
			catch
			{
				return true;
			}
			
			return false;
		}
	}
}
