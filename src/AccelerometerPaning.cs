/*
 * Pans this object sideways from device tilt while GameManager is in the playing state, and sets
 * the turnLeft and turnRight animator flags from the pan velocity. PushDown and LiftUp tween local
 * y to depthMax or depthMin over 0.35 s.
 */
using UnityEngine;

public class AccelerometerPaning : MonoBehaviour
{
	public Animator animator;
    public float panLimit;
    public float depthMin;
    public float depthMax;
    public float animationDeadZone = 0.2f;

    private float angle;
    private float depth;

    public float sensitivity;
	public float damping;
	public float xVelocity;
	
	public GameManager gameManager;

	void Update ()
	{
		if (gameManager.currentState == GameManager.GameState.playing) {
			Vector3 tempVector = Vector3.zero;
			
			tempVector.x = Input.acceleration.x;
	
			// Clamp to 1 to prevent over-amplification
			if (tempVector.sqrMagnitude > 1f) {
				tempVector.Normalize();
			}	
	
			if (tempVector.x >= 0) {
				angle = tempVector.x;	
			} else {
				angle = -tempVector.x;	
			}
	
			// The target x is tilt times sensitivity, so tilt 0.5 with sensitivity 4 aims for x =
			// 2. The smoothing time scales with frame time, and xVelocity carries SmoothDamp's
			// velocity between frames.
			float newX = Mathf.SmoothDamp(transform.localPosition.x, tempVector.x * sensitivity, ref xVelocity, damping * Time.deltaTime);
			transform.localPosition = new Vector3(Mathf.Clamp(newX, -panLimit, panLimit), transform.localPosition.y, transform.localPosition.z);
	        // A turn flag is set only while velocity is past the dead zone. The limit tests use
	        // newX, which is the value before clamping.
	        if (xVelocity >=  animationDeadZone && newX <= panLimit)
	        {
	            animator.SetBool("turnLeft", false);
	            animator.SetBool("turnRight", true);
	        } else if (xVelocity <= - animationDeadZone && newX >= -panLimit)
	        {
	            animator.SetBool("turnLeft", true);
	            animator.SetBool("turnRight", false);
	        } else 
	        {
	            animator.SetBool("turnLeft", false);
	            animator.SetBool("turnRight", false);	        
	        }
		
		}
	}

    public void PushDown ()
    {
        iTween.MoveTo(gameObject, iTween.Hash("y", depthMax, "time", 0.35f, "islocal", true));
    }

    public void LiftUp ()
    {
        iTween.MoveTo(gameObject, iTween.Hash("y", depthMin, "time", 0.35f, "islocal", true));
    }
}
