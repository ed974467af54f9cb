/*
 * A one-shot countdown. Init arms it for a number of seconds (0 disarms it); Run counts it down by
 * the frame's time and is true only on the call where it runs out. A timer that was never armed,
 * has run out or was disarmed is expired.
 */
using UnityEngine;

public class CountdownTimer
{
	private float m_secondsLeft = 0.0f;

	public void Init( float seconds )
	{
		m_secondsLeft = seconds;
	}

	public bool Run()
	{
		if( m_secondsLeft <= 0.0f )
		{
			return false;
		}

		m_secondsLeft -= Time.deltaTime;
		return m_secondsLeft <= 0.0f;
	}

	public bool IsExpired()
	{
		return m_secondsLeft <= 0.0f;
	}
}
