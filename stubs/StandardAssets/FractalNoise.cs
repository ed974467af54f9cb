// Stand-in for the Standard Assets FractalNoise: fractal sums of 2D gradient (Perlin) noise, here the hybrid multifractal.
using System;

public class FractalNoise
{
	readonly float m_lacunarity;
	readonly float m_octaves;
	readonly float[] m_exponents;

	public FractalNoise(float inH, float inLacunarity, float inOctaves)
	{
		m_lacunarity = inLacunarity;
		m_octaves = inOctaves;
		// The weight of octave i is lacunarity^(-i*H): higher H gives smoother noise.
		m_exponents = new float[(int)inOctaves + 1];
		for (int i = 0; i < m_exponents.Length; ++i) m_exponents[i] = MathF.Pow(inLacunarity, -i * inH);
	}

	// Musgrave's hybrid multifractal: each octave is weighted by the running product of the
	// earlier ones, so rough detail shows where the signal is already high.
	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (Perlin.Noise(x, y) + offset) * m_exponents[0];
		float weight = result;
		x *= m_lacunarity;
		y *= m_lacunarity;
		int i = 1;
		for (; i < (int)m_octaves; ++i)
		{
			if (weight > 1f) weight = 1f;
			float signal = (Perlin.Noise(x, y) + offset) * m_exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= m_lacunarity;
			y *= m_lacunarity;
		}
		float remainder = m_octaves - (int)m_octaves;
		if (remainder > 0f && i < m_exponents.Length) result += remainder * Perlin.Noise(x, y) * m_exponents[i];
		return result;
	}

	// 2D gradient noise in about -1..1: each lattice corner gets a pseudo-random unit gradient from an
	// integer hash, and the corner contributions are blended with the 6t^5-15t^4+10t^3 fade curve.
	static class Perlin
	{
		public static float Noise(float x, float y)
		{
			int x0 = (int)MathF.Floor(x), y0 = (int)MathF.Floor(y);
			float fx = x - x0, fy = y - y0;
			float n00 = Corner(x0, y0, fx, fy);
			float n10 = Corner(x0 + 1, y0, fx - 1f, fy);
			float n01 = Corner(x0, y0 + 1, fx, fy - 1f);
			float n11 = Corner(x0 + 1, y0 + 1, fx - 1f, fy - 1f);
			float u = Fade(fx), v = Fade(fy);
			float a = n00 + (n10 - n00) * u;
			float b = n01 + (n11 - n01) * u;
			// Gradient noise peaks at about 0.71 in 2D; scaling brings it to about -1..1.
			return (a + (b - a) * v) * 1.4142135f;
		}

		static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

		static float Corner(int ix, int iy, float dx, float dy)
		{
			uint h = Hash((uint)ix * 0x8da6b343u ^ (uint)iy * 0xd8163841u);
			float angle = (h & 0xffffu) * (2f * MathF.PI / 65536f);
			return MathF.Cos(angle) * dx + MathF.Sin(angle) * dy;
		}

		static uint Hash(uint h)
		{
			h ^= h >> 16; h *= 0x7feb352du;
			h ^= h >> 15; h *= 0x846ca68bu;
			h ^= h >> 16;
			return h;
		}
	}
}
