/*
 * Holds the terrain sequence that the renderer draws from, and edits its keypoint list. The list
 * is created on the first add. A MeshFilter and MeshRenderer are required on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CustomMesh : MonoBehaviour
{
    public CustomSequence sequence;
    public Vector2 uvScale = new Vector2(1, 1);

    private List<UnityEngine.Vector3> m_Vertices = new List<UnityEngine.Vector3>();
    private List<int> m_Triangles = new List<int>();
    private List<UnityEngine.Vector2> m_TexCoords = new List<UnityEngine.Vector2>();
    private List<UnityEngine.Vector2> m_Points = new List<UnityEngine.Vector2>();

    public void AddKeypoint(Keypoint key)
    {
        // A sequence deserialized or built without a list gets one here, so adding works before
        // any keypoint exists.
        if (sequence.keypoints == null)
        {
            sequence.keypoints = new List<Keypoint>();
        }

        sequence.keypoints.Add(key);
    }

    public void DeleteKeypoint(int i)
    {
        // i must be a valid index. The element found there is removed by reference, so if the same
        // instance also sits at a lower index, that earlier entry goes instead.
        sequence.keypoints.Remove(sequence.keypoints[i]);
    }

}
