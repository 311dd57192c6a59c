/*
 * Keeps one TCP connection to the server and turns message objects into length-prefixed frames and
 * back. At startup, every class tagged with NetMessage gets one shared instance registered under
 * its ID. A send serializes that instance's public fields after a 6-byte header (payload length,
 * CRC, ID). Each Update peeks at incoming headers, takes whole frames, fills the matching instance
 * by reflection and calls its process. connect resolves the host and opens the socket blocking,
 * then switches it to non-blocking for polling. Any socket exception fires the disconnect callback
 * and drops the socket.
 */
using UnityEngine;
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Tags a message class with its wire ID. Awake finds every tagged class by reflection and
/// registers one instance of it under this ID.
/// </summary>
public class NetMessage : System.Attribute {
	private ushort m_msgID;
	public NetMessage(ushort _msgID) {
		m_msgID = _msgID;
	}
	public ushort msgID { get { return m_msgID; } }
}

public class CNetwork : MonoBehaviour {
    public delegate void pingCallback(int _ping,object _user);

	/// <summary>
	/// Size of both frame buffers. A whole frame, 6-byte header included, is built in or received
	/// into one of them.
	/// </summary>
	private const int BUFFER_SIZE 						= 2048;

	/// <summary>
	/// Running byte totals for received and sent frames, reset on each connect.
	/// </summary>
	private static int m_recAccum						= 0;
	private static int m_sndAccum						= 0; 
	private static float m_timeConnect 					= 0.0f;
	private static string m_URL;
	private static int m_Port;

	private Socket m_socket 							= null;
	private bool m_connected 							= false;
	/// <summary>
	/// Shared by every incoming frame. A CBinaryReader handed to a message points into this array,
	/// so it must be read during process, before the next frame overwrites it.
	/// </summary>
	private byte[] m_ibuffer 							= new byte[BUFFER_SIZE];
	private byte[] m_obuffer							= new byte[BUFFER_SIZE];
	private NetCallbackType m_onConnection 				= null;
	private NetCallbackType m_onError 					= null;
	private NetCallbackType m_onDisconnect 				= null;
	/// <summary>
	/// Maps a message ID to the single shared instance of its class. Each incoming frame overwrites
	/// that instance's fields before process runs.
	/// </summary>
	private Hashtable m_mensajes						= new Hashtable();
	/// <summary>
	/// The own user ID, set through userID by CMSGChatAccionRes and reset to 0 on connect.
	/// </summary>
	private uint m_userID								= 0;

	/// <summary>
	/// m_netTime is returned by both latTime and netTime, and serverTime adds it to m_serverTime.
	/// </summary>
	private static int m_netTime						= 0;
	private static float m_latencia						= 0;
	public bool	syncDone								= false;
	private	static int m_serverTime						= 0;
	public CNetwork () : base() {
	}

	//************ SINGLETON ***************
	static private CNetwork m_instance = null;
	/// <summary>
	/// The first access creates a GameObject named Network with this component. AddComponent runs
	/// Awake at once, so the message table is filled before the instance is returned.
	/// </summary>
	static public CNetwork instance{
		get{
			if (m_instance == null)
				m_instance = new GameObject("Network").AddComponent<CNetwork>();
			return m_instance;
		}
	}

	//************ PROPIEDADES ***************
	static public string URL {
		// Expects "host:port". A value without a colon throws on url[1], and a non-numeric port
		// throws in Convert.ToInt32.
		set {
			string[] url = value.Split(':');
			m_URL = url[0];
			m_Port = Convert.ToInt32(url[1]);
		}
		get {
			return m_URL + ":" + m_Port;
		}
	}
	public Socket socket { get { return m_socket; } }
	public uint	userID  { get { return m_userID; } set{ m_userID=value;} }

	//************ MONOBEHAVIOUR *************
	void Awake() {
		// Scans every type in the running assembly. Each class tagged with NetMessage is built
		// through its parameterless constructor and stored as a CMSGBase under the attribute's ID.
		foreach (Type item in Assembly.GetExecutingAssembly().GetTypes()) {
			object[] attrs = item.GetCustomAttributes(typeof(NetMessage),true);
			if (attrs.Length > 0) {
				_regMessage((attrs[0] as NetMessage).msgID, Activator.CreateInstance(item) as CMSGBase);
			}
		}
		m_connected=false;
	}

	static public bool connected
	{
		get{
			return instance.m_connected;
		}
	}

