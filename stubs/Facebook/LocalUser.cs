// Stand-in for the Facebook sign-in SDK's account on the device: the one local user who signs in.
// Settings: a host or test may change them; the next login signs in as that user.
namespace Facebook.Unity
{
	public static class LocalUser
	{
		public static string Id = "1001";
		public static string Name = "PLAYER";
	}
}
