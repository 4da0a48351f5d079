/*
 * Keeps the player's identity and highscore, locally in PlayerPrefs and online through a Facebook
 * login and Parse users. Start counts launches: the first launch asks whether to connect, and
 * later launches follow the stored "connected" flag into LoadUser or private play. LoadUser
 * fetches the Facebook user and logs in to Parse through LoginRegisterFacebookUser. It then calls
 * GetLeaderboard, which builds the list and, for a player outside the top 20, adds their rank from
 * GetLeaderboardPosition. Each popup choice is read from PopUpManager.lastButtonClicked right
 * after the ShowAlert coroutine ends, and Parse tasks are awaited by polling IsCompleted once per
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using Parse;

public class UserManager : MonoBehaviour
{
	public PopUpManager popUpManager;
	public SocialManager socialManager;
	public GuiManager guiManager;
	public ViewManager viewManager;
	public GameManager gameManager;
	public UIList leaderboard;
	public LeaderboardCell myLeaderboardCell;
	/// <summary>
	/// Stored under "numLaunches"; GetInt gives 0 when the key is missing, so the first launch
	/// counts as 1.
	/// </summary>
	public static int numerOfLaunches;
	
	public class User
	{
		public int highscore;
		public string facebookId = string.Empty;
		public string facebookName = string.Empty;
	}
	public User user = new User();

	private void Start ()
	{
		// In debug mode no user is loaded and no connection choice is made here.
		if(!gameManager.isDebug)
		{
			numerOfLaunches = PlayerPrefs.GetInt("numLaunches");
			numerOfLaunches++;
			PlayerPrefs.SetInt("numLaunches",numerOfLaunches);
			if(numerOfLaunches==1)
			{
				PlayerPrefs.SetString("askedForReview", "false");
				StartCoroutine(ChooseConnectivity());
			}else
			{
					Debug.Log("Player Prefs Connected: "+PlayerPrefs.GetString("connected"));;
					// Any value other than "true", including a missing key, leads to private play.
					if (PlayerPrefs.GetString("connected")=="true") 
						StartCoroutine(AndroidLoadUserOnStart()); 
					else
						LoadPrivateUser();

			}

		}
	}

	/// <summary>
	/// Uses "firstTime" == -50 as a marker, so the body runs once per install. It clears the local
	/// highscore and, if the Parse user's version is not "1.0.3", submits 0, which SubmitHighscore
	/// always saves, clearing the online score and stamping the version.
	/// </summary>
	public void CheckVersion()
	{
		if(PlayerPrefs.GetInt("firstTime") == -50)
		{

		}else{
			PlayerPrefs.SetInt("firstTime" , -50);
			PlayerPrefs.SetInt("highscore" , 0);
			string debugVersion="NotYetFilled";
			debugVersion = GetVersion();

			Debug.Log("VERSION: "+debugVersion, this.gameObject);

			if (debugVersion == "1.0.3") {
					print ("Correct Version");
			} 
			if (debugVersion != "1.0.3") {
				StartCoroutine (SubmitHighscore (0)); //delete highscore
			} 
					
		}

	}

	IEnumerator AndroidLoadUserOnStart()
	{
		yield return new WaitForSeconds(2.0f);
		StartCoroutine(LoadUser());
	}
	
	/// <summary>
	/// When connected, the leaderboard screen is shown at once while GetLeaderboard fills it in the
	/// background; otherwise the connect choice is offered.
	/// </summary>
	public void RefreshLeaderboard()
	{
		if (PlayerPrefs.GetString("connected").Equals("true"))
		{
			viewManager.leaderboardObj.SetActive(true);
			popUpManager.ShowLoading("Loading Leaderboard", true);
			List<ParseUser> users;
			StartCoroutine(GetLeaderboard(value=> users=value));
			viewManager.GotoScreen(viewManager.leaderboard);
			
		}else
		{
			//show facebook connect option	
			StartCoroutine(ChooseConnectivity());
		}
		
	}
	
	/// <summary>
	/// Button 0 is NO and 1 is YES, in array order. NO stores private mode, returns to the main
	/// menu only if the GUI camera sits at that screen's x and y, and shows the connect root; YES
	/// hides it and starts LoadUser.
	/// </summary>
	IEnumerator ChooseConnectivity()
	{
		yield return StartCoroutine(popUpManager.ShowAlert("Connect to Facebook", "Would you like to use Facebook Leaderboards?", new string[2]{ "NO", "YES" }));
			if(PopUpManager.lastButtonClicked == 0)
			{
				PlayerPrefs.SetString("connected","false");
				if(viewManager.guiCamera.transform.position.x == viewManager.mainMenuScreen.position.x && viewManager.guiCamera.transform.position.y == viewManager.mainMenuScreen.position.y)
					gameManager.GotoMainMenu();
				guiManager.connectRoot.SetActive(true);
			}
			else if(PopUpManager.lastButtonClicked == 1)
			{
				PlayerPrefs.SetString("connected","true");
				guiManager.connectRoot.SetActive(false);
				StartCoroutine(LoadUser());
			}
	}

	public IEnumerator LoadUser()
	{
		// clear fb user
			socialManager.ResetToken();
		// set local flag
			PlayerPrefs.SetString("connected","true");
		// load fb data
			User u = new User();
			popUpManager.ShowLoading("loading facebook data", true);
			StartCoroutine(socialManager.GetFacebookUser(value => u=value));
			
			// A new User starts with an empty facebookId, so this polls every frame until
			// GetFacebookUser's callback supplies a loaded user.
			while(u.facebookId==string.Empty)
				yield return new WaitForEndOfFrame();		
				
			user=u;

			Debug.Log("Loaded facebook user: "+user.facebookName);
			
		// login/signup app user
			string loginResult=string.Empty;	
			// The login coroutine calls result on both of its paths before it ends, so the poll
			// below normally passes at once.
			yield return StartCoroutine(LoginRegisterFacebookUser(value => loginResult=value));		
			while(loginResult==string.Empty)
				yield return new WaitForEndOfFrame();		
			if (loginResult=="done")
			{
				List<ParseUser> leaderboardUsers = new List<ParseUser>();
				yield return StartCoroutine(GetLeaderboard(value => leaderboardUsers = value));
				
				// An empty list goes down the retry path.
				if(leaderboardUsers.Count>0)
				{
					popUpManager.ShowLoading(string.Empty, false);
					//show leaderboard
					if(gameManager.shouldGotoLeaderboard )
					{
						Debug.Log("Goto leaderboard");
						viewManager.GotoScreen(viewManager.leaderboard);
						gameManager.shouldGotoLeaderboard = false;
					}
					else
					{
						Debug.Log("Not goto leaderboard");
						gameManager.GotoMainMenu();
						StartCoroutine(CheckForPromotion());
					}	
						
				}
				else
				{
					viewManager.SetMainMenuSnowActive(true);
					yield return StartCoroutine(popUpManager.ShowAlert("Leaderboard error", "Please try again?", new string[2]{ "PLAY PRIVATE", "TRY AGAIN" }));
					if(PopUpManager.lastButtonClicked == 0)
					{
						PlayerPrefs.SetString("connected","false");
						gameManager.GotoMainMenu();
					}
					else if(PopUpManager.lastButtonClicked == 1)
					{
						StopCoroutine("LoadUser");
						// TRY AGAIN starts a fresh LoadUser, and this one then runs on to its end.
						StartCoroutine(LoadUser());
					}
				}
			}
			else
			{

				viewManager.SetMainMenuSnowActive(true);
				// From the game-over screen, the menu is reached before the error popup appears.
				if(gameManager.currentState == GameManager.GameState.gameOver)
				{
					gameManager.GotoMainMenu();
				}
				yield return StartCoroutine(popUpManager.ShowAlert("Login error", "Please try again?", new string[2]{ "PLAY PRIVATE", "TRY AGAIN" }));
				
				if(PopUpManager.lastButtonClicked == 0)
				{
					PlayerPrefs.SetString("connected","false");
					gameManager.GotoMainMenu();
				}
				else if(PopUpManager.lastButtonClicked == 1)
				{
					StopCoroutine("LoadUser");
					StartCoroutine(LoadUser());
				}
			}
			
			yield return null;
	}
	
	/// <summary>
	/// Logs in to Parse with the Facebook id and token and reports "error" or "done" through
	/// result. On failure, each inner exception is cast to ParseException and shown in its own OK
	/// popup in turn. On success, the highscores are reconciled and the Facebook name is saved as
	/// "name".
	/// </summary>
	public IEnumerator LoginRegisterFacebookUser(Action<string> result)
	{
		popUpManager.ShowLoading("logging to Santa Drop",true);
		
		Debug.Log("logging to parse "+user.facebookId);
		
		Task<ParseUser> logInTask = ParseFacebookUtils.LogInAsync(user.facebookId, SocialManager.facebookToken, new DateTime(2020, 1, 1));
		while(!logInTask.IsCompleted)
			yield return new WaitForEndOfFrame();
				
		if (logInTask.IsFaulted)
		{
			foreach (Exception e in logInTask.Exception.InnerExceptions)
			{
	        			ParseException parseException = (ParseException)e;
						Debug.Log("Error message "+parseException.Message);
	        			
						Debug.Log("Error code: " + parseException.Code);
						
						yield return StartCoroutine(popUpManager.ShowAlert("Login Register error", parseException.Message+" code:"+parseException.Code , new string[1]{"OK"} ));
						if(PopUpManager.lastButtonClicked == 0)
						{
							gameManager.GotoMainMenu();
						}
	        	}
	        
	       		 result("error");
		}
		else
		{
			
       		 Debug.Log("Logged in to parse successfully");
			
			PlayerPrefs.SetString("connected","true");
			
			if(ParseUser.CurrentUser.Keys.Contains("highscore"))
			{
				user.highscore= ParseUser.CurrentUser.Get<int>("highscore");
				
				// For example, local 1200 against online 900 uploads 1200, while local 800 against
				// online 900 sets the local score to 900.
				if(PlayerPrefs.GetInt("highscore") > user.highscore )
				{
					StartCoroutine(SubmitHighscore(PlayerPrefs.GetInt("highscore")));
				}
				else
				{
					PlayerPrefs.SetInt("highscore",user.highscore);
				}
			}
			else
			{
				ParseUser.CurrentUser.Add("highscore",0);
				user.highscore=0;
			}
			
			
			ParseUser currentUser = ParseUser.CurrentUser;
            currentUser["name"] = user.facebookName;
       		// The save is not awaited; result("done") follows immediately.
       		currentUser.SaveAsync();

			result("done");
		}

		
	}
	
	/// <summary>
	/// Fetches up to 20 Parse users with version "1.0.3", highest score first, and passes them to
	/// result before building rows. Each row is a Hashtable with a 1-based position, name,
	/// highscore (or "0") and isMe. If the current user is in the list, the separate own-score cell
	/// is hidden; otherwise the player's rank row is appended.
	/// </summary>
	public IEnumerator GetLeaderboard(Action<List<ParseUser>> result)
	{
		
		Debug.Log("getting leaderboard");
		
					List<ParseUser> leaders = new List<ParseUser>();

					// Runs before every query, but acts only on the first call per install.
					CheckVersion();

                    Task fill = ParseUser.Query.WhereEqualTo("version",  "1.0.3").OrderByDescending("highscore").Limit(20).FindAsync().ContinueWith(t => {
						leaders = new List<ParseUser>(t.Result);
					});
					
					// An empty result or a failed query leaves leaders empty, and the caller shows
					// the leaderboard error.
					while(!fill.IsCompleted)
						yield return new WaitForEndOfFrame();
						
					Debug.Log("got leaderboard");

					result(leaders);
					
					ArrayList leaderboardList = new ArrayList();
					
					bool inTop = false;
					
					for (int i = 0; i < leaders.Count; i++) {
			
							Hashtable entry = new Hashtable();
							entry.Add("position",(i+1).ToString());
							entry.Add("name",leaders[i].Get<string>("name").ToString());

				            if (leaders[i].Keys.Contains ("highscore"))
								entry.Add ("highscore", leaders [i].Get<int> ("highscore").ToString ());
				            else
						        entry.Add ("highscore", "0");

						    // If the current user matches but their version is not "1.0.3", the
						    // row gets no isMe key and inTop stays false.
						    if (leaders[i].ObjectId == ParseUser.CurrentUser.ObjectId) {
							if (ParseUser.CurrentUser ["version"].ToString () == "1.0.3") {
								
									Debug.Log ("Found me in top " + leaders.Count.ToString ());
									entry.Add ("isMe", true);
									
									inTop = true;

							}


						    } else
							    entry.Add ("isMe", false);
			
							leaderboardList.Add(entry);
						    // Runs once per row, so it is never reached when no rows exist.
						    popUpManager.ShowLoading("Loading Leaderboard", false);
					}
					
					if(inTop)
					{
						myLeaderboardCell.gameObject.SetActive(false);
						leaderboard.BuildList(leaderboardList, leaders.Count);
					}
					else
					{
						// -1 means the count failed. The rank is the number of users
						// scoring at least the player's highscore, ties included. For example, 23
						// others at or above 850, plus the player, gives rank 24.
						int position=-1;
						yield return StartCoroutine(GetLeaderboardPosition(value=> position=value));
							// The rank row is added only when the count succeeded and the user
							// carries the current version.
							if (position!=-1 && GetVersion() == "1.0.3") 
							{
								print ("I am not in the top 20");
								Hashtable entry = new Hashtable ();
								entry.Add ("position", position.ToString ());
								print (position);
								print (user.highscore);
								entry.Add ("name", "YOU");
								entry.Add ("highscore", user.highscore.ToString ());
								entry.Add ("isMe", true);
								leaderboardList.Add (entry);
							} 
						
						// The count includes any appended row, so 20 leaders plus the player's row
						// gives 21.
						leaderboard.BuildList(leaderboardList, leaderboardList.Count);
					}

					yield return null;
		
	}

/// <summary>
/// Saves only when the score beats the stored online score, or when it is 0, which always writes
/// and serves as the reset. It stamps the version, waits for the save, then refreshes the
/// leaderboard without waiting.
/// </summary>
public IEnumerator SubmitHighscore(int score)
	{
		Debug.Log("Checking if score is higher than score on parse.com: "+score);
		
		ParseUser currentUser = ParseUser.CurrentUser;
		
		
		
        if(score > currentUser.Get<int>("highscore") || score==0)
		{
				Debug.Log("Submiting highscore");
			
			
				currentUser["highscore"] = score;
			    currentUser["version"] = "1.0.3";
				Task saveTask = currentUser.SaveAsync();
	        	 while (!saveTask.IsCompleted)
	       		 yield return new WaitForEndOfFrame();
				
				List<ParseUser> leaderboardUsers = new List<ParseUser>();
				StartCoroutine(GetLeaderboard(value => leaderboardUsers = value));
        }
		
		yield return null;
	}
	
	public string GetVersion()
	{
		ParseUser currentUser = ParseUser.CurrentUser;
		// Empty when the user has no "version" key.
		return currentUser.Keys.Contains("version") ? currentUser["version"].ToString() : string.Empty;
	}

	/// <summary>
	/// True when the local best exceeds the online score; otherwise the online score is copied into
	/// local storage and the result is false.
	/// </summary>
	public bool isHighScore()
	{
		ParseUser currentUser = ParseUser.CurrentUser;
		
        if(PlayerPrefs.GetInt("highscore") > int.Parse(currentUser["highscore"].ToString ()))
		{
			
			return true;
			
		}
		PlayerPrefs.SetInt("highscore",int.Parse (currentUser["highscore"].ToString ()));
		return false;
		
	}

	/// <summary>
	/// Counts users on version "1.0.3" with a highscore at or above the player's. If the task
	/// faults, reading t.Result throws inside the continuation, the assignment is skipped and -1 is
	/// reported.
	/// </summary>
	public IEnumerator GetLeaderboardPosition(Action<int> result)
	{
		int position=-1;
		
		Task count = ParseUser.Query.WhereEqualTo("version", "1.0.3").OrderByDescending("highscore").WhereGreaterThanOrEqualTo("highscore", user.highscore ).CountAsync().ContinueWith(t => {
	    	position =  t.Result;
		});
		
		while(!count.IsCompleted)
			yield return new WaitForEndOfFrame();
			
		Debug.Log(position);
			
		result(position);
		yield return null;
	}
	
	/// <summary>
	/// Offline mode: goes to the main menu, stores "false" and takes the highscore from local
	/// storage.
	/// </summary>
	void LoadPrivateUser()
	{
		gameManager.GotoMainMenu();
		
		Debug.Log("LoadPrivateUser");

		PlayerPrefs.SetString("connected","false");
		user.highscore= PlayerPrefs.GetInt("highscore");
	}
	
	/// <summary>
	/// Fetches one "promotion" object by a fixed id and reads its "enabled" flag. The decision
	/// comes after a fixed one-second wait rather than after the task, so a reply that arrives
	/// later leaves the flag false and the tweet is not shown.
	/// </summary>
	public IEnumerator CheckForPromotion()
	{
		Debug.Log("CheckForPromotion");
		
		bool probotionActive = false;
		
		var query = ParseObject.GetQuery("promotion");
		
		query.GetAsync("JOBia3rLwL").ContinueWith(t =>
		{
				ParseObject parseObject = t.Result;
				probotionActive = parseObject.Get<bool>("enabled");
				
				Debug.Log(probotionActive);
		});
		
		yield return new WaitForSeconds(1.0f);
		
		if(probotionActive)
		{
			Debug.Log("Show santa tweet.");
			guiManager.AnimateSantaTweet();
		}
		else
			Debug.Log("Do not show santa tweet");
	}
}
