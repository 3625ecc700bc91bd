// Stands in for UnityEngine.WWW and WWWForm: the request completes inside the constructor (HTTP with a 5 s timeout,
// file:// and jar:file://A!/assets/B read from disk), so isDone is true at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		/// <summary>
		/// Unity's WWW sets no timeout of its own, while here a request that gets no answer within
		/// five seconds ends with the error "Request timeout".
		/// </summary>
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		byte[] m_Bytes = new byte[0];
		string m_Error;

		public string url { get; private set; }

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }

		WWW(string url, byte[] postData)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("jar:file://"))
				{
					int bang = url.IndexOf("!/assets/", StringComparison.Ordinal);
					ReadFile(url.Substring(11, bang - 11) + "/" + url.Substring(bang + 9));
				}
				else if (url.StartsWith("file://")) ReadFile(url.Substring(7));
				else if (url.StartsWith("http://") || url.StartsWith("https://")) Request(postData);
				else m_Error = "<url> malformed";
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
		}

		void ReadFile(string path)
		{
			path = Uri.UnescapeDataString(path);
			if (!File.Exists(path)) { m_Error = "Couldn't open file " + path; return; }
			m_Bytes = File.ReadAllBytes(path);
		}

		void Request(byte[] postData)
		{
			HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			HttpResponseMessage response;
			try { response = s_Client.Send(request); }
			catch (OperationCanceledException) { m_Error = "Request timeout"; return; }
			using (response)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					response.Content.ReadAsStream().CopyTo(ms);
					m_Bytes = ms.ToArray();
				}
				if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
		}

		public bool isDone { get { return true; } }
		public string error { get { return m_Error; } }
		public byte[] bytes { get { return m_Bytes; } }

		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				if (!t.LoadImage(m_Bytes)) { t.width = 8; t.height = 8; }
				t.name = url;
				return t;
			}
		}

		public void Dispose() { }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	// Fields go out url-encoded (application/x-www-form-urlencoded).
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
