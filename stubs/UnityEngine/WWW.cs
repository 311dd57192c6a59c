// Stand-in for the engine's WWW and WWWForm (UnityEngine): file:// and http:// loads, POST of a form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// A file:// URL is read at once; an http:// one runs on a background task and isDone turns true
	/// when the answer is in. A file URL to a folder "<name>.pack/" gives an AssetBundle over it.
	public class WWW
	{
		static readonly HttpClient s_http = new HttpClient();
		readonly string m_url;
		readonly string m_path;
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;
		AssetBundle m_bundle;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			m_url = url;
			if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				m_path = "/" + url.Substring(5).TrimStart('/');
				if (File.Exists(m_path)) m_bytes = File.ReadAllBytes(m_path);
				else if (!Directory.Exists(m_path)) m_error = "Couldn't open file " + m_path;
				m_done = true;
			}
			else Task.Run(() => Fetch(form));
		}

		async Task Fetch(WWWForm form)
		{
			try
			{
				HttpResponseMessage r;
				if (form == null) r = await s_http.GetAsync(m_url);
				else
				{
					ByteArrayContent body = new ByteArrayContent(form.data);
					body.Headers.ContentType = MediaTypeHeaderValue.Parse(form.contentType);
					r = await s_http.PostAsync(m_url, body);
				}
				m_bytes = await r.Content.ReadAsByteArrayAsync();
				if ((int)r.StatusCode >= 400) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { m_error = e.Message; }
			m_done = true;
		}

		public string url { get { return m_url; } }
		public bool isDone { get { return m_done; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// A new texture from a PNG; data that is no PNG gives the engine's 8x8 stand-in.
		public Texture2D texture { get { return Assets.ReadTexture(bytes, "png"); } }

		/// Ready to play when the file was read (music is only ever loaded from files).
		public AudioClip audioClip { get { return new AudioClip { name = Path.GetFileNameWithoutExtension(m_url), isReadyToPlay = m_done && m_error == null }; } }

		/// Null unless the URL is a local folder.
		public AssetBundle assetBundle
		{
			get
			{
				if (m_bundle == null && m_path != null && Directory.Exists(m_path)) m_bundle = new AssetBundle(m_path);
				return m_bundle;
			}
		}

		/// Form escaping: spaces as '+', everything but letters, digits and -_.!*() as %XX.
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	/// Fields go out urlencoded (names and values escaped once more), or as multipart/form-data
	/// (values as they are) once binary data has been added.
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		readonly List<Tuple<string, byte[], string, string>> m_files = new List<Tuple<string, byte[], string, string>>();
		const string Boundary = "wwwform-boundary-7d93b1";

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			m_files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		internal string contentType
		{
			get { return m_files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=" + Boundary; }
		}

		public byte[] data
		{
			get
			{
				if (m_files.Count == 0)
				{
					List<string> pairs = new List<string>();
					foreach (KeyValuePair<string, string> f in m_fields) pairs.Add(WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
					return Encoding.UTF8.GetBytes(string.Join("&", pairs));
				}
				MemoryStream m = new MemoryStream();
				Action<string> put = s => { byte[] b = Encoding.UTF8.GetBytes(s); m.Write(b, 0, b.Length); };
				foreach (KeyValuePair<string, string> f in m_fields)
					put("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
				foreach (Tuple<string, byte[], string, string> f in m_files)
				{
					put("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
					m.Write(f.Item2, 0, f.Item2.Length);
					put("\r\n");
				}
				put("--" + Boundary + "--\r\n");
				return m.ToArray();
			}
		}
	}
}
