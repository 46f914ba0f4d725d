/*
 * Serializable mesh data for one sprite.
 */
using UnityEngine;

[System.Serializable]
public class SpriteData
{
	public string name;
	public Vector3[] vertices;
	/// <summary>
	/// By default, two triangles cover four vertices.
	/// </summary>
	public int[] indices = new int[] { 0, 3, 1, 2, 3, 0 };
	public Vector2[] uvs;
	public Material material;

	public string sourceTextureGUID;
}
