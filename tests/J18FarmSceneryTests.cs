/*
 * Drives farm scenery components through EngineHost and checks what they produce frame by frame:
 * animals that run off on a key press and come back, field movers, texture scrollers, a tree blend
 * shape, look-at helpers and a follow camera. Each test builds its objects directly or through
 * Scene with a setup callback, and fills named fields with Set where needed. Most tests then
 * advance time with Step, Advance or RunUntil in 0.02 s frames. They finish by asserting on
 * transforms, material offsets, blend weights or animation state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Scene and Set come from World, which the tests use to build configured objects.
/// </summary>
public class J18FarmSceneryTests : World
{

    /// <summary>AnimalGrp with 7 rabbits and 8 birds, each with a looping "Run" clip and the animation events.</summary>
    static AnimalAnm Animals()
    {
        GameObject group = new GameObject("AnimalGrp");
        // Indices 0 to 6 become rabbits and 7 to 14 birds, spaced 3 units apart on x at z = 10, so
        // each animal has a distinct start for the return check.
        for (int i = 0; i < 15; i++)
        {
            GameObject animal = new GameObject(i < 7 ? "Rabbit" : "Bird");
            animal.transform.parent = group.transform;
            animal.transform.position = new Vector3(i * 3f, 0f, 10f);
            EngineHost.AddAnimationClip(animal.AddComponent<Animation>(), "Run", 1f, true);
            animal.AddComponent<AnimalEvent>();
        }
        AnimalAnm anm = new GameObject("Animals").AddComponent<AnimalAnm>();
        anm.AnimalGrp = group;
        return anm;
    }

    [Fact]
    public void PressingASendsTheAnimalsOffAlongTheirHeadingsAndBringsThemBack()
    {
        AnimalAnm anm = Animals();
        // One frame passes before A is pressed; RabbitPos and BirdPos are the starts that both the
        // first move and the final return are measured against.
        EngineHost.Step(0.02f);
        EngineHost.PressKey(KeyCode.A);
        EngineHost.Step(0.02f);

        Assert.True(anm.RabitRun && anm.BirdRun);
        for (int i = 0; i < 7; i++)
        {
            Transform rabbit = anm.Rabbit[i].transform;
            // Rounding the yaw before % 45 absorbs float noise: 134.9999 rounds to 135 and leaves
            // 0.
            Assert.Equal(0f, (float)Math.Round(rabbit.eulerAngles.y) % 45f);
            Vector3 moved = rabbit.position - anm.RabbitPos[i];
            // Rabbits cover 65 units a second along their own forward, so one 0.02 s frame puts
            // them 1.3 units from their recorded start.
            Assert.True((moved - rabbit.forward * 65f * 0.02f).magnitude < 1E-3f);
            Assert.True(anm.Rabbit[i].GetComponent<Animation>().isPlaying);
        }
        for (int i = 0; i < 8; i++)
        {
            Transform bird = anm.Bird[i].transform;
            Vector3 moved = bird.position - anm.BirdPos[i];
            // Birds go 20 units a second along up minus forward, climbing while backing away from
            // their facing: 0.4 up and 0.4 back in one frame.
            Assert.True((moved - (bird.up - bird.forward) * 20f * 0.02f).magnitude < 1E-3f);
        }

        // The clip's "stop" event halts the rabbits; the birds fly on; "run" sends the rabbits off again.
        EngineHost.FireAnimationEvent(anm.Rabbit[0], "RabbitStop");
        // Positions are captured after the stop event but before the next frame, so the held
        // rabbit must not move at all while bird 0 still does.
        Vector3 held = anm.Rabbit[0].transform.position, flying = anm.Bird[0].transform.position;
        EngineHost.Step(0.02f);
        Assert.Equal(held, anm.Rabbit[0].transform.position);
        Assert.NotEqual(flying, anm.Bird[0].transform.position);
        EngineHost.FireAnimationEvent(anm.Rabbit[0], "RabbitRun");
        EngineHost.Step(0.02f);
        Assert.NotEqual(held, anm.Rabbit[0].transform.position);

        // RunUntil gives up after 30 s of 0.02 s frames; once both flags clear, every animal must
        // sit exactly on its start with its clip stopped.
        Assert.True(EngineHost.RunUntil(() => !anm.RabitRun && !anm.BirdRun, 30f, 0.02f));
        for (int i = 0; i < 15; i++)
        {
            GameObject animal = i < 7 ? anm.Rabbit[i] : anm.Bird[i - 7];
            Assert.Equal(i < 7 ? anm.RabbitPos[i] : anm.BirdPos[i - 7], animal.transform.position);
            Assert.False(animal.GetComponent<Animation>().isPlaying);
        }
    }

    [Fact]
    public void HeadingsCoverAllEightDirectionsOf45Degrees()
    {
        AnimalAnm anm = Animals();
        EngineHost.Step(0.02f);
        // A sorted set keeps each distinct heading once, so the final comparison demands all eight
        // multiples of 45 and no other value.
        var headings = new SortedSet<float>();
        for (int press = 0; press < 30; press++)
        {
            EngineHost.PressKey(KeyCode.A);
            EngineHost.Step(0.02f);
            // Releasing A each time makes every loop iteration a separate press.
            EngineHost.ReleaseKey(KeyCode.A);
            // % 360 folds a yaw that rounds up to 360 back onto 0.
            foreach (GameObject animal in anm.Rabbit) headings.Add((float)Math.Round(animal.transform.eulerAngles.y) % 360f);
            foreach (GameObject animal in anm.Bird) headings.Add((float)Math.Round(animal.transform.eulerAngles.y) % 360f);
        }
        Assert.Equal(new float[] { 0, 45, 90, 135, 180, 225, 270, 315 }, headings);
    }

    [Fact]
    public void FieldRabbitsAndBirdsMoveAlongTheirOwnHeadings()
    {
        Transform rabbit = new GameObject("Rabbit").transform, bird = new GameObject("Bird").transform;
        // Both face yaw 90, so forward is +x and a move along forward shows up purely in x.
        rabbit.eulerAngles = bird.eulerAngles = new Vector3(0f, 90f, 0f);
        FieldMovement field = null;
        Scene("Field", go =>
        {
            field = go.AddComponent<FieldMovement>();
            Set(field, "rabbits", new[] { rabbit });
            Set(field, "birds", new[] { bird });
        });
        // Movement is called once directly, without stepping a frame, so the expected offsets are
        // per call: the rabbit 0.4 along forward, the bird 0.6 along forward plus 0.6 up.
        field.Movement();
        Assert.True((rabbit.position - new Vector3(0.4f, 0f, 0f)).magnitude < 1E-4f);
        Assert.True((bird.position - new Vector3(0.6f, 0.6f, 0f)).magnitude < 1E-4f);
    }

    [Fact]
    public void TextureScrollersMoveTheirOffsets()
    {
        // The clouds' renderer gets a shared material; the end checks show the scroll lands on
        // renderer.material while the shared one stays at zero.
        Material shared = new Material();
        GameObject scroll = Scene("Clouds", go =>
        {
            go.AddComponent<MeshRenderer>().sharedMaterial = shared;
            ScrollUV uv = go.AddComponent<ScrollUV>();
            uv.scrollSpeed_X = 0.5f;
            uv.scrollSpeed_Y = 0.25f;
        });

        // Water starts at x = 0.7, which it must leave alone while it cycles y.
        Material water = new Material { mainTextureOffset = new Vector2(0.7f, 0f) };
        Scene("Water", go =>
        {
            WaterFlow flow = go.AddComponent<WaterFlow>();
            Set(flow, "waterFlowMaterial", water);
            Set(flow, "minValue", 0.25f);
            Set(flow, "maxValue", 1f);
            Set(flow, "speed", 0.25f);
        });

        Material layer = new Material();
        MeshRenderer layerRenderer = null;
        Scene("Layer", go =>
        {
            layerRenderer = go.AddComponent<MeshRenderer>();
            layerRenderer.sharedMaterial = layer;
            ScrollingUVs_Layers layers = go.AddComponent<ScrollingUVs_Layers>();
            layers.uvAnimationRate = new Vector2(0.2f, 0.1f);
            layers.textureName = "_DetailTex";
        });

        // Water adds speed per frame from minValue and wraps back to minValue at maxValue.
        foreach (float y in new[] { 0.5f, 0.75f, 0.25f, 0.5f })
        {
            // Trace with min 0.25, speed 0.25 and max 1: 0.25 goes to 0.5, then 0.75, then
            // reaching 1 drops back to 0.25, then 0.5 again; speed is added whole each frame, not
            // scaled by the 0.02 s step.
            EngineHost.Step(0.02f);
            Assert.Equal(new Vector2(0.7f, y), water.mainTextureOffset);
        }

        // Four water frames of 0.02 s plus 1.92 s make 2 s in total: the clouds at 0.5 and 0.25
        // per second reach (1, 0.5), and the layer at (0.2, 0.1) reaches (0.4, 0.2).
        EngineHost.Advance(1.92f, 0.02f);
        Vector2 clouds = scroll.GetComponent<Renderer>().material.mainTextureOffset;
        Assert.InRange(clouds.x, 0.999f, 1.001f);
        Assert.InRange(clouds.y, 0.499f, 0.501f);
        Assert.Equal(Vector2.zero, shared.mainTextureOffset);
        // The layer writes into the named _DetailTex slot of the shared material itself, not into
        // the main texture.
        Assert.InRange(layer.GetTextureOffset("_DetailTex").x, 0.399f, 0.401f);
        Assert.InRange(layer.GetTextureOffset("_DetailTex").y, 0.199f, 0.201f);

        // A hidden layer's offset is not written, but keeps its time: shown again it jumps ahead.
        layerRenderer.enabled = false;
        // One more second while disabled leaves the offset at 0.4.
        EngineHost.Advance(1f, 0.02f);
        Assert.InRange(layer.GetTextureOffset("_DetailTex").x, 0.399f, 0.401f);
        layerRenderer.enabled = true;
        EngineHost.Step(0.02f);
        // Shown again, one frame gives 0.2 times 3.02 s = 0.604, the total time including the
        // hidden second.
        Assert.InRange(layer.GetTextureOffset("_DetailTex").x, 0.603f, 0.605f);
    }

    [Fact]
    public void TreeBlendShapePingPongsOneStepAFrame()
    {
        // Scene returns the built object, so the renderer is fetched from it after setup.
        SkinnedMeshRenderer tree = Scene("Tree", go =>
        {
            go.AddComponent<SkinnedMeshRenderer>();
            go.AddComponent<TreeMov>();
        }).GetComponent<SkinnedMeshRenderer>();

        var weights = new List<float>();
        // 300 frames cover more than one full rise and fall, so both ends and the restart can be
        // checked.
        for (int frame = 0; frame < 300; frame++)
        {
            EngineHost.Step(0.02f);
            weights.Add(tree.GetBlendShapeWeight(0));
            // Blend shape 1 is expected at 500 on every frame.
            Assert.Equal(500f, tree.GetBlendShapeWeight(1));
        }
        // Trace: the weight is frame + 1 up to 119 at frame 118, stays 119 at frame 119, then
        // falls by one a frame to 0 at frame 238, and climbs again to 299 - 238 = 61 at frame 299.
        Assert.Equal(1f, weights[0]);
        Assert.Equal(119f, weights[118]);
        Assert.Equal(119f, weights[119]);
        Assert.Equal(0f, weights[238]);
        Assert.Equal(1f, weights[239]);
        Assert.Equal(61f, weights[299]);
    }

    [Fact]
    public void LookAtHelpersFaceTheirTargets()
    {
        // The camera carries the MainCamera tag and sits at (0, 5, -10), level with the billboard,
        // so the expected facing is (4, 0, 10) normalized.
        GameObject cam = new GameObject("Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 5f, -10f);

        GameObject board = new GameObject("Billboard");
        board.transform.position = new Vector3(4f, 5f, 0f);
        board.AddComponent<SampleLookAt>();

        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(-3f, 2f, 8f);
        // The looker stays at the origin, so the direction to the target is just target.position
        // normalized.
        lookatTransform looker = new GameObject("Looker").AddComponent<lookatTransform>();
        looker.target = target;

        EngineHost.Step(0.02f);
        // The billboard turns its back on the camera: its forward runs from the camera through it.
        Assert.True((board.transform.forward - (board.transform.position - cam.transform.position).normalized).magnitude < 1E-4f);
        Assert.True((looker.transform.forward - target.position.normalized).magnitude < 1E-4f);

        // Without a target the looker keeps its rotation.
        Quaternion kept = looker.transform.rotation;
        // The target is moved before it is destroyed, so a looker still reading the old transform
        // would turn toward +x; an unchanged rotation shows the missing target is skipped.
        target.position = new Vector3(5f, 0f, 0f);
        UnityEngine.Object.DestroyImmediate(target.gameObject);
        EngineHost.Advance(0.04f, 0.02f);
        Assert.Equal(kept, looker.transform.rotation);
    }

    [Theory]
    [InlineData(Space.Self, true)]
    [InlineData(Space.World, false)]
    public void CameraFollowKeepsItsOffsetFromThePlayer(Space space, bool lookAt)
    {
        GameObject player = new GameObject("Cow") { tag = "Player" };
        player.transform.position = new Vector3(10f, 0f, 5f);
        // The player faces yaw 90, so its local +z is world +x.
        player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        CameraFollow follow = new GameObject("FollowCam").AddComponent<CameraFollow>();
        // The camera starts pitched 30 degrees, the pitch the World case must keep.
        follow.transform.eulerAngles = new Vector3(30f, 0f, 0f);
        Vector3 offset = new Vector3(0f, 4f, -6f);
        Set(follow, "offsetPosition", offset);
        Set(follow, "offsetPositionSpace", space);
        Set(follow, "lookAt", lookAt);

        // The first frame runs with the player at its start; the player then moves by (2, 0, 1),
        // so the second frame shows the camera tracking the new position.
        EngineHost.Step(0.02f);
        player.transform.position += new Vector3(2f, 0f, 1f);
        EngineHost.Step(0.02f);

        Transform cam = follow.transform;
        // Self: the offset (0, 4, -6) turned by yaw 90 becomes (-6, 4, 0), so from (12, 0, 6) the
        // camera sits at (6, 4, 6); World: the offset adds unturned, giving (12, 4, 0).
        Vector3 expected = space == Space.Self ? player.transform.TransformPoint(offset) : player.transform.position + offset;
        Assert.True((cam.position - expected).magnitude < 1E-4f);
        if (lookAt)
            Assert.True((cam.forward - (player.transform.position - cam.position).normalized).magnitude < 1E-4f);
        else
        {
            // Only the player's yaw is copied; the camera's own pitch stays.
            Assert.InRange(cam.eulerAngles.y, 89.99f, 90.01f);
            Assert.InRange(cam.eulerAngles.x, 29.99f, 30.01f);
        }
    }
}
