/*
 * Holds a fixed-size queue of terrain keypoints, each chained onto the end of the one before. Add
 * sets a point's start to the current end position, computes its end from its width and the ease
 * curve, then moves that position forward. TerrainManager fills the queue with sequences, draws
 * meshes from index ranges and calls ResetToIndex to shift undrawn points to the front when room
 * runs out. Capacity is the 50-slot array.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class KeypointGenerator
{
	public Keypoint[] list = new Keypoint[50];
	private Vector2 m_Position;
	/// <summary>
	/// Running index stamped on each added point; ResetToIndex and ClearAfterIndex recompute it.
	/// </summary>
	private int m_Count;
	/// <summary>
	/// Index of the last filled slot; -1 means empty, which makes Length 0.
	/// </summary>
	private int m_LastGeneratedIndex = -1;

	public KeypointGenerator (Vector2 origin)
	{
		m_Count = 0;
		m_Position = origin;
		list [0] = new Keypoint () { position = origin };
	}

	public Vector2 LastUsedPosition {
		get{ return m_Position; }
	}

	public int Length {
		get{ return m_LastGeneratedIndex + 1; }
	}

	public int EndIndex {
		get{ return m_LastGeneratedIndex; }
	}

	public int MaxKeypoint {
		get { return list.Length; }
	}

	public Keypoint this[int requestedIndex] {
		get {
			// Logs an error but still indexes the array, so an out-of-range index throws anyway.
			if (requestedIndex >= list.Length) {
				Debug.LogError ("Not enough Keypoints! Increase size!");
			}
			return list [requestedIndex];
		}
		set {
			list [requestedIndex] = value;
		}
	}

	public int Add (ref Keypoint[] pointsToAdd)
	{
		for (int i = 0; i < pointsToAdd.Length; i++) {
			Add (pointsToAdd [i]);
		}
		return m_LastGeneratedIndex;
	}

	/// <summary>
	/// Adds copies, so a sequence inserted again does not move the keypoints already queued.
	/// </summary>
	public int Add (ref List<Keypoint> pointsToAdd)
	{
		for (int i = 0; i < pointsToAdd.Count; i++) {
			Add (pointsToAdd [i].Clone ());
		}
		return m_LastGeneratedIndex;
	}

	public int Add (Keypoint pointToAdd)
	{
		pointToAdd.startPoint = m_Position;
		pointToAdd.x = m_Position.x + pointToAdd.width;
		// The curve is evaluated at its full span (1 of 1), so y is the segment's end height; for
		// example, a start at (0,0) with width 5 gives x=5.
		pointToAdd.y = Utilities.EaseCurve (pointToAdd.shape, m_Position.y, pointToAdd.height, 1, 1);
		pointToAdd.index = m_Count++;

		m_LastGeneratedIndex++;
		// No capacity check here; InsertCustomSequence compacts the queue first when a sequence
		// would not fit.
		list [m_LastGeneratedIndex] = pointToAdd;
		m_Position.x = list [m_LastGeneratedIndex].x;
		m_Position.y = list [m_LastGeneratedIndex].y;
		return m_LastGeneratedIndex;
	}

	public void ResetToIndex (int newStartIndex)
	{
		Debug.Log ("ResetToIndex " + newStartIndex);
		// Index 0, an empty queue or a single-point queue leaves everything unchanged.
		if (newStartIndex == 0 || m_LastGeneratedIndex <= 0) {
			return;
		}

		m_Count = 0;
		Singleton<TerrainManager>.Instance.LastUsedKeypointIndex = 0;
		// Example: with last index 40 and new start 30, slots 30..40 move to 0..10, the last index
		// becomes 10 and the count 11.
		int tempEndIndex = m_LastGeneratedIndex - newStartIndex;
		for (int i = 0; i <= tempEndIndex; i++) {
			list [i] = list [newStartIndex + i];
			list [i].index = i;
			m_Count++;
		}
		m_LastGeneratedIndex = tempEndIndex;
	}

	public void ClearAfterIndex (int index)
	{
		// Truncates the queue so the next Add chains on from the point kept at index.
		m_LastGeneratedIndex = index;
		m_Count = index + 1;
		m_Position = list [index].position;
	}

	public bool IndexInRange (int index)
	{
		// Checks only the upper bound, so negative indices also return true.
		return index <= m_LastGeneratedIndex;
	}

	public void Reset ()
	{
		m_Count = 0;
		m_LastGeneratedIndex = -1;
		// The origin comes from TerrainManager rather than the constructor argument; old slots are
		// left in place and overwritten by later Adds.
		m_Position = Singleton<TerrainManager>.Instance.keypointOrigin;
	}
}
