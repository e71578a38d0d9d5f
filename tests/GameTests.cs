/*
 * Drives the game end to end through Program.Build and Program.Do, the same lines Main reads from
 * the console, and checks printed output, which objects are active and values in the scene. Each
 * test gets a fresh instance, whose constructor resets GameLogic's statics, redirects the console
 * into a StringWriter and rebuilds the scene with one start frame. Said hands back and clears what
 * was printed since its last call, so a test can look at one step's output alone. The tests share
 * the console and the engine's static state, so parallel test runs are turned off for the
 * assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Seven steps in order; the fifth sends the creature off to feed, the sixth has it reach the
    /// altar, and tests replay slices of the list.
    /// </summary>
    static readonly string[] story = {
        "enter courtladycollider", "enter babycollider", "enter courtladycollider", "enter altartrigger",
        "enter courtladycollider", "enter altartrigger freenipple", "enter courtladycollider"
    };
    readonly StringWriter output = new StringWriter();

    public GameTests() {
        // Build does not reset GameLogic's statics, so each test clears them by hand.
        GameLogic.State = 0;
        GameLogic.nippleactive = false;
        // Redirected before Build, so everything the game prints lands in output.
        Console.SetOut(output);
        Program.Build();
        Engine.Frame(0.02f);
    }

    static GameObject Go(string name) => GameObject.Find(name);
    /// <summary>
    /// True only when every named object is active; an unknown name throws.
    /// </summary>
    static bool Shown(params string[] names) => names.All(n => Go(n).active);
    static void Do(params string[] lines) { foreach (var l in lines) Program.Do(l); }

    string Said() {
        var s = output.ToString();
        output.GetStringBuilder().Clear();
        return s;
    }

    [Fact]
    public void CourtLadyLeadsTheStoryStepByStep() {
        Said();
        Do("enter courtladycollider", "enter courtladycollider", "exit courtladycollider");
        // (?s) lets .* cross lines; the closing "guitext:" is the text emptied on exit, its
        // printed line trimmed at the end.
        Assert.Matches("(?s)^guitext: We must stop the beast. You must find the babe.\nsound sfx_talk\nbaby active\n.*\nguitext:\n$", Said());
        Assert.Equal(1, GameLogic.State);
        Do("enter altartrigger", "enter babycollider", "enter courtladycollider");
        Assert.True(Shown("babyheld", "altar") && !Go("baby").active);
        Do("enter babycollider", "enter altartrigger", "enter courtladycollider");
        Assert.True(Shown("babyaltar") && !Go("babyheld").active && GameLogic.nippleactive);
        Assert.Equal(5, GameLogic.State);
    }

    [Fact]
    public void OnlyTheCreatureFeedsAndOnlyAtStepFive() {
        // The creature reaching the altar before step five, and the player's own visit after it,
        // must both stay silent.
        Do(story.Take(4).Append("enter altartrigger freenipple").Append(story[4]).Append("enter altartrigger").ToArray());
        Assert.DoesNotContain("sfx_babypop", Said());
        Do("enter altartrigger freenipple");
        // One contiguous substring pins the order: the log line naming freenipple, the sound, then
        // the swap of baby and explosion.
        Assert.Contains("AT OTE freenipple\nsound sfx_babypop\nbabyaltar inactive\naltarexplode active", Said());
        Assert.Equal(6, GameLogic.State);
    }

    [Fact]
    public void ArenaStartsClosedAndTheLastTalkReopensIt() {
        Assert.True(Shown("portcullis"));
        Assert.Equal("arena_lm_far1", LightmapSettings.lightmaps[0].lightmapFar.name);
        Do("key L");
        Assert.False(Shown("portcullis"));
        Assert.Equal("arena_lm_near0", LightmapSettings.lightmaps[0].lightmapNear.name);
        Do(story.Prepend("key L").ToArray());
        Assert.False(Shown("portcullis"));
    }

    [Fact]
    public void WaterFromTheSinkLightsTheBigFireOnce() {
        Do("enter sinkcollider", "enter fireplacecollider");
        Assert.True(Shown("sink", "fireplace_sidefire") && !Shown("sinksphere"));
        Do("enter sinkcollider", "enter fireplacecollider", "enter sinkcollider", "enter fireplacecollider", "enter bigfireplacecollider");
        Assert.Single(Regex.Matches(Said(), "sound sfx_bigfire"));
        Assert.True(Shown("superbigfire", "skyfirebox", "fireplace_mainfire") && !Shown("sinksphere"));
    }

    [Fact]
    public void RespawnPointDependsOnTheMainFire() {
        var player = Go("player").transform;
        var motor = player.GetComponent<CharacterMotor>();
        player.position = Vector3.zero;
        motor.SetVelocity(Vector3.one);
        Do("enter deathcube");
        // The build position, rounded to two places: 247.9628 prints as 247.96 and 54.167 as
        // 54.17; the velocity is zeroed.
        Assert.Equal("(247.96, 54.17, 23.11) (0, 0, 0)", player.position + " " + motor.velocity);
        Do("enter bigfireplacecollider", "key R");
        Assert.Equal("(306.69, 67.1, -5.59)", player.position.ToString());
    }

    [Fact]
    public void UnknownTriggerIsLoggedOnEnterAndExit() {
        Do("enter freenipple", "exit freenipple", "exit babycollider");
        // The unknown trigger logs on enter and on exit; exit babycollider adds no such line.
        Assert.Equal(2, Regex.Count(Said(), "new trigger freenipple not found"));
    }

    [Fact]
    public void EscapeQuitsFromBothScripts() {
        Do("key Escape");
        // One quit line from each of two scripts that handle Escape; Multiline makes ^ and $ match
        // per line.
        Assert.Equal(2, Regex.Count(Said(), "^quit$", RegexOptions.Multiline));
    }

    [Fact]
    public void UnknownCommandsObjectsAndKeysAreSaidInOneLineEach() {
        Said();
        Do("dance", "enter nowhere", "enter babycollider nobody", "key Q", "click nowhere", "wait x");
        // Six lines rejected at different checks, each printing exactly one line.
        Assert.Equal(6, Said().Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
    }

    [Fact]
    public void EyeHalfBlinksAndDipsGravity() {
        var eye = Go("camera").GetComponent<CameraEye>();
        var motor = Go("player").GetComponent<CharacterMotor>();
        Assert.True(motor.movement.gravity == 3 && motor.jumping.baseHeight == 10 && Shown("particles_rising"));
        // wait 0.5 is 25 frames: the eye amount is 0.5 after it and 2 after a second, when the
        // drawn rect is a quarter of the screen high.
        Do("wait 0.5");
        Assert.Equal(0.5f, eye.amount, 2);
        Assert.Equal(Screen.height, Graphics.drawn[0].height, 0);
        Do("wait 0.5");
        Assert.Equal(2f, eye.amount, 2);
        Assert.Equal(Screen.height / 4, Graphics.drawn[0].height, 0);
        Said();
        Do("wait 2.1");
        Assert.Contains("sound blinkend", Said());
        Assert.True(motor.movement.gravity == 20 && motor.jumping.extraHeight == 1 && Shown("particles_falling"));
        Do("wait 12");
        Assert.Contains("sound blinkbegin", Said());
        Do("wait 3.1");
        // The B key and leaving the arena must each start a new blink.
        foreach (var line in new[] { "key B", "enter onleavearenatrigger" }) {
            Said();
            Do(line);
            Assert.Contains("sound blinkbegin", Said());
        }
    }

    [Fact]
    public void FinalBlinkEndsTheGameOnce() {
        var eye = Go("camera");
        var audio = eye.GetComponent<AudioSource>();
        Do("enter fireplacecollider", "enter sinkcollider", "enter fireplacecollider", "enter skyfirebox");
        Assert.True(Shown("endtext") && !Shown("player"));
        Assert.False(Go("player").GetComponent<MouseLook>().enabled || eye.GetComponent<MouseLook>().enabled);
        float amount = eye.GetComponent<CameraEye>().amount;
        Do("wait 5");
        // Looking straight up, with the eye amount held.
        Assert.True(eye.transform.forward.y > 0.999f && eye.GetComponent<CameraEye>().amount == amount);
        Do("wait 12");
        Assert.True(eye.GetComponent<CameraEye>().amount == 0.5f && audio.volume == 0 && audio.pitch == 0);
        Said();
        // The player is inactive now, so Meet sends nothing and nothing is printed.
        Do("enter skyfirebox", "wait 1");
        Assert.Equal("", Said());
    }

    [Fact]
    public void CreatureFollowsOnceAskedToFeedUntilRetracted() {
        var creature = Go("freenipple").transform;
        var agent = creature.GetComponent<NavMeshAgent>();
        var player = Go("player").transform;
        Do(story.Take(4).Append("wait 0.1").ToArray());
        Assert.Equal("0 (0, 0, 0)", agent.baseOffset + " " + agent.destination);
        Do(story[4]);
        player.position = new Vector3(1, 2, 3);
        Do("wait 1");
        Assert.Equal("(1, 2, 3)", agent.destination.ToString());
        float offset = agent.baseOffset;
        Assert.InRange(offset, 8, 9);
        Assert.True(Vector3.Angle(creature.forward, Camera.mainCamera.transform.position - creature.position) < 0.1f);
        Do("wait 1");
        Assert.NotEqual(offset, agent.baseOffset);
        Do("key R");
        player.position = new Vector3(4, 5, 6);
        Do("wait 1");
        // After R the destination stays at the respawn point instead of following the player to
        // (4, 5, 6).
        Assert.Equal("(247.96, 54.17, 23.11)", agent.destination.ToString());
    }

    [Fact]
    public void SpinnerTurnsAtItsOwnSpeedAndClicksStopAndReverseIt() {
        var spinner = Go("spinner").transform;
        Assert.Equal("idle1", spinner.GetComponent<Animation>().playing);
        Assert.Equal(WrapMode.PingPong, spinner.GetComponent<Animation>().GetClip("idle1").wrapMode);
        // Signed yaw over one second: a.z*b.x - a.x*b.z is the y of a × b, positive when forward
        // (0, 0, 1) turns toward (1, 0, 0).
        float Turn() {
            var a = spinner.forward;
            Do("wait 1");
            var b = spinner.forward;
            return Math.Sign(a.z * b.x - a.x * b.z) * Vector3.Angle(a, b);
        }
        Assert.InRange(Turn(), 40, 59.999f);
        Do("click spinner");
        Assert.InRange(Turn(), -0.1f, 0.1f);
        Do("click spinner");
        Assert.InRange(Turn(), -59.999f, -40);
    }

    [Fact]
    public void BillboardFacesAlongTheCameraAxis() {
        var cam = Go("camera").transform;
        Assert.True(Vector3.Angle(Go("billboard").transform.forward, -cam.forward) < 0.1f);
        cam.rotation = Quaternion.Euler(20, 70, 0);
        Do("wait 0.02");
        Assert.True(Vector3.Angle(Go("billboard").transform.forward, -cam.forward) < 0.1f);
    }

    [Fact]
    public void Fake3DBillboardSnapsToTheViewClosestToItsPivot() {
        var board = Go("fake3d").transform;
        var pivot = board.parent;
        // The board now hangs under a pivot at its own position; yaw 30 gives the pivot forward
        // (sin 30, 0, cos 30) = (0.5, 0, 0.87).
        Assert.Equal("fake3d_BillboardPivot (245, 56, 30) (0.5, 0, 0.87)", $"{pivot.name} {pivot.position} {pivot.forward}");
        board.GetComponent<Fake3DBillboard>().views = 3;
        // Select is lazy: the camera moves, the frames and the inner assert run only when Distinct
        // enumerates the views below.
        var views = new[] { 10, 130, 250 }.Select(yaw => {
            Go("camera").transform.position = board.position + Quaternion.Euler(0, yaw, 0) * Vector3.forward * 5;
            Do("wait 0.02");
            Assert.True(Vector3.Angle(board.forward, pivot.forward) <= 60);
            // Board yaw minus camera yaw, kept positive by +720, taken mod 360, divided by 120,
            // rounded and taken mod 3 gives a view index 0, 1 or 2.
            return Math.Round((Math.Atan2(board.forward.x, board.forward.z) * 180 / Math.PI - yaw + 720) % 360 / 120) % 3;
        });
        Assert.Equal(3, views.Distinct().Count());
    }

    [Fact]
    public void FullScreenPlaneFillsTheFrustumJustPastTheNearPlane() {
        var cam = Go("camera").transform;
        var plane = Go("fullscreenplane").transform;
        cam.rotation = Quaternion.Euler(0, 90, 0);
        Do("wait 0.02");
        // Half the 60 degree field of view is 30, and 0.31 lies just past the 0.3 near plane:
        // height 2 * 0.31 * tan 30 ≈ 0.358, width 0.358 * 800 / 600 ≈ 0.477.
        float height = 2 * 0.31f * MathF.Tan(MathF.PI / 6);
        Assert.Equal(cam.position + new Vector3(0.31f, 0, 0) + " " + new Vector3(height * 800 / 600, height, 0),
            plane.position + " " + plane.localScale);
    }

    [Fact]
    public void RetinaColourFollowsTheSunAndTheDistortionWanders() {
        var cam = Go("camera").transform;
        var retina = cam.GetComponent<RetinaOverlay>();
        var sun = (Go("sunpos").transform.position - cam.position).normalized;
        foreach (var (look, colour) in new[] { (sun, retina.lookat), (-sun, retina.lookaway),
                (new Vector3(sun.z, 0, -sun.x), Color.Lerp(retina.lookat, retina.lookaway, 0.5f)) }) {
            cam.LookAt(cam.position + look);
            float angle = retina.angle;
            Do("wait 0.1");
            Assert.Equal(colour.ToString(), retina.retinadrawmaterial.color.ToString());
            // Each 0.1 s the distortion angle moves but stays within 0 to 50.
            Assert.True(retina.angle != angle && retina.angle >= 0 && retina.angle <= 50);
        }
    }
}