	/// <summary>
	/// Does nothing unless connected.
	/// </summary>
	public void syncNTP()
	{
		if (instance.m_connected)
			CMSGGameNTP.doPing ();
	}

	/// <summary>
	/// Runs every frame while a socket exists. While connected it calls CMSGPing.doPing, then
	/// drains every complete frame the socket has already buffered.
	/// </summary>
	void Update() {
		if (m_socket == null)
			return;
		try {
			if (m_socket.Connected) {
				CMSGPing.doPing();

				SocketError err;
				int avail = m_socket.Available;
				while(m_socket != null) {
					// Peek leaves the 6 header bytes in the socket, so a frame is consumed only
					// once all of it has arrived.
					int rec = m_socket.Receive(m_ibuffer, 0, 6, SocketFlags.Peek, out err);
					if (rec >= 6) {
						if (err == SocketError.Success) {
							// The first header field is the payload length, and adding 6 gives the
							// whole frame: a stored 13 means 19 bytes to take.
							ushort tlen = (ushort)(BitConverter.ToUInt16(m_ibuffer, 0) + 6);
							m_recAccum += tlen;
							ushort crc = BitConverter.ToUInt16(m_ibuffer, 2);
							ushort id = BitConverter.ToUInt16(m_ibuffer, 4);

							// An incomplete frame ends the loop. The peek is repeated on the next
							// Update, after more bytes may have arrived.
							if (m_socket.Available >= tlen) {
								m_socket.Receive(m_ibuffer, tlen, SocketFlags.None);

								deserialize(tlen, id);
							}
							else {
								break;
							}
						}
					}
					else {
						// A short peek with Success or error code 10035 just ends reading for this
						// Update. Any other error is treated as a lost connection.
						if ((int)err == 10035 || err==SocketError.Success)
							break;

						throw new Exception("Conenction reset " + err);
					}
				}

			}
		} catch (Exception e) {
				// Any exception here fires the disconnect callback and drops the socket, which
				// stops Update from polling.
				if (m_onDisconnect!=null)
					m_onDisconnect();
			_disconnect();
			MyDebug.LogError("Exception " + e);
		}
	}

	void OnApplicationQuit() {
		disconnect();
	}		

	//**************	PRIVADOS	**************
	IEnumerator resolveHostAddress(string _url) {
		try {
			// Resolves m_URL, and the lookup blocks. All of the work runs before the single yield,
			// so it completes inside the StartCoroutine call.
			IPAddress[] addresses = Dns.GetHostAddresses(m_URL);
			if (addresses.Length > 0) {
				// Any previous socket is shut down first, so only one main connection exists at a
				// time.
				if (m_socket!=null){
					try{
						m_socket.Shutdown(SocketShutdown.Both);
						m_socket.Close();
					}
					catch (Exception e){
						MyDebug.Log("Error resolveHostAddress "+e.ToString());
					}
					m_socket=null;
				}
				m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                m_socket.ReceiveBufferSize = 65536;
				m_socket.NoDelay = true;
				// Connects to the first resolved address only.
				StartCoroutine(beginConnect(new IPEndPoint(addresses[0], m_Port)));
			}
			else {
				MyDebug.Log("CNetwork.ResolutionComplete addresses.Length = 0");
			}
		}
		catch(Exception e) {
				if (m_onDisconnect!=null)
					m_onDisconnect();
			MyDebug.Log("CNetwork.ResolutionComplete Error al inicia la red. "+e);
		}
		yield return true;
	}

	IEnumerator beginConnect(IPEndPoint ipEndPoint) {
		try {
			// The socket is still blocking here, so Connect waits until it succeeds or throws.
			m_socket.Connect(ipEndPoint);
			if (m_socket.Connected) {
				// Switched to non-blocking so the Receive calls in Update return at once instead
				// of stalling the frame.
				m_socket.Blocking = false;
				m_connected=true;
				if (m_onConnection != null)
					m_onConnection();			
			}
			else {
				// A connect that returns without connecting drops the socket and calls the error
				// callback. A thrown exception calls the disconnect callback instead.
				m_socket.Shutdown(SocketShutdown.Both);
				m_socket.Close();
				m_socket = null;
				if (m_onError != null)
					m_onError();
			}
		}
		catch (Exception e) {
			MyDebug.Log("CNetwork.beginConnect inicia la conexion. "+e.ToString());
			if (m_onDisconnect!=null)
				m_onDisconnect();
		}
		yield return true;
	}

