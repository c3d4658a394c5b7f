/*
 * Streams endless terrain as a singleton. It keeps a KeypointGenerator filled with randomly chosen
 * custom sequences, adding one whenever the camera nears the end of the queued terrain. When the
 * camera approaches lastGenerateVertex, it draws the next batch of undrawn keypoints, up to 21 of
 * them, on whichever of its two MeshGenerators did not draw last. m_LastUsedKeypointIndex tracks
 * the last drawn keypoint; when it passes 100, or a new sequence would not fit, the queue is
 * compacted so that keypoint moves to index 0. Static helpers find the keypoint under an x
 * position and derive terrain height, slope, normal and angle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerrainManager : Singleton<TerrainManager> {
    [Header("Mesh Renderer")]
    public MeshGenerator meshGenerator1;
    public MeshGenerator meshGenerator2;

    [HideInInspector]
    public Vector3 lastGenerateVertex;

    public Vector2 keypointOrigin = Vector2.zero;
    [Header("Custom Sequence")]
    public List<CustomSequence> customSequences;

    [HideInInspector]
    public KeypointGenerator keypoints;
    [HideInInspector]
    int m_LastUsedKeypointIndex = 0;

    [Header("Terrain Settings")]
    public float meshHeight = 10.0f;
    public float colliderOffset = 0.5f;
    public float spawnTerrainAheadOffset = 5f;

    public float spawnCustomSequenceAheadOffset = 50f;
    /// <summary>
    /// x where the queued terrain ends; the next sequence is added once the camera's look-ahead
    /// comes within spawnCustomSequenceAheadOffset of it.
    /// </summary>
    private float m_NextSequenceInsertPosition = 0;
    private int m_SequenceCount = 0;

	#region privates

    public int LastUsedKeypointIndex
    {
        get
        {
            return m_LastUsedKeypointIndex;
        }
        set
        {
            m_LastUsedKeypointIndex = value;
        }
    }

    void Awake()
    {
        Debug.Log("Awake " + this.gameObject.name);
        keypoints = new KeypointGenerator(keypointOrigin);
        LastUsedKeypointIndex = 0;
        Initialize();
    }

    public MeshGenerator GetFreeMeshGenerator()
    {
        // Hands out the generator that did not draw last and clears the other's flag; for example,
        // if generator 2 drew last, generator 1 is returned, and its DrawMesh then sets its own
        // flag.
        if (meshGenerator2.lastMesh)
        {
            meshGenerator2.lastMesh = false;
            return meshGenerator1;
        }
        else
        {
            meshGenerator1.lastMesh = false;
            return meshGenerator2;
        }        
    }

    public void Initialize()
    {
        Debug.Log("Initialize");
        keypoints.Reset();
        // Starting at -1 makes the first draw begin at index 0.
        LastUsedKeypointIndex = -1;
        m_SequenceCount = 0;
        m_NextSequenceInsertPosition = keypoints.LastUsedPosition.x;
        InsertCustomSequence();
    }

    public void ChangeMaterial(Material newMat)
    {
        meshGenerator1.ChangeMat(newMat);
        meshGenerator2.ChangeMat(newMat);
    }

    void Update ()
	{
        if (!Singleton<GameManager>.Instance.InGamePlay())
        {
            return;
        }

		// Both checks below look ahead to camera x + 10.
		var cameraPosition = Singleton<CameraManager>.Instance.transform.position;

        //Insert Custom Sequence
        if (cameraPosition.x + 10 > m_NextSequenceInsertPosition - spawnCustomSequenceAheadOffset)
        {
            InsertCustomSequence();
        }

        //Auto Spawn
        cameraPosition = Singleton<CameraManager>.Instance.transform.position;
        // Example: with lastGenerateVertex.x at 100 and an offset of 5, drawing starts once the
        // camera reaches x 85.
        if ((cameraPosition.x+10) >= lastGenerateVertex.x - spawnTerrainAheadOffset)
        {
            if (LastUsedKeypointIndex > 100)
            {
                // Reset keypoint queue
                keypoints.ResetToIndex(LastUsedKeypointIndex);
                // Set lastUsedKeypoint to 0
                LastUsedKeypointIndex = 0;
            }

            int begin= m_LastUsedKeypointIndex+1;
            // The range is begin..begin+20, clamped to the last queued index; for example, begin 5
            // with EndIndex 12 gives end 12.
            int end = begin+20 >= keypoints.EndIndex ? keypoints.EndIndex : begin+20;
            DrawMesh(begin, end);
        }
    }

    public void DrawNextMesh()
    {
        int begin = m_LastUsedKeypointIndex + 1;
        int end = begin + 20 >= keypoints.EndIndex ? keypoints.EndIndex : begin + 20;
        DrawMesh(begin, end);
    }

    private void DrawMesh(int startIndex, int endIndex)
    {
        Debug.Log("DrawMesh " + startIndex + " " + endIndex);
        // A range whose begin is not below its end draws nothing and keeps the last-used index, so
        // a lone undrawn keypoint waits until more are queued.
        if (startIndex >= endIndex)
        {
            return;
        }

        var meshGenerator = GetFreeMeshGenerator();
        // Draw Mesh for SubKeypointQueue
        meshGenerator.DrawMesh(startIndex, endIndex);

        // Update lastUsedKeypointQueue
        m_LastUsedKeypointIndex = endIndex;
    }

	void InsertKeypoints (ref Keypoint[] keypointList, bool spawnImmediate = false)
	{
		var indexBefore = m_LastUsedKeypointIndex;
        var indexAfter = keypoints.Add (ref keypointList);
        if (!spawnImmediate)
        {
            return;
        }
        // An immediate draw starts at the last drawn index rather than the one after it.
        DrawMesh(indexBefore, indexAfter);
    }

	/// <summary>
	/// Check terrain position is in which keypoint
	/// </summary>
	/// <returns>The keypoint.</returns>
	/// <param name="position">Position.</param>
	public static int InKeypoint (float position)
	{
        // Linear scan that returns the first keypoint whose (start, end] range holds the position,
        // or -1 if none does.
        for (int i = 0; i < Singleton<TerrainManager>.Instance.keypoints.Length; i++)
        {
            if (InKeypoint(position, Singleton<TerrainManager>.Instance.keypoints.list[i]))
            {
                return i;
            }
		}

		return -1;
	}

    public static bool InKeypoint(float position, int index)
    {
        return InKeypoint(position, Singleton<TerrainManager>.Instance.keypoints.list[index]);
    }


    public static bool InKeypoint(float position, Keypoint keypoint)
    {
        // Start is exclusive and end inclusive, so a boundary x belongs to the earlier keypoint.
        return (position > keypoint.start) && (position <= keypoint.end);
    }

    public static Keypoint GetKeypoint(int index)
    {
        return Singleton<TerrainManager>.Instance.keypoints.list[index];
    }

    public static Keypoint GetKeypoint(float position)
    {
        var keys = Singleton<TerrainManager>.Instance.keypoints.list;
        var keysLength = Singleton<TerrainManager>.Instance.keypoints.Length;
        var result = new Keypoint();
        for (int i = 0; i < keysLength; i++)
        {
            // Picks the first keypoint whose end x lies beyond the position; if there is none, the
            // newly constructed Keypoint is returned.
            if (position < keys[i].x)
            {
                result = keys[i];
                break;
            }
        }
        return result;
    }


    #region KEYPOINT_DATA
    public static float GetTerrainHeight (float position)
	{
		var currentKeypoint = GetKeypoint(position);
		// A zero-width keypoint counts as no terrain and gives height 0.
		if (currentKeypoint.width == 0)
			return 0;
		// The position becomes an offset from the keypoint's start, sampled on the same EaseCurve
		// the mesh uses.
		return Utilities.EaseCurve(currentKeypoint.shape, currentKeypoint.startPoint.y, currentKeypoint.height, position - currentKeypoint.start, currentKeypoint.width);
	}

    public static float GetTerrainHeightWithKeypoint (float position, ref Keypoint key)
    {
        // The ref parameter receives the keypoint that was found, so callers avoid a second
        // lookup.
        key = GetKeypoint(position);
        if (key.width == 0)
            return 0;
        return Utilities.EaseCurve(key.shape, key.startPoint.y, key.height, position - key.start, key.width);
    }

    public static TerrainInfo GetTerrainBelow(float x)
    {
        return GetTerrainBelow(new Vector3(x, 0, 0));
    }

    public static TerrainInfo GetTerrainBelow(Vector3 point)
    {
        TerrainInfo result = new TerrainInfo();
        Keypoint keypoint = new Keypoint();
        float x = point.x;
        float height = GetTerrainHeightWithKeypoint(point.x, ref keypoint);
        result.position = new Vector3(x, height, 0);
        // A height of exactly 0 is read as no terrain, so ground truly at y=0 also reports not
        // found.
        if (height != 0)
        {
            // The slope is a finite difference from the point 0.1 units to the left.
            var lastPosition = new Vector2(point.x - 0.1f, GetTerrainHeight(point.x - 0.1f));
            result.keypoint = keypoint;
            result.found = true;
            // Positive when the queried point is above the surface.
            result.height = point.y - height ;
            var direction= ((Vector2)result.position - lastPosition).normalized;
            result.direction = direction;
            // Crossing with -forward turns the direction 90 degrees: a flat direction (1,0) gives
            // the normal (0,1).
            result.normal = Vector3.Cross(result.direction, -Vector3.forward);
            result.angle = Utilities.GetAngleFromVector(result.direction);
        }
        else
        {
            result.found = false;
        }
        return result;
    }
    #endregion

    #region CUSTOM_SEQUENCE

    void InsertCustomSequence ()
	{
        CustomSequence chosenSequence = null;
		// random custom sequence
		chosenSequence = customSequences [Random.Range (0, customSequences.Count)];

		// If the chosen sequence would overflow the array, the queue is first compacted to start
		// at the last drawn keypoint, which also resets the last-used index.
		if (keypoints.EndIndex + chosenSequence.keypoints.Count >= keypoints.MaxKeypoint) {
			// Reset Keypoints Queue
			keypoints.ResetToIndex (m_LastUsedKeypointIndex);
			// Set lastUsedKeypointInterval to 0
			LastUsedKeypointIndex= 0;
		}

        // The sequence count wraps after 100.
        if (m_SequenceCount > 100)
        {
            m_SequenceCount = 0;
        }

        // insert Keypoints
        if (chosenSequence != null)
        {
            // Adding by list clones each keypoint, so the sequence asset's own keypoints are not
            // changed.
            keypoints.Add(ref chosenSequence.keypoints);
        }       

		m_NextSequenceInsertPosition = keypoints.LastUsedPosition.x;
        m_SequenceCount++;
	}
    #endregion

    #endregion
}
