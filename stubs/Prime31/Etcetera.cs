// Plain stand-in for Prime31's Etcetera plugin for Android (native alerts and progress dialogs): not
// the real plugin; each dialog is a printed line.
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public static void showAlert(string title, string message, string positiveButton)
		{
			Debug.Log("alert: " + title + ": " + message + " [" + positiveButton + "]");
		}

		public static void showProgressDialog(string title, string message)
		{
			Debug.Log("progress: " + title + ": " + message);
		}

		public static void hideProgressDialog()
		{
			Debug.Log("progress hidden");
		}
	}
}
