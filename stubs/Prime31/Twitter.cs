// Plain stand-in for Prime31's Twitter plugin for Android (TwitterAndroid, TwitterManager): not the
// real plugin; the login dialog signs in as TWITTER_NAME, nothing goes over the network, and every
// answer arrives on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class TwitterManager
	{
		public static event Action<string> loginSucceededEvent;
		public static event Action<string> loginFailedEvent;
		public static event Action<object> requestDidFinishEvent;
		public static event Action<string> requestDidFailEvent;

		internal static void loginDone(string name, string error)
		{
			if (error == null)
				Engine.RunLater(() => loginSucceededEvent?.Invoke(name));
			else
				Engine.RunLater(() => loginFailedEvent?.Invoke(error));
		}

		internal static void requestDone(object result, string error)
		{
			if (error == null)
				Engine.RunLater(() => requestDidFinishEvent?.Invoke(result));
			else
				Engine.RunLater(() => requestDidFailEvent?.Invoke(error));
		}
	}

	public static class TwitterAndroid
	{
		static bool loggedIn;

		// For the host: forgets the login.
		public static void Reset()
		{
			loggedIn = false;
		}

		// The keys are not checked.
		public static void init(string consumerKey, string consumerSecret)
		{
		}

		public static bool isLoggedIn()
		{
			return loggedIn;
		}

		// The user signs in on a later frame, as the dialog closes.
		public static void showLoginDialog()
		{
			string name = Environment.GetEnvironmentVariable("TWITTER_NAME");
			if (string.IsNullOrEmpty(name))
			{
				TwitterManager.loginDone(null, "no Twitter account on the device");
				return;
			}
			Engine.RunLater(() =>
			{
				Debug.Log("twitter: logged in as " + name);
				loggedIn = true;
			});
			TwitterManager.loginDone(name, null);
		}

		public static void postStatusUpdate(string status)
		{
			if (!loggedIn)
			{
				TwitterManager.requestDone(null, "not logged in to Twitter");
				return;
			}
			Debug.Log("twitter: " + status);
			TwitterManager.requestDone(new Dictionary<string, object> { { "text", status } }, null);
		}
	}
}
