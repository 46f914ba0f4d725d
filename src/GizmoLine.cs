/*
 * Gizmo that draws one straight line from BeginPosition to EndPosition in its colour, reading the
 * endpoints at each draw so they can be moved after creation.
 */
using UnityEngine;

public class GizmoLine : Gizmo
{
    protected Vector3 m_BeginPosition;
    protected Vector3 m_EndPosition;

    #region Getters/Setters
    public Vector3 BeginPosition
    {
        get { return m_BeginPosition; }
        set { m_BeginPosition = value; }
    }

    public Vector3 EndPosition
    {
        get { return m_EndPosition; }
        set { m_EndPosition = value; }
    }
    #endregion

    protected override void Draw()
    {
        base.Draw();

        Gizmos.color = m_Color;
        Gizmos.DrawLine(m_BeginPosition, m_EndPosition);
    }
}
