/*
 * Serializable float range that returns a random value or a ratio-based lerp between Min and Max.
 */
using UnityEngine;

[System.Serializable]
public struct MinMaxFloat
{
	public float Min;
	public float Max;

	public MinMaxFloat(float min, float max)
	{
		Min = min;
		Max = max;
	}

	public float GetRandomValue()
	{
		return Random.Range(Min, Max);
	}

	public float Lerp(float ratio)
	{
		return Mathf.Lerp(Min, Max, ratio);
	}
}
