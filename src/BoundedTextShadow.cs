/*
 * Draws a drop shadow under text by cloning its own object as a child offset by m_ShadowOffset and
 * recoloring the clone. Whenever the text changes, it copies the text, size, font and material to
 * the clone. Turning m_EnableShadow off destroys the clone.
 */
using UnityEngine;

public class BoundedTextShadow :  BoundedText
{
	public bool m_EnableShadow;
	public Vector3 m_ShadowOffset;
	public Color m_ShadowColor;

	private GameObject m_Shadow;
	private float m_DefaultTextSize;

	/// <summary>
	/// Records the starting character size so that a new shadow clone is reset to it, not to
	/// whatever size the original has when it is cloned.
	/// </summary>
	protected void Awake()
	{
		m_DefaultTextSize = GetComponent<TextMesh>().characterSize;
	}

	public new void Update ()
	{	
		if(m_EnableShadow == true)
		{
			if(m_Shadow == null)
			{
				m_Shadow = GameObject.Instantiate(gameObject, transform.position + m_ShadowOffset, transform.rotation) as GameObject;
				m_Shadow.transform.parent = this.transform;
				m_Shadow.transform.localScale = Vector3.one;

				m_Shadow.GetComponent<BoundedTextShadow>().GetComponent<TextMesh>().characterSize = m_DefaultTextSize;
				m_Shadow.GetComponent<BoundedTextShadow>().SetTextColor(m_ShadowColor, true);
				// Clearing the flag on the clone keeps it from making a shadow of its own.
				m_Shadow.GetComponent<BoundedTextShadow>().m_EnableShadow = false;
			}
		}
		else
		{
			if(m_Shadow != null)
				GameObject.Destroy(m_Shadow);
			m_Shadow = null;
		}

		if(m_Shadow != null && !m_Shadow.GetComponent<BoundedTextShadow>().CurrentText.Equals(CurrentText))
		{
			m_Shadow.GetComponent<BoundedTextShadow>().UpdateText(CurrentText);
			m_Shadow.GetComponent<TextMesh>().characterSize = this.GetComponent<TextMesh>().characterSize;
			m_Shadow.GetComponent<TextMesh>().font = this.GetComponent<TextMesh>().font;
			m_Shadow.GetComponent<MeshRenderer>().material = this.GetComponent<MeshRenderer>().material;
			m_Shadow.GetComponent<BoundedTextShadow>().SetTextColor(m_ShadowColor, true);
		}
	}
}
