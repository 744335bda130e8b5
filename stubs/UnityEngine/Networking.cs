// Stand-in for the Unity engine's WWW and WWWForm: real HTTP, to loopback hosts only. A request to
// any other host gets an error at once and sends nothing. Requests complete before the constructor
// returns, so a coroutine that yields one resumes on the next frame.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string url { get; private set; }
		public string error { get; private set; }
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			text = string.Empty;
			bytes = new byte[0];
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !IsLoopback(uri))
			{
				error = "Cannot resolve destination host";
				return;
			}
			try
			{
				HttpResponseMessage response = form == null
					? client.GetAsync(uri).GetAwaiter().GetResult()
					: client.PostAsync(uri, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
				bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				text = Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		static bool IsLoopback(Uri uri)
		{
			IPAddress address;
			return uri.IsLoopback || (IPAddress.TryParse(uri.Host, out address) && IPAddress.IsLoopback(address));
		}

		/// <summary>The downloaded image; nothing is decoded, the texture only stands for it.</summary>
		public Texture2D texture { get { return new Texture2D(1, 1) { name = url }; } }
	}
}
