/*
 * Rotates the object by step degrees every speed seconds, like a spinner that ticks.
 */
using UnityEngine;

public class LoadingCircle : MonoBehaviour 
{
	public float speed = 0.06f;
	public float step = 8.33f;

	private float lastStep;

	void OnEnable()
	{
		// Setting this to 0 makes the first step happen in the very next Update after the object
		// is enabled.
		lastStep = 0f;
	}

	// Update is called once per frame
	void Update () 
	{
		if (Time.time > this.lastStep) 
		{
			lastStep = Time.time + speed;
			transform.localEulerAngles -= new Vector3(0,0,step);
		}
	}
}
