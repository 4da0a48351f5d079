using UnityEngine;

/// <summary>
/// Averages the frame rate over each m_refreshTime window.
/// </summary>
public class CalculateFPS : MonoBehaviour 
{
	
	public float m_refreshTime = 0.5f;
	private int m_frameCounter;
	private float m_timeCounter;
	private float m_lastFramerate;
	
	void Update()
	{
		if( m_timeCounter < m_refreshTime )
		{
			m_timeCounter += Time.deltaTime;
			m_frameCounter++;
		}
		else
		{
			//This code will break if you set your m_refreshTime to 0, which makes no sense.
			m_lastFramerate = m_frameCounter/m_timeCounter;
			m_frameCounter = 0;
			m_timeCounter = 0.0f;
		}
	}
	
	public float GetFrameRate()
	{
		return m_lastFramerate;
	}
		
}
