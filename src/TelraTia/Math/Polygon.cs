/*
 * Keeps an editable outline in m_Vertices, in local space, and rebuilds everything derived from it
 * in Refresh. Triangulate ear-clips the local x,y outline into m_TriangulationIndices and caches
 * world positions flattened onto m_ProjectedPlane. CreateMesh then builds a render mesh with
 * bounding-box UVs and passes it to CreateCollider. Editing vertices rebuilds nothing by itself,
 * so Refresh must follow. IsInside and GetRandomPoint read the cached triangulation and projected
 * positions, so they reflect the state at the last Refresh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.Math
{
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshCollider))]
	[ExecuteInEditMode]
	public class Polygon : MonoBehaviour {
		public	bool		m_Visible                   = false;
		public	bool		m_StretchUV                 = false;
		public	bool		m_InvertU                   = false;
		public	bool		m_InvertV                   = false;
		public	bool		m_HideHandles               = false;
		public	bool		m_DragAround                = false;
		public  bool        m_DisplayTriangulation      = false;
		public	Color		m_Color                     = Color.white;

		public	List<Vector3>	m_Vertices	    = new List<Vector3>() { new Vector3(1.0f,0.0f,0.0f), new Vector3(-0.5f,Mathf.Sqrt(3)/2.0f,0.0f), new Vector3(-0.5f,-Mathf.Sqrt(3)/2.0f,0.0f) };
		/// <summary>
		/// CreateMesh and ProjectVertices loop to this count instead of the list length, so it must
		/// match m_Vertices.Count whenever vertices are added or removed.
		/// </summary>
		public	int			m_VerticesCount	            = 3;
		public	PlaneType	m_ProjectedPlane             = PlaneType.XY;

		public bool Render
		{
			get{return m_Render;}
			set{
				// Only an off-to-on change rebuilds first, so an outline edited while hidden shows
				// up current; turning off, or assigning the same value, skips the rebuild.
				if(value && !m_Render)
				{
					Refresh();
				}
				Renderer component  = GetComponent<Renderer>();
				if(component != null)
				{
					component.enabled = value;
				}
				m_Render = value;
			}
		}

		public float Length
		{
			get
			{
				// Measures an open path in world space: the closing edge from the last vertex back
				// to the first is not counted. The default triangle at unit scale gives about
				// 3.464 (two sides of 1.732), not 5.196.
				float length 	= 0.0f;
				for(int j = 0; j < m_Vertices.Count-1; ++j)
				{
					length += Vector3.Distance( ToWorldSpaceVertice(j), ToWorldSpaceVertice(j+1) );
				}
				return length;
			}
		}
		public bool IsValid { get { return m_TriangulationIndices != null; } }


		void Awake()
		{
			Refresh();
		}

		// Update is called once per frame
		void Update () {
			
		}
			
		public	bool		m_Render 		                = false;
		public	bool		m_UseColliderDepth 	            = false;
		public	float		m_ColliderDepth 		        = 1.0f;

		int[]               m_TriangulationIndices          = null;
		Vector2[]			m_ProjectedVertices;

		public void SetVertice(int index, Vector2 vertice)
		{
			SetVertice(index, new Vector3(vertice.x,vertice.y,0) );
		}
		public void SetVertice(int index, Vector3 vertice)
		{
			// Out-of-range indices are ignored, z is always stored as 0, and nothing is rebuilt
			// until Refresh runs.
			if(index >= 0 && index < m_Vertices.Count)
			{
				m_Vertices[index]       = new Vector3(vertice.x,vertice.y,0);
			}
		}


		public void CreateMesh()
		{
			if(IsValid && m_Vertices.Count >= 3)
			{
				MeshFilter component  = GetComponent<MeshFilter>();
				Mesh mesh   = component.sharedMesh;
				// create or reuse sharedMesh
				if(mesh != null && GetInstanceID().ToString() == mesh.name)
				{
					// The mesh is reused only when its name is this component's instance ID, that
					// is, a mesh this component created. Any other mesh, such as one inherited by
					// a copied object with a new instance ID, is left intact and a new one is
					// made.
					mesh.Clear();
				}
				else
				{
					mesh            = new Mesh();
					mesh.name       = GetInstanceID().ToString();
				}

				// sample boundaries
				Vector2[] uvs = new Vector2[m_VerticesCount];
				Vector2 A = new Vector2( float.MaxValue, float.MaxValue);
				Vector2 C = new Vector2( float.MinValue, float.MinValue);
				for ( int i = 0; i < m_VerticesCount; ++i )
				{
					if ( m_Vertices[i].x < A.x ) A.x = m_Vertices[i].x;
					if ( m_Vertices[i].y < A.y ) A.y = m_Vertices[i].y;
					if ( m_Vertices[i].x > C.x ) C.x = m_Vertices[i].x;
					if ( m_Vertices[i].y > C.y ) C.y = m_Vertices[i].y;
				}

				for(int i = 0; i < m_VerticesCount; ++i)
				{
					float w         = C.x - A.x;
					float h         = C.y - A.y;
					// Without stretch, both axes divide by the shorter box side, which keeps
					// texels square: a 4 by 2 box gives u in 0..2 and v in 0..1, while stretch
					// maps both to 0..1. A zero width or height yields non-finite UVs.
					float u         = (m_Vertices[i].x - A.x)/( m_StretchUV ? w : Mathf.Min(w,h));
					float v         = (m_Vertices[i].y - A.y)/( m_StretchUV ? h : Mathf.Min(w,h));

					uvs[i]          = new Vector2( m_InvertU ? 1.0f-u : u , m_InvertV ? 1.0f-v : v );
				}

				// create mesh info
				mesh.vertices 	= m_Vertices.ToArray();
				mesh.uv 		= uvs;
				mesh.triangles 	= m_TriangulationIndices;

				// apply and store
				mesh.RecalculateBounds();
				mesh.RecalculateNormals();
				component.sharedMesh        = mesh;

				CreateCollider(mesh);
				GetComponent<Renderer>().enabled = m_Render;
			}

		}

		void CreateCollider(Mesh mesh)
		{
			// Without collider depth, the render mesh passed in is used as is; with it, a separate
			// mesh named by GetMeshColliderName is reused or created under the same ownership
			// rule.
			MeshCollider component      = (MeshCollider) GetComponent<Collider>();
			// if the collider depth is used we create the mesh depth using code and not the mesh collider properties tha has a wrong depth direction
			if(m_UseColliderDepth)
			{
				mesh                    = component.sharedMesh;
				if(mesh != null && GetMeshColliderName() == mesh.name)
				{
					mesh.Clear();
				}
				else
				{
					mesh                    = new Mesh();
					mesh.name               = GetMeshColliderName();
				}

				List<Vector3>    vertices   = new List<Vector3>();
				// triangles vertices
				List<int> indices   = new List<int>(m_TriangulationIndices);

				// copy reserved vertices
				for(int j = indices.Count-1; j >= 0; --j)
				{
					// Appends every cap triangle reversed and shifted onto the second vertex set,
					// so the far cap faces the other way; j starts at the original last index, so
					// newly appended entries are never revisited.
					indices.Add(indices[j] + m_Vertices.Count);
				}

				// build vertices copy
				for(int j = 0; j < m_Vertices.Count; ++j)
				{
					vertices.Add( m_Vertices[j] - new Vector3(0.0f,0.0f, m_ColliderDepth/2.0f ) );
				}

				for(int j = 0; j < m_Vertices.Count; ++j)
				{
					vertices.Add( m_Vertices[j] + new Vector3(0.0f,0.0f, m_ColliderDepth/2.0f ) );
				}

				for(int j = 0; j < m_Vertices.Count; ++j)
				{
					// Each edge j to j+1 becomes a two-triangle quad between the caps at z minus
					// and plus half the depth, and (j+1) % n closes the wall; for n=3 the last
					// quad is 2,5,3 and 2,3,0.
					indices.Add((j)% m_Vertices.Count );
					indices.Add((j)% m_Vertices.Count+ m_Vertices.Count);
					indices.Add((j+1)% m_Vertices.Count+m_Vertices.Count);

					indices.Add((j)% m_Vertices.Count);
					indices.Add((j+1)% m_Vertices.Count+m_Vertices.Count);
					indices.Add((j+1)% m_Vertices.Count);
				}

				mesh.vertices 	= vertices.ToArray();
				mesh.triangles 	= indices.ToArray();

				// apply and store
				mesh.RecalculateBounds();
				mesh.RecalculateNormals();
			}

			// store the mesh and force the true shared instancing by reseting the mesh pointer
			component.sharedMesh        = null;
			component.sharedMesh        = mesh;
		}


		string GetMeshColliderName()
		{
			return GetInstanceID().ToString()+" (Collider)";
		}

		public void Refresh()
		{
			this.Triangulate();
			
			CreateMesh();
		}

		public void Triangulate()
		{
			// get vertices on projected plane
			ProjectVertices();

			// clean up data
			if(m_TriangulationIndices!=null)
				m_TriangulationIndices = null;

			// Triangulates local x,y rather than the projected coordinates, so the indices line up
			// with the local vertices the mesh uses. The result is null for fewer than three
			// vertices or when no ear can be found, which makes IsValid false.
			Vector2[] vertices = new Vector2[m_Vertices.Count];
			for(int j = 0; j < m_Vertices.Count; ++j)
			{
				vertices[j] = new Vector2( m_Vertices[j].x, m_Vertices[j].y );
			}

			m_TriangulationIndices = Triangulate(vertices);

		}

		public Vector2	ToVector2(Vector3 vertice)
		{
			return Plane.ToVector2(vertice, m_ProjectedPlane);
		}

		void ProjectVertices()
		{
			if(m_ProjectedVertices != null)
			{
				m_ProjectedVertices = null;
			}

			m_ProjectedVertices = new Vector2[m_VerticesCount];

			for(int j = 0; j < m_VerticesCount ; ++j)
			{
				m_ProjectedVertices[j] = ToVector2(ToWorldSpaceVertice(m_Vertices[j]));
			}

		}

		public Vector3[] GetWorldSpaceVertices()
		{
			Vector3[] worldVertices = new Vector3[m_Vertices.Count];
			for(int j = 0; j < m_Vertices.Count; ++j)
			{
				worldVertices[j] = ToWorldSpaceVertice(j);
			}
			return worldVertices;
		}

		public Vector3 ToWorldSpaceVertice(int index)
		{
			return ToWorldSpaceVertice(m_Vertices[index]);
		}
		public Vector3 ToWorldSpaceVertice(Vector3 vertice)
		{
			return this.transform.TransformPoint(vertice);
		}

		public Vector3 ToLocalSpaceVertice(Vector3 vertice)
		{
			return this.transform.InverseTransformPoint(vertice);
		}

		void OnDrawGizmos()
		{
			if(m_Visible)
			{
				if(m_DisplayTriangulation)
				{
					if(m_TriangulationIndices != null)
					{
						for(int j = 0; j < m_TriangulationIndices.Length; j+=3)
						{
							Vector3 v1 		    = ToWorldSpaceVertice(m_TriangulationIndices[j]);
							Vector3 v2 		    = ToWorldSpaceVertice(m_TriangulationIndices[j+1]);
							Vector3 v3 		    = ToWorldSpaceVertice(m_TriangulationIndices[j+2]);
							Gizmos.color    = new Color(m_Color.r,m_Color.g,m_Color.b,0.2f);

							Gizmos.DrawLine( v1 , v2);
							Gizmos.DrawLine( v2 , v3);
							Gizmos.DrawLine( v1 , v3);
						}
					}
				}

				for(int j = 0; j < m_Vertices.Count-1; ++j)
				{
					Gizmos.color    = m_Color;
					Gizmos.DrawLine( ToWorldSpaceVertice(j) , ToWorldSpaceVertice(j+1));
				}
				Gizmos.color    = m_Color;
				Gizmos.DrawLine( ToWorldSpaceVertice(0) , ToWorldSpaceVertice(m_Vertices.Count-1));
			}
		}

		public bool IsInside(Vector3 position)
		{
			bool isInside           = false;

			Vector2 realLocation    = ToVector2(position);

			// if the hit is inside of all triangles, then it is inside the complexe polygon!
			for(int j = 0; j < m_TriangulationIndices.Length && !isInside; j+=3)
			{
				Vector2 A 		    = ToVector2(ToWorldSpaceVertice(m_TriangulationIndices[j]));
				Vector2 B 		    = ToVector2(ToWorldSpaceVertice(m_TriangulationIndices[j+1]));
				Vector2 C 		    = ToVector2(ToWorldSpaceVertice(m_TriangulationIndices[j+2]));

				// The query and every triangle are flattened onto m_ProjectedPlane, so distance
				// along the plane normal is ignored. The point is inside if any triangle contains
				// it, edges included, and the loop stops at that triangle. Passing C, B, A undoes
				// the Reverse in Triangulate and restores the order Snip accepted. Requires
				// IsValid, since the list is read without a null check.
				isInside            = Triangle.IsInside( C, B ,A , realLocation );
			}

			return isInside;
		}

		public Vector2 GetRandomPoint()
		{
			return GetRandomPoint(m_ProjectedVertices, m_TriangulationIndices);
		}

		public static Vector3[] GenerateUnitCircle(int verticesCount)
		{
			Vector3[] vertices  = new Vector3[verticesCount];
			float precision     = Mathf.PI*2/verticesCount;
			for(int j = 0; j < verticesCount; ++j)
			{
				vertices[j]     = new Vector3(Mathf.Cos(j*precision), Mathf.Sin(j*precision), 0.0f);
			}
			return vertices;
		}

		public static Vector2 GetRandomPoint(Vector2[] vertices, int[] triangulationIndices)
		{
			Vector2 point   = new Vector2(float.NaN,float.NaN);
			if(triangulationIndices != null)
			{
				int triangleCount   = triangulationIndices.Length/3;
				// Integer Random.Range excludes the upper bound, so with 5 triangles the offset is
				// 0, 3, ..., 12, and each triangle is equally likely whatever its area. NaN in
				// both components means there was no triangulation.
				int triangle        = Random.Range(0,triangleCount)*3;

				point               = Triangle.GetRandomPoint( vertices[triangulationIndices[triangle]], vertices[triangulationIndices[triangle+1]], vertices[triangulationIndices[triangle+2]]);
			}
			return point;
		}

		/// <summary>
		/// Ear clipping: V lists the vertices still in the polygon, and each pass tests corner v
		/// between u and w. An accepted ear is emitted and v is removed from V. A simple n-gon
		/// yields n-2 triangles, so a square gives 6 indices.
		/// </summary>
		public static int[] Triangulate(Vector2[] vertices) {
			List<int> indices = new List<int>();
			
			int n           = vertices.Length;
			
			if (n < 3)
				return null;
			
			int[] V         = new int[n];
			
			// A positive shoelace area means counter-clockwise; otherwise V walks the vertices
			// backwards, so Snip always sees counter-clockwise order.
			if (ComputeArea(vertices) > 0) {
				for (var v = 0; v < n; v++)
					V[v] = v;
			} else {
				for (var v = 0; v < n; v++)
					V[v] = (n - 1) - v;
			}
			
			int nv          = n;
			int count       = 2 * nv;
			
			int m           = 0;
			
			for (int v = nv-1; nv > 2; ) {
				// Two full sweeps without cutting an ear mean none exists, as with a
				// self-intersecting outline, and the whole result becomes null rather than a
				// partial list.
				if ((count--) <= 0)
					return null;
				
				int u = v;
				if (nv <= u)
					u = 0;
				v = u + 1;
				if (nv <= v)
					v = 0;
				
				int w = v + 1;
				if (nv <= w)
					w = 0;
				
				if (Snip(vertices, u, v, w, nv, V)) {
					int a, b, c, s, t;

					a           = V[u];
					b           = V[v];
					c           = V[w];

					indices.Add(a);
					indices.Add(b);
					indices.Add(c);

					m++;

					// The braces after this loop are a plain block, so nv drops once per ear after
					// v is shifted out, and count resets for the smaller polygon.
					for (s=v,t=v+1;t<nv;s++,t++) V[s] = V[t]; {
						nv--;
					}
					count       = 2 * nv;
				}
			}
			// Reversing turns each counter-clockwise ear into clockwise order, which Unity treats
			// as front-facing.
			indices.Reverse();
			return indices.ToArray();
		}
		
		static float ComputeArea(Vector2[] vertices) {
			int n       = vertices.Length;
			float A     = 0.0f;
			for (int p = n - 1, q = 0; q < n; p = q++) {
				Vector2 pval    = vertices[p];
				Vector2 qval    = vertices[q];

				A               += pval.x * qval.y - qval.x * pval.y;
			}
			return (A * 0.5f);
		}
		
		static bool Snip(Vector2[] vertices, int u, int v, int w, int n, int[] V) {
			int p;
			
			Vector2 A           = vertices[V[u]];
			Vector2 B           = vertices[V[v]];
			Vector2 C           = vertices[V[w]];

			// Rejects reflex or collinear corners: the cross product of AB and AC must not fall
			// below Mathf.Epsilon, the smallest positive float. Any remaining vertex inside or on
			// the candidate triangle also blocks the cut.
			if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
				return false;

			for (p = 0; p < n; p++) {
				if ((p == u) || (p == v) || (p == w))
					continue;

				Vector2 P       = vertices[V[p]];

				if (Triangle.IsInside(A,B,C,P))
					return false;
			}
			return true;
		}
	}
}
