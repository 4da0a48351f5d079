// Plain stand-in for Prime31's Facebook plugin for Android (FacebookAndroid, FacebookManager, Facebook):
// not the real plugin; the device's account is FACEBOOK_ID and FACEBOOK_NAME, nothing goes over the
// network, and every answer arrives on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// FacebookAndroid keeps one session flag, set by init and cleared only by Reset, and counts
	/// the device as signed in whenever FACEBOOK_ID is non-empty; its calls and Facebook's report
	/// back through FacebookManager events or a completion handler, with a missing account given as
	/// an error string, wrapped in P31Error for the events.
	/// </summary>
	public enum HTTPVerb { GET, POST, DELETE }
	public enum FacebookSessionDefaultAudience { None, OnlyMe, Friends, Everyone }

	public static class FacebookManager
	{
#pragma warning disable 0067 // the dialogs and the composer that raise these are not stood in for
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action<string> dialogCompletedWithUrlEvent;
		public static event Action<P31Error> dialogFailedEvent;
		public static event Action<object> graphRequestCompletedEvent;
		public static event Action<P31Error> graphRequestFailedEvent;
		public static event Action<bool> facebookComposerCompletedEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> shareDialogFailedEvent;
		public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;
#pragma warning restore 0067

		internal static void sessionOpened()
		{
			Engine.RunLater(() => sessionOpenedEvent?.Invoke());
		}

		internal static void reauthorized(string error)
		{
			if (error == null)
				Engine.RunLater(() => reauthorizationSucceededEvent?.Invoke());
			else
				Engine.RunLater(() => reauthorizationFailedEvent?.Invoke(new P31Error(error)));
		}
	}

	public static class FacebookAndroid
	{
		internal const string noAccount = "no Facebook account on the device";
		static bool sessionOpen;

		internal static string id { get { return Environment.GetEnvironmentVariable("FACEBOOK_ID"); } }
		internal static bool signedIn { get { return !string.IsNullOrEmpty(id); } }

		// For the host: forgets the open session.
		public static void Reset()
		{
			sessionOpen = false;
		}

		public static bool isSessionValid()
		{
			return sessionOpen && signedIn;
		}

		// Opens the session of the device's account, if there is one and it is not open yet.
		public static void init(bool printDebugOutput)
		{
			if (!signedIn || sessionOpen) return;
			sessionOpen = true;
			FacebookManager.sessionOpened();
		}

		public static string getAccessToken()
		{
			return signedIn ? "token-" + id : string.Empty;
		}

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
		{
			// The permissions and audience are ignored here, so reauthorizing succeeds whenever an
			// account exists.
			FacebookManager.reauthorized(signedIn ? null : noAccount);
		}
	}

	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		Facebook()
		{
		}

		// Only "me" is known: the device's account as "id" and "name".
		public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
		{
			if (FacebookAndroid.signedIn && path == "me")
				answer(completionHandler, null, new Dictionary<string, object> { { "id", FacebookAndroid.id }, { "name", Environment.GetEnvironmentVariable("FACEBOOK_NAME") ?? string.Empty } });
			else
				answer(completionHandler, FacebookAndroid.signedIn ? "unknown graph path: " + path : FacebookAndroid.noAccount, null);
		}

		public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
		{
			if (!FacebookAndroid.signedIn)
			{
				answer(completionHandler, FacebookAndroid.noAccount, null);
				return;
			}
			Debug.Log("facebook: " + message + " " + link);
			answer(completionHandler, null, new Dictionary<string, object> { { "id", FacebookAndroid.id + "_1" } });
		}

		static void answer(Action<string, object> completionHandler, string error, object result)
		{
			Engine.RunLater(() => completionHandler?.Invoke(error, result));
		}
	}
}
