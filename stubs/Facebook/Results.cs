// Stand-in for the Facebook sign-in SDK's result types and delegates: what the login and graph
// calls hand back to the game's callbacks.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public AccessToken AccessToken { get; set; }
	}
}
