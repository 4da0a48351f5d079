// Stand-in for the Parse .NET SDK's ParseFacebookUtils: logs in or signs up the "_User" record holding a Facebook id, not the real SDK.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseFacebookUtils
	{
		// The token is only checked for presence and the expiration is not checked: there is no Facebook to ask.
		public static Task<ParseUser> LogInAsync(string facebookId, string accessToken, DateTime expiration)
		{
			if (string.IsNullOrEmpty(facebookId) || string.IsNullOrEmpty(accessToken))
				return Task.FromException<ParseUser>(new ParseException(ParseException.ErrorCode.InvalidLinkedSession, "The Facebook id or access token is missing."));
			return ParseServer.Complete(() =>
			{
				ParseUser user = ParseUser.Query.WhereEqualTo("facebookId", facebookId).FindAsync().Result.FirstOrDefault();
				if (user == null)
				{
					ParseUser newUser = new ParseUser();
					newUser["facebookId"] = facebookId;
					ParseServer.Save(newUser);
					user = ParseUser.Query.GetAsync(newUser.ObjectId).Result;
				}
				ParseUser.CurrentUser = user;
				return user;
			});
		}
	}
}
