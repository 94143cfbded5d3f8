/*
 * Starts missions through Fresh.Mission and checks play from start to end: winning and moving on,
 * path walking, enemy behaviour, flight controls and the camera, the tutorial's paused steps, and
 * small effects. The effects include pooled explosions, sounds, the console and the frame rate
 * display. Most tests turn on godMode on the mission controller before time runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Fresh;
using Names = DataStorage.DataNames;

public class MissionTests
{

    [Fact]
    public void HoldingFireWinsMissionOneThenNextRetryAndMenu()
    {
        HeliController hc = Fresh.Mission(1);
        Assert.Equal(new Vector3(0, 5, 0), hc.transform.position);
        Assert.True(Shown("ShieldButton") && Shown("CallButton") && Shown("AllInButton") && Shown("AntiRadarButton") && Shown("RepairButton"));
        // Mission 1 has two enemies. Holding Space for 30 seconds wins it, pays 35 coins and saves
        // lastMission 1.
        Assert.Equal(2, MissionController.inst.allEnemyCount);
        Fresh.Run("key Space 30");
        Assert.True(Shown("endGameUI") && Shown("NextButton"));
        Assert.Equal("35", Fresh.Find<Text>("RewardText").text);
        Assert.Equal(35, Saved(Names.coin));
        Assert.Equal(1, Saved(Names.lastMission));

        // Next loads mission index 1 and costs one unit of fuel, so 14 becomes 13. A retry costs
        // one more unit.
        Fresh.Run("click NextButton", "wait 0.1");
        Assert.Equal(1, MissionController.missionIndex);
        Assert.Equal(13, Saved(Names.fuel));
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Fresh.Run("MissionController.retryMission", "wait 0.1");
        Assert.Equal(12, Saved(Names.fuel));
        // There are 21 missions in each of two packs, so indices run from 0 to 41 and Next from 40
        // reaches the last one.
        MissionController.missionIndex = 40;
        Fresh.Run("MissionController.EndGame", "click NextButton", "wait 0.1");
        Assert.Equal(41, MissionController.missionIndex);
        Assert.Equal(11, Saved(Names.fuel));
        Assert.False(Shown("endGameUI"));
        // With no fuel, a retry opens the fuel screen.
        DataStorage.SetIntData(Names.fuel, 0);
        Fresh.Run("MissionController.retryMission");
        Assert.True(Shown("fuelUI"));

        // At index 41 the end screen has no NextButton. EndMenuButton returns to the menu with
        // time running at normal speed.
        MissionController.missionIndex = 41;
        Fresh.Run("MissionController.EndGame");
        Assert.True(Shown("endGameUI"));
        Assert.False(Shown("NextButton"));
        Fresh.Run("click EndMenuButton", "wait 0.1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PathsLoopBounceAndStop()
    {
        Fresh.Mission(1, true);
        // Walk sets dir back to 1 and starts from node 0, so each walk begins forward whatever the
        // last walk left. It records the index after each getNextNode call and checks that the
        // returned position belongs to that node.
        List<int> Walk(string name, int steps)
        {
            Path path = GameObject.Find(name).GetComponent<PathMaker>().path;
            path.dir = 1;
            int index = 0;
            var seen = new List<int>();
            for (int i = 0; i < steps; i++)
            {
                Vector3 p = path.getNextNode(ref index);
                Assert.Equal(path.nodes[index].pos, p);
                seen.Add(index);
            }
            return seen;
        }
        // A loop path runs 1, 2, 3 and back to 1. A bounce path with a loop node turns between 1
        // and 2.
        Assert.Equal(new[] { 1, 2, 3, 1, 2, 3, 1 }, Walk("LoopPath", 7));
        Assert.Equal(new[] { 1, 2, 1, 2, 1 }, Walk("BouncePath", 5));
        // Without a loop node, the bounce path reaches node 0 before turning. A plain path stops
        // at its last node, 2.
        GameObject.Find("BouncePath").GetComponent<PathMaker>().path.loopNode = null;
        Assert.Equal(new[] { 1, 2, 1, 0, 1, 2 }, Walk("BouncePath", 6));
        Assert.Equal(new[] { 1, 2, 2, 2 }, Walk("PlainPath", 4));
    }

    [Fact]
    public void EnemiesComeOneAtATimeHaltOnStaysAndTurnAggressive()
    {
        Fresh.Mission(1, true);
        Assert.True(Fresh.Until(() => HeliController.enemies.Count == 2, 5));
        EnemyController ground = HeliController.enemies.First(e => e.type == EnemyController.EnemyType.ground);
        EnemyController air = HeliController.enemies.First(e => e.type == EnemyController.EnemyType.air);
        // The ground enemy halts near x -6 for at least 0.8 seconds, then moves to x 0 and stays
        // there.
        Assert.True(Fresh.Until(() => Mathf.Abs(ground.transform.position.x + 6) < 0.1f, 5));
        float halted = ground.transform.position.x;
        Fresh.Run("wait 0.8");
        Assert.Equal(halted, ground.transform.position.x);
        Assert.True(Fresh.Until(() => Mathf.Abs(ground.transform.position.x) < 0.1f, 5));
        Fresh.Run("wait 2");
        Assert.InRange(ground.transform.position.x, -0.1f, 0.1f);
        // The air enemy turns aggressive within 10 seconds, and no enemy is lost in the meantime.
        Assert.True(Fresh.Until(() => air.moveType == EnemyController.MoveType.agressive, 10));
        Assert.Equal(2, HeliController.enemies.Count);
    }

    [Fact]
    public void FlightFollowsAxesAndSticksWithinTheBoundary()
    {
        HeliController hc = Fresh.Mission(1, true);
        // A positive Horizontal value moves the helicopter towards negative x, by 3 to 4.5 units
        // in the first second.
        Fresh.Run("axis Horizontal 1 1");
        Assert.InRange(hc.transform.position.x, -4.5f, -3f);
        // Four more seconds of the same input leave x between -8 and -7.5, so the helicopter is
        // held at the boundary.
        Fresh.Run("axis Horizontal 1 4");
        Assert.InRange(hc.transform.position.x, -8f, -7.5f);
        // Horizontal is held at 1 while Vertical runs, to check that x stays at the boundary as y
        // rises from 5.
        Input.SetAxis("Horizontal", 1);
        Fresh.Run("axis Vertical 1 0.5");
        Input.SetAxis("Horizontal", 0);
        Assert.InRange(hc.transform.position.y, 6.5f, 7.5f);
        Assert.InRange(hc.transform.position.x, -8f, -7.5f);
        Fresh.Run("wait 3");
        Transform cam = Camera.main.transform;
        // The camera follows the helicopter to within 4.5 units in x and sits 1 unit above it.
        Assert.InRange(cam.position.x - hc.transform.position.x, -4.5f, 4.5f);
        Assert.Equal(hc.transform.position.y + 1, cam.position.y, 1);
        Vector3 aim = hc.getHitPos();
        Assert.Equal(hc.transform.position.x, aim.x, 1);
        // The aim point lies under the helicopter in x, and the crosshair sits at that point's
        // screen position.
        Assert.Equal(Camera.main.WorldToScreenPoint(aim).x, HeliGeneral.getCrossHair().position.x, 1);

        // Dragging the stick right moves the helicopter left, and dragging it left moves the
        // helicopter right.
        Fresh.Run("StickController.pointerDown 240,222", "StickController.drag 245,222", "wait 1");
        Assert.True(hc.transform.position.x < -7.5f);
        Fresh.Run("StickController.pointerDown 245,222", "StickController.drag 235,222", "wait 2");
        Assert.True(hc.transform.position.x > 7.5f);
        Fresh.Run("StickController.pointerUp", "axis Horizontal 1 3", "wait 0.1");
        float x = hc.transform.position.x;
        // A drag of 0.2 pixels leaves x unchanged to three places. A drag of 1 pixel moves it more
        // than a unit in a second.
        Fresh.Run("StickController.pointerDown 240,222", "StickController.drag 239.8,222", "wait 1");
        Assert.Equal(x, hc.transform.position.x, 3);
        Fresh.Run("StickController.drag 239,222", "wait 1");
        Assert.True(hc.transform.position.x > x + 1);

        // On Android the stick reads Input.touches. Finger 0, far from the stick, is ignored;
        // finger 1, pressed on the stick, moves it 10 units for a 10 pixel drag. The platform and
        // the touches are static, so finally resets them.
        Application.platform = RuntimePlatform.Android;
        try
        {
            Transform stick = GameObject.Find("Stick").transform;
            float at = stick.position.x;
            Input.touches = new List<Touch> { new Touch { position = new Vector2(1500, 500), fingerId = 0 }, new Touch { position = new Vector2(240, 222), fingerId = 1 } };
            Fresh.Run("StickController.pointerDown");
            Input.touches = new List<Touch> { new Touch { position = new Vector2(250, 222), fingerId = 1 } };
            Fresh.Run("StickController.drag");
            Assert.Equal(at + 10, stick.position.x, 1);
        }
        finally { Application.platform = RuntimePlatform.LinuxPlayer; Input.touches.Clear(); }
    }

    [Fact]
    public void TutorialPausesStepsThroughThenStartsTheFirstWave()
    {
        Fresh.Start();
        Fresh.Run("click PlayButton", "wait 2");
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        // The tutorial starts paused with no enemies. Three clicks on NextTutorialButton close it,
        // restore time and let enemies appear.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(MissionController.Paused && Shown("Tutorial1"));
        Assert.Empty(HeliController.enemies);
        Fresh.Run("click NextTutorialButton");
        Assert.True(Shown("Tutorial2") && !Shown("Tutorial1"));
        Fresh.Run("click NextTutorialButton", "click NextTutorialButton");
        Assert.False(Shown("Tutorials"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(MissionController.Paused);
        Assert.True(Fresh.Until(() => HeliController.enemies.Count > 0, 3));

        HeliController hc = MissionController.GetPlayer();
        // On the on-screen stick, a 20 pixel move leaves x at 0 while a 50 pixel move takes it
        // below -1. Lifting the touch hides the border and clears externalForce.
        Fresh.Run("OnScreenStick.onTouchDown 400,300", "OnScreenStick.onTouchMove 420,300", "wait 1");
        Assert.Equal(0, hc.transform.position.x, 3);
        Fresh.Run("OnScreenStick.onTouchMove 450,300", "wait 1");
        Assert.True(hc.transform.position.x < -1);
        Fresh.Run("OnScreenStick.onToucnUp 450,300");
        Assert.False(Shown("StickBorder"));
        Assert.Equal(Vector3.zero, hc.externalForce);
    }

    [Fact]
    public void EffectsAndHelpers()
    {
        // Console output is captured to find the log line written on a hit. It is put back in
        // finally so that later tests write to the real output.
        var log = new System.IO.StringWriter();
        var stdout = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            HeliController hc = Fresh.Mission(1, true);
            Assert.True(Shown("MissionStartText"));
            // The start text hides after about 2 seconds and the in-game console shows its first
            // line. AddText appends after a newline.
            Fresh.Run("wait 2.1");
            Assert.False(Shown("MissionStartText"));
            Assert.Equal("mission started", Fresh.Find<Text>("ConsoleText").text);
            Console.AddText("more");
            Assert.Equal("mission started\nmore", Fresh.Find<Text>("ConsoleText").text);

            // Destroying a pooled missile spawns an explosion that plays one of its clips and goes
            // inactive within 1.1 seconds. Fetching the hit effect again returns that same object
            // from the pool.
            HeliBullet missile = PoolManager.Fetch(hc.missile.bullet, new Vector3(0, 5, -5), Quaternion.identity).GetComponent<HeliBullet>();
            missile.destroy(new Vector3(0, 0, -5));
            PoolObject explosion = Object.FindObjectsOfType<PoolObject>().First(p => p.name.StartsWith("Explosion"));
            AudioClipChooser chooser = explosion.GetComponent<AudioClipChooser>();
            Assert.True(chooser.audioSource.isPlaying);
            Assert.Contains(chooser.audioSource.clip, chooser.clips);
            Fresh.Run("wait 1.1");
            Assert.False(explosion.gameObject.activeSelf);
            Assert.False(missile.extraFX.gameObject.activeSelf);
            Assert.Null(missile.extraFX.parent);
            Assert.Same(explosion, PoolManager.Fetch(missile.hitFx, Vector3.zero, Quaternion.identity));
            // countDown starts a new timer, and 0.5 seconds later the explosion is inactive again.
            explosion.GetComponent<DestroyMe>().countDown(0.5f);
            Assert.True(explosion.gameObject.activeSelf);
            Fresh.Run("wait 0.6");
            Assert.False(explosion.gameObject.activeSelf);

            Flap flap = hc.GetComponentsInChildren<Flap>()[0];
            Quaternion turned = flap.transform.rotation;
            Renderer rotor = flap.GetComponent<Renderer>();
            // With visAnim set, the rotor turns, and after two frames its renderer's enabled flag
            // differs from before.
            flap.visAnim = true;
            Fresh.Run("wait 0.1");
            Assert.NotEqual(turned.y, flap.transform.rotation.y);
            bool shown = rotor.enabled;
            Host.Frame();
            Host.Frame();
            Assert.NotEqual(shown, rotor.enabled);

            // The ground texture offset scrolls by more than 0.1 in half a second.
            Material ground = GameObject.Find("Ground").GetComponent<MeshRenderer>().material;
            float offset = ground.mainTextureOffset.y;
            Fresh.Run("wait 0.5");
            Assert.True(ground.mainTextureOffset.y > offset + 0.1f);

            Assert.True(Fresh.Until(() => HeliController.enemies.Count > 0, 3));
            EnemyController enemy = HeliController.enemies[0];
            Assert.Equal(Vector3.forward, enemy.healthT.forward);
            enemy.hit(1);
            Assert.Contains("on hit", log.ToString());

            SoundManager sounds = Fresh.Find<SoundManager>("SoundManager");
            // The sound manager maps explode to index 1 and its first clip to index 0. PlaySFX
            // plays the clip at a point through AudioSource.
            Assert.Equal(1, sounds.idPool["explode"]);
            Assert.Equal(0, sounds.clipPool[sounds.clips[0].clip]);
            SoundManager.PlaySFX(sounds.clips[1].clip, Vector3.zero);
            Assert.Same(sounds.clips[1].clip, AudioSource.PlayedAtPoint.Last());

            FPSDisplay fps = Fresh.Find<FPSDisplay>("FPSDisplay");
            // deltaTime is private, so it is read by reflection. With frames of 1/60 second its
            // average settles at 1/60.
            float average = (float)typeof(FPSDisplay).GetField("deltaTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(fps);
            Assert.Equal(1 / 60f, average, 3);
        }
        finally { System.Console.SetOut(stdout); }
    }
}
