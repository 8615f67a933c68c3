/*
 * Checks small helpers: the seeded RSRandom sequence and its ranges, the ToTimeLeft formatting,
 * PrefabManager caching and reloading, the mesh and outline built by ArcWallScript, and how
 * positions are stored at hundredths along with obstacle defaults. Each test is independent, but
 * RSRandom holds a single global seed, so its calls have to run in the order written.
 */
using System.Linq;
using DigIt;
using UnityEngine;
using Xunit;

public class UtilityTests : Game
{
    [Fact]
    public void RandomRepeatsItsSequenceForASeed_WithinItsRanges()
    {
        // Seeding with 1 leaves the state at 16807, and each Value() call moves it one step, so
        // two calls give 1622650073.
        RSRandom.SetSeed(1);
        Assert.Equal(16807u, RSRandom.GetSeed());
        RSRandom.Value();
        RSRandom.Value();
        Assert.Equal(1622650073u, RSRandom.GetSeed());
        RSRandom.SetSeed(1);
        int[] first = Enumerable.Range(0, 50).Select(i => RSRandom.Range(2, 5)).ToArray();
        // Seed 0 is expected to give the same sequence as seed 1.
        RSRandom.SetSeed(0);
        Assert.Equal(first, Enumerable.Range(0, 50).Select(i => RSRandom.Range(2, 5)));
        // Without the flag the upper bound is excluded (2 to 4); with true it is included (2 to
        // 5), and Random(2) yields 0 to 2.
        Assert.All(first, v => Assert.InRange(v, 2, 4));

        int[] inclusive = Enumerable.Range(0, 200).Select(i => RSRandom.Range(2, 5, true)).ToArray();
        Assert.Equal(new[] { 2, 3, 4, 5 }, inclusive.Distinct().OrderBy(v => v));
        Assert.Equal(new[] { 0, 1, 2 }, Enumerable.Range(0, 200).Select(i => RSRandom.Random(2)).Distinct().OrderBy(v => v));
        Assert.All(Enumerable.Range(0, 100), i => Assert.InRange(RSRandom.WeightedRandom(0, 9, 2f), 0, 9));
    }

    [Fact]
    public void TimeLeftShowsHoursMinutesSeconds_UpTo73Hours()
    {
        // 3725 s = 1 h 2 min 5 s.
        Assert.Equal("01:02:05", 3725.ToTimeLeft());
        // 74 × 3600 − 1 = 266399 s is the largest value shown as H:M:S; at 74 hours or more the
        // output has no colons.
        Assert.Equal("73:59:59", (74 * 3600 - 1).ToTimeLeft());
        Assert.DoesNotContain(":", (74 * 3600).ToTimeLeft());
    }

    [Fact]
    public void PrefabCacheKeepsWhatLoaded_AndAsksAgainForWhatDidNot()
    {
        GameObject poly = PrefabManager.instance.getPrefab("Poly");
        Assert.Same(poly, PrefabManager.instance.getPrefab("Poly"));
        // A failed load is not cached, so once the asset is registered the next request succeeds.
        Assert.Null(PrefabManager.instance.getPrefab("Wall"));

        Host.Asset("Wall", go => { });
        Assert.NotNull(PrefabManager.instance.getPrefab("Wall"));
        // After unloading, the next request loads a new object instead of returning the old one.
        PrefabManager.instance.unloadPrefabs(new System.Collections.Generic.List<string> { "Poly" });
        Host.Asset("Poly", go => { });
        Assert.NotSame(poly, PrefabManager.instance.getPrefab("Poly"));
    }

    [Fact]
    public void ArcWallBuildsItsMeshAndAClosedOutline()
    {
        var wall = new GameObject("ArcWall");
        wall.AddComponent<MeshFilter>();
        var collider = wall.AddComponent<PolygonCollider2D>();
        // Radius 5 over 1 radian.
        wall.AddComponent<ArcWallScript>().Setup(5f, 1f);

        Mesh mesh = wall.GetComponent<MeshFilter>().mesh;
        // 126 vertices and 336 indices, which is 112 triangles, and every index must fall inside
        // the vertex array.
        Assert.Equal(126, mesh.vertices.Length);
        Assert.Equal(336, mesh.triangles.Length);
        Assert.All(mesh.triangles, i => Assert.InRange(i, 0, 125));
        // Points 0–10 run along the outer edge at radius 5.6 from angle 0 to 1; points 11–21 come
        // back along the inner edge at 4.4, so the outline is closed.
        Assert.Equal(22, collider.points.Length);
        Assert.Equal(new Vector2(5.6f, 0), collider.points[0]);
        Assert.Equal(new Vector2(4.4f * Mathf.Cos(1f), 4.4f * Mathf.Sin(1f)), collider.points[11]);
        Assert.Equal(new Vector2(4.4f, 0), collider.points[21]);

        wall.GetComponent<ArcWallScript>().CleanUp();
        // CleanUp empties the mesh.
        Assert.Empty(mesh.vertices);
    }

    [Fact]
    public void StoredPositionsKeepHundredths_AndObstaclesFallBackToTheirDefaults()
    {
        var drag = new DragPos(new Vector2(1.234f, -0.5f));
        // Coordinates are kept as whole hundredths: 1.234 gives 123 and −0.5 gives −50.
        Assert.Equal((123, -50), (drag.x, drag.y));
        var play = new SolutionPlayback(PlaybackItem.ball, 2, new Vector2(1.239f, 2f), 90.5f);
        Assert.Equal(PlaybackAction.Default, play.action);
        // 1.239 is stored as 1.23, so the value is truncated, not rounded; z comes from the
        // argument.
        Assert.Equal(new Vector3(1.23f, 2f, 5f), play.ToVector3(5f));
        Assert.Equal(new Vector3(0, 0, 90.5f), play.ToEulerAngle());

        var bomb = new Obstacle { type = LevelData.ObstacleType.Bomb, length = 4 };
        // A bomb of length 4 gets height 4 and ball radius 2.5, a cut hole has height 0 and an
        // iron ball has radius 2.1.
        Assert.Equal(2.5f, bomb.ballRadius);
        Assert.Equal(4f, bomb.height);
        Assert.Equal(0f, new Obstacle { type = LevelData.ObstacleType.CutHole }.height);
        Assert.Equal(2.1f, new Obstacle { type = LevelData.ObstacleType.IronBall }.ballRadius);
        var copy = new Obstacle(bomb);
        // The copy has pos (20,12) while the source keeps (20,20), and _height is copied as 4.
        Assert.Equal(new Vector2(20, 12), copy.pos);
        Assert.Equal(4f, copy._height);
        Assert.Equal(new Vector2(20, 20), bomb.pos);
    }
}
