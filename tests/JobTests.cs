using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads a scene as the start composes it and plays frames with keys, as the start does.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Compose overwrites the scenes by name, so repeating it is harmless; the closing one-frame
    /// Play runs each behaviour's Start before the test reads anything.
    /// </summary>
    static void Load(string scene)
    {
        Engine.quit = false;
        Time.timeScale = 1;
        DOTween.KillAll();
        Program.Compose();
        Engine.Load(scene);
        Program.Play(1);
    }

    static string Scene => SceneManager.GetActiveScene().name;
    static Rigidbody2D Body => Player.instance.GetComponent<Rigidbody2D>();
    static T Find<T>() => Engine.All<T>().First();
    static List<GameObject> Named(string name) => Engine.objects.Where(o => o.name == name).ToList();

    /// <summary>
    /// The condition is checked before each frame, so play stops on the first frame that meets it;
    /// if it still fails after most frames, the test fails.
    /// </summary>
    static void PlayUntil(Func<bool> done, int most, params KeyCode[] keys)
    {
        for (int i = 0; i < most && !done(); i++) Program.Play(1, keys);
        Assert.True(done());
    }

    /// <summary>
    /// The start height counts too, so a player that only falls returns where it began.
    /// </summary>
    static float Peak(int frames, params KeyCode[] keys)
    {
        float top = Player.instance.position.y;
        for (int i = 0; i < frames; i++)
        {
            Program.Play(1, keys);
            top = Math.Max(top, Player.instance.position.y);
        }
        return top;
    }

    [Fact]
    public void Title_TicksForShow_ThenAKeyStartsPlay()
    {
        Load("TitleScene");
        // 520 frames make 10.4 s; ten ticks of -6° give -60°, split into one big tick and nine
        // small ones.
        Program.Play(520);
        Assert.Equal("TitleScene", Scene);
        Assert.Equal(-60, Find<SecondHand>().transform.eulerAngles.z, 2);
        Assert.Single(Named("TickBigFX"));
        Assert.Equal(9, Named("TickSmallFX").Count);
        Program.Play(1, KeyCode.DownArrow);
        Assert.Equal("PlayScene", Scene);
    }

    [Fact]
    public void Title_IgnoresKeysHeldInTheFirstMoment()
    {
        Load("TitleScene");
        // Space stays held across both calls, so no new press happens in the last ten frames: play
        // starts because the key is held past the first 0.7 s.
        Program.Play(35, KeyCode.Space);
        Assert.Equal("TitleScene", Scene);
        Program.Play(10, KeyCode.Space);
        Assert.Equal("PlayScene", Scene);
    }

    [Fact]
    public void RunAndJump_AnEarlyReleaseRisesLess()
    {
        Load("PlayScene");
        // At RunSpeed 5, fifteen frames cover at most 15 × 0.02 × 5 = 1.5 units; the five frames
        // left then take back up to 0.5.
        Program.Play(15, KeyCode.D);
        Assert.InRange(Player.instance.position.x, 1.2f, 1.6f);
        Program.Play(5, KeyCode.LeftArrow);
        Assert.InRange(Player.instance.position.x, 0.7f, 1.1f);
        Program.Play(1, KeyCode.Space);
        // Held, JumpSpeed 8 rises about 8² / (2 × 9.81) ≈ 3.26 from -2, near 1.26; released, the
        // cut leaves about 0.4 × 8 = 3.2 u/s, which rises only about another 0.5.
        float tapped = Peak(34);
        Program.Play(10);
        Assert.Equal(-2, Player.instance.position.y, 2);
        float held = Peak(40, KeyCode.Space);
        Assert.InRange(tapped, -1.7f, -0.8f);
        Assert.InRange(held, 1, 1.5f);
    }

    [Fact]
    public void Jump_OnlyFromAPlatform_OncePerPress()
    {
        Load("PlayScene");
        Program.Play(11, KeyCode.W);
        float rising = Body.velocity.y;
        // The empty frame releases W, so Z is a fresh press; in mid-air the vertical speed is not
        // zero, so TriggerJump sets no jump and the speed keeps dropping.
        Program.Play(1);
        Program.Play(2, KeyCode.Z);
        Assert.True(Body.velocity.y < rising);
    }

    [Fact]
    public void Umbrella_OpensOnHold_BrakesTheFall_ClosesOnRelease()
    {
        Load("PlayScene");
        Umbrella umbrella = Find<Umbrella>();
        SpriteRenderer sprite = umbrella.GetComponent<SpriteRenderer>();
        Assert.Equal(umbrella.ClosedSprite, sprite.sprite);
        Program.Play(3, KeyCode.Space);
        Assert.Equal(umbrella.OpenSprite, sprite.sprite);
        Assert.Single(Named("OpenFX"));
        Program.Play(60, KeyCode.Space);
        Assert.InRange(Body.velocity.y, -0.8f, -0.6f);
        Program.Play(5);
        Assert.Equal(umbrella.ClosedSprite, sprite.sprite);
        Assert.Equal(umbrella.ClosedPosition, umbrella.transform.localPosition);
        Assert.Single(Named("CloseFX"));
        Assert.True(Body.velocity.y < -1);
    }

    [Fact]
    public void Umbrella_StaysClosedOnceThePlayerDied()
    {
        Load("PlayScene");
        Umbrella umbrella = Find<Umbrella>();
        Program.Play(3, KeyCode.Space);
        Scoreboard.instance.playerDied = true;
        Program.Play(5, KeyCode.Space);
        Assert.Equal(umbrella.ClosedSprite, umbrella.GetComponent<SpriteRenderer>().sprite);
        Assert.Single(Named("OpenFX"));
        Assert.Single(Named("CloseFX"));
    }

    [Fact]
    public void Platforms_JumpUpThroughOne_LandOnIt_TheTickPopsTowardsTheHigherLink()
    {
        Load("PlayScene");
        // Index 1 is the right platform at (4.5, -0.5), composed second; with the player standing
        // at -2 its collider starts off.
        BoxCollider2D right = Named("Platform")[1].GetComponent<BoxCollider2D>();
        Assert.False(right.enabled);
        Program.Play(18, KeyCode.D);
        Program.Play(26, KeyCode.D, KeyCode.Space);
        PlayUntil(() => Body.velocity.y == 0, 60);
        // Resting height: platform top -0.5 + 0.5 / 2 = -0.25, plus half the player's 1.5 height
        // gives 0.5.
        Assert.Equal(0.5f, Player.instance.position.y, 2);
        Assert.True(right.enabled);
        // This platform's next link is the top one at y 2, above it, so a tick should send the
        // player upward.
        PlayUntil(() => Body.velocity.y > 2, 60);
    }

    [Fact]
    public void Platforms_ColliderFollowsThePlayerWithHysteresis()
    {
        Load("PlayScene");
        BoxCollider2D right = Named("Platform")[1].GetComponent<BoxCollider2D>();
        // At x -8 the player is clear of every platform, so nothing lands it; with the platform
        // top at -0.25 and feet 0.75 below the centre, y 0.6 puts the feet 0.1 above the top and y
        // 0.4 puts them 0.1 below.
        foreach ((float y, bool on) in new[] { (0.4f, false), (0.6f, true), (0.4f, true), (0.2f, false) })
        {
            Player.instance.position = new Vector3(-8, y, 0);
            Body.velocity = new Vector2(0, 0);
            Program.Play(1);
            Assert.Equal(on, right.enabled);
        }
    }

    [Fact]
    public void Platforms_NoPopTowardsALowerLink_NorOffThePlatformsMiddle()
    {
        // The first start falls onto the top platform, whose link at y -0.5 is lower; the second
        // stands on the bottom platform 1.5 right of its centre. The 70 frames last 1.4 s.
        foreach (Vector3 start in new[] { new Vector3(0, 3.2f, 0), new Vector3(1.5f, -1.8f, 0) })
        {
            Load("PlayScene");
            Player.instance.position = start;
            Program.Play(70);
            Assert.Equal(start.x, Player.instance.position.x);
            Assert.Equal(0, Body.velocity.y);
        }
    }

    [Fact]
    public void Balloons_SpawnAfterTheirDelays_RiseAndFailPopAboveTheTop()
    {
        Load("PlayScene");
        // With the loading frame this is 2.82 s, before the 3 s delays; fifteen more frames reach
        // 3.12 s, so one golden and one blue have spawned.
        Program.Play(140);
        Assert.Null(GameObject.FindWithTag("Balloon"));
        Program.Play(15);
        GameObject golden = Named("GoldenBalloon").Single();
        Assert.Single(Named("BlueBalloon"));
        // The zone is 12 wide around x 0 at y -8, one tall, so spawns lie within ±6 and -8.5 to
        // -7.5, with a margin.
        Assert.InRange(golden.transform.position.x, -6.2f, 6.2f);
        Assert.InRange(golden.transform.position.y, -8.5f, -7f);
        float y = golden.transform.position.y;
        Program.Play(5);
        // 0.1 s of rise covering 0.25 to 0.35 means about 3 units a second.
        Assert.InRange(golden.transform.position.y - y, 0.25f, 0.35f);
        golden.transform.position = new Vector3(0, 8.45f, 0);
        Program.Play(2);
        Assert.True(golden == null);
        Assert.Single(Named("FailPopFX"));
        // Every balloon spawned so far is alive, scored or fail-popped: at 11 s, golden at 3 s,
        // blue at 3, 6 and 9 s, purple at 4 and 8.5 s.
        Program.Play(390);
        // Frames so far: 1 + 140 + 15 + 5 + 2 + 390 = 553, that is 11.06 s.
        Scoreboard score = Scoreboard.instance;
        int gone = score.goldenBalloons + score.blueBalloons + score.purpleBalloons + Named("FailPopFX").Count;
        Assert.Equal(6, Engine.objects.Count(o => o.tag == "Balloon") + gone);
    }

    [Fact]
    public void Balloons_StopSpawningAfterTick56_AndOnDeath()
    {
        Load("PlayScene");
        Scoreboard.instance.noMoreBalloons = true;
        // The flag is set before any spawn; 201 frames reach 4.02 s, past all three delays.
        Program.Play(200);
        Assert.Null(GameObject.FindWithTag("Balloon"));
        Load("PlayScene");
        // 146 frames make 2.92 s; death comes before the 3 s spawns, and the ten frames after it
        // reach 3.12 s.
        Program.Play(145);
        Scoreboard.instance.playerDied = true;
        Program.Play(10);
        Assert.Null(GameObject.FindWithTag("Balloon"));
    }

    static GameObject TouchFirstBalloon(string name, float playerSpeed)
    {
        PlayUntil(() => Named(name).Any(), 300);
        GameObject balloon = Named(name)[0];
        // Centres 0.5 apart against half-heights 0.75 and 0.5 overlap by 0.75, so the trigger
        // fires in the next physics step.
        Player.instance.position = balloon.transform.position + new Vector3(0, 0.5f, 0);
        Body.velocity = new Vector2(0, playerSpeed);
        Program.Play(1);
        return balloon;
    }

    [Fact]
    public void Pop_ScoresOnce_ShowsTheTally_BoostsThePlayer()
    {
        Load("PlayScene");
        GameObject balloon = TouchFirstBalloon("PurpleBalloon", 0);
        Assert.True(balloon == null);
        Assert.Equal(1, Scoreboard.instance.purpleBalloons);
        Assert.Single(Named("ScorePopFX"));
        Program.Play(1);
        // Purple spawns at 4 s, then every 4.5 s up to 53.5 s: (53.5 - 4) / 4.5 + 1 = 12.
        Assert.Equal("1/12", Scoreboard.instance.purpleText.text);
        Assert.InRange(Body.velocity.y, 4, 5);
    }

    [Fact]
    public void Pop_BoostWaitsWhileThePlayerRisesFast()
    {
        Load("PlayScene");
        TouchFirstBalloon("GoldenBalloon", 6);
        Assert.Equal(1, Scoreboard.instance.goldenBalloons);
        Program.Play(1);
        // Two steps of gravity take 6 to 6 - 2 × 9.81 × 0.02 ≈ 5.61, so no boost has been added
        // yet.
        Assert.InRange(Body.velocity.y, 5.5f, 5.7f);
        Program.Play(30);
        Assert.InRange(Body.velocity.y, 4, 5);
    }

    [Fact]
    public void Round_TimeIsUpAfter60Ticks_TheCautionLineGoes_FallingNoLongerKills()
    {
        Load("PlayScene");
        GameObject caution = Named("CautionLine").Single();
        SecondHand hand = Find<SecondHand>();
        // With the loading frame, 2991 frames make 59.82 s, just short of 60 ticks; fifty more
        // reach 60.82 s.
        Program.Play(2990);
        Assert.False(Scoreboard.instance.timesUp);
        Assert.True(caution != null);
        Program.Play(50);
        Assert.True(Scoreboard.instance.timesUp);
        Assert.True(caution == null);
        // Sixty ticks of -6° give -360°: six big ones and 54 small ones.
        Assert.Equal(-360, hand.transform.eulerAngles.z, 2);
        Assert.Equal(6, Named("TickBigFX").Count);
        Assert.Equal(54, Named("TickSmallFX").Count);
        // The caution line stood at y -6; this puts the player below it.
        Player.instance.position = new Vector3(-8, -7, 0);
        Program.Play(2);
        Assert.False(Scoreboard.instance.playerDied);
    }

    [Fact]
    public void Death_InThePit_CrashesBalloons_SwingsTheHandBack_RestartsTheRound()
    {
        Load("PlayScene");
        Program.Play(200);
        Scoreboard first = Scoreboard.instance;
        List<GameObject> balloons = Engine.objects.Where(o => o.tag == "Balloon").ToList();
        Transform hand = Find<SecondHand>().transform;
        // Running left carries the player off the bottom platform's left edge at x -2 and into the
        // pit.
        PlayUntil(() => first.playerDied, 300, KeyCode.A);
        Program.Play(2);
        Assert.Single(Named("PitDeathFX"));
        Assert.All(balloons.Where(b => b != null), b => Assert.Equal(-180, b.transform.eulerAngles.z));
        PlayUntil(() => balloons.All(b => b == null), 50);
        PlayUntil(() => first == null, 100);
        Assert.Equal(0, hand.eulerAngles.z);
        Assert.Equal("PlayScene", Scene);
        Program.Play(1);
        Assert.False(Scoreboard.instance.playerDied);
    }

    [Fact]
    public void Celebration_TopScorePausesAnimatesAndRestartsInUnscaledTime()
    {
        Load("PlayScene");
        Scoreboard first = Scoreboard.instance;
        Celebration celebration = Find<Celebration>();
        (first.goldenBalloons, first.purpleBalloons, first.blueBalloons, first.timesUp) = (6, 12, 18, true);
        Program.Play(1);
        Assert.Equal("AMAZING!!\nPERFECT!!", celebration.CelebrationText.text);
        Assert.Equal(celebration.Gold, celebration.CelebrationText.color);
        // Scaled time stands still from here, so the animation and the restart below run on
        // unscaled frames alone.
        Assert.Equal(0, Time.timeScale);
        Program.Play(50);
        Assert.Equal(Vector3.one, celebration.transform.localScale);
        Assert.Equal(1440, celebration.transform.localEulerAngles.y, 2);
        Program.Play(97);
        Assert.True(first != null);
        // The restart lands between 148 and 152 frames after the score was set, about 3 s of
        // unscaled time.
        Program.Play(4);
        Assert.True(first == null);
        Assert.Equal(1, Time.timeScale);
    }

    [Theory]
    [InlineData(6, 12, 17, "SO CLOSE!!", true)]
    [InlineData(6, 12, 15, "SO CLOSE!!", true)]
    [InlineData(6, 12, 14, "Great!", true)]
    [InlineData(6, 12, 7, "Great!", true)]
    [InlineData(6, 12, 6, "Good Job!", false)]
    [InlineData(6, 12, 2, "Good Job!", false)]
    [InlineData(6, 12, 1, "Solid", false)]
    [InlineData(5, 12, 2, "Solid", false)]
    [InlineData(5, 12, 1, "Not Bad", false)]
    [InlineData(5, 8, 0, "Not Bad", false)]
    [InlineData(4, 10, 0, "Just Okay", false)]
    [InlineData(3, 8, 0, "Just Okay", false)]
    [InlineData(6, 0, 0, "Needs Work", false)]
    public void Celebration_TierEdges(int golden, int purple, int blue, string message, bool pauses)
    {
        Load("PlayScene");
        Scoreboard score = Scoreboard.instance;
        (score.goldenBalloons, score.purpleBalloons, score.blueBalloons, score.timesUp) = (golden, purple, blue, true);
        Program.Play(1);
        Assert.Equal(message, Find<Celebration>().CelebrationText.text);
        // In these rows only the three top messages pause the game.
        Assert.Equal(pauses ? 0 : 1, Time.timeScale);
    }

    [Fact]
    public void Keys_RestartSpeedUpNormalSpeedQuit()
    {
        Load("PlayScene");
        Scoreboard first = Scoreboard.instance;
        // The restart loads at the end of this frame, so the old scoreboard is already gone.
        Program.Play(1, KeyCode.R);
        Assert.True(first == null);
        Program.Play(1, KeyCode.T);
        Assert.Equal(4, Time.timeScale);
        float time = Time.time;
        Program.Play(1, KeyCode.Y);
        Assert.Equal(1, Time.timeScale);
        // The Y frame's delta is worked out before Y is handled, at scale 4: 0.02 × 4 = 0.08.
        Assert.Equal(time + 0.08f, Time.time, 4);
        Program.Play(1, KeyCode.Escape);
        time = Time.time;
        // Escape sets the quit flag, so Play runs no frames and Time.time stays put.
        Program.Play(10);
        Assert.Equal(time, Time.time);
    }

    [Fact]
    public void Upright_TheStabilizerTurnsATiltedPlayerBack()
    {
        Load("PlayScene");
        Player.instance.eulerAngles = new Vector3(0, 0, 40);
        Program.Play(5);
        Assert.Equal(0, Player.instance.eulerAngles.z, 3);
    }
}
