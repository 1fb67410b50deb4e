using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class J26GridPathfindingTests : World
{
    /// <summary>A box collider with the given tag, its top face at y = 0 unless raised.</summary>
    static void Block(string tag, float x0, float x1, float z0, float z1, float top = 0f)
    {
        GameObject go = new GameObject(tag);
        go.tag = tag;
        go.transform.position = new Vector3((x0 + x1) / 2f, top - 0.5f, (z0 + z1) / 2f);
        go.AddComponent<BoxCollider>().size = new Vector3(x1 - x0, 1f, z1 - z0);
    }

    /// <summary>The walkable area's object: a flat 20 by 10 mesh from (-10, -5) to (10, 5).</summary>
    static AIFollow Grid(int rows, int cols)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = new[] { new Vector3(-10f, 0f, -5f), new Vector3(10f, 0f, -5f), new Vector3(10f, 0f, 5f), new Vector3(-10f, 0f, 5f) };
        AIFollow grid = new GameObject("Floor").AddComponent<AIFollow>();
        grid.baseMesh = mesh;
        grid.rows = rows;
        grid.cols = cols;
        return grid;
    }

    static string Text(Vector3 v) { return "(" + v.x + ", " + v.z + ")"; }

    static AITest Agent(string name, Vector3 at, AITest target)
    {
        GameObject go = new GameObject(name);
        go.transform.position = at;
        AITest agent = go.AddComponent<AITest>();
        agent.target = target;
        return agent;
    }

    static List<Vector3> Path(AITest agent)
    {
        return (List<Vector3>)typeof(AITest).GetField("nodePoints", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(agent);
    }

    /// <summary>Runs until the agent has a whole plan: steps laid and no more being added.</summary>
    static List<Vector3> PlannedPath(AITest agent)
    {
        Assert.True(EngineHost.RunUntil(() => !agent.IsInvoking("GetAllPoints") && Path(agent) != null && Path(agent).Count > 0, 3f, 0.01f));
        return Path(agent);
    }

    static void SamePoints(IEnumerable<Vector3> expected, IEnumerable<Vector3> actual)
    {
        Assert.Equal(string.Join(" ", expected.Select(Text)), string.Join(" ", actual.Select(Text)));
    }

    static IEnumerable<Vector3> Points(params float[] xz)
    {
        for (int i = 0; i < xz.Length; i += 2) yield return new Vector3(xz[i], 1.1f, xz[i + 1]);
    }

    [Fact]
    public void TheDogPlansGreedyStepsToTheCowsGridPointAndReplansAsTheCowWalks()
    {
        Block("base", -10f, 10f, -5f, 5f);
        // 10 rows and 5 columns over 20 by 10: 2 by 2 cells covering the whole floor.
        AIFollow grid = Grid(10, 5);
        AITest cow = Agent("Cow", new Vector3(6.5f, 0.5f, 1.5f), null);
        cow.tag = "Player";
        AITest dog = Agent("Dog", new Vector3(-8f, 0.5f, -3f), cow);
        EngineHost.Step(0.01f);
        Assert.Equal(2f, grid.diffX);
        Assert.Equal(2f, grid.diffZ);
        var floor = from x in Enumerable.Range(0, 10) from z in Enumerable.Range(1, 5) select new Vector3(-10f + 2f * x, 1.1f, 5f - 2f * z);
        SamePoints(floor, grid.GetPoints);

        // The cow's point is its cell's corner toward the floor's minimum; the dog steps a cell at a
        // time, diagonally while both axes differ, and ends on the cow's point.
        SamePoints(Points(-6, -1, -4, 1, -2, 1, 0, 1, 2, 1, 4, 1, 6, 1), PlannedPath(dog));
        Assert.Equal(new Vector3(6f, 0.5f, 1f), cow.nearestPoint);

        // The cow (tagged Player) walks left by the axis, the dog does not; the dog's next plan ends
        // on the cow's new point.
        EngineHost.SetAxis("Horizontal", -1f);
        EngineHost.Advance(2f, 0.01f);
        EngineHost.SetAxis("Horizontal", 0f);
        Assert.Equal(4.5f, cow.transform.position.x, 3);
        Assert.Equal(new Vector3(-8f, 0.5f, -3f), dog.transform.position);
        EngineHost.Advance(1f, 0.01f);
        Assert.Equal(new Vector3(4f, 0.5f, 1f), cow.nearestPoint);
        SamePoints(Points(-6, -1, -4, 1, -2, 1, 0, 1, 2, 1, 4, 1), PlannedPath(dog));
    }

    [Fact]
    public void ANodeAtTheOriginDoesNotEndThePlan()
    {
        Block("base", -10f, 10f, -5f, 5f);
        // 10 rows and 4 columns: 2 by 2.5 cells, so the grid has points on z = 0, one at x = 0.
        Grid(10, 4);
        AITest cow = Agent("Cow", new Vector3(6.5f, 0.5f, 0.5f), null);
        AITest dog = Agent("Dog", new Vector3(-8f, 0.5f, 0f), cow);
        EngineHost.Step(0.01f);
        SamePoints(Points(-6, 0, -4, 0, -2, 0, 0, 0, 2, 0, 4, 0, 6, 0), PlannedPath(dog));
    }

    [Fact]
    public void OnlyPointsOverBaseWithinReachAreWalkable()
    {
        Block("base", -10f, 7f, -5f, 5f);
        Block("wall", -11f, -9f, -5f, 5f, 2f);
        // The ray starts 10 above the grid (y 11.1) and reaches 15 down: a floor at -3.5 is found,
        // one at -4.5 is not and its points are dropped.
        Block("base", 7f, 10f, 0f, 5f, -3.5f);
        Block("base", 7f, 10f, -5f, 0f, -4.5f);
        AIFollow grid = Grid(10, 5);
        EngineHost.Step(0.01f);

        var all = from x in Enumerable.Range(0, 10) from z in Enumerable.Range(1, 5) select new Vector3(-10f + 2f * x, 1.1f, 5f - 2f * z);
        SamePoints(all.Where(p => p.x == -10f), grid.invalidPoints);
        SamePoints(all.Where(p => p.x > -10f && (p.x < 8f || p.z > 0f)), grid.GetPoints);
    }

    [Fact]
    public void WithFewerThanThreeWalkablePointsNothingIsPlanned()
    {
        Block("base", 7f, 10f, 0f, 5f);
        Grid(10, 5);
        AITest cow = Agent("Cow", new Vector3(8f, 0.5f, 3f), null);
        AITest dog = Agent("Dog", new Vector3(8f, 0.5f, 1f), cow);
        EngineHost.Advance(1f, 0.01f);
        Assert.Equal(Vector3.zero, cow.nearestPoint);
        Assert.Equal(Vector3.zero, dog.nearestPoint);
        Assert.Null(Path(dog));
    }

    /// <summary>A corridor along z = 1 closed by a wall at x = 4 before the cow: in its dead end every
    /// candidate is walled or visited, so the last one (back along the corridor) is kept and the plan
    /// goes on, out of the corridor and round the wall over the edge of the floor, to the cow.</summary>
    [Fact]
    public void FromADeadEndThePlanBacksOutAndGoesRoundTheWall()
    {
        Block("base", -10f, 10f, -5f, 5f);
        Block("wall", -3f, 5f, 2f, 4f, 2f);
        Block("wall", -3f, 5f, -2f, 0f, 2f);
        Block("wall", 3f, 5f, 0f, 2f, 2f);
        Grid(10, 5);
        AITest cow = Agent("Cow", new Vector3(6.5f, 0.5f, 1.5f), null);
        cow.tag = "Player";
        AITest dog = Agent("Dog", new Vector3(-8f, 0.5f, 1f), cow);
        // A second dog planning the same way at the same time keeps its own visited points.
        AITest pup = Agent("Pup", new Vector3(-8f, 0.5f, 1f), cow);
        EngineHost.Step(0.01f);

        SamePoints(Points(-6, 1, -4, 1, -2, 1, 0, 1, 2, 1, 0, 1, -2, 1, -4, 3, -2, 5, 0, 5, 2, 5, 4, 5, 6, 3, 6, 1), PlannedPath(dog));
        SamePoints(Path(dog), PlannedPath(pup));
    }
}
