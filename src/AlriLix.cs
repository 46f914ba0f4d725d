using UnityEngine;

/*
 * The sprite component: shows one sprite of an atlas (AlriLixAtlasData) on the mesh of its
 * GameObject. A sprite is chosen by id (its index in the atlas) or by name; the mesh takes the
 * sprite's vertices, indices and uvs, the renderer its material, and every vertex the sprite's
 * colour.
 */
public class AlriLix : MonoBehaviour
{
	#region Inspector

	[SerializeField]
	protected AlriLixAtlasData m_AtlasData;
	[SerializeField]
	protected int m_SpriteId;
	[SerializeField]
	protected Color m_Color = Color.white;

	#endregion

	#region Fields

	protected Mesh m_Mesh;

	#endregion

	#region Properties

	public AlriLixAtlasData AtlasData
	{
		get { return m_AtlasData; }
		set
		{
			if (m_AtlasData != value)
			{
				m_AtlasData = value;
				Build();
			}
		}
	}

	public int SpriteId
	{
		get { return m_SpriteId; }
		set
		{
			if (m_SpriteId != value)
			{
				m_SpriteId = value;
				Build();
			}
		}
	}

	protected SpriteData CurrentSprite
	{
		get
		{
			if (m_AtlasData == null || m_SpriteId < 0 || m_SpriteId >= m_AtlasData.SpriteCount)
			{
				return null;
			}
			return m_AtlasData.SpriteDataList[m_SpriteId];
		}
	}

	public Color color
	{
		get { return m_Color; }
		set
		{
			m_Color = value;
			UpdateColors();
		}
	}

	#endregion

	#region Methods

	protected virtual void Awake()
	{
		Build();
	}

	protected static int GetSpriteIdByName(AlriLixAtlasData atlasData, string spriteName)
	{
		if (atlasData != null)
		{
			for (int i = 0; i < atlasData.SpriteCount; ++i)
			{
				if (atlasData.SpriteDataList[i].name == spriteName)
				{
					return i;
				}
			}
		}
		return -1;
	}

	public bool SwitchSprite(string spriteName)
	{
		int spriteId = GetSpriteIdByName(m_AtlasData, spriteName);
		if (spriteId < 0)
		{
			Debug.LogWarning("AlriLix: no sprite named '" + spriteName + "' in the atlas of " + name);
			return false;
		}
		SpriteId = spriteId;
		return true;
	}

	public void SwitchCollectionAndSprite(AlriLixAtlasData atlasData, int spriteId)
	{
		if (m_AtlasData != atlasData || m_SpriteId != spriteId)
		{
			m_AtlasData = atlasData;
			m_SpriteId = spriteId;
			Build();
		}
	}

	public bool SwitchCollectionAndSprite(AlriLixAtlasData atlasData, string spriteName)
	{
		int spriteId = GetSpriteIdByName(atlasData, spriteName);
		if (spriteId < 0)
		{
			return false;
		}
		SwitchCollectionAndSprite(atlasData, spriteId);
		return true;
	}

	/// <summary>
	/// Puts the current sprite on the mesh and the renderer. Without a MeshFilter only the ids change.
	/// </summary>
	protected void Build()
	{
		SpriteData spriteData = CurrentSprite;
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (spriteData == null || meshFilter == null)
		{
			return;
		}

		if (m_Mesh == null)
		{
			m_Mesh = new Mesh();
			m_Mesh.name = "AlriLixMesh";
			meshFilter.sharedMesh = m_Mesh;
		}

		m_Mesh.Clear();
		m_Mesh.vertices = spriteData.vertices ?? new Vector3[0];
		m_Mesh.uv = spriteData.uvs ?? new Vector2[0];
		m_Mesh.triangles = spriteData.indices ?? new int[0];
		m_Mesh.RecalculateBounds();
		UpdateColors();

		Renderer spriteRenderer = GetComponent<Renderer>();
		if (spriteRenderer != null && spriteData.material != null)
		{
			spriteRenderer.sharedMaterial = spriteData.material;
		}
	}

	protected void UpdateColors()
	{
		if (m_Mesh == null)
		{
			return;
		}
		Color[] colors = new Color[m_Mesh.vertices.Length];
		for (int i = 0; i < colors.Length; ++i)
		{
			colors[i] = m_Color;
		}
		m_Mesh.colors = colors;
	}

	#endregion
}
