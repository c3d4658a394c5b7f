/*
 * Stateless helpers for vectors in the XY plane: a segment intersection test, perpendicular
 * normals, angle wrapping, conversions between direction vectors, degree angles and z-axis
 * rotations, a signed angle about an axis and a cubic Hermite curve. Some build on others, as the
 * three-point normal calls the two-point one.
 */
using UnityEngine;

public class GeometryUtils 
{  
    public static bool LineLineIntersection2D(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector3 intersection)
    {
        
        // Line1 Dir
        float dirX1 = p2.x - p1.x;
        float dirY1 = p2.y - p1.y;
        // Line2 Dir
        float dirX2 = p4.x - p3.x;
        float dirY2 = p4.y - p3.y;

        // if cross product of (dirX1, dirY1, 0) multiplication (dirX2, dirY2, 0) is zero
        float denominator = dirX1 * dirY2 -  dirY1 * dirX2;
        // Zero means the segments are parallel or one has zero length; collinear overlapping
        // segments also return false.
        if(denominator == 0f)
            return false;

        float dist1x =  p3.x - p1.x;
        float dist1y =  p3.y - p1.y;

        // cross product of (distance, 0) multiplication (dirX1, dirY1, 0)
        float parameter1 = (dist1x* dirY2 - dist1y * dirX2) /denominator;
        if(parameter1 < 0 || parameter1 > 1)
            return false;

        // cross product of (distance, 0) multiplication (dirX2, dirY2, 0)
        float parameter2 = ( dist1x * dirY1-dist1y*dirX1)/denominator;
        if(parameter2 < 0 || parameter2 > 1)
            return false;

        intersection.x = p1.x + parameter1 * dirX1;
        intersection.y = p1.y + parameter1 * dirY1;
        intersection.z = 0;
        return true;
    }

    public static void CalculateNormal(Vector3 p1, Vector3 p2, out Vector3 normal)
    { 
        // The normal is p2 - p1 turned 90° counter-clockwise, so (0,0)→(1,0) gives (0,1);
        // coincident points normalize to zero.
        normal.x = (p1.y - p2.y);
        normal.y = (p2.x - p1.x);
        normal.z = 0; 
        normal.Normalize();
    }

    public static void CalculateNormal(Vector3 p1, Vector3 p2, Vector3 p3, out Vector3 normal) 
    { 
        // (p1-p2)x(p3-p2)
        Vector3 dir = p1 - p2; 
    
        // The two unit directions from p2 are passed as points, so the result is perpendicular to
        // their difference and lies along the corner's bisector: p1=(-1,0), p2=(0,0), p3=(0,1)
        // gives about (-0.71,0.71). Only x and y count.
        CalculateNormal( dir.normalized, (p3 - p2).normalized, out normal);  
    }

    public static void CalculateNormal(Vector2 p1, Vector2 p2, out Vector2 normal)
    { 
        normal.x = (p1.y - p2.y);
        normal.y = (p2.x - p1.x);
        normal.Normalize();
    }

    /// <summary>
    /// Both 180 and -180 pass unchanged, so results lie in [-180, 180]; 190 becomes -170.
    /// </summary>
    public static float NormaliseAngle180( float angle )
    {
        while ( angle > 180f ) angle -= 360f;
        while(angle < -180f ) angle += 360f;

        return angle;
    }

    public static Vector2 RotateRight(Vector2 vec)
    {
        return new Vector2(vec.y, -vec.x);
    }

    public static Vector2 DirFromAngle(float angle)
    {
        float angleRad = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(angleRad), Mathf.Sin(angleRad));
    }

    public static float RotationFromRight(Vector2 vec)
    {
        return (Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg);
    }

    public static float RotationFromUp(Vector2 vec)
    {
        // (0,1) gives 0 and (1,0) gives -90; results run from -270 to 90 and are not wrapped.
        return RotationFromRight(vec) - 90f;
    }

    public static Quaternion QuaternionFromUp(Vector2 vec)
    {
        return Quaternion.LookRotation(Vector3.forward, vec);
    }

    public static Quaternion QuaternionFromRight(Vector2 vec)
    {
        // -RotateRight(vec) is vec turned 90° counter-clockwise; using it as up makes the
        // rotation's local x axis point along vec.
        return Quaternion.LookRotation(Vector3.forward, -RotateRight(vec));
    }

    /// <summary>
    /// Vector3.Angle is unsigned, so the sign comes from the right-hand rule around axis: x to y
    /// about +z gives +90, about -z gives -90.
    /// </summary>
    public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
    {
        // Project A and B onto the plane orthogonal target axis
        dirA = dirA - Vector3.Project(dirA, axis);
        dirB = dirB - Vector3.Project(dirB, axis);

        // Find (positive) angle between A and B
        float angle = Vector3.Angle(dirA, dirB);

        // Return angle multiplied by sign of dot product between target axis and cross product of A and B
        return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0f ? -1f : 1f);
    }

    public static float Hermite(float p1, float t1, float v1, float t2, float amount)
    {
        if(amount == 0f)
            return p1;
        if(amount == 1f)
            return v1;
     
        // p1 and v1 are the start and end values, t1 and t2 their tangents, and amount outside
        // [0,1] extrapolates. With p1 0, v1 1 and both tangents 0, amount 0.5 gives -2·0.125 +
        // 3·0.25 = 0.5.
        return (2*p1-2*v1+t2+t1) * amount * amount * amount + (3*v1-3*p1-2*t1-t2) * amount * amount + t1 * amount + p1;
    }
}
