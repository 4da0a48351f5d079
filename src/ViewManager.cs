/*
 * Switches the GUI between screens by moving the GUI camera over the chosen screen's Transform,
 * showing that screen's panel and hiding the others. GotoScreen also moves the shared fire object
 * under the current screen's anchor, toggles the snow effects, and uses a separate fire on the
 * game screen. Hidden panels get alpha 0 at once and are disabled at the end of the frame by
 * DisablePanelDelayed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ViewManager : MonoBehaviour {
	
	public Camera guiCamera;

	public Transform mainMenuScreen;
	public Transform inGameScreen;
	public Transform pauseScreen;
	public Transform gameOverScreen;
	public Transform howToPlay;
	public Transform leaderboard;

	public UIPanel loading;
	public GameObject fire;
	public GameObject inGameFire;
	public GameObject leaderboardObj;
	public GameObject mainScreenFireParent;
	public GameObject howToPlayScreenFireParent;
	public GameObject leaderboardScreenFireParent;
	public GameObject mainMenuSnow;
	public GameObject howToPlaySnow;

	public PopUpManager popupManager;

	public List<UIPanel> panels;

	public UIPanel leaderboardList;

	void Awake(){
	}


	public void SetMainMenuSnowActive(bool active){
		Debug.Log("Setting snow");
		mainMenuSnow.SetActive(active);
	}
	/// <summary>
	/// The screen's position moves the camera at the end, so screen must not be null.
	/// </summary>
	public void GotoScreen(Transform screen){

		Debug.Log("GO TO SCREEN: " + screen);

		if(screen == mainMenuScreen){
			mainMenuSnow.SetActive(true);
			// Setting localPosition after reparenting centres the fire on its new anchor.
			fire.transform.parent = mainScreenFireParent.transform;
			fire.transform.localPosition = Vector3.zero;
		}else{
			mainMenuSnow.SetActive(false);
		}

		if(screen == howToPlay){
			howToPlaySnow.SetActive(true);
			fire.transform.parent = howToPlayScreenFireParent.transform;
			fire.transform.localPosition = Vector3.zero;
		}else{
			howToPlaySnow.SetActive(false);
		}

		if(screen == inGameScreen){
			inGameFire.SetActive(true);
			fire.SetActive(false);
			StartCoroutine(DisablePanelDelayed(leaderboardList));
		}else{
			inGameFire.SetActive(false);
			fire.SetActive(true);
		}

		if(screen == leaderboard){
			leaderboardObj.SetActive(true);
			fire.transform.parent = leaderboardScreenFireParent.transform;
			fire.transform.localPosition = Vector3.zero;
			leaderboardList.enabled = true;
			leaderboardList.alpha = 1;
		}else{
			if(leaderboardList.alpha != 0){
				leaderboardList.alpha = 0;
			}
			// The leaderboard list is faded and marked dirty before being disabled at the end of
			// the frame.
			leaderboardList.SetDirty();
			StartCoroutine(DisablePanelDelayed(leaderboardList));
			leaderboardObj.SetActive(false);

		}
		
		for(int i = 0; i < panels.Count; i++){
			if(panels[i].transform != screen){
				// Only visible panels are faded, so hidden panels do not start another disable
				// coroutine.
				if(panels[i].alpha != 0){
					
					panels[i].alpha = 0;
					StartCoroutine(DisablePanelDelayed(panels[i]));

				}
			}else{
				panels[i].enabled = true;
				panels[i].alpha = 1;
			}

		}

		// The camera's z is kept, so only x and y follow the screen.
		guiCamera.transform.position = new Vector3(screen.position.x, screen.position.y, guiCamera.transform.position.z);
	}

	IEnumerator DisablePanelDelayed(UIPanel panel){
		// The wait lets the alpha 0 take effect before the panel is switched off.
		yield return new WaitForEndOfFrame();
		panel.enabled = false;

	}

	/// <summary>
	/// Moves the camera to the main menu without changing any panel.
	/// </summary>
	public void StartGame (){
		guiCamera.transform.position = new Vector3(mainMenuScreen.position.x, mainMenuScreen.position.y, guiCamera.transform.position.z);
	}
	public void ShowLoading(){
		loading.alpha = 1;
		mainMenuSnow.SetActive(false);
	}
	public void HideLoading(){
		Debug.Log("Hide loading, start snow");
		loading.alpha = 0;
		mainMenuSnow.SetActive(true);
	}
}
