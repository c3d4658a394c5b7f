/*
 * Draws a line as a strip mesh whose position, width and color are set per point. SetVertexCount
 * sizes the point list along with the vertex, UV, color and index arrays, and the setters edit
 * LinePoint entries. LateUpdate rebuilds the mesh from those points every frame, and each point
 * owns two vertices. Call SetVertexCount or SetPositions before the per-index setters, which
 * ignore indices out of range.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CustomLine : MonoBehaviour
{
    Mesh m_Mesh;
    /// <summary>
    /// Per-point data: vertices 2i and 2i+1 are built from point i.
    /// </summary>
    List<LinePoint> m_Points;
    private Vector3[] m_Vertices;
    private Vector2[] m_Texcoords;
    private int[] m_Triangles;
    private Color[] m_Colors;

    /// <summary>
    /// u is x divided by this value, so larger values stretch the texture along x.
    /// </summary>
    public Vector2 uvScale = new Vector2(1f, 1f);

    // Use this for initialization
    void Awake()
    {
        // SetVertexCount may already have run this on an inactive object; keep its points.
        if (m_Points != null)
        {
            return;
        }

        m_Mesh = new Mesh();
        m_Points = new List<LinePoint>();
        GetComponent<MeshFilter>().sharedMesh = m_Mesh;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        UpdateLine();
    }

    void UpdateLine()
    {
        // With no points the mesh is left as SetVertexCount built it.
        if (m_Points.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < m_Points.Count; i++)
        {
            LinePoint point = m_Points[i];
            Vector3 position = point.position;
            Vector2 dirVector = Vector3.zero;
            if (i < m_Points.Count - 1)
            {
                dirVector = m_Points[i + 1].position - m_Points[i].position;
            }
            else if (i > 0)
            {
                dirVector = m_Points[i].position - m_Points[i - 1].position;
            }

            Vector3 normVector = Vector3.left;
            normVector.Normalize();

            // The second vertex sits width units toward -x from the point. For example, point
            // (3,1,0) with width 0.5 gives (2.5,1,0).
            Vector3 newPoint = position + point.width * normVector;

            //update
            m_Vertices[2 * i] = position;
            m_Vertices[2 * i + 1] = newPoint;

            m_Colors[2 * i] = m_Colors[2 * i + 1] = point.color;

            // u follows x divided by uvScale.x, so x 5 with a scale of 2 gives 2.5. v is 0 on the
            // point edge and 1 on the offset edge.
            m_Texcoords[2 * i] = new Vector2(position.x / uvScale.x, 0);
            m_Texcoords[2 * i + 1] = new Vector2(newPoint.x / uvScale.x, 1f);
        }

        m_Mesh.vertices = m_Vertices;
        m_Mesh.uv = m_Texcoords;
        m_Mesh.colors = m_Colors;
        m_Mesh.triangles = m_Triangles;
        m_Mesh.RecalculateNormals();
    }

    public void SetPositions(List<Vector3> list)
    {
        // SetVertexCount replaces every LinePoint, which resets widths to 1 and colors to white.
        // Set widths and colors after this call.
        SetVertexCount(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            m_Points[i].position = list[i];
        }
    }

    public void SetVertexCount(int count)
    {
        // Awake has not run yet, as happens on an inactive object, so the mesh and the list are
        // created here.
        if (m_Points == null)
        {
            Awake();
        }
        m_Points.Clear();
        for (int i = 0; i < count; i++)
        {
            m_Points.Add(new LinePoint());
        }

        //Init value
        m_Vertices = new Vector3[2 * count];
        m_Texcoords = new Vector2[2 * count];
        m_Colors = new Color[2 * count];
        // One quad of two triangles joins each neighbouring pair of points, so 4 points give 3
        // quads and 18 indices; fewer than 2 points give none.
        m_Triangles = new int[Mathf.Max(count - 1, 0) * 6];

        int cnt = 0;
        // Each step writes the quad between two neighbouring points. Vertices i and i+1 belong to
        // one point and i+2 and i+3 to the next, forming triangles (i, i+2, i+1) and (i+1, i+2,
        // i+3).
        for (int i = 0; i < 2 * count - 3; i += 2)
        {
            m_Triangles[cnt++] = i;
            m_Triangles[cnt++] = i + 2;
            m_Triangles[cnt++] = i + 1;
            m_Triangles[cnt++] = i + 1;
            m_Triangles[cnt++] = i + 2;
            m_Triangles[cnt++] = i + 3;
        }

        m_Mesh.vertices = m_Vertices;
        m_Mesh.colors = m_Colors;
        m_Mesh.uv = m_Texcoords;
        m_Mesh.triangles = m_Triangles;
    }

    public void SetPosition(int index, Vector3 position)
    {
        if (index < 0 || index >= m_Points.Count)
        {
            return;
        }

        m_Points[index].position = position;
    }

    public Vector3 GetPosition(int index)
    {
        if (index < 0 || index >= m_Points.Count)
        {
            return Vector3.zero;
        }

        return m_Points[index].position;
    }

    public void SetWidth(int index, float width)
    {
        if (index < 0 || index >= m_Points.Count)
        {
            return;
        }

        m_Points[index].width = width;
    }

    public void SetColor(int index, Color color)
    {
        if (index < 0 || index >= m_Points.Count)
        {
            return;
        }

        m_Points[index].color = color;
    }

    public void SetWidth(float width)
    {
        SetWidth(width, width);
    }

    public void SetWidth(float startWidth, float endWidth)
    {
        for (int i = 0; i < m_Points.Count; i++)
        {
            // Point i gets start + (end - start) * i / (n - 1). For 5 points from 1 to 0 that
            // gives 1, 0.75, 0.5, 0.25, 0. A single point gets the start width.
            m_Points[i].width = Mathf.Lerp(startWidth, endWidth, (float)i / Mathf.Max(m_Points.Count - 1, 1));
        }
    }

    public void SetColor(Color startColor, Color EndColor)
    {
        for (int i = 0; i < m_Points.Count; i++)
        {
            // Uses the same spacing as SetWidth, running from startColor at the first point to
            // EndColor at the last.
            m_Points[i].color = Color.Lerp(startColor, EndColor, (float)i / Mathf.Max(m_Points.Count - 1, 1));
        }
    }
}

/// <summary>
/// Values UpdateLine reads for one point. New points start at the origin with width 1 and white.
/// </summary>
public class LinePoint
{
    public Vector3 position = Vector3.zero;
    public float width = 1f;
    public Color color = Color.white;
}
