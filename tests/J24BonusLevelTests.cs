using UnityEngine;
using Xunit;

public class J24BonusLevelTests : World
{
    /// <summary>The signed yaw in degrees (-180 to 180).</summary>
    static float Yaw(GameObject cow)
    {
        float y = cow.transform.eulerAngles.y;
        return y > 180f ? y - 360f : y;
    }

    static void Click(int button)
    {
        EngineHost.PressMouse(button);
        EngineHost.Step(0.01f);
        EngineHost.ReleaseMouse(button);
    }

    [Fact]
    public void ClicksMoveTheCowALaneLeaningAsItGoesWhileTheGroundScrolls()
    {
        GameObject cow = new GameObject("Cow");
        cow.transform.position = new Vector3(-2f, 0f, 5f);
        GameObject left = new GameObject("Left");
        left.transform.position = new Vector3(-2f, 0f, 0f);
        GameObject right = new GameObject("Right");
        right.transform.position = new Vector3(2f, 0f, 0f);
        Renderer ground = new GameObject("Ground").AddComponent<MeshRenderer>();
        BonusLevelController level = new GameObject("Bonus").AddComponent<BonusLevelController>();
        level.Cow = cow;
        level.left = left;
        level.right = right;
        level.rend = ground;
        level.scrollSpeed = 0.25f;
        level.rotateAngle = 20f;

        EngineHost.Advance(1f, 0.01f);
        Assert.Equal(0.25f * Time.time, ground.material.GetTextureOffset("_MainTex").y, 4);
        Assert.Equal(0f, ground.material.GetTextureOffset("_MainTex").x);

        // Play starts in the left lane: a left click there does nothing.
        Click(0);
        EngineHost.Advance(0.5f, 0.01f);
        Assert.Equal(-2f, cow.transform.position.x);
        Assert.Equal(0f, Yaw(cow));

        // Right click: the cow leans 20 degrees over 0.2 s, straightens in 0.05 s, and is in the
        // right lane after 1.5 s, its height and depth kept.
        Click(1);
        EngineHost.Advance(0.15f, 0.01f);
        Assert.InRange(Yaw(cow), 19.5f, 20f);
        EngineHost.Advance(0.11f, 0.01f);
        Assert.Equal(0f, Yaw(cow), 1);
        Assert.InRange(cow.transform.position.x, -1.9f, 1.99f);
        EngineHost.Advance(1.25f, 0.01f);
        Assert.Equal(2f, cow.transform.position.x, 3);
        Assert.Equal(5f, cow.transform.position.z);

        // A second right click is ignored; a left click brings it back, leaning the other way.
        Click(1);
        EngineHost.Advance(0.3f, 0.01f);
        Assert.Equal(2f, cow.transform.position.x, 3);
        Assert.Equal(0f, Yaw(cow), 1);
        Click(0);
        EngineHost.Advance(0.15f, 0.01f);
        Assert.InRange(Yaw(cow), -20f, -19.5f);
        EngineHost.Advance(1.5f, 0.01f);
        Assert.Equal(0f, Yaw(cow), 1);
        Assert.Equal(-2f, cow.transform.position.x, 3);
        Assert.Equal(0.25f * Time.time, ground.material.GetTextureOffset("_MainTex").y, 4);
    }
}
