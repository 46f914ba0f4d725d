/*
 * Gizmo that outlines a PolygonCollider2D by joining its points in order and closing the loop back
 * to the first point.
 */
using UnityEngine;

public class GizmoPolygon : Gizmo
{
    protected UnityEngine.PolygonCollider2D m_Pollygon2D;

    public UnityEngine.PolygonCollider2D Pollygon2D
    {
        get { return m_Pollygon2D; }
        set { m_Pollygon2D = value; }
    }

    protected override void Draw()
    {
        base.Draw();

        if(m_Pollygon2D != null && m_Pollygon2D.points != null && m_Pollygon2D.points.Length > 0)
        {
            Gizmos.color = m_Color;

            // Points are offset by the collider transform's position only.
            Vector2 pos1 = m_Pollygon2D.points[0] + (Vector2)m_Pollygon2D.transform.position;

            for (int i = 1; i < m_Pollygon2D.points.Length; i++)
            {
                Vector2 pos2 = m_Pollygon2D.points[i] + (Vector2)m_Pollygon2D.transform.position;
                Gizmos.DrawLine(pos1, pos2);
                pos1 = pos2;
            }

            // Closes the loop. For example, points A, B, C draw A–B, B–C, then C–A; a single point
            // draws a zero-length line.
            Gizmos.DrawLine(pos1, m_Pollygon2D.points[0] + (Vector2)m_Pollygon2D.transform.position);
        }
    }
}
