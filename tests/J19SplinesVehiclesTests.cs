/*
 * Checks spline followers, decorators, vehicle traffic, tractor wheels and mesh tools by building
 * their objects by hand and stepping EngineHost in 0.02 s frames. CurvedSpline and Road supply
 * known control points, so the expected positions are worked out from cubic Bezier sums or
 * straight-line fractions. Near and Same compare the results within a tolerance. The vehicle test
 * also drives VehicleManager.Instance, calling Init once and then AI after every frame.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class J19SplinesVehiclesTests : World
{

    static string Text(Vector3 v) { return "(" + v.x + ", " + v.y + ", " + v.z + ")"; }

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1E-3f)
    {
        // Passes when the two points lie closer than the tolerance, 0.001 by default; the failure
        // message prints both points.
        Assert.True((expected - actual).magnitude < tolerance, "expected " + Text(expected) + ", got " + Text(actual));
    }

    static void Same(Quaternion expected, Quaternion actual)
    {
        // Rotations are compared by where they send up and forward, so q and -q, or Euler forms
        // such as 500 and 140 degrees, count as the same rotation.
        Near(expected * Vector3.up, actual * Vector3.up);
        Near(expected * Vector3.forward, actual * Vector3.forward);
    }

    /// <summary>Two joined cubic curves, the spline's object placed at x = 100.</summary>
    static BezierSpline CurvedSpline(bool loop = false)
    {
        BezierSpline spline = new GameObject("Spline").AddComponent<BezierSpline>();
        spline.transform.position = new Vector3(100f, 0f, 0f);
        // Seven points make two cubic curves that share point 3, (20, 0, 20). On the first curve,
        // local t = 0.5 gives (P0 + 3P1 + 3P2 + P3) / 8 = (6.25, 0, 13.75), plus the object's x of
        // 100.
        spline.points = new[]
        {
            new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 10f), new Vector3(10f, 0f, 20f), new Vector3(20f, 0f, 20f),
            new Vector3(30f, 0f, 20f), new Vector3(40f, 0f, 10f), new Vector3(40f, 0f, 0f)
        };
        spline.loop = loop;
        return spline;
    }

    /// <summary>A straight spline along z from 0 to length: its points are evenly spaced, so t maps to z = t * length.</summary>
    static BezierSpline Road(float length)
    {
        BezierSpline spline = new GameObject("Road").AddComponent<BezierSpline>();
        spline.points = new Vector3[7];
        for (int i = 0; i < 7; i++) spline.points[i] = new Vector3(0f, 0f, length * i / 6f);
        return spline;
    }

    [Theory]
    [InlineData(SplineWalkerMode.Once, 140f, 0f, 0f)]
    [InlineData(SplineWalkerMode.Loop, 106.25f, 0f, 13.75f)]
    [InlineData(SplineWalkerMode.PingPong, 133.75f, 0f, 13.75f)]
    public void SplineWalkerGoesAlongTheSplineOverItsDuration(SplineWalkerMode mode, float x, float y, float z)
    {
        BezierSpline spline = CurvedSpline();
        SplineWalker walker = new GameObject("Walker").AddComponent<SplineWalker>();
        walker.spline = spline;
        walker.duration = 2f;
        walker.lookForward = true;
        walker.mode = mode;

        // A quarter of the way: the middle of the first curve.
        EngineHost.Advance(0.5f, 0.02f);
        Near(new Vector3(106.25f, 0f, 13.75f), walker.transform.position);
        // Half way: where the two curves join, heading along +x.
        EngineHost.Advance(0.5f, 0.02f);
        // The join is point 3 shifted by 100 in x; the tangent there, P3 - P2 = (10, 0, 0), makes
        // forward +x because lookForward is set.
        Near(new Vector3(120f, 0f, 20f), walker.transform.position);
        Near(Vector3.right, walker.transform.forward);
        // 2.5 s: Once waits at the end, Loop starts over, PingPong comes back a quarter.
        EngineHost.Advance(1.5f, 0.02f);
        // At 2.5 s the progress is 1.25. Once stays on the last point, (140, 0, 0). Loop wraps to
        // 0.25. PingPong turned at 2 s and is back at 0.75, the middle of the second curve: (20 +
        // 90 + 120 + 40) / 8 = 33.75, plus 100 in x, and 13.75 in z.
        Near(new Vector3(x, y, z), walker.transform.position);
        if (mode == SplineWalkerMode.PingPong)
        {
            // Back at the start at 4 s, then forward again.
            EngineHost.Advance(2f, 0.02f);
            // 2 s more makes 4.5 s: back at the start at 4 s, then 0.5 s, a quarter, forward
            // again, which is the same point as at 0.5 s.
            Near(new Vector3(106.25f, 0f, 13.75f), walker.transform.position);
        }
    }

    [Fact]
    public void SplineWalker1ReversesItsWheelsAtTheEnds()
    {
        BezierSpline spline = CurvedSpline();
        GameObject front = new GameObject("FrontWheel"), back = new GameObject("BackWheel");
        front.AddComponent<Animator>();
        back.AddComponent<Animator>();
        SplineWalker1 walker = new GameObject("Trolley").AddComponent<SplineWalker1>();
        walker.spline = spline;
        walker.duration = 1f;
        walker.mode = SplineWalkerMode.PingPong;
        walker.FrontWheel = front;
        walker.BackWheel = back;

        // With a duration of 1 the trolley reaches the far end at 1 s and turns back, so at 1.1 s
        // it is near t = 0.9; Back is still 0 on both wheels after this first turn.
        EngineHost.Advance(1.1f, 0.02f);
        Near(spline.GetPoint(0.9f), walker.transform.position, 1E-2f);
        Assert.Equal(0, front.GetComponent<Animator>().GetInteger("Back"));
        Assert.Equal(0, back.GetComponent<Animator>().GetInteger("Back"));
        // At 2.1 s it has turned again at the start and is near t = 0.1, and both wheels now hold
        // Back = 1.
        EngineHost.Advance(1f, 0.02f);
        Near(spline.GetPoint(0.1f), walker.transform.position, 1E-2f);
        Assert.Equal(1, front.GetComponent<Animator>().GetInteger("Back"));
        Assert.Equal(1, back.GetComponent<Animator>().GetInteger("Back"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SplineDecoratorPlacesItsItemsEvenlyAlongTheSpline(bool loop)
    {
        BezierSpline spline = CurvedSpline(loop);
        // With the spline at the origin its world points equal its control points, so the literal
        // vectors below can be checked directly.
        spline.transform.position = Vector3.zero;
        Transform a = EngineHost.CreatePrefab("Fence").transform, b = EngineHost.CreatePrefab("Post").transform;
        GameObject decorator = Scene("Decorator", go =>
        {
            SplineDecorator d = go.AddComponent<SplineDecorator>();
            d.spline = spline;
            // A frequency of 2 times two items gives four copies, alternating Fence and Post.
            d.frequency = 2;
            d.items = new[] { a, b };
            d.lookForward = true;
        });

        // Four items: an open spline puts them at 0, 1/3, 2/3 and 1; a looped one at 0, 1/4, 1/2, 3/4.
        float step = loop ? 0.25f : 1f / 3f;
        Assert.Equal(4, decorator.transform.childCount);
        for (int i = 0; i < 4; i++)
        {
            Transform copy = decorator.transform.GetChild(i);
            // StartsWith accepts any suffix the copy's name carries beyond the prefab name.
            Assert.StartsWith(i % 2 == 0 ? "Fence" : "Post", copy.name);
            // Open spline: t = 1 lands on (40, 0, 0). Looped: t = 3/4 is the middle of the second
            // curve, whose end now sits on the first point, giving (20 + 90 + 120 + 0) / 8 = 28.75
            // in x and 13.75 in z.
            Near(spline.GetPoint(i * step), copy.position);
            // With lookForward set, each copy faces the spline direction at its own t.
            Near(spline.GetDirection(i * step), copy.forward);
        }
        // The open spline's last item sits on its end; the loop's, half way along a last curve that
        // closes on the first point.
        Near(loop ? new Vector3(28.75f, 0f, 13.75f) : new Vector3(40f, 0f, 0f), decorator.transform.GetChild(3).position);
    }

    [Fact]
    public void StopTracRampsTheWalkerDownAndUp()
    {
        GameObject tractor = new GameObject("Tractor");
        SplineWalker walker = tractor.AddComponent<SplineWalker>();
        walker.spline = Road(60f);
        walker.duration = 120f;
        walker.mode = SplineWalkerMode.Loop;
        // stopTrac sits on the walker's own object; the checks below read the walker's duration
        // and enabled flag.
        tractor.AddComponent<stopTrac>();
        EngineHost.Step(0.02f);

        // Holds a key for 60 frames (1.2 s) and records walker.duration whenever it changes, so
        // the result is the sequence of distinct values rather than their timing.
        Func<KeyCode, List<float>> press = key =>
        {
            var durations = new List<float>();
            EngineHost.PressKey(key);
            for (int frame = 0; frame < 60; frame++)
            {
                EngineHost.Step(0.02f);
                // The first reading is always kept; later readings are kept only when they differ
                // from the last one kept.
                if (durations.Count == 0 || durations[durations.Count - 1] != walker.duration) durations.Add(walker.duration);
            }
            EngineHost.ReleaseKey(key);
            return durations;
        };
        // Space raises the duration from 120 through 200 up to 800, so the walker covers the
        // 60-unit road ever more slowly, and then disables it.
        Assert.Equal(new float[] { 200, 300, 400, 500, 600, 800 }, press(KeyCode.Space));
        Assert.False(walker.enabled);
        // C steps back down through the same values to the starting 120 and re-enables the walker;
        // 800 comes first as the value seen after the first frame of C.
        Assert.Equal(new float[] { 800, 600, 500, 400, 300, 200, 120 }, press(KeyCode.C));
        Assert.True(walker.enabled);
    }

    [Fact]
    public void VehicleFollowsItsSplineAndSpeedsFromWhatIsAhead()
    {
        GameObject cow = new GameObject("Cow") { tag = "Player" };
        // Kinematic, so only the test moves the cow.
        cow.AddComponent<Rigidbody>().isKinematic = true;
        BezierSpline road = Road(60f);
        // The cart sits on layer 8 at z = 45, ahead of the car, which matches the vehicleCollision
        // mask 1 << 8 = 256; it starts inactive, so the road is clear.
        GameObject cart = new GameObject("Cart") { layer = 8 };
        cart.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        cart.transform.position = new Vector3(0f, 0f, 45f);
        cart.SetActive(false);

        var tyres = new List<Transform>();
        GameObject car = Scene("Car", go =>
        {
            go.tag = "Vehicle";
            go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 4f);
            for (int i = 0; i < 4; i++)
            {
                tyres.Add(new GameObject("Tyre" + i).transform);
                tyres[i].parent = go.transform;
            }
            Vehicle v = go.AddComponent<Vehicle>();
            Set(v, "spline", road);
            // Tyres 0 and 1 form the front pair, 2 and 3 the back pair.
            Set(v, "frontTyres", tyres.GetRange(0, 2));
            Set(v, "backTyres", tyres.GetRange(2, 2));
            Set(v, "vehicleCollision", (LayerMask)(1 << 8));
            // minTime 5 s is the fastest run of the 60-unit road; offset 0.1 sets the slowest, 120
            // times 0.1 = 12 s, which is 60 * 0.02 / 12 = 0.1 per step.
            Set(v, "minTime", 5f);
            Set(v, "offset", 0.1f);
        });
        // Init runs once the car exists; from then on each drive step is a frame followed by an AI
        // call.
        VehicleManager.Instance.Init();

        // The farm's physics step drives the traffic.
        Action<int> drive = steps =>
        {
            for (int i = 0; i < steps; i++)
            {
                EngineHost.Step(0.02f);
                VehicleManager.Instance.AI();
            }
        };
        // Speed is the z gained over a single drive step.
        Func<float> speed = () =>
        {
            float z = car.transform.position.z;
            drive(1);
            return car.transform.position.z - z;
        };

        // Nothing ahead: the whole road in minTime, 60 * 0.02 / 5 per step.
        drive(50);
        // 50 steps at 60 * 0.02 / 5 = 0.24 each put the car at z = 12.
        Near(new Vector3(0f, 0f, 12f), car.transform.position);
        Near(Vector3.forward, car.transform.forward);
        // The back tyre is compared as a rotation, so any spin equal to 140 modulo 360 passes.
        Same(Quaternion.Euler(140f, 0f, 0f), tyres[3].localRotation);
        Assert.InRange(speed(), 0.239f, 0.241f);

        // Something ahead: it slows to its slowest, 120 offsets per road.
        cart.SetActive(true);
        // After 80 steps behind the cart the speed has settled at 0.1 per step.
        drive(80);
        Assert.InRange(speed(), 0.098f, 0.101f);
        // The way clear: it speeds up to minTime again.
        cart.SetActive(false);
        drive(80);
        Assert.InRange(speed(), 0.239f, 0.246f);

        // A touch stops it until everything touching has gone.
        GameObject rock = new GameObject("Rock");
        // The rock is untagged, so any touching object stops the car, not only the player.
        EngineHost.Collide(car, cow);
        EngineHost.Collide(car, rock);
        Assert.Equal(0f, speed());
        EngineHost.Collide(car, cow, "Exit");
        Assert.Equal(0f, speed());
        EngineHost.Collide(car, rock, "Exit");
        Assert.True(speed() > 0.2f);

        // At the end it waits, hides once out of the cow's sight, and comes back to its start only
        // when the cow is out of sight of the start, to drive its path again.
        for (int i = 0; i < 300 && car.activeSelf; i++) drive(1);
        // The loop stops as soon as the car hides, capped at 300 steps; it hides at the road's
        // end, z = 60, while the cow is still at the origin.
        Assert.False(car.activeSelf);
        Near(new Vector3(0f, 0f, 60f), car.transform.position);
        // Ten more steps with the cow at the origin, where the road starts, keep the car hidden.
        drive(10);
        Assert.False(car.activeSelf);
        // With the cow 60 units behind the start, the car returns on the next step, placed at z =
        // 0.
        cow.transform.position = new Vector3(0f, 0f, -60f);
        drive(1);
        Assert.True(car.activeSelf);
        Near(Vector3.zero, car.transform.position);
        drive(20);
        // 20 steps at 0.24 give about 4.8, so the car drives from its start at full speed again.
        Assert.InRange(car.transform.position.z, 4.78f, 4.92f);
    }

    [Theory]
    [InlineData(20f, 10f)]
    [InlineData(-40f, -15f)]   // past 0 to the left: the heading wraps to 320
    public void TractorTyresSpinAndSteerHalfTheTurn(float turn, float steer)
    {
        GameObject tractor = new GameObject("Tractor");
        tractorTyres t = tractor.AddComponent<tractorTyres>();
        t.leftTyre = new GameObject("L");
        t.rightTyre = new GameObject("R");
        t.bLeftTyre = new GameObject("BL");
        t.bRightTyre = new GameObject("BR");

        // Four frames first: the tyres have spun 40 degrees, 10 a frame.
        EngineHost.Advance(0.08f, 0.02f);
        // The turn is applied between frames, so the next frame sees the change of heading.
        tractor.transform.Rotate(0f, turn, 0f);
        EngineHost.Step(0.02f);
        // On the fifth frame the front tyres spin to 50 and steer by the expected angle; a
        // 20-degree turn gives 10.
        Same(Quaternion.Euler(50f, steer, 0f), t.leftTyre.transform.localRotation);
        Same(Quaternion.Euler(50f, steer, 0f), t.rightTyre.transform.localRotation);
        // The back tyres spin the same amount but never steer.
        Same(Quaternion.Euler(50f, 0f, 0f), t.bLeftTyre.transform.localRotation);
        // Once the turn is over the wheels are straight again.
        EngineHost.Step(0.02f);
        Same(Quaternion.Euler(60f, 0f, 0f), t.leftTyre.transform.localRotation);
        // 10 degrees a frame; past 360 the spin starts again from 0.
        EngineHost.Advance(0.62f, 0.02f);
        // From 60, 31 frames of 10 degrees would reach 370, which is 10; the expected 0 means the
        // spin is set back to 0 after passing 360 instead of keeping the remainder, and the next
        // frame then shows 10.
        Same(Quaternion.Euler(0f, 0f, 0f), t.bRightTyre.transform.localRotation);
        EngineHost.Step(0.02f);
        Same(Quaternion.Euler(10f, 0f, 0f), t.bRightTyre.transform.localRotation);
    }

    [Fact]
    public void EachEditedMeshFollowsItsOwnVertexHandles()
    {
        // Each mesh object is built inactive and activated only once its mesh and VertHandler are
        // in place, so the handler starts with the three vertices already present.
        Func<string, MeshFilter> edited = name =>
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            MeshFilter filter = go.AddComponent<MeshFilter>();
            filter.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up } };
            go.AddComponent<VertHandler>();
            go.SetActive(true);
            return filter;
        };
        MeshFilter a = edited("A"), b = edited("B");
        // Moving B's child 0 to (0, 0, 2) must change vertex 0 of B's mesh and nothing in A.
        b.transform.GetChild(0).localPosition = new Vector3(0f, 0f, 2f);
        EngineHost.Step(0.02f);
        Assert.Equal(new Vector3(0f, 0f, 2f), b.mesh.vertices[0]);
        Assert.Equal(Vector3.zero, a.mesh.vertices[0]);
        // Deactivating A must not remove B's handles: B keeps one child per vertex, three.
        a.gameObject.SetActive(false);
        EngineHost.Step(0.02f);
        Assert.Equal(3, b.transform.childCount);
    }

    [Fact]
    public void MeshCombinerJoinsItsChildrensMeshesInWorldSpace()
    {
        // One triangle mesh is shared by both parts.
        Mesh tri = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up } };
        tri.triangles = new[] { 0, 1, 2 };
        GameObject combined = Scene("Fences", go =>
        {
            go.AddComponent<MeshCombiner>();
            for (int i = 0; i < 2; i++)
            {
                GameObject part = new GameObject("Fence" + i);
                part.transform.parent = go.transform;
                // Parts at x = 10 and 20 with scale 2: the triangle's (1, 0, 0) and (0, 1, 0)
                // become 12 or 22 in x and 2 in y.
                part.transform.position = new Vector3(10f * (i + 1), 0f, 0f);
                part.transform.localScale = new Vector3(2f, 2f, 2f);
                part.AddComponent<MeshFilter>().sharedMesh = tri;
                part.AddComponent<MeshRenderer>();
            }
        });
        // The combined mesh is expected after a single frame.
        EngineHost.Step(0.02f);

        Mesh mesh = combined.GetComponent<MeshFilter>().mesh;
        Assert.Equal(new[] { new Vector3(10f, 0f, 0f), new Vector3(12f, 0f, 0f), new Vector3(10f, 2f, 0f),
            new Vector3(20f, 0f, 0f), new Vector3(22f, 0f, 0f), new Vector3(20f, 2f, 0f) }, mesh.vertices);
        // The second part's indices are shifted by the first part's three vertices, giving 3, 4,
        // 5.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
        // The parts are hidden so they do not draw twice; the combined object shows.
        Assert.True(combined.activeInHierarchy);
        Assert.False(combined.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(combined.transform.GetChild(1).gameObject.activeSelf);
    }
}
