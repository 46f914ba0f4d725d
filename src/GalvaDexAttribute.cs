/*
 * Marker property attribute with no data or logic of its own.
 */
using UnityEngine;

public class GalvaDexAttribute : PropertyAttribute
{
}
