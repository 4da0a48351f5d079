/*
 * Switches global fog off while this component is enabled and back on when it is disabled.
 */
using UnityEngine;

public class IgnoreFog : MonoBehaviour {
	
	void OnEnable(){
		RenderSettings.fog = false;
	}
	void OnDisable(){
		RenderSettings.fog = true;
	}
}
