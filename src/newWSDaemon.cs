/*
 * Manages web-service requests. callWS and callIMG build wwwCall or imageCall objects, which start
 * a WWW request at once and add themselves to a static list. A lazily created newWSDaemon object
 * polls that list in Update, handling at most one finished call per frame and removing it, and
 * deactivates itself when the list is empty. A static session id is appended to service URLs, and
 * checkAutosesion pings a session-check endpoint once its timer expires. split parses key=value
 * response bodies.
 */
using UnityEngine;
using System;
using System.Security;
using System.Collections;
using System.Collections.Generic;

public class newWSDaemon : MonoBehaviour
{
	public const string noneSession = "<session_none>";
	private static string m_session = noneSession;
	private static newWSDaemon m_WSDaemon = null;

	/// <summary>
	/// Setting a session restarts the check timer at 20 * 60 = 1200 seconds of real time from now.
	/// </summary>
	public static string session { get { return m_session; } set { m_session = value; m_nextCheckSession = Time.realtimeSinceStartup + 20 * 60; } }
	public static void clearSession()
	{
		// The timer is not reset here; checkAutosesion does nothing while the session is
		// noneSession.
		m_session = noneSession;
	}

	private static List<wwwCall> m_wwwCalls = new List<wwwCall>();
	
	public static wwwCall callWS(string _url, WSValueEvent _onValue, WSErrorEvent _onError, WWWForm _form)
	{
		return new wwwCall(Stats.baseURL + _url, _onValue, _onError, true, _form);
	}

	public static void removeCall(wwwCall _wwwCall)
	{
		if (_wwwCall != null)
		{
			m_wwwCalls.Remove(_wwwCall);
		}
	}

	/// <summary>
	/// Params are key, value pairs, and each value is URL-escaped. Example: {"a","1","b","2"} adds
	/// fields a and b. With an odd count the last key is dropped by the integer division. With no
	/// params the form stays null and a GET is sent.
	/// </summary>
	public static wwwCall callWS(string _url, WSValueEvent _onValue, WSErrorEvent _onError, params string[] _params)
	{
		WWWForm t_form = null;
		if (_params.Length>0)
		{
			t_form = new UnityEngine.WWWForm();
			for (int i = 0; i<_params.Length/2; i++)
			{
				t_form.AddField(_params[i*2], WWW.EscapeURL(_params[i*2+1]));
			}
		}
		return new wwwCall(Stats.baseURL + _url, _onValue, _onError, true, t_form);
	}
	
	public static wwwCall callIMG(string _url, IMValueEvent _onValue, IMErrorEvent _onError = null, object _userParam = null)
	{
		// Image calls use mediaURL and pass false for session use, so no session id is ever
		// appended.
		return new imageCall(Stats.mediaURL + _url, _onValue, _onError, _userParam);
	}

	public class wwwCall
	{
		protected object m_onValue;
		protected object m_onError;
		protected byte m_status;
		protected WWW m_www;
		
		public wwwCall(string _url, object _onValue, object _onError, bool _useSesion, WWWForm _form = null)
		{
			init(_url, _onValue, _onError, _useSesion, _form);
		}
		
		public WWW www { get { return m_www; } }

		public void init(string _url, object _onValue, object _onError, bool _useSesion, WWWForm _form = null)
		{
			// The daemon is created on the first call and reactivated on every call, because
			// Update deactivates it when no calls remain.
			if (m_WSDaemon == null)
			{
				m_WSDaemon = new UnityEngine.GameObject("newWSDaemon").AddComponent<newWSDaemon>();
			}
			m_WSDaemon.gameObject.active = true;
			m_WSDaemon.gameObject.layer = 31;
			m_status = 0;
			
			m_onValue = _onValue;
			m_onError = _onError;
			
			string t_logUrl = _url;
			// The session is appended as a ";jsessionid=" path parameter only when one is set and
			// the call asks for it; the log line uses the URL without it.
			if (session != noneSession && _useSesion)
			{
				_url = _url + ";jsessionid=" + session;
			}
			if (_form != null)
			{
				Debug.Log(t_logUrl + " [form " + _form.data.Length + " bytes]");
			}
			else
			{
				Debug.Log(t_logUrl);
			}
			// A form makes WWW send a POST; without one it sends a GET.
			if (_form!=null)
			{
				m_www = new UnityEngine.WWW(_url,_form); 
			}
			else
			{
				m_www = new UnityEngine.WWW(_url);
			}
			m_wwwCalls.Add(this);
		}

