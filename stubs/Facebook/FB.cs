// Stand-in for the Facebook sign-in SDK's entry point: init, login and logout of the one local
// user (LocalUser), and the graph calls the game makes: GET "/me", POST "/me/scores" and
// GET "/app/scores" (every posted score, highest first), all kept in memory. A login or graph
// call takes effect at once; its callback gets the answer in the next frame, as from a server.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
	public static class FB
	{
		class Score
		{
			public string UserId;
			public string UserName;
			public int Value;
		}

		static bool initialized = false;
		static string loggedInName = null;
		static List<Score> scores = new List<Score>();

		public static bool IsInitialized
		{
			get { return initialized; }
		}

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null)
		{
			initialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			// The permissions are ignored and no dialog is shown, so after Init the login always
			// succeeds. The real SDK asks the user to grant these permissions and can return a
			// cancelled or failed result.
			LogIn(callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(callback);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			loggedInName = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, Dictionary<string, string> formData = null)
		{
			Answer(callback, Graph(Path(query), method, formData));
		}

		static void LogIn(FacebookDelegate<ILoginResult> callback)
		{
			Result result;
			if (!initialized)
			{
				result = Failure("not initialised: call FB.Init first");
			}
			else
			{
				AccessToken.CurrentAccessToken = new AccessToken(LocalUser.Id);
				loggedInName = LocalUser.Name;
				result = Success(new Dictionary<string, object> { { "user_id", LocalUser.Id } });
				result.AccessToken = AccessToken.CurrentAccessToken;
			}
			Answer(callback, result);
		}

		static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
		{
			if (callback != null)
				UnityEngine.EngineHost.After(0f, () => callback(result));
		}

		static string Path(string query)
		{
			string path = query ?? string.Empty;
			int question = path.IndexOf('?');
			// Parameters after '?' are dropped, so a query string changes nothing in this stub,
			// whereas the real SDK passes them to the Graph API.
			if (question >= 0)
				path = path.Substring(0, question);
			return "/" + path.Trim('/');
		}

		static Result Graph(string path, HttpMethod method, Dictionary<string, string> formData)
		{
			if (!initialized)
				return Failure("not initialised: call FB.Init first");
			if (!IsLoggedIn)
				return Failure("not logged in");
			string userId = AccessToken.CurrentAccessToken.UserId;

			if (method == HttpMethod.GET && path == "/me")
				return Success(new Dictionary<string, object> { { "id", userId }, { "name", loggedInName } });

			if (method == HttpMethod.POST && path == "/me/scores")
			{
				string text;
				int value;
				if (formData == null || !formData.TryGetValue("score", out text) || !int.TryParse(text, out value))
					return Failure("missing or invalid score");
				Score score = scores.Find(s => s.UserId == userId);
				if (score == null)
				{
					score = new Score { UserId = userId };
					scores.Add(score);
				}
				score.UserName = loggedInName;
				score.Value = value;
				return Success(new Dictionary<string, object> { { "success", true } });
			}

			if (method == HttpMethod.GET && path == "/app/scores")
			{
				List<object> data = new List<object>();
				foreach (Score s in scores.OrderByDescending(s => s.Value))
				{
					Dictionary<string, object> user = new Dictionary<string, object> { { "id", s.UserId }, { "name", s.UserName } };
					data.Add(new Dictionary<string, object> { { "score", s.Value }, { "user", user } });
				}
				return Success(new Dictionary<string, object> { { "data", data } });
			}

			return Failure("unsupported graph call: " + method + " " + path);
		}

		static Result Success(Dictionary<string, object> values)
		{
			return new Result { ResultDictionary = values, RawResult = JsonSerializer.Serialize(values) };
		}

		static Result Failure(string error)
		{
			Dictionary<string, object> values = new Dictionary<string, object> { { "error", error } };
			return new Result { Error = error, ResultDictionary = values, RawResult = JsonSerializer.Serialize(values) };
		}
	}
}
