using UnityEngine;
using Xunit;

public class J23EnemyThrowersTests : World
{
    /// <summary>The object tagged Player that every thrower aims at.</summary>
    static Transform Cow(Vector3 at)
    {
        GameObject cow = new GameObject("Cow");
        cow.tag = "Player";
        cow.transform.position = at;
        return cow.transform;
    }

    /// <summary>The ball prefab: a body that falls under gravity.</summary>
    static GameObject BallPrefab()
    {
        GameObject ball = EngineHost.CreatePrefab("Ball");
        ball.AddComponent<SphereCollider>().radius = 0.2f;
        ball.AddComponent<Rigidbody>();
        return ball;
    }

    static AudioClip ThrowSound() { return AudioClip.Create("throw", 44100, 1, 44100, false); }

    static Rigidbody[] Balls() { return Object.FindObjectsOfType<Rigidbody>(); }

    /// <summary>An enemy object whose Animation (the thrower's Char) holds its Throw and Taunt clips.</summary>
    static GameObject Enemy(string name)
    {
        GameObject go = new GameObject(name);
        Animation anim = go.AddComponent<Animation>();
        EngineHost.AddAnimationClip(anim, "Throw", 1.5f);
        EngineHost.AddAnimationClip(anim, "Taunt", 1.5f);
        return go;
    }

    /// <summary>Runs a first frame shorter than a physics step, so that Start (which finds the cow) runs
    /// before the first FixedUpdate, as in the engine; returns the time Start ran at.</summary>
    static float Begin()
    {
        EngineHost.Step(0.01f);
        return Time.time;
    }

    static void AdvanceTo(float time)
    {
        while (Time.time < time - 1E-4f) EngineHost.Step(0.01f);
    }

    [Fact]
    public void MortarLobsABallOntoTheCowEveryFrequencySecondsAndItIsGoneAfterEight()
    {
        Cow(new Vector3(10f, 0f, 0f));
        GameObject go = new GameObject("Mortar");
        ParticleSystem smoke = new GameObject("Smoke").AddComponent<ParticleSystem>();
        smoke.transform.SetParent(go.transform);
        MortarController mortar = go.AddComponent<MortarController>();
        mortar.cannonball = BallPrefab();
        mortar.shootAngle = 45f;
        mortar.clip = ThrowSound();
        mortar.Effect = smoke;

        float t0 = Begin();
        AdvanceTo(t0 + 0.99f);
        Assert.Empty(Balls());
        Assert.True((go.transform.forward - Vector3.right).magnitude < 1E-4f);

        // First throw 1 s after Start: 9.9 units/s at 45 degrees toward the cow, with smoke and sound.
        AdvanceTo(t0 + 1f);
        Rigidbody ball = Assert.Single(Balls());
        Assert.Equal(Mathf.Sqrt(10f * 9.81f), ball.velocity.magnitude, 2);
        Assert.Equal(ball.velocity.x, ball.velocity.y, 3);
        Assert.True(smoke.isPlaying);
        Assert.True(mortar.audioSource.isPlaying);

        // The ball comes down on the cow.
        Assert.True(EngineHost.RunUntil(() => ball.velocity.y < 0f && ball.transform.position.y <= 0f, 3f, 0.01f));
        Assert.InRange(ball.transform.position.x, 9.7f, 10.1f);
        Assert.Equal(0f, ball.transform.position.z, 3);

        // Gone 8 s after the throw, as the next one leaves 8 s after the first.
        AdvanceTo(t0 + 8.98f);
        Assert.Single(Balls());
        AdvanceTo(t0 + 9f);
        Rigidbody next = Assert.Single(Balls());
        Assert.NotSame(ball, next);
        Assert.True(ball == null);
    }

    /// <summary>A tower or trolley enemy at the origin, throwing from 2 units up, with the cow the given distance away.</summary>
    static MonoBehaviour TowerOrTrolley(string kind, float distance, AudioType audioType = AudioType.ThreeD)
    {
        Cow(new Vector3(distance, 0f, 0f));
        GameObject go = Enemy(kind);
        go.SetActive(false);
        if (kind == "tower")
        {
            TowerEnemyManager tower = go.AddComponent<TowerEnemyManager>();
            tower.Char = go;
            tower.cannonball = BallPrefab();
            tower.shootAngle = 45f;
            tower.clip = ThrowSound();
            tower.audioType = audioType;
            tower.StartPos = new Vector3(0f, 2f, 0f);
            go.SetActive(true);
            return tower;
        }
        TrollyEnemyManager trolley = go.AddComponent<TrollyEnemyManager>();
        Transform hand = new GameObject("Hand").transform;
        hand.SetParent(go.transform);
        hand.localPosition = new Vector3(0f, 2f, 0f);
        trolley.Char = go;
        trolley.StartPos = hand;
        trolley.cannonball = BallPrefab();
        trolley.shootAngle = 45f;
        trolley.clip = ThrowSound();
        go.SetActive(true);
        return trolley;
    }

    static AudioSource Sound(MonoBehaviour thrower) { return thrower.GetComponent<AudioSource>(); }