		/// <summary>
		/// Any body starting with '-' is an error of the form "-code|message"; a body with an
		/// "error" key is parsed as "error=code;descripcion=text" pairs; anything else counts as
		/// success with code 0.
		/// </summary>
		public virtual void process()
		{
			if (m_status != 0)
			{
				return;
			}
			
			// These defaults survive when nothing overrides them. Example: a body of "-5" yields
			// code -5 with the message "Unknow error.".
			int iRespCod = -1;
			string sResp = "Unknow error.";
			string sRespBody = string.Empty;
			if (m_www.error == null)
			{
				sRespBody = System.Text.Encoding.UTF8.GetString(m_www.bytes).Trim();
				if (sRespBody.Length>0 && sRespBody[0] == '-')
				{
					string[] sData = sRespBody.Split('|');
					// A non-numeric code throws here; Update's finally block still removes the
					// call from the list.
					iRespCod = System.Convert.ToInt32(sData[0]);
					if (sData.Length>1 && sData[1] != string.Empty)
					{
						sResp = sData[1];
					}
				}
				else if (sRespBody.StartsWith("error=") || sRespBody.Contains(";error="))
				{
					// Example: "error=3;descripcion=Bad" gives code 3 and message "Bad". Only
					// negative codes count as errors, so this body still reaches onValue.
					string[] sVars = sRespBody.Split(';');
					foreach (string i_iVar in sVars)
					{
						string[] sVars_ = i_iVar.Split('=');
						if (sVars_[0] == "error")
						{
							iRespCod = System.Convert.ToInt32(sVars_[1]);
						}
						if (sVars_[0] == "descripcion")
						{
							sResp = sVars_[1];
						}
					}
				}
				else
				{
					iRespCod = 0;
				}
			}
			else
			{
				// On a transport error the code stays -1, so onError receives -1 and WWW's error
				// text.
				sResp = m_www.error;
			}
			
			if (iRespCod<0)
			{
				// Callbacks are stored as object and cast back to the delegate type; onValue
				// receives the whole trimmed body.
				if (m_onError!=null)
				{
					(m_onError as WSErrorEvent)(iRespCod, sResp);
				}
			}
			else
			{
				// OK
				if (m_onValue!=null) {
					(m_onValue as WSValueEvent)(sRespBody);
				}
			}
		}
		
	};

	public class imageCall : wwwCall
	{
		private object m_userParam;

		public imageCall(string _url, object _onValue, object _onError, object _userParam) : base(_url, _onValue, _onError, false, null)
		{
			m_userParam = _userParam;
		}

		/// <summary>
		/// Skips the text parsing. A texture exactly 8 pixels wide is delivered to onValue as null
		/// along with the user parameter; on failure only the user parameter goes to onError.
		/// </summary>
		public override void process()
		{
			if (m_status != 0)
			{
				return;
			}

			if (m_www.error == null)
			{
				if (m_onValue != null)
				{
					Texture2D t_texture = m_www.texture;
					if (t_texture != null)
					{
						t_texture.name = "destructible";
					}
					(m_onValue as IMValueEvent)((t_texture != null && t_texture.width != 8) ? t_texture : null, m_userParam);
				}
			}
			else
			{
				MyDebug.Log(m_www.error);
				if (m_onError != null)
				{
					(m_onError as IMErrorEvent)(m_userParam);
				}
			}
		}
	};
	
	public delegate void WSValueEvent(string _resp);
	public delegate void WSErrorEvent(int _cod, string _msg);
	public delegate void IMValueEvent(Texture2D _texture, object _userParam);
	public delegate void IMErrorEvent(object _userParam);
	private static float m_nextCheckSession;
	
	/// <summary>
	/// Splits on the splitter, then on '=', and skips pieces that don't split into exactly two
	/// parts. Values wrapped in braces become string arrays. Example: "a=1;b={x,y};c={}" gives
	/// a="1", b={"x","y"} and c as an empty array. A repeated key makes Hashtable.Add throw.
	/// </summary>
	public static Hashtable split(string _value, char _splitter = ';')
	{
		Hashtable retVal = new Hashtable();
		string[] aVars = _value.Split(_splitter);
		
		foreach (string i_iVar in aVars)
		{
			string[] sVars_ = i_iVar.Split('=');
			if (sVars_.Length == 2)
			{
				int length = sVars_[1].Length;
				if (length > 0 && sVars_[1][0] == '{')
				{
					string[] v_aVars = sVars_[1].Substring(1, length - 2).Split(',');
					if (v_aVars.Length==1 && v_aVars[0]==string.Empty)
					{
						v_aVars = new string[0];
					}
					retVal.Add(sVars_[0], v_aVars);
				}
				else
				{
					retVal.Add(sVars_[0], sVars_[1]);
				}
			}
		}
		return retVal;
	}
	
	public static void checkAutosesion()
	{
		// Fires only while a session is set and the timer has passed; the timer restarts as soon
		// as the call is issued, whatever its result.
		if (m_session != noneSession && m_nextCheckSession < Time.realtimeSinceStartup)
		{
			callWS("/publicWS/check_session.jsp",
			       delegate(string _resp)
			{
				MyDebug.Log("check_session OK " + _resp);
			},
			delegate(int _ret, string _msg)
			{
				MyDebug.Log("check_session ERR " + _ret + " (" + _msg + ")");
			}, new string[] {"equipoId", Stats.teamID.ToString()}
			);
			m_nextCheckSession = Time.realtimeSinceStartup + 20 * 60;
		}
	}

	public int m_callsPending;
	/// <summary>
	/// Handles the first finished call only, then breaks. Removing from the list during foreach
	/// would break the enumerator, so the break is required. The finally block removes the call
	/// even if its callback throws.
	/// </summary>
	private void Update()
	{
		m_callsPending = m_wwwCalls.Count;
		if (m_callsPending == 0)
		{
			// Deactivating the object stops Update until the next init reactivates it.
			gameObject.active = false;
			return;
		}

		foreach (wwwCall i_wwwCall in m_wwwCalls)
		{
			if (i_wwwCall.www.isDone)
			{
				try
				{
					i_wwwCall.process();
				}
				finally
				{
					m_wwwCalls.Remove(i_wwwCall);
				}
				break;
			}
		}
	}

};