	/// <summary>
	/// Resets the byte counters and the own user ID and stores the three callbacks. It then starts
	/// host resolution, which goes on to connect.
	/// </summary>
	void _connect(NetCallbackType _onConnection, NetCallbackType _onError, NetCallbackType _onDisconnect) {
		m_recAccum = m_sndAccum = 0;
		m_timeConnect = Time.realtimeSinceStartup;
		m_userID = 0;
		m_onConnection = _onConnection;
		m_onError = _onError;
		m_onDisconnect =_onDisconnect;
		
		try {
			StartCoroutine(resolveHostAddress(m_URL));
		}
		catch{
			MyDebug.LogError("Cnetwork._connect Error al inicia la red.");
		}
	}

    /// <summary>
    /// Clearing m_socket makes Update and sendMessage stop using it. Shutdown is attempted only on
    /// a socket that is still connected.
    /// </summary>
    void _disconnect() {
        MyDebug.Log("<disconnect>");
		if (m_socket != null) {
			try {
				if (m_socket.Connected){
					m_socket.Shutdown(SocketShutdown.Both);
					m_socket.Close();
				}
				m_socket = null;
			} catch (Exception e) {
				MyDebug.LogError("disconnect Exception.error " + e);
			}
		}
		m_connected=false;
	}

	/// <summary>
	/// Hex-encodes the SHA-1 of the UTF-8 bytes as two lowercase digits per byte, padding single
	/// digits with a leading zero.
	/// </summary>
	static public string Sha1Sum(string strToEncrypt){
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
		
		// hash bytes
		System.Security.Cryptography.SHA1CryptoServiceProvider sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
		byte[] hashBytes = sha1.ComputeHash(bytes);
		
		// Convert the hash bytes to a string (base 16)
		string hashString = "";
		
		for (int i = 0; i < hashBytes.Length; i++)
		{
			hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}		
		return hashString.PadLeft(32, '0');
	}

	/// <summary>
	/// Sets the ID on the instance so serialize writes it into the header. On a duplicate ID the
	/// first registered class keeps the ID and the clash is logged.
	/// </summary>
	void _regMessage(ushort _id, CMSGBase _msg) {
		_msg.ID = _id;
		if (m_mensajes.ContainsKey(_id))
			MyDebug.LogError("El mensaje de tipo " + _msg.GetType() + " tiene el ID repetido con el mensaje " + m_mensajes[_id].GetType());
		else
			m_mensajes.Add(_id, _msg);
	}

