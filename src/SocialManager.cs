/*
 * Handles Facebook and Twitter posting on Android through plugin managers. OnEnable subscribes to
 * the manager events and OnDisable removes those same handlers, and most of the handlers only
 * write to the log. A score post shows a progress dialog and turns off uiCamera input.
 * completionHandler, or the Twitter request callbacks, close the dialog and turn input back on.
 * GetFacebookUser sends a "me" graph request and waits until its callback fills in the id, then
 * hands the user to the caller.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;

public class SocialManager : MonoBehaviour 
{
	/// <summary>
	/// TweetScore stores the score here when login is needed, so twitterLoginSucceeded can tweet it
	/// afterward.
	/// </summary>
	private int reAuthScore;
	public PopUpManager popUpManager;
	public UserManager userManger;
	public GameManager gameManager;
	/// <summary>
	/// Static, and filled with the session's access token when a session opens or when ResetToken
	/// is called.
	/// </summary>
	public static string facebookToken = string.Empty;
	public UICamera uiCamera;
	public string debugFacebookToken;

	void Start()
	{
	}

	void OnEnable()
	{
		// Listen to all impression-related events
		FacebookManager.sessionOpenedEvent += sessionOpenedEvent;

		FacebookManager.loginFailedEvent += loginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent += dialogFailedEvent;
		FacebookManager.graphRequestCompletedEvent += graphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent += facebookCustomRequestFailed;
		FacebookManager.facebookComposerCompletedEvent += facebookComposerCompletedEvent;
		FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
		FacebookManager.shareDialogFailedEvent += shareDialogFailedEvent;
		FacebookManager.shareDialogSucceededEvent += shareDialogSucceededEvent;

		TwitterManager.loginSucceededEvent += twitterLoginSucceeded;
		TwitterManager.loginFailedEvent += twitterLoginFailed;
		TwitterManager.requestDidFinishEvent += twitterRequestDidFinish;
		TwitterManager.requestDidFailEvent += twitterRequestDidFail;
	}


	void OnDisable()
	{
		// Remove all event subscriptions
		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;

		FacebookManager.loginFailedEvent -= loginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent -= dialogFailedEvent;
		FacebookManager.graphRequestCompletedEvent -= graphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent -= facebookCustomRequestFailed;
		FacebookManager.facebookComposerCompletedEvent -= facebookComposerCompletedEvent;
		FacebookManager.reauthorizationFailedEvent -= reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
		FacebookManager.shareDialogFailedEvent -= shareDialogFailedEvent;
		FacebookManager.shareDialogSucceededEvent -= shareDialogSucceededEvent;


		TwitterManager.loginSucceededEvent -= twitterLoginSucceeded;
		TwitterManager.loginFailedEvent -= twitterLoginFailed;
		TwitterManager.requestDidFinishEvent -= twitterRequestDidFinish;
		TwitterManager.requestDidFailEvent -= twitterRequestDidFail;
	}
	
	/// <summary>
	/// The SDK is set up only when there is no valid session yet.
	/// </summary>
	public void Init ()
	{
		if(!FacebookAndroid.isSessionValid())
		{
			FacebookAndroid.init(true);
		}
	}

	void sessionOpenedEvent() 
	{
		Debug.Log( "Session opened event" );
		facebookToken = FacebookAndroid.getAccessToken();
	}

	public void ResetToken()
	{
		Debug.Log( "Session opened event" );
		facebookToken = FacebookAndroid.getAccessToken();
	}

	public IEnumerator GetFacebookUser(System.Action<UserManager.User> u) 
	{
		UserManager.User workingUser = new UserManager.User();

		// The request works through a callback, so the coroutine below checks the shared
		// workingUser to see when the answer has arrived.
		Facebook.instance.graphRequest("me", HTTPVerb.GET,
		                               (string error, object obj) =>
		                               {
			if (error != null)
			{
				// On error an alert coroutine starts and the game goes back to the main menu.
				StartCoroutine(this.popUpManager.ShowAlert("Facebook Request Error?",error.ToString(), new string[]{"OK"}));
				this.gameManager.GotoMainMenu();
				return;
			}

			if (obj == null)
				return;

			// The response is read as a dictionary with string values under "id" and "name".
			var dict = obj as Dictionary<string,object>;

			Debug.Log( "me Graph Request finished: " );
			Utils.logObject( dict );

			workingUser.facebookId = (string)dict["id"];
			workingUser.facebookName = (string)dict["name"];
		});

		// Waits one frame at a time until the callback sets facebookId to something other than
		// empty.
		while (workingUser.facebookId == string.Empty)
		{
			yield return new WaitForEndOfFrame();
		}

		u(workingUser);

		yield return null;
	}

	void twitterLoginSucceeded(string name)
	{
		Debug.Log("Twitter Screen Name: " + name);
		// Tweets the score that TweetScore stored before it showed the login dialog.
		TweetScore(reAuthScore);
	}

	void twitterLoginFailed(string error)
	{
		Debug.Log("TwitterLoginFailed: " + error);
	}

	void twitterRequestDidFinish(object obj)
	{
		Utils.logObject(obj);
		// On success the user sees an alert, the progress dialog closes and input comes back on.
		EtceteraAndroid.showAlert("Santa Drop", "Posted Successfully", "OK");
		EtceteraAndroid.hideProgressDialog();
		uiCamera.enabled = true;
	}
	
	void twitterRequestDidFail(string error)
	{
		Debug.Log("TwitterRequestDidFail: " + error);
		// On failure the progress dialog closes and input comes back on; the error is only logged.
		EtceteraAndroid.hideProgressDialog();
		uiCamera.enabled = true;
	}


	void tweetSheetCompleted(bool completed)
	{
		Debug.Log("TweetSheetCompleted: " + completed);
	}

	void loginFailedEvent(P31Error error)
	{
		Debug.Log("Facebook login failed: " + error);
	}
	
	void dialogCompletedWithUrlEvent(string url)
	{
		Debug.Log("dialogCompletedWithUrlEvent: " + url);
	}
	
	
	void dialogFailedEvent(P31Error error)
	{
		Debug.Log("dialogFailedEvent: " + error);
	}
	
	void facebokDialogCompleted()
	{
		Debug.Log("facebokDialogCompleted");
	}
	
	
	void graphRequestCompletedEvent(object obj)
	{
		Debug.Log("graphRequestCompletedEvent");
		Prime31.Utils.logObject(obj);
	}
	
	
	void facebookCustomRequestFailed(P31Error error)
	{
		Debug.Log("facebookCustomRequestFailed failed: " + error);
	}
	
	
	void facebookComposerCompletedEvent(bool didSucceed)
	{
		Debug.Log("facebookComposerCompletedEvent did succeed: " + didSucceed);
	}
	
	
	void shareDialogFailedEvent(P31Error error)
	{
		Debug.Log("shareDialogFailedEvent: " + error);
	}
	
	void shareDialogSucceededEvent(Dictionary<string, object> dict)
	{
		Debug.Log("shareDialogSucceededEvent");
		Prime31.Utils.logObject(dict);
	}

	void reauthorizationSucceededEvent()
	{
		Debug.Log("reauthorizationSucceededEvent");
	}
	
	void reauthorizationFailedEvent(P31Error error)
	{
		Debug.Log("reauthorizationFailedEvent: " + error);
	}

	/// <summary>
	/// This is the completion callback for both Facebook posts. Either way it closes the progress
	/// dialog and turns input back on, and an error is also logged.
	/// </summary>
	void completionHandler(string error, object result)
	{
		if (error != null)
		{
			uiCamera.enabled = true;
			EtceteraAndroid.showAlert("Facebook Error", error, "OK");
			EtceteraAndroid.hideProgressDialog();
			uiCamera.enabled = true;
			Debug.LogError(error);
			Prime31.Utils.logObject(result);
		}
		else
		{
			uiCamera.enabled = true;
			EtceteraAndroid.showAlert("Posted Sucessfully", error, "OK");
			EtceteraAndroid.hideProgressDialog();
			uiCamera.enabled = true;
			Prime31.Utils.logObject(result);
		}

	}

	/// <summary>
	/// Looks for "publish_stream" among the granted permissions. If it is missing, asks for
	/// reauthorization with it and an Everyone audience.
	/// </summary>
	void gotListOfPermission (string string1, List<string> stringList)
	{
		bool hasPublishing = false;
		Debug.Log(string1);
		for (int i = 0; i < stringList.Count; i++) 
		{
			if (stringList[i] == "publish_stream")
			{
				hasPublishing = true;
			}
		}
		if (!hasPublishing)
		{
			FacebookAndroid.reauthorizeWithPublishPermissions(new[] {"publish_stream"}, FacebookSessionDefaultAudience.Everyone);
		}
	}
	
	public void Post()
	{
		// The SDK is set up again before every post.
		FacebookAndroid.init(true);
		string fbText = "Testing Facebook for an amazing new Game we are making. Watch this space!";
		string pictureUrl = "http://www.examplestudio.example/axis/axis_icon.png";

		Facebook.instance.postMessageWithLinkAndLinkToImage(fbText, "http://www.examplestudio.example", "Example Studio", pictureUrl, "Santa Drop", completionHandler);
	}

	/// <summary>
	/// Posts the score with a store link and an image, and keeps input off until completionHandler
	/// runs.
	/// </summary>
	public void PostScore(int score)
	{
		FacebookAndroid.init(true);

		string fbText = "I hope that I win part of the #SantaDrop giveaway, I’ve just posted my highscore of " + score + " on the Santa Drop Leaderboard.";

		EtceteraAndroid.showProgressDialog("Facebook", "Posting");
		uiCamera.enabled = false;
		Facebook.instance.postMessageWithLinkAndLinkToImage(fbText, "https://play.google.com/store/apps/details?id=com.example.santadrop", "Download Santa Drop now!",  "http://www.examplestudio.example/app-assets/santadrop/santa_drop_app_icon.png", "Santa Drop", completionHandler);
		
	}

	public void PostToTwitter()
	{
	}
	
	/// <summary>
	/// Opens the promotion page in the browser.
	/// </summary>
	public void SantaPromo()
	{
		Application.OpenURL("https://twitter.com/ExamplePromoAccount");
	}

	/// <summary>
	/// If the user is not logged in, shows the login dialog and remembers the score for
	/// twitterLoginSucceeded.
	/// </summary>
	public void TweetScore(int score)
	{
		string fbText = "I hope that I win part of the #SantaDrop giveaway, I’ve just posted my highscore of " + score + " on the Santa Drop Leaderboard? https://play.google.com/store/apps/details?id=com.example.santadrop";

		TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
		if (!TwitterAndroid.isLoggedIn())
		{
			TwitterAndroid.showLoginDialog();
			reAuthScore = score;
		}

		// Input stays off until twitterRequestDidFinish or twitterRequestDidFail turns it back on.
		EtceteraAndroid.showProgressDialog("Twitter", "Posting");
		uiCamera.enabled = false;

		TwitterAndroid.postStatusUpdate(fbText);
	}
}
