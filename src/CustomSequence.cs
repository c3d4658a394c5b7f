/*
 * Serializable named list of terrain keypoints. ToString gives the name and keypoint count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CustomSequence
{
    public List<Keypoint> keypoints;

    public string name = "Style of terrain";

    public string ToString()
    {
        return this.name + " " + this.keypoints.Count;
    }

}