	/// <summary>
	/// Returns false without sending when no socket exists. Otherwise it serializes into m_obuffer
	/// and sends the 6 header bytes plus Len payload bytes.
	/// </summary>
	public bool sendMessage(CMSGBase msg) {
		if (m_socket==null){
			return false;
		}	
		serialize(msg);			
		try {
			m_socket.Send(m_obuffer, msg.Len + 6, SocketFlags.None);
			m_sndAccum += msg.Len + 6;
		} catch (Exception e) {
				// A failed send is handled like a lost connection: the disconnect callback fires,
				// then the socket is dropped.
				if (m_onDisconnect!=null)
					m_onDisconnect();
			MyDebug.LogError("sendMessage Exception.error " + e);
			_disconnect();
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fills the registered instance for id from the frame in m_ibuffer, then calls its process.
	/// Unknown IDs are logged and skipped, and the frame is already consumed either way.
	/// </summary>
	void deserialize(ushort tlen, ushort id) {
        int idx = 6;
		ushort len;
        CMSGBase msg = (CMSGBase)m_mensajes[id];
		if (msg == null) {
			MyDebug.Log("Atencion el mensaje " + id + " no se reconoce.");
			return;
		}
        try {
            // Here Len includes the 6 header bytes, unlike the payload-only Len set by serialize.
            msg.Len = (ushort)(BitConverter.ToUInt16(m_ibuffer, 0) + 6);
            msg.CRC = BitConverter.ToUInt16(m_ibuffer, 2);
            msg.ID = BitConverter.ToUInt16(m_ibuffer, 4);
			// Fields are read in the order GetFields returns, the same walk serialize uses.
			// GetFields covers public fields only, so the protected header fields are skipped.
			FieldInfo[] fields = msg.GetType().GetFields();
            foreach (FieldInfo finfo in fields) {
                if (finfo.IsStatic)
                    continue;
                string tipo = finfo.FieldType.ToString();
                switch (tipo) {
                    case "System.Byte":
                        finfo.SetValue(msg, (byte)BitConverter.ToChar(m_ibuffer, idx));
                        idx += 1;
                        break;
                    case "System.SByte":
                        finfo.SetValue(msg, (sbyte)BitConverter.ToChar(m_ibuffer, idx));
                        idx += 1;
                        break;
                    case "System.Boolean":
                        // Only a byte of exactly 1 is true.
                        finfo.SetValue(msg, (m_ibuffer[idx]==1)?true:false);
                        idx += 1;
                        break;
                    case "System.Int16":
                        finfo.SetValue(msg, BitConverter.ToInt16(m_ibuffer, idx));
                        idx += 2;
                        break;
                    case "System.UInt16":
                        finfo.SetValue(msg, BitConverter.ToUInt16(m_ibuffer, idx));
                        idx += 2;
                        break;
                    case "System.Int32":
                        finfo.SetValue(msg, BitConverter.ToInt32(m_ibuffer, idx));
                        idx += 4;
                        break;
                    case "System.UInt32":
                        finfo.SetValue(msg, BitConverter.ToUInt32(m_ibuffer, idx));
                        idx += 4;
                        break;
                    case "UnityEngine.Vector3":
                        finfo.SetValue(msg, new Vector3(BitConverter.ToSingle(m_ibuffer, idx), 
														BitConverter.ToSingle(m_ibuffer, idx+4), 
														BitConverter.ToSingle(m_ibuffer, idx+8)));
						idx+=12;
                        break;					
                    case "System.Single":
                        finfo.SetValue(msg, BitConverter.ToSingle(m_ibuffer, idx));
                        idx += 4;
                        break;
                    case "System.String":
                        // Strings, byte arrays and the Int16 and Int32 arrays each start with a
                        // 2-byte count: bytes for strings and byte arrays, elements for the
                        // others.
                        len = BitConverter.ToUInt16(m_ibuffer, idx); idx += 2;
						try{
							string m = Encoding.UTF8.GetString(m_ibuffer, idx, len);
							finfo.SetValue(msg, m);
							idx += len;
						}
						catch (Exception ex){
							// A failed string decode is logged, and the field keeps the value it
							// held from the previous frame.
							MyDebug.LogError("Error al deserializar el mensaje "+id+" la cadena para el parametro "+finfo.Name+" es "+len+" "+ex);
						}
                        break;
                    case "System.Byte[]":
                        len = BitConverter.ToUInt16(m_ibuffer, idx); idx += 2;
                        byte[] by = new byte[len];
                        Array.Copy(m_ibuffer, idx, by, 0, len);
                        finfo.SetValue(msg, by);
                        idx += len;
                        break;
                    case "System.Int16[]":
                        len = BitConverter.ToUInt16(m_ibuffer, idx); idx += 2;
                        Int16[] ints = new Int16[len];
                        for (int ii = 0; ii < len; ii++) {
                            ints[ii] = BitConverter.ToInt16(m_ibuffer, idx); idx += 2;
                        }
                        finfo.SetValue(msg, ints);
                        break;
                    case "System.Int32[]":
                        len = BitConverter.ToUInt16(m_ibuffer, idx); idx += 2;
                        int[] iint = new int[len];
                        for (int ii = 0; ii < len; ii++) {
                            iint[ii] = BitConverter.ToInt32(m_ibuffer, idx); idx += 4;
                        }
                        finfo.SetValue(msg, iint);
                        break;
					// Gets a reader over the rest of the frame without advancing idx, so any later
					// field would start at the same offset. The shown messages declare it last.
					case "CBinaryReader": {
						finfo.SetValue(msg, new CBinaryReader(m_ibuffer, idx));
					}
					break;					
                    default:
                        MyDebug.LogError("Unknow " + finfo.Name + " " + tipo);
                        break;
                }
            }
            ((CMSGBase)msg).process(this);
        } catch (Exception e) {
            // Errors while reading fields or inside process are logged here. The frame has already
            // been removed from the socket, so reading continues with the next frame.
            MyDebug.LogError("Error al deserializar el mensaje " + id +" "+ e); 
        }
    }
	
	/// <summary>
	/// Writes msg's public instance fields into m_obuffer from offset 6, then fills the 6-byte
	/// header in front of them.
	/// </summary>
	void serialize(CMSGBase msg) {
        if (msg == null)
            return;
        int idx = 6;
		FieldInfo[] fields = msg.GetType().GetFields();
		foreach (FieldInfo finfo in fields) {
			if (finfo.IsStatic)
				continue;
			string tipo = finfo.FieldType.ToString();
			switch (tipo) {
				case "System.Byte":
					Array.Copy(BitConverter.GetBytes( (short)((byte)finfo.GetValue(msg)) ),0,m_obuffer,idx,1);
					idx += 1;
					break;
				case "System.SByte":
					Array.Copy(BitConverter.GetBytes( (short)((sbyte)finfo.GetValue(msg)) ),0,m_obuffer,idx,1);
					idx += 1;
					break;
                case "System.Boolean":
                    Array.Copy(BitConverter.GetBytes(((bool)finfo.GetValue(msg)==true)?1:0), 0, m_obuffer, idx, 1);
                    idx += 1;
					break;
				case "System.Int16":
					Array.Copy(BitConverter.GetBytes((Int16)finfo.GetValue(msg)),0,m_obuffer,idx,2);
					idx += 2;
					break;
				case "System.UInt16":
					Array.Copy(BitConverter.GetBytes((ushort)finfo.GetValue(msg)),0,m_obuffer,idx,2);
					idx += 2;
					break;
				case "System.Int32":
					Array.Copy(BitConverter.GetBytes((Int32)finfo.GetValue(msg)),0,m_obuffer,idx,4);
					idx += 4;
					break;
				case "System.UInt32":
					Array.Copy(BitConverter.GetBytes((UInt32)finfo.GetValue(msg)),0,m_obuffer,idx,4);
					idx += 4;
					break;
                case "UnityEngine.Vector3":
                    Vector3 vec = (Vector3)finfo.GetValue(msg);
                    Array.Copy(BitConverter.GetBytes(vec.x), 0, m_obuffer, idx, 4); idx += 4;
                    Array.Copy(BitConverter.GetBytes(vec.y), 0, m_obuffer, idx, 4); idx += 4;
                    Array.Copy(BitConverter.GetBytes(vec.z), 0, m_obuffer, idx, 4); idx += 4;
                    break;
				case "System.Single":
					Array.Copy(BitConverter.GetBytes((Single)finfo.GetValue(msg)),0,m_obuffer,idx,4);
					idx += 4;
					break;
				case "System.String":
					// The prefix is the UTF-8 byte count written as 2 bytes: "abc" becomes a count
					// of 3 plus three bytes, 5 bytes in all.
					byte[] cb = Encoding.UTF8.GetBytes((string)finfo.GetValue(msg));
					Array.Copy(BitConverter.GetBytes(cb.Length),0,m_obuffer,idx,2);
					idx += 2;
					Array.Copy(cb, 0, m_obuffer, idx, cb.Length);
					idx += cb.Length;
					break;
				case "System.Byte[]":
					byte[] by = (byte[])finfo.GetValue(msg);
					Array.Copy(BitConverter.GetBytes((ushort)by.Length),0,m_obuffer,idx,2);
					idx += 2;
					Array.Copy(by, 0, m_obuffer, idx, by.Length);
					idx += by.Length;
					break;
                case "System.Int16[]":
                    Int16[] iint16 = (Int16[])finfo.GetValue(msg);
                    Array.Copy(BitConverter.GetBytes((ushort)iint16.Length), 0, m_obuffer, idx, 2);
                    idx += 2;
                    for (int ii = 0; ii < iint16.Length; ii++ ) {
                        Array.Copy(BitConverter.GetBytes((Int16)iint16[ii]), 0, m_obuffer, idx, 2);
                        idx += 2;
                    }
                    break;
                case "System.Int32[]":
                    int[] iint = (int[])finfo.GetValue(msg);
                    Array.Copy(BitConverter.GetBytes((ushort)iint.Length), 0, m_obuffer, idx, 2);
                    idx += 2;
                    for (int ii = 0; ii < iint.Length; ii++) {
                        Array.Copy(BitConverter.GetBytes(iint[ii]), 0, m_obuffer, idx, 4);
                        idx += 4;
                    }
					break;
				// A reader field writes nothing and adds no bytes to outgoing messages.
				case "CBinaryReader": {
				}
				break;	
				default:
					MyDebug.LogError("Unknow "+finfo.Name + " " + tipo);
					break;
			}
		}
        // Len counts the payload only. Two UInt32 fields and the string "abc" end at idx 19, so
        // Len is 13.
        msg.Len = (ushort)(idx - 6);
        Array.Copy(BitConverter.GetBytes(msg.Len), 0, m_obuffer, 0, 2);
        // CRC is whatever send set on the message, and ID was set when the class was registered.
        Array.Copy(BitConverter.GetBytes(msg.CRC), 0, m_obuffer, 2, 2);
        Array.Copy(BitConverter.GetBytes(msg.ID), 0, m_obuffer, 4, 2);
    }

	//**************	PUBLICOS	**************
	static public void connect(NetCallbackType _onConnection, NetCallbackType _onError, NetCallbackType _onDisconnect) {
		instance._connect(_onConnection, _onError, _onDisconnect);
	}

	static public void disconnect() {
		instance._disconnect();
	}

	static public NetCallbackType onDisconnect {
		set {
			instance.m_onDisconnect = value;
		}
	}

	/// <summary>
	/// A linear scan for the exact type that returns the shared registered instance. Callers
	/// therefore fill and send the same object that incoming frames overwrite. It returns default
	/// (null for classes) when no type matches.
	/// </summary>
	static public T getMessage<T>() {
		foreach (DictionaryEntry item in instance.m_mensajes)
			if (item.Value.GetType() == typeof(T))
				return (T)item.Value;
		return default(T);
	}

	static public int latTime {
		get{
			return m_netTime;
		}
	}
	static public int netTime {
		get{
			return m_netTime;
		}
		set{
			m_netTime = value;
		}
	}

	static public float latencia {
		get{
			return m_latencia;
		}
		set{
			m_latencia=value;
		}
	}

	/// <summary>
	/// Reads the stored base plus the current netTime offset; the setter stores only the base.
	/// </summary>
	static public int serverTime {
		get {
			return m_serverTime+m_netTime;
		}
		set {
			m_serverTime = value;
		}
	}

    /// <summary>
    /// Measures round-trip time to any "host:port" on a separate socket. The callback gets
    /// milliseconds and the caller's _user, and it is never called on failure.
    /// </summary>
    static public void doPing(string _url,pingCallback _callback,object _user)
    {
        instance.StartCoroutine(m_instance._doPing(_url, _callback, _user));
    }

    public IEnumerator _doPing(string _url, pingCallback _callback, object _user)
    {
        string[] sUrl = _url.Split(':');
        IPAddress[] addresses=null;
        bool error = false;
        // Yields before DNS so control returns to the caller first; the lookup itself still
        // blocks.
        yield return 0;
        try
        {
            addresses = Dns.GetHostAddresses(sUrl[0]);
        }
        catch (Exception)
        {
            error = true;
        }
        if (!error)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.NoDelay = true;
            socket.Blocking = false;
            yield return 0;
            // Both the connect and the receive wait at most 5 seconds of real time, checked once
            // per frame.
            IAsyncResult result = socket.BeginConnect(addresses[0], Convert.ToInt32(sUrl[1]), null, null);
            float waitStart = Time.realtimeSinceStartup;
            while (!result.IsCompleted && Time.realtimeSinceStartup - waitStart < 5.0f)
                yield return 0;
            bool success = result.IsCompleted;
            if (success)
            {
                byte[] ba = new byte[10];
                // Builds a 10-byte frame in the usual header layout: payload length 4, the value
                // 10 in the CRC slot, ID 102, then the send time as a 4-byte float.
                Array.Copy(BitConverter.GetBytes((ushort)4), 0, ba, 0, 2);
                Array.Copy(BitConverter.GetBytes((ushort)10), 0, ba, 2, 2);
                Array.Copy(BitConverter.GetBytes((ushort)102), 0, ba, 4, 2);
                float time = Time.realtimeSinceStartup;
                Array.Copy(BitConverter.GetBytes(time), 0, ba, 6, 4);
                try
                {
                    socket.Send(ba);
                }
                catch (Exception)
                {
                    error = true;
                }
                if (!error)
                {

                    result = socket.BeginReceive(ba, 0, 10, SocketFlags.None, null, null);
                    waitStart = Time.realtimeSinceStartup;
                    while (!result.IsCompleted && Time.realtimeSinceStartup - waitStart < 5.0f)
                        yield return 0;
                    success = result.IsCompleted;
                    if (success)
                    {
                        // The reply is read back into the same array and its float at offset 6 is
                        // taken as the send time: a stored 12.300 with the clock at 12.345 gives
                        // 45 ms.
                        float p = Time.realtimeSinceStartup-BitConverter.ToSingle(ba, 6);
                        p *= 1000.0f;
                        _callback((int)p, _user);
                    }
                }
            }
            // The socket is closed whether or not the connect or the reply completed.
            socket.Close();
        }
        yield return 0;
    }
}
