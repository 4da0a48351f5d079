// Stand-in for the Parse .NET SDK's ParseUser: a plain ParseObject of class "_User" plus the logged-in user, not the real SDK.
namespace Parse
{
	public class ParseUser : ParseObject
	{
		// Null until ParseFacebookUtils.LogInAsync succeeds, and again after ParseServer.Reset.
		public static ParseUser CurrentUser { get; internal set; }

		public static ParseQuery<ParseUser> Query => new ParseQuery<ParseUser>("_User");

		internal ParseUser() : base("_User")
		{
		}
	}
}
