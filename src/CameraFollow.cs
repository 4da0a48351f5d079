/*
 * Each frame eases this object's x toward the target's x with SmoothDamp and clamps it to
 * ±panLimit, taking y and z from the local position.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public Transform target;
	public float damping;
	public float xVelocity;
	public float panLimit;

    Vector3 startingPosition;

    void Start()
    {
        startingPosition = transform.position;
    }	
	void Update ()
	{	
		float newX = Mathf.SmoothDamp(transform.position.x, target.position.x, ref xVelocity, damping * Time.deltaTime);
  		transform.position = new Vector3(Mathf.Clamp(newX, -panLimit, panLimit), transform.localPosition.y, transform.localPosition.z);
	}
}
