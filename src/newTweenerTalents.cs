/*
 * A second tween list, separate from the main one, with the same newTween behaviour. It is driven
 * by UpdateTalents, which scales the delta time by about 1.11 so these tweens finish slightly
 * sooner than their nominal time.
 */
using UnityEngine;
using System.Collections.Generic;

public class newTweenerTalents : newTweener
{
	static List<newTween> m_tweensTalents = new List<newTween>();

	static public void CreateTalents(newCharacter _character, object _init, object _end, float _time, callback _callback = null, object _param = null, callbackUpdate _update = default(callbackUpdate))
	{
		m_tweensTalents.Add(new newTween(_character, _init, _end, _time, _callback, _param, _update));
	}
	static public void UpdateTalents()
	{
		for(int i=0; i<m_tweensTalents.Count; i++)
		{
			if(m_tweensTalents[i].Update(Time.deltaTime*1.11111119602847f)) m_tweensTalents.RemoveAt(i--);
		}
	}
	
	/// <summary>
	/// Searches only the talent list; it hides newTweener.removeTweener, which clears entries from
	/// the main list.
	/// </summary>
	static public void removeTweener(newCharacter _this)
	{
		for(int i=0; i<m_tweensTalents.Count; i++)
		{
			if(m_tweensTalents[i].character == _this)
			{
				m_tweensTalents.RemoveAt(i);
				i--;
			}
		}
	}

	static public void removeAllTalents()
	{
		m_tweensTalents.Clear();
	}
}
