using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A named group of pack files loaded through StreamingDaemon, always with the base data
/// (StreamingDaemon.basePack). Files already loaded or loading are not loaded again. Each finished
/// file runs its own callback and reports progress; once closed with nothing pending the pack is
/// done and onLoaded runs once. A file callback may still add files after close. Callbacks run
/// from the daemon's Update, never inside the constructor, addPackFile or close.
/// </summary>
public class StreamingPack
{
	public delegate void PackLoaded(object _userData);
	public delegate void PackProgress(float _progress, int _filesPending, object _userData);
	public delegate void FileLoaded(object _assetBundle);

	private string m_name;
	private PackLoaded m_onLoaded;
	private PackProgress m_onProgress;
	private object m_userData;
	private List<string> m_files = new List<string>();
	private List<FileLoaded> m_onFiles = new List<FileLoaded>();
	private int m_filesDone;
	private bool m_closed;

	public StreamingPack(string _name, PackLoaded _onLoaded, PackProgress _onProgress = null, object _userData = null)
	{
		m_name = _name;
		m_onLoaded = _onLoaded;
		m_onProgress = _onProgress;
		m_userData = _userData;
		StreamingDaemon.addPack(this);
		addPackFile(StreamingDaemon.basePack);
	}

	public void addPackFile(string _file, FileLoaded _onFile = null)
	{
		m_files.Add(_file);
		m_onFiles.Add(_onFile);
		StreamingDaemon.request(_file);
	}

	public void close()
	{
		m_closed = true;
	}

	/// <summary>
	/// Called by the daemon every frame; files finish in the order they were added. True once the
	/// pack is done.
	/// </summary>
	public bool update()
	{
		while (m_filesDone < m_files.Count && !StreamingDaemon.isLoading(m_files[m_filesDone]))
		{
			FileLoaded t_onFile = m_onFiles[m_filesDone];
			AssetBundle t_bundle = StreamingDaemon.getPackFile(m_files[m_filesDone]);
			m_filesDone++;
			if (t_onFile != null)
			{
				t_onFile(t_bundle);
			}
			if (m_onProgress != null)
			{
				m_onProgress((float)m_filesDone / m_files.Count, m_files.Count - m_filesDone, m_userData);
			}
		}

		if (m_closed && m_filesDone == m_files.Count)
		{
			MyDebug.Log("StreamingPack " + m_name + ": " + m_files.Count + " files");
			if (m_onLoaded != null)
			{
				m_onLoaded(m_userData);
			}
			return true;
		}
		return false;
	}
}
