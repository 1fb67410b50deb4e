using UnityEngine;
using Xunit;

public class J25CameraOrbitTests : World
{
    static CameraController OrbitCamera(Transform target)
    {
        GameObject cam = new GameObject("Camera");
        cam.AddComponent<Camera>();
        CameraController orbit = cam.AddComponent<CameraController>();
        orbit.target = target;
        return orbit;
    }

    static string Text(Vector3 v) { return "(" + v.x + ", " + v.y + ", " + v.z + ")"; }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1E-3f, "expected " + Text(expected) + ", got " + Text(actual));
    }

    /// <summary>Where the camera sits when it looks at the target from yaw degrees at its distance.</summary>
    static Vector3 At(Transform target, float yaw, float distance)
    {
        return Quaternion.Euler(0f, yaw, 0f) * new Vector3(0f, 0f, -distance) + target.position;
    }

    [Fact]
    public void DragTurnsTheCameraAroundItsTargetAndIdleItOrbitsSlowly()
    {
        Transform target = new GameObject("Cow").transform;
        target.position = new Vector3(2f, 0f, 3f);
        CameraController orbit = OrbitCamera(target);
        // Start puts it at its distance behind the target; the first frame's idle orbit adds 0.06 degrees.
        EngineHost.Step(0.02f);
        Near(At(target, 0.06f, 10f), orbit.transform.position);

        // The touch area's pointer-enter event, as the scene wires it.
        orbit.touchEnter();
        EngineHost.TouchDown(0, new Vector2(500f, 800f));
        EngineHost.Step(0.02f);
        Transform cam = orbit.transform;
        Vector3 before = cam.position;
        EngineHost.TouchMove(0, new Vector2(510f, 800f));
        EngineHost.Step(0.02f);
        // 10 px with xSpeed 50: 10 degrees on the angle the drags keep (0 from Start), no idle turn on top.
        Near(At(target, 10f, 10f), cam.position);
        Near(Quaternion.Euler(0f, 10f, 0f) * Vector3.forward, cam.forward);

        // Finger lifted: 3 degrees a second around world up through the target, distance kept.
        EngineHost.TouchUp(0);
        EngineHost.Advance(2f, 0.02f);
        Near(At(target, 16f, 10f), cam.position);
        Near(Quaternion.Euler(0f, 16f, 0f) * Vector3.forward, cam.forward);
        Assert.NotEqual(before, cam.position);
    }

    [Fact]
    public void DragIsIgnoredOutsideTheTouchAreaAndMirroredUpsideDown()
    {
        Transform target = new GameObject("Cow").transform;
        CameraController orbit = OrbitCamera(target);
        EngineHost.Step(0.02f);

        // Outside the touch area (pointer exit) a drag does not turn it; it keeps its idle orbit.
        orbit.touchEnter();
        orbit.touchExit();
        EngineHost.TouchDown(0, new Vector2(500f, 800f));
        EngineHost.Step(0.02f);
        EngineHost.TouchMove(0, new Vector2(520f, 800f));
        EngineHost.Step(0.02f);
        Near(At(target, 0.18f, 10f), orbit.transform.position);
        EngineHost.TouchUp(0);
        EngineHost.Step(0.02f);

        // With the target upside down against the camera, a drag to the right turns it the other way.
        target.rotation = Quaternion.Euler(0f, 0f, 180f);
        orbit.touchEnter();
        EngineHost.TouchDown(1, new Vector2(500f, 800f));
        EngineHost.Step(0.02f);
        EngineHost.TouchMove(1, new Vector2(510f, 800f));
        EngineHost.Step(0.02f);
        Near(At(target, -10f, 10f), orbit.transform.position);
        Assert.Equal(-1, orbit.xsign);
    }
}
