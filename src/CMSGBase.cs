/*
 * Base for every network message. It holds the three 6-byte frame header values (length, CRC, ID)
 * and decides whether a message may be sent.
 */
using UnityEngine;
using System.Net.Sockets;

public class CMSGBase {
	/// <summary>
	/// These are protected, so CNetwork's reflection, which walks public fields only, never writes
	/// them into the payload; they go only into the header.
	/// </summary>
	protected		ushort	mlen;
	protected		ushort	mCRC;
	protected		ushort	mid;
	public CMSGBase() {
	}

	public ushort ID { 
		get {
			return mid;
		}
		set {
			mid = value;
		}
	}
	public ushort CRC { 
		get {
			return mCRC;
		}
		set {
			mCRC = value;
		}
	}
	public ushort Len { 
		get {
			return mlen;
		}
		set {
			mlen = value;
		}
	}


    public virtual void process(CNetwork _net) {
    }
	/// <summary>
	/// In pve mode the CRC header field carries the cpu flag (1 or 0). In any other mode a cpu send
	/// is refused and returns false.
	/// </summary>
	public bool send(bool cpu = false) {
		if (Stats.gameMode == Mode.pve) {
			if (cpu)
				CRC = 1;
			else
				CRC = 0;
			return CNetwork.instance.sendMessage(this);
		}
		else if (cpu) {
			MyDebug.LogError("MENSAJE POR PVE!!!!!!!");
			return false;
		}
		else
			return CNetwork.instance.sendMessage(this);
	}


}
