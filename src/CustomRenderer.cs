/*
 * Builds a 2D terrain strip from the keypoints of the sibling CustomMesh. DrawMesh samples each
 * keypoint's curve into columns of a top and a bottom vertex, joins neighbouring columns into
 * quads, and writes the result into the shared mesh. It then copies the sampled surface, lowered
 * by groundOffset, into an EdgeCollider2D. GetTerrainHeight evaluates the same curve at a single
 * world x.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CustomMesh), typeof(MeshFilter), typeof(MeshRenderer))]
public class CustomRenderer : MonoBehaviour
{
    CustomMesh customMesh;
    public Vector2 uvScale = new Vector2(1, 1);
    public float meshHeight = 5;

    public float groundOffset = 0.5f;

    private List<Vector3> m_Vertices = new List<Vector3>();
    private List<int> m_Triangles = new List<int>();
    private List<Vector2> m_TexCoords = new List<Vector2>();
    private List<Vector2> m_Points = new List<Vector2>();

    public void DrawMesh()
    {
        customMesh = GetComponent<CustomMesh>();

        // An empty sequence returns before anything is cleared, so the previous mesh and collider
        // stay as they were.
        if (customMesh.sequence.keypoints.Count == 0) return;

        CustomSequence sequence = customMesh.sequence;

        m_Triangles.Clear();
        m_Vertices.Clear();
        m_TexCoords.Clear();
        m_Points.Clear();

        // Each keypoint is a point where the shape changes
        for (int i = 0; i < customMesh.sequence.keypoints.Count; i++)
        {

            Keypoint key = sequence.keypoints[i];
            float keyWidth = key.width;
            float keyHeight = key.height;
            float vertexSegment = key.vertexSegment;

            // Example: width 1 and vertexSegment 0.3 give ceil(3.33) = 4 columns, at offsets 0,
            // 0.3, 0.6 and 0.9. The closing column below adds the exact end at 1. Each keypoint
            // therefore adds numSegments + 1 vertex pairs.
            int numSegments = Mathf.CeilToInt(keyWidth / vertexSegment);

            float startX = key.startPoint.x;
            float startY = key.startPoint.y;

            float segmentX = 0, segmentY = 0;

            // Each segment is a small piece of the keypoint, responsible for edges interpolation
            for (int s = 0; s < numSegments; s++)
            {
                segmentX = startX + s * vertexSegment;
                segmentY = Utilities.EaseCurve(key.shape, startY, keyHeight, s, numSegments);
                //Add top vertex
                m_Vertices.Add(new Vector3(segmentX, segmentY, 0f));
                // u grows with world x, so the texture repeats every uvScale.x units. v is 0 on
                // the surface and 1 at the bottom edge.
                m_TexCoords.Add(new Vector2(segmentX / uvScale.x, 0f));

                //Add bot vertex
                m_Vertices.Add(new Vector3(segmentX, segmentY - meshHeight, 0f));
                m_TexCoords.Add(new Vector2(segmentX / uvScale.x, 1));

                m_Points.Add(new Vector2(segmentX, segmentY - groundOffset));
            }
            // The last column is placed at startX + keyWidth rather than at a multiple of
            // vertexSegment, so the strip ends exactly at the keypoint's width even when the width
            // does not divide evenly.
            segmentX = startX + keyWidth;
            segmentY = Utilities.EaseCurve(key.shape, startY, keyHeight, numSegments, numSegments);

            m_Vertices.Add(new Vector3(segmentX, segmentY, 0));
            m_TexCoords.Add(new Vector2(segmentX / uvScale.x, 0f));
            m_Vertices.Add(new Vector3(segmentX, segmentY - meshHeight, 0));
            m_TexCoords.Add(new Vector2(segmentX / uvScale.x, 1));

            m_Points.Add(new Vector2(segmentX, segmentY - groundOffset));
        }

        //Add triangles
        for (int i = 0; i < m_Vertices.Count - 3; i += 2)
        {
            // Order i, i+2, i+1 runs top-left, top-right, bottom-left, which is clockwise when
            // seen from negative z. Unity treats that winding as the front face.
            m_Triangles.Add(i);
            m_Triangles.Add(i + 2);
            m_Triangles.Add(i + 1);
            m_Triangles.Add(i + 1);
            m_Triangles.Add(i + 2);
            m_Triangles.Add(i + 3);
        }

        MeshFilter meshFilter = GetComponent<MeshFilter>();
        // sharedMesh is modified in place, so every object using this mesh asset sees the change.
        Mesh mesh = meshFilter.sharedMesh;
        mesh.Clear();
        mesh.vertices = m_Vertices.ToArray();
        mesh.triangles = m_Triangles.ToArray();
        mesh.uv = m_TexCoords.ToArray();
        mesh.RecalculateNormals();

        GenerateMeshCollider();
    }

    private void GenerateMeshCollider()
    {
        EdgeCollider2D edge = GetComponent<EdgeCollider2D>();
        // The collider's points are replaced with the lowered surface samples in left-to-right
        // order.
        edge.points = m_Points.ToArray();
    }

    //Keypoints

    public float GetTerrainHeight(Keypoint keypoint, float position)
    {
        // A zero-width keypoint returns 0 without evaluating the curve.
        if (keypoint.width == 0)
            return 0;

        // start is x - width, so the offset runs from 0 at the keypoint's left edge to width at
        // its right edge. Example: x 10, width 4, position 7 gives offset 3 of 4.
        return Utilities.EaseCurve(keypoint.shape, keypoint.startPoint.y, keypoint.height, position - keypoint.start, keypoint.width);
    }
}
