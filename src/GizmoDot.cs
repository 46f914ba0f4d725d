/*
 * Gizmo that draws a solid sphere of Radius at Position in its colour; both values are read at
 * each draw, so they can change between frames.
 */
using UnityEngine;

public class GizmoDot : Gizmo
{
    protected Vector3 m_Position;
    protected float m_Radius = 5.0f;

    #region Getters/Setters
    public float Radius
    {
        get { return m_Radius; }
        set { m_Radius = value; }
    }

    public Vector3 Position
    {
        get { return m_Position; }
        set { m_Position = value; }
    }
    #endregion

    protected override void Draw()
    {
        base.Draw();

        Gizmos.color = m_Color;
        Gizmos.DrawSphere(m_Position, m_Radius);
    }
}
