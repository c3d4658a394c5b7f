/*
 * Exercises the mesh-building components and the static GeometryUtils helpers directly. Component
 * tests load the Menu scene, build a bare object with Build, drive it through public setters and
 * read back the generated vertices, triangles and colours; the geometry test needs no scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The tools in the scripts: the custom mesh renderer, line and sprite, and GeometryUtils.
/// </summary>
public class LibraryTests : SceneTest
{
    /// <summary>
    /// Keeps the object inactive until its MeshFilter holds the given mesh, or a new empty one, so
    /// the component's activation callbacks already find it.
    /// </summary>
    static T Build<T>(Mesh mesh = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var component = go.AddComponent<T>();
        (go.GetComponent<MeshFilter>() ?? go.AddComponent<MeshFilter>()).sharedMesh = mesh ?? new Mesh();
        go.SetActive(true);
        return component;
    }

    [Fact]
    public void CustomRendererBuildsTheStripAndItsCollider()
    {
        Load("Menu");
        var renderer = Build<CustomRenderer>();
        var edge = renderer.gameObject.AddComponent<EdgeCollider2D>();
        var key = new Keypoint(2, 1, Shape.Linear) { vertexSegment = 0.5f, x = 2 };
        renderer.GetComponent<CustomMesh>().sequence = new CustomSequence { keypoints = new List<Keypoint> { key } };

        renderer.DrawMesh();

        var mesh = renderer.GetComponent<MeshFilter>().sharedMesh;
        // One linear keypoint rising 1 over x 0..2, sampled every 0.5, gives five columns of a top
        // and a bottom vertex: 10 vertices, and 4 quads of 2 triangles, 24 indices.
        Assert.Equal(10, mesh.vertices.Length);
        Assert.Equal(24, mesh.triangles.Length);
        // Vertex 4 is the top of the third column, x = 1 on the slope y = x/2; vertex 5 is the
        // same point dropped by meshHeight.
        Assert.Equal(new Vector3(1, 0.5f, 0), mesh.vertices[4]);
        Assert.Equal(new Vector3(1, 0.5f - renderer.meshHeight, 0), mesh.vertices[5]);
        Assert.Equal(new Vector2(2, 1 - renderer.groundOffset), edge.points[4]);
        // On that slope: 1.5 × 0.5 = 0.75.
        Assert.Equal(0.75f, renderer.GetTerrainHeight(key, 1.5f));

        // An empty sequence leaves the earlier mesh as it was.
        renderer.GetComponent<CustomMesh>().sequence.keypoints.Clear();
        renderer.DrawMesh();
        Assert.Equal(10, mesh.vertices.Length);
    }

    [Fact]
    public void CustomLineBuildsAStripThatNarrowsAlongThePoints()
    {
        Load("Menu");
        var line = Build<CustomLine>();
        line.SetPositions(new List<Vector3> { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 2, 0) });
        line.SetWidth(1f, 0f);
        line.SetColor(Color.white, Color.red);
        line.SetPosition(5, Vector3.one);
        Engine.Step(Program.FRAME);

        var mesh = line.GetComponent<MeshFilter>().sharedMesh;
        // Width falls 1, 0.5, 0 over the three points, so each pair's second vertex sits that far
        // to the left; two segments give 12 indices, and the last vertex takes the end colour.
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 1, 0), new Vector3(-0.5f, 1, 0), new Vector3(0, 2, 0), new Vector3(0, 2, 0) }, mesh.vertices);
        Assert.Equal(12, mesh.triangles.Length);
        Assert.Equal(Color.red, mesh.colors[5]);
        // Index 5 is past the three points: the set was ignored and the read gives zero.
        Assert.Equal(Vector3.zero, line.GetPosition(5));

        // One point set while inactive survives the activation; no points clears the strip.
        var go = new GameObject("line");
        go.SetActive(false);
        var single = go.AddComponent<CustomLine>();
        single.SetVertexCount(1);
        single.SetPosition(0, Vector3.one);
        go.SetActive(true);
        Engine.Step(Program.FRAME);
        // With the default width the pair is the point and the point moved 1 to the left.
        Assert.Equal(new[] { Vector3.one, new Vector3(0, 1, 1) }, go.GetComponent<MeshFilter>().sharedMesh.vertices);
        single.SetPositions(new List<Vector3>());
        Engine.Step(Program.FRAME);
        Assert.Empty(go.GetComponent<MeshFilter>().sharedMesh.vertices);
    }

    [Fact]
    public void CustomSpriteColoursEveryVertex()
    {
        Load("Menu");
        var mesh = new Mesh { vertices = new Vector3[4] };
        var sprite = Build<CustomSprite>(mesh);
        sprite.setAllToGlobal = true;
        sprite.GetVertexColors();

        sprite.color = Color.red;
        sprite.alpha = 0.5f;

        Assert.Equal(4, mesh.colors.Length);
        Assert.All(mesh.colors, c => Assert.Equal(new Color(1, 0, 0, 0.5f), c));
    }

    [Fact]
    public void GeometryUtilsIntersectsRotatesAndMeasures()
    {
        var hit = new Vector3(9, 9, 9);
        Assert.True(GeometryUtils.LineLineIntersection2D(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0), ref hit));
        Assert.Equal(new Vector3(1, 1, 0), hit);
        var untouched = new Vector3(9, 9, 9);
        // Parallel lines miss; so does a vertical segment that meets the first line's extension at
        // x = 3, beyond its end at x = 1, and a miss leaves hit unchanged.
        Assert.False(GeometryUtils.LineLineIntersection2D(Vector2.zero, Vector2.right, Vector2.up, new Vector2(1, 1), ref untouched));
        Assert.False(GeometryUtils.LineLineIntersection2D(Vector2.zero, Vector2.right, new Vector2(3, -1), new Vector2(3, 1), ref untouched));
        Assert.Equal(new Vector3(9, 9, 9), untouched);

        Vector3 normal;
        GeometryUtils.CalculateNormal(Vector3.zero, Vector3.right * 3, out normal);
        Assert.Equal(Vector3.up, normal);
        // Angles wrap by 360 toward zero: 370 to 10, -190 to 170.
        Assert.Equal(new[] { 10f, 170f }, new[] { GeometryUtils.NormaliseAngle180(370), GeometryUtils.NormaliseAngle180(-190) });
        Assert.Equal(Vector2.right, GeometryUtils.RotateRight(Vector2.up));
        Assert.Equal(-90, GeometryUtils.RotationFromUp(Vector2.right), 3);
        Assert.Equal(90, GeometryUtils.AngleAroundAxis(Vector3.right, Vector3.up, Vector3.forward), 3);
        Assert.Equal(-90, GeometryUtils.AngleAroundAxis(Vector3.up, Vector3.right, Vector3.forward), 3);
        Assert.Equal(0, (GeometryUtils.QuaternionFromUp(Vector2.right) * Vector3.up - Vector3.right).magnitude, 4);
        Assert.Equal(0, (GeometryUtils.QuaternionFromRight(Vector2.up) * Vector3.right - Vector3.up).magnitude, 4);
        // t = 0 gives the start value 2 and t = 1 the end value 5.
        Assert.Equal(new[] { 2f, 5f }, new[] { GeometryUtils.Hermite(2, 1, 5, 1, 0), GeometryUtils.Hermite(2, 1, 5, 1, 1) });
    }
}
