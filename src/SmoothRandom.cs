/*
 * Smooth pseudo-random values from one shared fractal noise object, sampled along time scaled by
 * the given speed.
 */
using UnityEngine;


public class SmoothRandom
{
	private static FractalNoise s_Noise;
	
	public static Vector3 GetVector3(float speed)
	{
		float y = Time.time * 0.01f * speed;
		// Each axis samples the same time position with a different second argument, so the three
		// components vary separately.
		return new Vector3(Get().HybridMultifractal(y, 15.73f, 0.58f), Get().HybridMultifractal(y, 63.94f, 0.58f), Get().HybridMultifractal(y, 0.2f, 0.58f));
	}
	
	public static float Get(float speed)
	{
		float offset = Time.time * 0.01f * speed;
		// The single-value version scales time by a further 0.01, so it changes more slowly than
		// GetVector3.
		return Get().HybridMultifractal(offset * 0.01f, 15.7f, 0.65f);
	}
	
	private static FractalNoise Get()
	{
		if (s_Noise == null)
		{
			s_Noise = new FractalNoise(1.27f, 2.04f, 8.36f);
		}
		
		return s_Noise;
	}
}
