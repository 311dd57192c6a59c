/*
 * Reads values one after another from a byte array, starting at a given offset and moving an
 * internal cursor past each value. Message classes use it to parse the variable-length records
 * that follow their fixed fields.
 */
using System;
using System.Text;

public class CBinaryReader {
	private byte[]	m_buffer;
	/// <summary>
	/// Cursor into m_buffer. Every Read call starts here and moves it past what it read, so calls
	/// must follow the exact order in which the bytes were written.
	/// </summary>
	private int		m_idx;
	public  CBinaryReader(byte[] _buffer, int _idx) {
		m_buffer   = _buffer;
		m_idx	   = _idx;
	}

	public byte ReadByte() {
		byte retVal = m_buffer[m_idx];
		m_idx ++;
		return retVal;
	}

	public bool ReadBoolean() {
		byte value = m_buffer[m_idx];
		m_idx ++;
		// Only a byte of exactly 1 counts as true; 2 or 255 read as false.
		return value==1;
	}

	public Int16 ReadInt16() {
		// BitConverter uses the machine's byte order. A read that runs past the end of the buffer
		// throws, and it is not caught here.
		Int16 value = BitConverter.ToInt16(m_buffer, m_idx);
		m_idx += 2;
		return value;
	}

	public UInt16 ReadUInt16() {
		UInt16 value = BitConverter.ToUInt16(m_buffer, m_idx);
		m_idx += 2;
		return value;
	}

	public Int32 ReadInt32() {
		Int32 value = BitConverter.ToInt32(m_buffer, m_idx);
		m_idx += 4;
		return value;
	}

	public UInt32 ReadUInt32() {
		UInt32 value = BitConverter.ToUInt32(m_buffer, m_idx);
		m_idx += 4;
		return value;
	}

	public float ReadSingle() {
		float value = BitConverter.ToSingle(m_buffer, m_idx);
		m_idx += 4;
		return value;
	}

	public string ReadString() {
		// The prefix is a 2-byte count of UTF-8 bytes, not characters: a prefix of 3 followed by
		// three bytes yields a 3-byte string and moves the cursor 5 in all.
		UInt16 length = ReadUInt16();
		string retVal = string.Empty;
		try {
			retVal = Encoding.UTF8.GetString(m_buffer, m_idx, length);
			m_idx += length;
		}
		catch (Exception ex) {
			// On failure the empty string is returned and the cursor stays just after the prefix.
			MyDebug.LogError("exception: "+ex+" m_buffer: "+m_buffer+" idx: "+m_idx+" m_len: "+length);
		}
		return retVal;
	}

	/// <summary>
	/// Reads exactly _len bytes with no prefix, for fixed-width text such as the 3-byte team name
	/// read by the chat messages.
	/// </summary>
	public string ReadString(int _len) {
		string retVal = string.Empty;
		try {
			retVal = Encoding.UTF8.GetString(m_buffer, m_idx, _len);
			m_idx += _len;
		}
		catch (Exception ex) {
			MyDebug.LogError("exception: "+ex+" m_buffer: "+m_buffer+" idx: "+m_idx+" m_len: "+_len);
		}
		return retVal;
	}
}