    /// <summary>Tower (2 to 6 units, aiming 1 unit low) and trolley (under 10 units): the throw animation
    /// at 1 s and every 3.5 s, the ball 1.45 s later from the hand, living 2 s; none out of range.</summary>
    [Theory]
    [InlineData("tower", 4f, 3f)]
    [InlineData("tower", 6f, 0f)]
    [InlineData("tower", 2f, 0f)]
    [InlineData("trolley", 8f, 8f)]
    [InlineData("trolley", 10f, 0f)]
    public void TowerAndTrolleyThrowOnlyWithinTheirRange(string kind, float distance, float aimedRange)
    {
        MonoBehaviour thrower = TowerOrTrolley(kind, distance);
        Animation anim = thrower.GetComponent<Animation>();
        float t0 = Begin();
        AdvanceTo(t0 + 0.5f);
        Assert.False(anim.isPlaying);

        AdvanceTo(t0 + 1f);
        Assert.Equal(aimedRange > 0f, anim.isPlaying);
        for (int i = 0; i < 2; i++)
        {
            float thrown = t0 + 2.45f + 3.5f * i;
            AdvanceTo(thrown - 0.01f);
            Assert.Empty(Balls());
            AdvanceTo(thrown);
            if (aimedRange == 0f)
            {
                Assert.Empty(Balls());
                continue;
            }
            Rigidbody ball = Assert.Single(Balls());
            Assert.Equal(2f, ball.transform.position.y, 4);
            Assert.Equal(Mathf.Sqrt(aimedRange * 9.81f), ball.velocity.magnitude, 2);
            Assert.Equal(ball.velocity.x, ball.velocity.y, 3);
            Assert.True(Sound(thrower).isPlaying);
            AdvanceTo(thrown + 1.99f);
            Assert.Single(Balls());
            AdvanceTo(thrown + 2f);
            Assert.Empty(Balls());
        }
    }

    [Fact]
    public void RhinoThrowsOnItsAnimationEventWithinRangeAndTauntsOutside()
    {
        Transform cow = Cow(new Vector3(10f, 0f, 0f));
        GameObject go = Enemy("Rhino");
        go.SetActive(false);
        RihanoThrowManager rhino = go.AddComponent<RihanoThrowManager>();
        rhino.Char = go;
        rhino.cannonball = BallPrefab();
        rhino.shootAngle = 45f;
        rhino.StartPos = new Vector3(0f, 4f, 0f);
        go.SetActive(true);
        Animation anim = go.GetComponent<Animation>();

        float t0 = Begin();
        AdvanceTo(t0 + 3.99f);
        Assert.False(anim.isPlaying);
        AdvanceTo(t0 + 4f);
        Assert.True(anim.IsPlaying("Throw"));
        Assert.Empty(Balls());

        // The clip's event releases the ball from StartPos, aimed as if the cow stood 4 units lower: sqrt(6 g).
        Assert.True(EngineHost.FireAnimationEvent(go, "Throw"));
        Rigidbody ball = Assert.Single(Balls());
        Assert.Equal(4f, ball.transform.position.y, 4);
        Assert.Equal(Mathf.Sqrt(6f * 9.81f), ball.velocity.magnitude, 2);
        Assert.Equal(ball.velocity.x, ball.velocity.y, 3);
        AdvanceTo(t0 + 5.99f);
        Assert.Single(Balls());
        AdvanceTo(t0 + 6f);
        Assert.Empty(Balls());

        // Out of range (25 and beyond) the next pick, 3 s later, is the taunt.
        cow.position = new Vector3(30f, 0f, 0f);
        AdvanceTo(t0 + 7f);
        Assert.True(anim.IsPlaying("Taunt"));

        // Once its update is disabled the last range is kept: taunting though the cow came close.
        rhino.DisableUpdate();
        cow.position = new Vector3(10f, 0f, 0f);
        AdvanceTo(t0 + 10f);
        Assert.True(anim.IsPlaying("Taunt"));
    }

    /// <summary>With "Sound" saved as 0 the throw is silent; the tower's 2D sound is heard everywhere alike.</summary>
    [Theory]
    [InlineData("mortar")]
    [InlineData("tower")]
    [InlineData("trolley")]
    public void ThrowIsSilentWhenSoundIsOff(string kind)
    {
        PlayerPrefs.SetInt("Sound", 0);
        MonoBehaviour thrower;
        if (kind == "mortar")
        {
            Cow(new Vector3(4f, 0f, 0f));
            MortarController mortar = new GameObject("Mortar").AddComponent<MortarController>();
            mortar.cannonball = BallPrefab();
            mortar.shootAngle = 45f;
            mortar.clip = ThrowSound();
            mortar.Effect = mortar.gameObject.AddComponent<ParticleSystem>();
            thrower = mortar;
        }
        else thrower = TowerOrTrolley(kind, 4f, AudioType.TwoD);
        float t0 = Begin();
        Assert.Equal(kind == "tower" ? 0f : 1f, Sound(thrower).spatialBlend);
        AdvanceTo(t0 + 2.45f);
        Assert.NotEmpty(Balls());
        Assert.False(Sound(thrower).isPlaying);
    }
}
