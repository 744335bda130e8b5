// Stand-in for the game's highscore server: a small HTTP server on 127.0.0.1 that keeps the
// scores in memory and answers the form protocol GlobalHighscores speaks (POST field "action":
// submit_highscore with an MD5 hash check, get_scores, get_rank).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public class HighscoreServer : IDisposable
{
	const string Field = "</field>";
	const string UserEnd = "</user>";
	const int MaxRows = 100;

	class Entry
	{
		public string FacebookId;
		public string Name;
		public int Score;
		public string CarId;
		public long Order;
	}

	readonly string privateKey;
	readonly bool pickPort;
	readonly Dictionary<string, Entry> best = new Dictionary<string, Entry>();
	readonly object gate = new object();
	long submitCount;
	int port;
	HttpListener listener;

	public HighscoreServer(string privateKey, int port = 0)
	{
		this.privateKey = privateKey ?? string.Empty;
		this.port = port;
		pickPort = port == 0;
	}

	public string Url
	{
		get { return "http://127.0.0.1:" + port + "/"; }
	}

	public void Start()
	{
		if (listener != null)
			return;
		for (int attempt = 0; ; attempt++)
		{
			if (pickPort)
				port = FreePort();
			HttpListener l = new HttpListener();
			l.Prefixes.Add(Url);
			try
			{
				l.Start();
				listener = l;
				break;
			}
			catch (HttpListenerException)
			{
				l.Close();
				if (!pickPort || attempt >= 10)
					throw;
			}
		}
		Task.Run(() => Serve(listener));
	}

	public void Dispose()
	{
		HttpListener l = listener;
		listener = null;
		if (l != null)
			l.Close();
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int free = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return free;
	}

	async Task Serve(HttpListener l)
	{
		while (l.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await l.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Answer(context);
			}
			catch (Exception e)
			{
				Reply(context, 500, "error: " + e.Message);
			}
		}
	}

	void Answer(HttpListenerContext context)
	{
		if (context.Request.HttpMethod != "POST")
		{
			Reply(context, 405, "POST only");
			return;
		}
		string body;
		using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			body = reader.ReadToEnd();
		NameValueCollection form = HttpUtility.ParseQueryString(body, Encoding.UTF8);

		switch (form["action"])
		{
			case "submit_highscore":
				Submit(context, form);
				break;
			case "get_scores":
				Reply(context, 200, Scores());
				break;
			case "get_rank":
				Reply(context, 200, Rank(form["facebookID"]));
				break;
			default:
				Reply(context, 400, "unknown action");
				break;
		}
	}

	void Submit(HttpListenerContext context, NameValueCollection form)
	{
		string fbId = form["facebookID"] ?? string.Empty;
		string name = form["name"] ?? string.Empty;
		string scoreText = form["score"] ?? string.Empty;
		string carId = form["carID"] ?? string.Empty;
		string hash = form["hash"] ?? string.Empty;

		if (hash != Md5.Md5Sum(fbId + name + scoreText + carId + privateKey))
		{
			Reply(context, 403, "bad hash");
			return;
		}
		int score;
		if (fbId.Length == 0 || !int.TryParse(scoreText, out score))
		{
			Reply(context, 400, "bad score");
			return;
		}
		lock (gate)
		{
			Entry entry;
			if (!best.TryGetValue(fbId, out entry) || score > entry.Score)
			{
				best[fbId] = new Entry { FacebookId = fbId, Name = name, Score = score, CarId = carId, Order = submitCount++ };
			}
		}
		Reply(context, 200, "OK");
	}

	List<Entry> Ranked()
	{
		lock (gate)
			return best.Values.OrderByDescending(e => e.Score).ThenBy(e => e.Order).ToList();
	}

	string Scores()
	{
		StringBuilder text = new StringBuilder();
		foreach (Entry e in Ranked().Take(MaxRows))
			text.Append(e.FacebookId + Field + e.Name + Field + e.Score + Field + e.CarId + Field + UserEnd);
		return text.ToString();
	}

	string Rank(string fbId)
	{
		List<Entry> ranked = Ranked();
		int index = ranked.FindIndex(e => e.FacebookId == fbId);
		if (index < 0)
			return "-" + Field + "YOU" + Field + "0" + Field + "00" + Field;
		Entry entry = ranked[index];
		return (index + 1) + Field + entry.Name + Field + entry.Score + Field + entry.CarId + Field;
	}

	static void Reply(HttpListenerContext context, int status, string text)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		context.Response.StatusCode = status;
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}
}
