/*
 * Drives the host's World1 scene from xunit facts, checking positions, velocities, scales, sounds
 * and texts against numbers that follow from frames of 0.02 s. Each fact sets sticks and keys
 * through Input, registers contacts through Engine.Touch and Engine.Part, and advances with
 * Host.Step, so a scene switch requested in a frame is visible right after it. A key must be added
 * before the Step it should affect, because the engine clears keys at the end of every frame; axes
 * stay set until changed. The helpers wrap the common sequences: a one-frame key press, and a dash
 * followed by a contact.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job, each on a fresh World1 from the host. The stand-in's state is static, so the
// tests stay in one class, which runs them one at a time.
public class GameTests
{
    public GameTests()
    {
        // xunit makes a new instance for each fact, so this runs before every one; axes would
        // otherwise carry over, since the engine never clears them.
        Input.axes.Clear();
        Input.keys.Clear();
        Host.Load("World1");
    }

    static PlayerController Player(int number) => Host.Find("P" + number).GetComponent<PlayerController>();
    static Rigidbody Body(int number) => Host.Find("P" + number).GetComponent<Rigidbody>();
    /// <summary>
    /// Only spawned copies count, since the prefab was removed from Engine.objects.
    /// </summary>
    static GameObject[] Clouds() => Engine.objects.Where(o => o.GetComponent<cloudMovement>() != null).ToArray();

    static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++) Host.Step();
    }

    static void Stick(int player, float h, float v)
    {
        Input.axes["Horizontal" + player] = h;
        Input.axes["Vertical" + player] = v;
    }

    static void Press(string key)
    {
        Input.keys.Add(key);
        Step();
    }

    // The dasher dashes along its stick, then touches the target.
    static void Hit(int dasher, int target)
    {
        Press("joystick " + dasher + " button 0");
        Engine.Touch(Host.Find("P" + dasher), Host.Find("P" + target));
        // The dash begins in the press frame and the contact is added after it, so Enter arrives
        // one frame later while the dash still runs.
        Step();
    }

    [Fact]
    public void MenuLeadsThroughPressAnyKeyToArena()
    {
        Host.Load("Menu");
        Step();
        // Clicking outside a frame; the scene is expected to switch only when the next Step ends.
        Host.Find("menu").GetComponent<Button>().onClick();
        Step();
        Assert.Equal("PressAnyKey", Host.scene);
        Step();
        Assert.Equal("PressAnyKey", Host.scene);
        Press("space");
        Assert.Equal("World1", Host.scene);
    }

    [Fact]
    public void PlayerWalksAndFacesAlongTheStickUnlessStunned()
    {
        var p1 = Host.Find("P1").transform;
        Stick(1, 1f, 0f);
        Step();
        float x = p1.position.x;
        Step();
        // Measured between the second and third frames: speed 5 times 0.02 s is 0.1 toward
        // negative x for a stick of +1.
        Assert.Equal(x - 5f * 0.02f, p1.position.x, 1e-4f);

        // Each row is one frame's stick and the yaw expected for it, compared exactly as stored,
        // so 225 and -225 are different expectations.
        var facings = new[] { (1f, 1f, -45f), (-1f, 1f, 45f), (1f, -1f, 225f), (-1f, -1f, -225f), (1f, 0f, -85f), (-1f, 0f, 85f), (0f, 1f, 0f), (0f, -1f, 180f) };
        foreach (var (h, v, yaw) in facings)
        {
            Stick(1, h, v);
            Step();
            Assert.Equal(yaw, Player(1).model.transform.rotation.eulerAngles.y);
        }

        Stick(2, 1f, 0f);
        Hit(2, 1);
        Stick(1, 1f, 0f);
        Vector3 stunnedAt = p1.position;
        Step(2);
        Assert.Equal(stunnedAt, p1.position);
        // 180 is the facing left by the last row, so a stunned player neither moves nor turns.
        Assert.Equal(180f, Player(1).model.transform.rotation.eulerAngles.y);
    }

    [Fact]
    public void DashRunsAlongTheStickForAFifthOfASecond()
    {
        var p1 = Player(1);
        Stick(1, 0f, 1f);
        Press("joystick 1 button 0");
        Assert.True(p1.GetDash());
        Assert.Equal(10f, Body(1).mass);
        // Comparing through ToString rounds to two decimals and hides float noise.
        Assert.Equal("(0, 0, 20)", Body(1).velocity.ToString());
        Assert.True(p1.GetComponent<AudioSource>().isPlaying);

        // Ten frames of 0.02 s after the press frame reach 0.2 s; due invokes run after Update, so
        // the dash shows after nine and is over after the tenth.
        Step(9);
        Assert.True(p1.GetDash());
        Step();
        Assert.Equal("(0, 0, 0)", Body(1).velocity.ToString());
        Assert.False(p1.GetDash());
        Assert.Equal(1f, Body(1).mass);

        Stick(1, 0f, 0f);
        Press("joystick 1 button 0");
        Assert.True(p1.GetDash());
        Step();
        Assert.False(p1.GetDash());
        Assert.Equal(1f, Body(1).mass);
    }

    [Fact]
    public void DashHitStunsForThirtyTaps()
    {
        var p1 = Player(1);
        var p2 = Player(2);
        Stick(1, 1f, 0f);
        // The target is expected to be stunned with 30 taps to go and a hop of 10 upward, while
        // the dasher stops.
        Hit(1, 2);
        Assert.True(p2.GetStuned());
        Assert.True(p2.asCompPain.isPlaying);
        Assert.Equal("(0, 10, 0)", Body(2).velocity.ToString());
        Assert.Equal("30", p2.stunTime.text);
        Assert.Equal(30f, p2.sliderTarget.value);
        Assert.Equal("(0, 0, 0)", Body(1).velocity.ToString());
        Assert.False(p1.GetDash());

        // 29 taps leave one, so the stun holds.
        for (int i = 0; i < 29; i++) Press("joystick 2 button 0");
        Assert.True(p2.GetStuned());

        // A second hit during the stun keeps the count.
        Engine.Part(p1.gameObject, p2.gameObject);
        // The Part sends Exit during Hit's press frame and drops the old contact, so Hit's Touch
        // makes a fresh Enter.
        Hit(1, 2);
        Assert.Equal("1", p2.stunTime.text);
        Press("joystick 2 button 0");
        Assert.False(p2.GetStuned());

        // Touching with neither dashing stops both.
        Engine.Part(p1.gameObject, p2.gameObject);
        // Delivers the Exit and drops that contact before the velocities are set.
        Step();
        Body(1).velocity = new Vector3(0f, 3f, 0f);
        Body(2).velocity = new Vector3(0f, 3f, 0f);
        Engine.Touch(p1.gameObject, p2.gameObject);
        Step();
        Assert.Equal("(0, 0, 0)", Body(1).velocity.ToString());
        Assert.Equal("(0, 0, 0)", Body(2).velocity.ToString());
    }

    [Fact]
    public void FreePlayerShovesOnlyAStunnedOne()
    {
        Stick(1, 1f, 0f);
        Engine.Touch(Host.Find("P1"), Host.Find("P2"));
        Step();
        Press("joystick 1 button 1");
        // P2 is not stunned, so button 1 is expected to leave it still.
        Assert.Equal("(0, 0, 0)", Body(2).velocity.ToString());

        Engine.Part(Host.Find("P1"), Host.Find("P2"));
        Hit(1, 2);
        Press("joystick 1 button 1");
        // The hop's 10 upward stays and 6 is added along negative x.
        Assert.Equal("(-6, 10, 0)", Body(2).velocity.ToString());
    }

    [Fact]
    public void FallenPlayerRespawnsWithAHop()
    {
        Step();
        Host.Find("P1").transform.position = new Vector3(0f, -6f, 0f);
        Host.Find("P2").transform.position = new Vector3(3f, -4f, 0f);
        Step();
        Assert.Equal("(-3, 1, 0)", Host.Find("P1").transform.position.ToString());
        Assert.Equal("(0, 10, 0)", Body(1).velocity.ToString());
        // -6 triggers a respawn at P1's spawn with a hop of 10 and -4 does not, so the fall limit
        // lies between them.
        Assert.Equal("(3, -4, 0)", Host.Find("P2").transform.position.ToString());
    }

    [Fact]
    public void GroundThudsAndWallsRingGlass()
    {
        Engine.Touch(Host.Find("P1"), Host.Find("ground"));
        Engine.Touch(Host.Find("P2"), Host.Find("walls"));
        // Both contacts are delivered in one frame, and each player is expected to play only its
        // own sound.
        Step();
        Assert.True(Player(1).asCompThud.isPlaying);
        Assert.False(Player(1).asCompGlass.isPlaying);
        Assert.True(Player(2).asCompGlass.isPlaying);
        Assert.False(Player(2).asCompThud.isPlaying);
    }

    [Fact]
    public void RKeyReloadsTheArena()
    {
        Step();
        Host.Find("P1").transform.position = new Vector3(10f, 1f, 0f);
        Press("r");
        Assert.Equal("World1", Host.scene);
        // Find must run again after the reload, since Load made new objects.
        Assert.Equal("(-3, 1, 0)", Host.Find("P1").transform.position.ToString());
    }

    [Fact]
    public void CentreChargesWhileAPlayerStaysThenStrikes()
    {
        var ring = Host.Find("ring").transform;
        var lightning = Host.Find("lightning").transform;
        var center = Host.Find("center");
        // A contact that does not involve a player leaves the ring at 0.
        Engine.Touch(Host.Find("ground"), center);
        Step();
        Assert.Equal(0f, ring.localScale.x);

        Engine.Touch(Host.Find("P1"), center);
        Step();
        Assert.Equal(497f, ring.localScale.x);
        Step();
        // 497 after the Enter frame and 494 one frame later: 3 less each frame.
        Assert.Equal(494f, ring.localScale.x);
        Engine.Part(Host.Find("P1"), center);
        // The Exit comes on the first frame and the ring reads 0 after the second.
        Step(2);
        Assert.Equal(0f, ring.localScale.x);

        Engine.Touch(Host.Find("P1"), center);
        Step(166);
        // After n frames the ring is 497 - 3(n - 1), so 166 frames give 2.
        Assert.Equal(2f, ring.localScale.x);
        Step();
        // The strike comes one frame later, with its sound and the lightning at 195.
        Assert.True(center.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(195f, lightning.position.y);
        Step();
        Assert.Equal("(0, 10, 0)", Host.Find("P1").transform.position.ToString());

        // Staying on charges a full ring again.
        Step(49);
        Assert.Equal(220f, lightning.position.y);
        Step();
        Assert.Equal(497f, ring.localScale.x);
        Assert.Equal(220f, lightning.position.y);
    }

    [Fact]
    public void CentreGrowsAfterAMinuteUpTo400()
    {
        var center = Host.Find("center").transform;
        var lightning = Host.Find("lightning").transform;
        // 3001 frames of 0.02 s pass the minute with the scale still 150; the next frame adds 0.1
        // to x and y, and the lightning's scale follows them.
        Step(3001);
        Assert.Equal(150f, center.localScale.x);
        Step();
        Assert.Equal("(150.1, 150.1, 100)", center.localScale.ToString());
        Assert.Equal("(150.1, 150.1, 20000)", lightning.localScale.ToString());

        Step(2600);
        float top = center.localScale.x;
        // 2600 more steps of 0.1 would pass 410, so the growth must stop at 400; the range allows
        // one step of overshoot.
        Assert.InRange(top, 400f, 400.2f);
        Step();
        Assert.Equal(top, center.localScale.x);
    }

    [Fact]
    public void StunnedPlayerEnteringTheCentreDropsItsInvokes()
    {
        // P2's dash with the stick centred ends a frame later, leaving its stop due 0.2 s later.
        Press("joystick 2 button 0");
        Stick(1, 1f, 0f);
        Hit(1, 2);
        Engine.Touch(Host.Find("P2"), Host.Find("center"));
        // Ten frames cover the 0.2 s stop still pending from P2's dash; the velocity from the hit
        // is expected to outlast them.
        Step(10);
        Assert.Equal("(0, 10, 0)", Body(2).velocity.ToString());
    }

    [Fact]
    public void CloudsComeInPairsDriftAndGo()
    {
        Step();
        var pair = Clouds();
        Assert.Equal(2, pair.Length);
        var high = pair[0].transform;
        var low = pair[1].transform;
        Assert.Equal(-20f, high.position.x);
        Assert.InRange(high.position.y, -12f, -8f);
        Assert.Equal(6f, high.position.z);
        Assert.InRange(low.position.y, -4f, -3f);
        Assert.Equal(-11.24f, low.position.z);
        // The first frame is expected to spawn two clones at fixed x and z, with a 30-degree tilt.
        Assert.Equal(30f, high.rotation.eulerAngles.x);

        Step();
        foreach (var cloud in pair)
        {
            var renderer = cloud.GetComponent<SpriteRenderer>();
            Assert.Contains(renderer.sprite, cloud.GetComponent<cloudMovement>().cloudSprite.Take(2));
            Assert.InRange(renderer.color.a, 0.25f, 0.5f);
            // Dividing one frame's travel from -20 by 0.02 gives a speed between 0.5 and 1.5 units
            // a second.
            Assert.InRange((cloud.transform.position.x + 20f) / 0.02f, 0.499f, 1.501f);
        }

        high.position = new Vector3(21.5f, 0f, 0f);
        // A cloud past 21.5 is expected to be gone after one frame.
        Step();
        Assert.Equal(new[] { pair[1] }, Clouds());

        int framesSinceFirstPair = 2;
        while (Clouds().Length == 1 && framesSinceFirstPair < 400)
        {
            Step();
            framesSinceFirstPair++;
        }
        // The next pair is expected at a multiple of 50 frames, from 4 to 7 seconds after the
        // first pair.
        Assert.Contains(framesSinceFirstPair, new[] { 200, 250, 300, 350 });
        Assert.Equal(3, Clouds().Length);
    }

    [Fact]
    public void FogDriftsAndWraps()
    {
        var fog = Host.Find("fog");
        Step();
        Assert.Equal(0.5f, fog.GetComponent<SpriteRenderer>().color.a);
        float x = fog.transform.position.x;
        Step();
        // 0.05 a frame, 2.5 units a second; at 25 it wraps to -25.
        Assert.Equal(x + 0.05f, fog.transform.position.x, 1e-4f);
        fog.transform.position = new Vector3(25f, 0f, 0f);
        Step();
        Assert.Equal(-25f, fog.transform.position.x);
    }

    [Fact]
    public void WindSweepsBackAndForth()
    {
        var wind = Host.Find("wind").transform;
        Step();
        float x = wind.position.x;
        Step();
        Assert.Equal(x + 0.1f, wind.position.x, 1e-4f);
        wind.position = new Vector3(50.05f, 0f, 0f);
        Step(2);
        // Two frames after being placed past 50 the wind is back where it was, so it has turned
        // round; the same holds at -50.
        Assert.Equal(50.05f, wind.position.x, 1e-3f);
        wind.position = new Vector3(-50.05f, 0f, 0f);
        Step(2);
        Assert.Equal(-50.05f, wind.position.x, 1e-3f);
    }
}
