/*
 * Drives the boat scene through the test host and checks its ambient behaviours against frame
 * timing. Those behaviours are the light's flicker bursts, the quality level following frame time,
 * rain amounts per quality level, the camera's fog around its render, the rope and pulley
 * orientation, and the net's drip effect. Most tests start from Play(); the pulley test builds the
 * scene and calls StartGame itself, so it can set a rotation first.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Xunit;

public class AmbienceTests : SceneTest
{
    /// <summary>Records the fog while its camera renders.</summary>
    class FogProbe : MonoBehaviour
    {
        public bool fogWhileRendering;
        void OnPreRender() { fogWhileRendering = RenderSettings.fog; }
    }

    [Fact]
    public void LightFlickersInBurstsAfterItsTenSecondTimer()
    {
        BoatScene s = Play();
        GameObject bulbs = s.lightFlicker.lightsChildren;
        // The wait is timed by the wall clock, with a 10 ms sleep after each frame, so the assert
        // below needs the bulbs to first switch off 9 to 15 real seconds after Play; the loop
        // gives up at 15 s.
        var waited = Stopwatch.StartNew();
        while (bulbs.activeSelf && waited.Elapsed.TotalSeconds < 15)
        {
            Host.Frame();
            System.Threading.Thread.Sleep(10);
        }
        Assert.InRange(waited.Elapsed.TotalSeconds, 9, 15);

        // The list starts at the time of that first switch-off, so six entries hold five gaps; the
        // loop allows at most 720 frames to collect them.
        var toggles = new List<float> { Time.time };
        bool state = bulbs.activeSelf;
        for (int i = 0; i < 60 * 12 && toggles.Count < 6; i++)
        {
            Host.Frame();
            if (bulbs.activeSelf != state) { state = bulbs.activeSelf; toggles.Add(Time.time); }
        }
        Assert.Equal(6, toggles.Count);
        // Each gap between switches must lie in 0.8 to 2.05 s, and three seconds after the sixth
        // switch the bulbs must be lit again.
        for (int i = 1; i < toggles.Count; i++) Assert.InRange(toggles[i] - toggles[i - 1], 0.8f, 2.05f);
        Host.Run(3);
        Assert.True(bulbs.activeSelf);
    }

    [Fact]
    public void QualityRisesAndFallsWithTheFrameRateUntilLockedByDrops()
    {
        BoatScene s = Play();
        // Traced: 0.3 s of 10 ms frames keeps level 2 and 0.02 s more lifts it to 3; 31 frames of
        // 50 ms drop it to 2, 62 more drop it to 0, and a further second of fast frames leaves it
        // at 0.
        QualitySettings.SetQualityLevel(2);
        Host.Run(0.3f, 0.01f);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Host.Run(0.02f, 0.01f);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Host.Run(31 * 0.05f, 0.05f);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Host.Run(2 * 31 * 0.05f, 0.05f);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Host.Run(1, 0.01f);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void RainFollowsTheQualityLevelWhichStaysOutsideTheGame()
    {
        BoatScene s = Play();
        s.menu.menuState = Menu.MenuStates.GameMenu;
        // Index is the quality level, and each pair is (maxParticles, emissionRate); levels 0 and
        // 1 share the lowest pair and levels 4 and 5 the highest. With the menu in GameMenu, a
        // second of 10 ms frames must leave each set level unchanged.
        var rain = new[] { (2000, 200), (2000, 200), (5000, 500), (7500, 750), (10000, 1000), (10000, 1000) };
        for (int level = 0; level < rain.Length; level++)
        {
            QualitySettings.SetQualityLevel(level);
            Host.Run(1, 0.01f);
            Assert.Equal(level, QualitySettings.GetQualityLevel());
            Assert.Equal(rain[level].Item1, s.quality.PFXHeavyRain.maxParticles);
            Assert.Equal(rain[level].Item2, s.quality.PFXHeavyRain.emissionRate);
        }
    }

    [Fact]
    public void CameraSetsItsFogWhileRenderingAndRestoresItAfter()
    {
        BoatScene s = Play();
        FogProbe probe = s.cameraObject.AddComponent<FogProbe>();
        // Fog is off before the frame, on while the probe's camera renders, and off again
        // afterwards.
        RenderSettings.fog = false;
        Host.Frame();
        Assert.True(probe.fogWhileRendering);
        Assert.False(RenderSettings.fog);
    }

    [Fact]
    public void RopeFacesItsTargetAndStretchesToIt()
    {
        Play();
        RopeNub rope = Object.FindObjectOfType<RopeNub>();
        // After one frame, the rope's forward must equal the unit direction to its target, and the
        // nub's local y scale must equal the distance.
        rope.lookAtObject.position += new Vector3(0, -1.5f, 0.5f);
        Host.Frame();
        Vector3 gap = rope.lookAtObject.position - rope.transform.position;
        Assert.Equal(gap.normalized, rope.transform.forward);
        Near(gap.magnitude, rope.ropeNub.transform.localScale.y);
    }

    [Fact]
    public void PulleyBaseKeepsItsStartingRotationWithoutYaw()
    {
        // The scene is started by hand rather than by Play, so the pulley's rotation can be set
        // before StartGame. The expected forward keeps its 10° pitch and drops the 30° yaw,
        // whatever yaw and roll the pole is then given.
        var s = new BoatScene();
        GameObject pulley = GameObject.Find("NetArmPulleyBase");
        pulley.transform.eulerAngles = new Vector3(10, 30, 0);
        s.StartGame();
        s.netControl.NetArmPole.transform.Rotate(Vector3.up, 40);
        s.netControl.NetArmPole.transform.Rotate(Vector3.forward, 25);
        Host.Frame();
        Assert.Equal(Quaternion.Euler(10, 0, 0) * Vector3.forward, pulley.transform.forward);
    }

    [Fact]
    public void DripEffectFollowsTheNet()
    {
        BoatScene s = Play();
        // One frame after the net moves, the drip effect must sit exactly at the net's position.
        s.netEvents.net.transform.position += new Vector3(0, -3, 1);
        Host.Frame();
        Assert.Equal(s.netEvents.net.transform.position, GameObject.Find("NetDripFX").transform.position);
    }
}
