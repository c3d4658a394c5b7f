/*
 * Describes one terrain segment by its width, height, curve shape and sampling step. x and y mark
 * the segment's right end, and the derived properties measure back from it. Example: x 10, width 4
 * and height 2 give start 6, center 8, and a centerPoint y half the height below y.
 */
using System;
using UnityEngine;


[System.Serializable]
public class Keypoint
{
    public int index;

    public float width;
    public float height;

    [HideInInspector]
    public float x;
    [HideInInspector]
    public float y;

    [HideInInspector]

    public Vector2 startPoint;

    public Shape shape;

    /// <summary>
    /// Horizontal spacing between sampled columns. The renderer divides width by it.
    /// </summary>
    public float vertexSegment;

    /// <summary>
    /// Leaves every field at its default, including vertexSegment at 0.
    /// </summary>
    public Keypoint()
    {

    }

    public Keypoint(float width, float height, Shape shape)
    {
        this.index = 0;
        this.width = width;
        this.height = height;
        this.shape = shape;
        this.x = 0;
        this.y = 0;
        this.startPoint = Vector2.zero;
        // Columns every 0.1 units unless changed.
        this.vertexSegment = 0.1f;
    }

    public Vector2 size
    {
        get
        {
            return new Vector2(this.width, this.height);

        }
        set
        {
            this.width = value.x;
            this.height = value.y;
        }
    }

    public Vector2 position
    {
        get
        {
            return new Vector2(this.x, this.y);
        }
        set
        {
            this.x = value.x;
            this.y = value.y;
        }
    }

    public float start
    {
        get
        {
            return this.x - this.width;
        }
    }

    public float end
    {
        get
        {
            return this.x;
        }
    }

    public float center
    {
        get
        {
            return this.x - this.width / 2f;
        }
    }

    public Vector2 endPoint
    {
        get
        {
            return new Vector2(this.x, this.y);
        }
    }

    public Vector2 centerPoint
    {
        get
        {
            return new Vector2(this.x - (this.width / 2f), this.y - (this.height / 2f));
        }
    }

    /// <summary>
    /// Copies every field except startPoint, which stays at zero in the clone.
    /// </summary>
    public Keypoint Clone()
    {
        Keypoint newKey = new Keypoint();

        newKey.width = this.width;
        newKey.height = this.height;
        newKey.x = this.x;
        newKey.y = this.y;
        newKey.shape = this.shape;
        newKey.index = this.index;
        newKey.vertexSegment = this.vertexSegment;

        return newKey;
    }
}
