using UnityEngine;

/*
 * A pulse of transparency instead of scale (a glow hint): the alpha of the object's renderers goes
 * from m_RestAlpha to m_PeakAlpha and back with each pulse, and is m_RestAlpha again when the pulse
 * stops.
 */
public class PulseAlpha : PulseObject
{
	public float m_RestAlpha = 0f;
	public float m_PeakAlpha = 1f;

	protected override void Awake()
	{
		base.Awake();
		ApplyPulse(0f);
	}

	protected override void OnPulseStart()
	{
	}

	protected override void ApplyPulse(float amount)
	{
		float alpha = Mathf.Lerp(m_RestAlpha, m_PeakAlpha, amount);
		foreach (Renderer pulseRenderer in GetComponentsInChildren<Renderer>(true))
		{
			if (pulseRenderer.sharedMaterial != null)
			{
				Color color = pulseRenderer.material.color;
				color.a = alpha;
				pulseRenderer.material.color = color;
			}
		}
	}
}
