// Stand-in for UnityEngine.WWW/WWWForm: real HTTP (GET, or a urlencoded POST) with HttpClient in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (var f in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public sealed class WWW
	{
		/// <summary>
		/// A request that runs past 30 seconds ends with a timeout message in error, whereas
		/// Unity's WWW sets no timeout of its own.
		/// </summary>
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }

		public WWW(string url, byte[] postData)
		{
			Task.Run(() => Fetch(url, postData));
		}

		async Task Fetch(string url, byte[] postData)
		{
			try
			{
				// The device's network switch (GAME_NETWORK=off) cuts HTTP as well.
				if (!Native.NetworkOn()) throw new HttpRequestException("Network is unreachable");
				HttpResponseMessage r;
				if (postData == null) r = await s_Client.GetAsync(url);
				else
				{
					var content = new ByteArrayContent(postData);
					content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					r = await s_Client.PostAsync(url, content);
				}
				using (r)
				{
					m_Bytes = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e.GetBaseException().Message;
			}
			m_Done = true;
		}

		public bool isDone { get { return m_Done; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
	}
}
