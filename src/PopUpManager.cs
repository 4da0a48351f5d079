/*
 * Shows a modal alert with one or two buttons, and a loading window, through its own popup camera.
 * ShowAlert is a coroutine. It lays out the buttons, turns on the camera, then checks the static
 * lastButtonClicked every frame until Button1Clicked or Button2Clicked sets it to 0 or 1, and then
 * hides everything again. A caller starts it with StartCoroutine and can read lastButtonClicked
 * after it ends to see which button was chosen. ShowLoading shows or hides the loading window, and
 * closes an open alert when it shows.
 */
using UnityEngine;
using System.Collections;

public class PopUpManager : MonoBehaviour 
{
	public UICamera popUpCamera;
	public GameObject alertWindow;
	public UILabel titleLabel;
	public UILabel messageLabel;
	public UILabeledButton button1;
	public UILabeledButton button2;
	public UIWidget windowBackground;
	/// <summary>
	/// -1 means no button has been chosen yet. The field is static so the click handlers and the
	/// waiting coroutine share one value.
	/// </summary>
	public static int lastButtonClicked;
	public UISprite button1Background;
	public UISprite button2Background;
	public Camera guiCamera;
	
	public ViewManager viewManager;
	public GameManager gameManager;

	public GameObject loadingWindow;

	private bool isLoading;

	void Start () 
	{
		this.isLoading = false;
		lastButtonClicked = -1;
	}

	public bool IsLoading ()
	{
		return isLoading;
	}

	public IEnumerator ShowAlert(string title, string message, string[] buttons)
	{
		this.loadingWindow.SetActive(false);
		// This is cleared before waiting so that a choice from an earlier alert cannot end this
		// one at once.
		lastButtonClicked = -1;
		this.alertWindow.SetActive(true);
		this.titleLabel.text = title.ToUpper();
		this.messageLabel.text = message.ToUpper();

		// With exactly one button it is centred at x = 0. Any other length is handled as two
		// buttons, which reads buttons[1].
		if (buttons.Length == 1)
		{
			this.button1.gameObject.SetActive(true);
			this.button1.transform.localPosition = new Vector3(0, this.button1.transform.localPosition.y, 0);
			this.button1.label.text = buttons[0];
			this.button2.gameObject.SetActive(false);
		}
		else
		{
			this.button1.gameObject.SetActive(true);
			this.button1.transform.localPosition = new Vector3(-60, this.button1.transform.localPosition.y, 0);
			this.button1.label.text = buttons[0];
			this.button2.gameObject.SetActive(true);
			this.button2.transform.localPosition = new Vector3(0, this.button2.transform.localPosition.y, 0);
			this.button2.label.text = buttons[1];

			// Each background is made 30% wider than its label and rounded up, then both are set
			// to the larger width. For example, labels of 80 and 100 give 104 and 130, and both
			// end up 130.
			button1Background.width = Mathf.CeilToInt(button1.label.width * 1.3f);
			button2Background.width = Mathf.CeilToInt(button2.label.width * 1.3f);

			if (button1Background.width != button2Background.width)
			{
				Debug.Log("Button 1 width: " + button1Background.width + " Button2 Width: " + button2Background.width);
				if (button1Background.width > button2Background.width)
				{
					Debug.Log("Resize button 2");
					button2Background.width = button1Background.width;
				}
				else
				{
					Debug.Log("Resize button 1");
					button1Background.width = button2Background.width;
				}
			}

			// Both backgrounds are widened to at least 140. Since they already match, either being
			// under 140 means both are.
			if (button1Background.width < 140 || button2Background.width < 140)
			{
				button1Background.width = 140;
				button2Background.width = 140;
			}

			Vector3 label1Pos = button1Background.transform.localPosition;
			// The widths are ints, so the halving rounds down. With a background of 140 and a
			// label of 80, label 1 moves left by (60/2)+8 = 38 and label 2 moves right by 30-8 =
			// 22. Both labels are also raised by 9.
			float label1Offset = ((button1Background.width - button1.label.width) / 2) + 8;
			label1Pos.x -= label1Offset;
			label1Pos.y += 9;
			button1.label.gameObject.transform.localPosition = label1Pos;

			Vector3 label2Pos = button2Background.transform.localPosition;
			float label2Offset = ((button2Background.width - button2.label.width) / 2) - 8;
			label2Pos.x += label2Offset;
			label2Pos.y += 9;
			button2.label.gameObject.transform.localPosition = label2Pos;
		}
		
		string text = messageLabel.processedText;
		string[] lines = text.Split('\n');
		int numberOfLines = 0;
		foreach (string line in lines) 
		{
			numberOfLines += 1;
		}

		int titleNumberOfLines = titleLabel.processedText.Split('\n').Length;

		// Both the input component and its camera are turned on so the alert can be seen and
		// clicked.
		this.popUpCamera.enabled = true;
		this.popUpCamera.camera.enabled = true;

		// The coroutine waits one frame at a time until a button handler changes the value.
		while (lastButtonClicked == -1)
		{
			yield return null;
		}
		this.popUpCamera.enabled = false;
		this.popUpCamera.camera.enabled = false;
		this.titleLabel.text = string.Empty;
		this.messageLabel.text = string.Empty;
		this.alertWindow.SetActive(false);
	}

	public void ShowLoading(string message, bool visible)
	{
		if (visible == true)
		{
			viewManager.ShowLoading();
			if (this.alertWindow.activeSelf == true)
			{
				this.alertWindow.SetActive(false);
			}
			this.loadingWindow.SetActive(true);
			this.popUpCamera.enabled = true;
			this.popUpCamera.camera.enabled = true;
		}
		else
		{
			this.popUpCamera.enabled = false;
			this.popUpCamera.camera.enabled = false;
			// When hiding, if the GUI camera is at the main menu screen's position, GotoMainMenu
			// is called before HideLoading.
			if(guiCamera.transform.position == viewManager.mainMenuScreen.position)
			{
				gameManager.GotoMainMenu();
			}
			viewManager.HideLoading();
		}
	}

	public void Button1Clicked()
	{
		lastButtonClicked = 0;
	}

	public void Button2Clicked()
	{
		lastButtonClicked = 1;
	}
}
