using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Streams the asset packs of Data/Packs: each pack file is loaded once through WWW and kept by name
/// until unloaded. Like newWSDaemon, a hidden object polls the loads from Update and deactivates
/// itself once nothing is loading and no StreamingPack is waiting.
/// </summary>
public class StreamingDaemon : MonoBehaviour
{
	/// <summary>
	/// The base data (descriptors, texts, palette) that every StreamingPack brings with it.
	/// </summary>
	public const string basePack = "BBDD";

	private static StreamingDaemon m_daemon = null;
	private static Dictionary<string, AssetBundle> m_files = new Dictionary<string, AssetBundle>();
	private static Dictionary<string, WWW> m_loading = new Dictionary<string, WWW>();
	private static List<StreamingPack> m_packs = new List<StreamingPack>();

	/// <summary>
	/// Null while the file is not loaded, still loading, failed or unloaded.
	/// </summary>
	public static AssetBundle getPackFile(string _file)
	{
		AssetBundle bundle;
		m_files.TryGetValue(_file, out bundle);
		return bundle;
	}

	public static bool isLoading(string _file)
	{
		return m_loading.ContainsKey(_file);
	}

	/// <summary>
	/// Forgets the bundle, so the next request loads it again, and unloads it.
	/// </summary>
	public static void Unload(AssetBundle _bundle, bool _unloadAllLoadedObjects)
	{
		foreach (KeyValuePair<string, AssetBundle> i_file in m_files)
		{
			if (i_file.Value == _bundle)
			{
				m_files.Remove(i_file.Key);
				_bundle.Unload(_unloadAllLoadedObjects);
				break;
			}
		}
	}

	/// <summary>
	/// Starts loading a file unless it is loaded or loading already.
	/// </summary>
	public static void request(string _file)
	{
		wake();
		if (!m_files.ContainsKey(_file) && !m_loading.ContainsKey(_file))
		{
			MyDebug.Log("StreamingDaemon: " + _file);
			m_loading.Add(_file, new WWW("file://" + Application.dataPath + "/Data/Packs/" + _file + ".pack"));
		}
	}

	public static void addPack(StreamingPack _pack)
	{
		wake();
		m_packs.Add(_pack);
	}

	private static void wake()
	{
		if (m_daemon == null)
		{
			m_daemon = new GameObject("StreamingDaemon").AddComponent<StreamingDaemon>();
		}
		m_daemon.gameObject.active = true;
		m_daemon.gameObject.layer = 31;
	}

	/// <summary>
	/// Finished loads are kept first; then every pack hears of its finished files, and a pack that
	/// is closed with nothing pending is done and dropped. A missing pack file counts as finished,
	/// with a null bundle.
	/// </summary>
	private void Update()
	{
		List<string> t_done = new List<string>();
		foreach (KeyValuePair<string, WWW> i_load in m_loading)
		{
			if (i_load.Value.isDone)
			{
				t_done.Add(i_load.Key);
			}
		}
		foreach (string i_file in t_done)
		{
			WWW t_www = m_loading[i_file];
			m_loading.Remove(i_file);
			if (t_www.error != null)
			{
				MyDebug.LogError("StreamingDaemon: " + i_file + " " + t_www.error);
			}
			else
			{
				m_files[i_file] = t_www.assetBundle;
			}
		}

		foreach (StreamingPack i_pack in m_packs.ToArray())
		{
			if (i_pack.update())
			{
				m_packs.Remove(i_pack);
			}
		}

		if (m_loading.Count == 0 && m_packs.Count == 0)
		{
			gameObject.active = false;
		}
	}
}
