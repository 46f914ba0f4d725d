/*
 * Serializable int range. Unity's integer Random.Range excludes Max, and Lerp returns a float.
 */
using UnityEngine;

[System.Serializable]
public struct MinMaxInt
{
	public int Min;
	public int Max;

	public MinMaxInt(int min, int max)
	{
		Min = min;
		Max = max;
	}

	public int GetRandomValue()
	{
		return Random.Range(Min, Max);
	}

	public float Lerp(float ratio)
	{
		return Mathf.Lerp((float)Min, (float)Max, ratio);
	}
}
