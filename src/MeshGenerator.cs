using UnityEngine;

/// <summary>
/// Builds one strip of ground mesh, plus a matching edge collider, across a range of keypoints.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[RequireComponent(typeof(EdgeCollider2D))]
public class MeshGenerator : MonoBehaviour
{
    /// <summary>
    /// Set by the generator that drew most recently. TerrainManager uses it to alternate between
    /// its two generators.
    /// </summary>
    public bool lastMesh;
    public Vector2 uvScale = new Vector2(1f, 1f);

    private System.Collections.Generic.List<Vector3> m_Vertices = new System.Collections.Generic.List<Vector3>();
    private System.Collections.Generic.List<int> m_Triangles = new System.Collections.Generic.List<int>();
    private System.Collections.Generic.List<Vector2> m_TexCoords = new System.Collections.Generic.List<Vector2>();
    private System.Collections.Generic.List<Vector2> m_Points = new System.Collections.Generic.List<Vector2>();

    void Start()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        meshRenderer.sortingLayerName = "Game";
        meshRenderer.sortingOrder = 0;
    }

    public void ChangeMat(Material newMat)
    {
        GetComponent<MeshRenderer>().material= newMat;
    }

    public void DrawMesh(int startIndex, int endIndex)
	{
        lastMesh = true;
        var meshMinY = Singleton<TerrainManager>.Instance.meshHeight;

        m_Triangles.Clear();
        m_Vertices.Clear();
        m_TexCoords.Clear();
        m_Points.Clear();
        for (int i = startIndex; i <= endIndex; i++) {
			var keypoint = Singleton<TerrainManager>.Instance.keypoints [i];
			var finalX = keypoint.width;
			var finalY = keypoint.height;

			var vertexSegment = keypoint.vertexSegment;
			// Samples every vertexSegment units. For example, width 10 with segment 3 gives 4
			// samples at 0, 3, 6 and 9, and the end sample at 10 is added below. vertexSegment
			// must be positive.
			var vertexCount = Mathf.CeilToInt (finalX / vertexSegment);

            var currentX = keypoint.startPoint.x;
            var currentY = keypoint.startPoint.y;

            var secondCurrentX = 0f;
            var secondCurrentY = 0f;
            var beforeCurrentY = 0f;

            for (int n = 0; n < vertexCount; n++)
            {
                secondCurrentX = currentX + n * vertexSegment;

				secondCurrentY = Utilities.EaseCurve (keypoint.shape, currentY, finalY, n, vertexCount);

                beforeCurrentY = secondCurrentY;

                // Each sample adds a top vertex (v = 0) and a bottom vertex meshHeight below it (v
                // = 1). Top and bottom pairs are what the triangle loop relies on.
                m_Vertices.Add(new Vector3(secondCurrentX, secondCurrentY, 0));		
				m_TexCoords.Add(new Vector2(secondCurrentX / uvScale.x,0));

                m_Vertices.Add(new Vector3(secondCurrentX, secondCurrentY- meshMinY, 0));
                m_TexCoords.Add(new Vector2(secondCurrentX / uvScale.x, 1));


                m_Points.Add(new Vector2(secondCurrentX, beforeCurrentY- Singleton<TerrainManager>.Instance.colliderOffset));
            }

			// Forces a sample at the exact end so neighbouring keypoints meet even when width is
			// not a multiple of vertexSegment. The next keypoint's first sample shares this x,
			// giving a zero-width quad.
			secondCurrentX = currentX + finalX;
			secondCurrentY = Utilities.EaseCurve (keypoint.shape, currentY, finalY, vertexCount, vertexCount);

            m_Vertices.Add(new Vector3(secondCurrentX, secondCurrentY, 0));
            m_TexCoords.Add(new Vector2(secondCurrentX / uvScale.x, 0));


            m_Vertices.Add(new Vector3(secondCurrentX, secondCurrentY - meshMinY, 0));
            m_TexCoords.Add(new Vector2(secondCurrentX / uvScale.x,1));               

            m_Points.Add(new Vector2(secondCurrentX, secondCurrentY-Singleton<TerrainManager>.Instance.colliderOffset));

            // Last Vertex cua doan Mesh nay
            Singleton<TerrainManager>.Instance.lastGenerateVertex= new Vector3(secondCurrentX, secondCurrentY, 0);
        }

		int m_VertLength = m_Vertices.Count;
        // Each step of 2 joins pair (i, i+1) to pair (i+2, i+3) with two triangles. Stopping at
        // Count - 3 keeps i+3 in range.
        for (int i = 0; i < m_VertLength - 3; i += 2)
        {
			m_Triangles.Add(i);
			m_Triangles.Add(i + 2);
			m_Triangles.Add(i + 1);

			m_Triangles.Add(i + 1);
			m_Triangles.Add(i + 2);
			m_Triangles.Add(i + 3);

		}


        MeshFilter meshFilter = GetComponent<MeshFilter>();

        // Cleared first so the old triangle indices never refer past the new, possibly shorter,
        // vertex array.
        Mesh mesh = meshFilter.mesh;
        mesh.Clear();

        mesh.vertices = m_Vertices.ToArray();		
		mesh.triangles = m_Triangles.ToArray();
		mesh.uv = m_TexCoords.ToArray();
		mesh.RecalculateNormals();

		GenerateMeshCollider();
	}

	void GenerateMeshCollider()
	{
		EdgeCollider2D edgeCollider = GetComponent <EdgeCollider2D>();		
		edgeCollider.points = m_Points.ToArray();
	}
}
