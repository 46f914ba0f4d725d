/*
 * Picks the control to move to from a given Selectable: either the closest one overall or the
 * closest one lying in a direction. A candidate must be non-null, differ from the source, be
 * active in the hierarchy and have a navigation mode other than None. Each direction method reads
 * the source's world corners and picks the two corners on the facing edge. It passes them with a
 * direction vector to one shared search, which keeps only candidates inside a wedge opening out
 * from that edge. The search returns the closest of these by 2D distance, or null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra
{
    public static class SelectableExtensions
    {
        public enum eDirection
        {
            UP,
            DOWN,
            LEFT,
            RIGHT,
        }

        /// <summary>
        /// Describes the search wedge: the two corners of the source's edge that faces Direction,
        /// named as seen when looking along Direction, plus that direction.
        /// </summary>
        public struct sQuadrantInfo
        {
            public Vector3 LeftCorner;
            public Vector3 RightCorner;
            public Vector3 Direction;
        }

        /// <summary>
        /// The order in which RectTransform.GetWorldCorners fills its four-element array:
        /// bottom-left, then clockwise.
        /// </summary>
        private const int BOTTOM_LEFT_CORNER_INDEX = 0;
        private const int TOP_LEFT_CORNER_INDEX = 1;
        private const int TOP_RIGHT_CORNER_INDEX = 2;
        private const int BOTTOM_RIGHT_CORNER_INDEX = 3;

        public static Selectable FindNearestSelectable(this Selectable selectable, ICollection<Selectable> otherSelectables)
        {
            // Starts above any real distance, so the first qualifying candidate is taken; if none
            // qualifies the result stays null. On equal distances the one met first in the
            // collection wins.
            float minDistance = float.MaxValue;
            Selectable nearestSelectable = null;
            foreach (Selectable other in otherSelectables)
            {
                if (other != null &&
                    other != selectable &&
                    other.gameObject.activeInHierarchy)
                {
                    if (other.navigation.mode != Navigation.Mode.None)
                    {
                        // Vector2.Distance uses only the x and y of the positions, so any depth
                        // difference is ignored.
                        float distance = Vector2.Distance(selectable.transform.position, other.transform.position);
                        if (distance < minDistance)
                        {
                            minDistance = distance;
                            nearestSelectable = other;
                        }
                    }
                }
            }
            return nearestSelectable;
        }

        public static Selectable FindNearestSelectable(this Selectable selectable, ICollection<Selectable> otherSelectables, eDirection direction)
        {
            switch (direction)
            {
                case eDirection.UP:
                    return FindSelectableOnUp(selectable, otherSelectables);

                case eDirection.DOWN:
                    return FindSelectableOnDown(selectable, otherSelectables);

                case eDirection.LEFT:
                    return FindSelectableOnLeft(selectable, otherSelectables);

                case eDirection.RIGHT:
                    return FindSelectableOnRight(selectable, otherSelectables);
            }
            // Reached only for values outside the four defined directions, which give no
            // selection.
            return null;
        }

        public static Selectable FindSelectableOnUp(this Selectable selectable, ICollection<Selectable> otherSelectables)
        {
            // The source must sit on a RectTransform; otherwise the cast gives null and the next
            // call throws.
            RectTransform transform = selectable.transform as RectTransform;
            Vector3[] corners = new Vector3[4];
            transform.GetWorldCorners(corners);
            sQuadrantInfo quadrantInfo = new sQuadrantInfo
            {
                LeftCorner = corners[TOP_LEFT_CORNER_INDEX],
                RightCorner = corners[TOP_RIGHT_CORNER_INDEX],
                Direction = Vector3.up
            };

            return FindNearestSelectableInQuadrant(selectable, otherSelectables, quadrantInfo);
        }

        public static Selectable FindSelectableOnDown(this Selectable selectable, ICollection<Selectable> otherSelectables)
        {
            RectTransform transform = selectable.transform as RectTransform;
            Vector3[] corners = new Vector3[4];
            transform.GetWorldCorners(corners);
            sQuadrantInfo quadrantInfo = new sQuadrantInfo
            {
                LeftCorner = corners[BOTTOM_RIGHT_CORNER_INDEX],
                RightCorner = corners[BOTTOM_LEFT_CORNER_INDEX],
                Direction = Vector3.down
            };

            return FindNearestSelectableInQuadrant(selectable, otherSelectables, quadrantInfo);
        }

        public static Selectable FindSelectableOnLeft(this Selectable selectable, ICollection<Selectable> otherSelectables)
        {
            RectTransform transform = selectable.transform as RectTransform;
            Vector3[] corners = new Vector3[4];
            transform.GetWorldCorners(corners);
            // Looking left, the bottom-left corner is on the left hand; the right search mirrors
            // this with the top-right corner.
            sQuadrantInfo quadrantInfo = new sQuadrantInfo
            {
                LeftCorner = corners[BOTTOM_LEFT_CORNER_INDEX],
                RightCorner = corners[TOP_LEFT_CORNER_INDEX],
                Direction = Vector3.left
            };

            return FindNearestSelectableInQuadrant(selectable, otherSelectables, quadrantInfo);
        }

        public static Selectable FindSelectableOnRight(this Selectable selectable, ICollection<Selectable> otherSelectables)
        {
            RectTransform transform = selectable.transform as RectTransform;
            Vector3[] corners = new Vector3[4];
            transform.GetWorldCorners(corners);
            sQuadrantInfo quadrantInfo = new sQuadrantInfo
            {
                LeftCorner = corners[TOP_RIGHT_CORNER_INDEX],
                RightCorner = corners[BOTTOM_RIGHT_CORNER_INDEX],
                Direction = Vector3.right
            };

            return FindNearestSelectableInQuadrant(selectable, otherSelectables, quadrantInfo);
        }

        private static Selectable FindNearestSelectableInQuadrant(this Selectable selectable, ICollection<Selectable> otherSelectables, sQuadrantInfo quadrant)
        {
            float minDistance = float.MaxValue;
            Selectable nearestSelectable = null;
            foreach (Selectable other in otherSelectables)
            {
                if (other != null &&
                    selectable != other &&
                    other.gameObject.activeInHierarchy)
                {
                    if (other.navigation.mode != Navigation.Mode.None)
                    {
                        Vector3 directionToOther = other.transform.position - selectable.transform.position;
                        // A positive angle means the candidate lies clockwise of the direction, a
                        // negative one counter-clockwise.
                        float angleToDirection = GetSignedAngle(quadrant.Direction, directionToOther);

                        // First keeps only candidates in the half-plane ahead of the source's
                        // centre; candidates exactly sideways are still accepted.
                        bool isBetweenMidline = Mathf.Abs(angleToDirection) <= 90f;
                        if (isBetweenMidline)
                        {               
                            Vector3 directionToLeftCorner = other.transform.position - quadrant.LeftCorner;
                            float angleToLeftCorner = GetSignedAngle(quadrant.Direction, directionToLeftCorner);
                            // Seen from the left corner, a candidate may be at most 45 degrees
                            // left of the direction, and from the right corner at most 45 degrees
                            // right of it. The accepted area therefore widens by 45 degrees on
                            // each side of the facing edge. Example for up with corners (-50, 50)
                            // and (50, 50): a candidate at (80, 100) is 31 degrees right of up
                            // from the right corner and is kept. One at (120, 100) is about 54
                            // degrees right and is rejected.
                            bool isRightOfLeftCorner = angleToLeftCorner >= -45f;

                            Vector3 directionToRightCorner = other.transform.position - quadrant.RightCorner;
                            float angleToRightCorner = GetSignedAngle(quadrant.Direction, directionToRightCorner);
                            bool isLeftRightCorner = angleToRightCorner <= 45f;

                            if (isRightOfLeftCorner && isLeftRightCorner)
                            {
                                float distance = Vector2.Distance(selectable.transform.position, other.transform.position);
                                if (distance < minDistance)
                                {
                                    minDistance = distance;
                                    nearestSelectable = other;
                                }
                            }
                        }
                    }
                }
            }
            return nearestSelectable;
        }

        private static float GetSignedAngle(Vector3 from, Vector3 to)
        {
            // Vector2.Angle gives an unsigned angle from 0 to 180 between the x and y parts, and
            // the z of the cross product decides the sign. Example: from up (0, 1, 0) to right (1,
            // 0, 0) the cross product's z is -1, so the result is +90.
            float angle = Vector2.Angle(from, to);
            angle = Vector3.Cross(from, to).z < 0 ? angle : -angle;
            return angle;   
        }
    }
}
