/*
 * Sizes a three-piece box to fit content plus a margin. Start measures the combined size of the
 * left and right pieces and the size of the middle piece along the chosen axis. UpdateBoxSize then
 * scales the middle piece along that axis and moves the right or left piece to m_ExpendAnchor.
 * Start must run first, or UpdateBoxSize compares against zero sizes.
 */
using UnityEngine;

public class ScalableBox : MonoBehaviour
{
    public float m_DefaultSize;
    public GameObject m_LeftPiece;
    public GameObject m_MiddlePiece;
    public GameObject m_RightPiece;
    public Transform m_ExpendAnchor;

    public bool m_StretchTexture;
    public bool m_ExpandVertically;

    public float m_ExtraPct = 0.2f;
    public bool m_IsExpendingRight = true;

    private float m_InitialSize;
    private float m_MiddleSize;

    private void Start()
    {
        if (m_ExpandVertically)
        {
            // Extents are half sizes, so doubling gives full world-space lengths. Together, the
            // two end pieces form the box's unexpanded size.
            m_InitialSize = (m_LeftPiece.GetComponentInChildren<Renderer>().bounds.extents.y + m_RightPiece.GetComponentInChildren<Renderer>().bounds.extents.y) * 2.0f;
            m_MiddleSize = m_MiddlePiece.GetComponentInChildren<Renderer>().bounds.extents.y * 2;
        }
        else
        {
            m_InitialSize = (m_LeftPiece.GetComponentInChildren<Renderer>().bounds.extents.x + m_RightPiece.GetComponentInChildren<Renderer>().bounds.extents.x) * 2.0f;
            m_MiddleSize = m_MiddlePiece.GetComponentInChildren<Renderer>().bounds.extents.x * 2;
        }

        // A zero or negative default leaves the box unchanged until UpdateBoxSize is called.
        if (m_DefaultSize > 0.0f)
        {
            UpdateBoxSize(m_DefaultSize);
        }
    }

    private void OnDestroy()
    {
    }

    public void UpdateBoxSize(float contentSize)
    {
        // With m_ExtraPct at 0.2, content of 5 needs 6. If the end pieces span 6 or more, the
        // middle piece is scaled to zero on the axis.
        if ((contentSize * (1.0f + m_ExtraPct)) <= m_InitialSize)
        {
            Vector3 newLocalScale = m_MiddlePiece.transform.localScale;
            newLocalScale[m_ExpandVertically ? 1 : 0] = 0;
            m_MiddlePiece.transform.localScale = newLocalScale;
        }
        else
        {
            // Scale factor that lets the middle piece fill the leftover length. Content of 10
            // needs 12; with ends of 6 and a middle of 4, this gives (12-6)/4 = 1.5.
            float pctToExpend = (contentSize * (1.0f + m_ExtraPct) - m_InitialSize) / m_MiddleSize;

            if (!m_StretchTexture)
            {
                // tile can only be an integer
                pctToExpend = Mathf.CeilToInt(pctToExpend);

                // The factor has just been rounded up (1.5 becomes 2) and is copied into the
                // texture scale, so the texture repeats to match the piece's scale instead of
                // stretching.
                Vector2 infiniteTextureScale = m_MiddlePiece.GetComponentInChildren<Renderer>().material.mainTextureScale;
                infiniteTextureScale[m_ExpandVertically ? 1 : 0] = pctToExpend;
                m_MiddlePiece.GetComponentInChildren<Renderer>().material.mainTextureScale = infiniteTextureScale;
            }

            Vector3 newLocalScale = m_MiddlePiece.transform.localScale;
            newLocalScale[m_ExpandVertically ? 1 : 0] = pctToExpend;
            m_MiddlePiece.transform.localScale = newLocalScale;
        }

        // Only the end piece on the growing side moves, placed at the anchor's world position.
        if (m_IsExpendingRight)
        {
            m_RightPiece.transform.position = m_ExpendAnchor.position;
        }
        else
        {
            m_LeftPiece.transform.position = m_ExpendAnchor.position;
        }
    }
}
