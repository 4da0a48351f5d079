/*
 * Counts down cycleTime seconds from Restart against Time.time and shows the rounded-up seconds on
 * the label. Once time runs out it raises OnTimeEnd and hides itself. Pause and Resume keep the
 * original start time, so paused time still counts.
 */
using UnityEngine;

public class Counter : MonoBehaviour
{
	public UILabel label;
	public float cycleTime;
	public float timeLeft;
	
	private bool isCounting; 
	private float time;

    public delegate void OnTimeEndHandler();
    public event OnTimeEndHandler OnTimeEnd;

    public delegate void OnHalfSecondLeftHandler();
    public event OnHalfSecondLeftHandler OnHalfSecondLeft;
	
	// Use this for initialization
	void Start () 
	{
		Hide ();
	}
	
	void Show()
	{
		label.alpha = 1f;
	}
	
	public void Hide()
	{
		label.alpha = 0f;
		isCounting = false;
	}
	
	public void Restart()
	{
		timeLeft = cycleTime;
		time = Time.time;
		isCounting = true;
		Show (); 
	}
	
	public void Pause()
	{
		isCounting = false;
	}
	
	public void Resume()
	{
		isCounting = true;
	}
	
	void Update()
	{
        if (isCounting)
        {
            // For example, with cycleTime 3, 1.2 s after Restart timeLeft is 1.8 and the label
            // shows 2.
            timeLeft = cycleTime - (Time.time - time);

            label.text = Mathf.Ceil(timeLeft).ToString();

            // This holds while timeLeft rounds to 0.5 s (0.45 to 0.55), so it fires on each frame
            // in that span.
            if (Mathf.Round(timeLeft * 10f) / 10f == 0.5f)
            {
                if (OnHalfSecondLeft != null)
                {
                    OnHalfSecondLeft();
                }
            }

            // Ceil is below 1 only when timeLeft is at or under 0.
            if (Mathf.Ceil(timeLeft) < 1)
            {
                if (OnTimeEnd != null)
                {
                    OnTimeEnd();
                }
                Hide();
                isCounting = false;
            }
        }
	}
}
