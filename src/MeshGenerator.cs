/*
 * Builds a terrain strip mesh and a matching edge collider from a range of TerrainManager
 * keypoints. For each keypoint it samples the ease curve every vertexSegment units and once more
 * at the exact end. Each sample adds a top vertex on the curve and a bottom vertex meshHeight
 * below, with U equal to x divided by uvScale.x and V set to 0 on top and 1 at the bottom.
 * Neighbouring vertex pairs are joined by two triangles each, and the collider follows the top
 * edge lowered by colliderOffset. lastMesh marks which of TerrainManager's two generators drew
 * last, so the two take turns.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[RequireComponent(typeof(EdgeCollider2D))]
public class MeshGenerator : MonoBehaviour
{
    /// <summary>
    /// Set by each draw and cleared by TerrainManager when it hands out the other generator.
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
        meshRenderer.sortingLayerName = Constant.SORTING_LAYER_GAME;
        meshRenderer.sortingOrder = 0;
    }

    public void ChangeMat(Material newMat)
    {
        GetComponent<MeshRenderer>().material= newMat;
    }

    public void DrawMesh(int startIndex, int endIndex)
	{
        lastMesh = true;
        var meshHeight = Singleton<TerrainManager>.Instance.meshHeight;

        m_Triangles.Clear();
        m_Vertices.Clear();
        m_TexCoords.Clear();
        m_Points.Clear();
        for (int i = startIndex; i <= endIndex; i++) {
			var keypoint = Singleton<TerrainManager>.Instance.keypoints [i];
			var width = keypoint.width;
			var height = keypoint.height;

			var vertexSegment = keypoint.vertexSegment;
			// Example: width 10 with vertexSegment 3 gives samples at 0, 3, 6 and 9, plus the end
			// point at 10.
			var vertexCount = Mathf.CeilToInt (width / vertexSegment);

            var startX = keypoint.startPoint.x;
            var startY = keypoint.startPoint.y;

            var segmentX = 0f;
            var segmentY = 0f;

            for (int n = 0; n < vertexCount; n++)
            {
                segmentX = startX + n * vertexSegment;

				segmentY = Utilities.EaseCurve (keypoint.shape, startY, height, n, vertexCount);

                m_Vertices.Add(new Vector3(segmentX, segmentY, 0));		
				m_TexCoords.Add(new Vector2(segmentX / uvScale.x,0));

                m_Vertices.Add(new Vector3(segmentX, segmentY- meshHeight, 0));
                m_TexCoords.Add(new Vector2(segmentX / uvScale.x, 1));


                m_Points.Add(new Vector2(segmentX, segmentY- Singleton<TerrainManager>.Instance.colliderOffset));
            }

			// The closing sample at the exact end makes the strip cover the full width even when
			// it isn't a multiple of vertexSegment; neighbouring keypoints each add their own
			// edge, so joins repeat an x position.
			segmentX = startX + width;
			segmentY = Utilities.EaseCurve (keypoint.shape, startY, height, vertexCount, vertexCount);

            m_Vertices.Add(new Vector3(segmentX, segmentY, 0));
            m_TexCoords.Add(new Vector2(segmentX / uvScale.x, 0));


            m_Vertices.Add(new Vector3(segmentX, segmentY - meshHeight, 0));
            m_TexCoords.Add(new Vector2(segmentX / uvScale.x,1));               

            m_Points.Add(new Vector2(segmentX, segmentY-Singleton<TerrainManager>.Instance.colliderOffset));

            // Last Vertex cua doan Mesh nay
            Singleton<TerrainManager>.Instance.lastGenerateVertex= new Vector3(segmentX, segmentY, 0);
        }

        // Vertices come in top/bottom pairs (even indices on top), and each step joins pair i to
        // pair i+2; 6 vertices give i = 0 and 2, which makes 4 triangles, and their winding
        // decides which face shows.
        for (int i = 0; i < m_Vertices.Count - 3; i += 2)
        {
			m_Triangles.Add(i);
			m_Triangles.Add(i + 2);
			m_Triangles.Add(i + 1);

			m_Triangles.Add(i + 1);
			m_Triangles.Add(i + 2);
			m_Triangles.Add(i + 3);

		}


        MeshFilter meshFilter = GetComponent<MeshFilter>();

        Mesh mesh = meshFilter.mesh;
        // The mesh is cleared before new arrays are assigned, so the triangle indices are checked
        // against the new vertex list rather than the old one.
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
		// Collider points use the same sampled x positions as the top vertices.
		edgeCollider.points = m_Points.ToArray();
	}
}
