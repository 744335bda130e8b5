// Stand-in for the Facebook sign-in SDK's access token: which user is signed in (null when
// nobody is).
namespace Facebook.Unity
{
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken = null;

		public string UserId { get; private set; }

		internal AccessToken(string userId)
		{
			UserId = userId;
		}
	}
}
