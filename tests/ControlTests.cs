/*
 * Works the boat's controls with simulated mouse input: aim at a control, hold button 0, move a
 * mouse axis for some frames, then check the values the control writes to sounds, effects,
 * animator, radio and reticule. Grab and Move are the shared steps. Grab leaves the button held
 * for the caller to release, and Move returns the axis to zero before the asserts.
 */
using UnityEngine;
using Xunit;

public class ControlTests : SceneTest
{
    /// <summary>
    /// The frame after pressing is what makes the press read as a Down, since Input compares the
    /// held set with the set of the frame before.
    /// </summary>
    static void Grab(BoatScene s, GameObject target)
    {
        s.Aim(target);
        Input.SetMouseButton(0, true);
        Host.Frame();
    }

    /// <summary>
    /// The axis keeps its value for every one of the frames; then one frame runs with it at zero,
    /// so the asserts see no further motion.
    /// </summary>
    static void Move(string axis, float perFrame, int frames)
    {
        Input.SetAxis(axis, perFrame);
        BoatScene.Frames(frames);
        Input.SetAxis(axis, 0);
        Host.Frame();
    }

    [Fact]
    public void ThrottleSetsEngineSoundsEffectsAndWakeWithinItsRange()
    {
        BoatScene s = Play();
        bool? toggled = null;
        s.throttle.ItemToggleEvent += t => toggled = t;
        Transform handle = GameObject.Find("ThrottleParent").transform;
        ScrollingTexture wake = GameObject.Find("Water_Wake").GetComponent<ScrollingTexture>();
        Grab(s, s.throttle.gameObject);
        Assert.True(s.movement._throttleActive);
        Assert.True(toggled);

        // Three frames at 40 would give 120, but the throttle stops at 90. The wake speed at 90 is
        // -0.03, not -90/2800, and at 0 it is -0.01, so it is held within -0.03 to -0.01; -45/2800
        // falls inside that range.
        Move("Mouse Y", 40, 3);
        Assert.Equal(90, s.throttle.throttlePosition);
        Near(90, handle.localEulerAngles.x);
        Assert.Equal(-0.03f, wake.scrollSpeedV);
        Move("Mouse Y", -45, 1);
        Assert.Equal(45, s.throttle.throttlePosition);
        Assert.Equal(45, Parameter("event:/Boat/RearEngine", "boat_speed"));
        Assert.Equal(45, Parameter("event:/Boat/DeckEngine", "boat_speed2"));
        Assert.Equal(45, Parameter("event:/Boat/WaterLeft", "boat_speed"));
        Assert.Equal(45, Parameter("event:/Boat/WaterRight", "boat_speed"));
        Assert.Equal(45, s.throttle.boatAnimator.GetFloat("BoatSpeed"));
        // 4.5 is the throttle position 45 divided by 10.
        Assert.Equal(4.5f, s.throttle.fx_exhaust.startSpeed);
        Assert.Equal(4.5f, s.throttle.FX_FogLeft.startSpeed);
        Assert.Equal(4.5f, s.throttle.FX_FogRight.startSpeed);
        Assert.Equal(-45f / 2800, wake.scrollSpeedV);
        Material water = wake.GetComponent<Renderer>().material;
        float offset = water.mainTextureOffset.y;
        Host.Frame();
        // The texture offset moves by the scroll speed times one frame's step, which the test
        // takes as 1/60 s.
        Near(offset + wake.scrollSpeedV / 60, water.mainTextureOffset.y);
        Move("Mouse Y", -100, 1);
        Assert.Equal(0, s.throttle.throttlePosition);
        Near(0, handle.localEulerAngles.x);
        Assert.Equal(-0.01f, wake.scrollSpeedV);

        Input.SetMouseButton(0, false);
        Host.Frame();
        Assert.False(s.movement._throttleActive);
        Assert.False(toggled);
    }

    [Fact]
    public void WheelTurnsTheBearingWithinItsRangeWhileHeld()
    {
        BoatScene s = Play();
        Grab(s, s.wheel.gameObject);
        Assert.True(s.movement._wheelActive);
        // Traced: 25 for two frames gives 50; 100 for two more would reach 250 but stops at 180;
        // -400 would reach -220 but stops at -180.
        Move("Mouse X", 25, 2);
        Assert.Equal(50, s.wheel._where);
        Move("Mouse X", 100, 2);
        Assert.Equal(180, s.wheel._where);
        Move("Mouse X", -400, 1);
        Assert.Equal(-180, s.wheel._where);
        Input.SetMouseButton(0, false);
        Host.Frame();
        Assert.False(s.movement._wheelActive);
    }

    [Fact]
    public void RadioRunsDownOnTheBearingLightsTheBulbLoadsTheNetAndEndsAfterThreeItems()
    {
        BoatScene s = Play();
        RadioControl radio = s.radio;
        s.netControl.DropNet();
        s.netEvents.Event_NetExtended();
        s.throttle.throttlePosition = 30;
        s.wheel._where = radio.bearingOptimal - 5;
        Host.Frame();
        float start = radio.radioTime;
        // Thirty frames take 0.5 s off the timer, one second per second at 1/60 s a frame, while
        // the wheel is 5° off the bearing and the throttle is at 30.
        BoatScene.Frames(30);
        Near(start - 0.5f, radio.radioTime);
        Assert.Equal(radio.radioTimePercentage, Parameter("event:/Radio/Signal", "radio_timer"));
        Assert.InRange(radio.radioTimePercentage, 1, 99);
        Assert.InRange(radio.radioBulbLight.range, 0.33f, 0.37f);
        Assert.Equal(64, radio.radioBulbLight.intensity);

        // At 25° off, distanceFromRange reads 20, which fits an allowance of 5°, the offset used
        // above while the timer ran; out of range, the bulb drops to range 0.2 and intensity 4.
        s.wheel._where = radio.bearingOptimal + 25;
        Host.Frame();
        Assert.False(radio.inRange);
        Assert.Equal(0.2f, radio.radioBulbLight.range);
        Assert.Equal(4, radio.radioBulbLight.intensity);
        Assert.Equal(20, Parameter("event:/Radio/Signal", "distanceFromRange"));

        s.wheel._where = radio.bearingOptimal;
        Host.Run(3);
        Assert.True(s.netControl.NetLoaded);

        // Once three items are collected, the radio smokes, its bulb goes dark and the signal
        // event is stopped and released.
        radio.itemsCollected = 3;
        Host.Frame();
        Assert.True(radio.smoke.activeSelf);
        Assert.False(radio.bulb.activeSelf);
        Assert.False(Event("event:/Radio/Signal").isPlaying);
        Assert.True(Event("event:/Radio/Signal").isReleased);
    }

    [Fact]
    public void RadioResetFlipsTheBearingToTheOtherSideAndDriftPullsItIn()
    {
        RadioControl radio = Play().radio;
        // A reset must move the optimal bearing to the opposite sign, at 10° to 160° from zero,
        // and pick a time between minTime and maxTime.
        float before = radio.bearingOptimal;
        radio.ResetRadioTime();
        Assert.NotEqual(System.Math.Sign(before), System.Math.Sign(radio.bearingOptimal));
        Assert.InRange(System.Math.Abs(radio.bearingOptimal), 10, 160);
        Assert.InRange(radio.radioTime, radio.minTime, radio.maxTime);
        // One drift step moves the bearing 1° toward zero from either side: 170 goes to 169 and
        // -170 to -169.
        radio.bearingOptimal = 170;
        radio.OptimalBearingDrift();
        Assert.Equal(169, radio.bearingOptimal);
        radio.bearingOptimal = -170;
        radio.OptimalBearingDrift();
        Assert.Equal(-169, radio.bearingOptimal);
    }

    [Fact]
    public void AnyHeldControlStopsWalkingAndSetsItsLookSensitivity()
    {
        BoatScene s = Play();
        // While any handle flag is set, walking stops and look sensitivity takes that control's
        // value; clearing it restores walk speed 5 and sensitivity 2.
        s.movement._anchorLeverSensitivity = 0.7f;
        s.movement._anchorHandleActive = true;
        Host.Frame();
        Assert.Equal(0, s.controller.m_WalkSpeed);
        Assert.Equal(0.7f, s.controller.cameraSensitivity);

        s.movement._anchorHandleActive = false;
        Host.Frame();
        Assert.Equal(5, s.controller.m_WalkSpeed);
        Assert.Equal(2, s.controller.cameraSensitivity);
    }

    [Fact]
    public void PlayerIsHeldOneUnitAboveTheFloorWithinReach()
    {
        BoatScene s = Play();
        // From 1.8 the player is brought to one unit above the deck; placed at 5, the player is
        // out of reach of the floor and is left there.
        s.player.transform.position = new Vector3(0, 1.8f, 0);
        Host.Frame();
        Near(1, s.player.transform.position.y);
        Assert.Equal(s.deck.transform, s.snapshot.floor);
        s.player.transform.position = new Vector3(0, 5, 0);
        Host.Frame();
        Assert.Equal(5, s.player.transform.position.y);
    }

    [Fact]
    public void CursorIsHiddenAndLockedAtStart()
    {
        Play();
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void ReticuleShowsTheIconOfWhatIsInReach()
    {
        BoatScene s = Play();
        Reticule r = s.reticule;
        // Each target is aimed at for one frame and must give its own icon; a crate, although it
        // can be taken, shows the default icon.
        var looks = new (GameObject, Reticule.retType)[] {
            (s.lantern, Reticule.retType._retItem), (s.wheel.gameObject, Reticule.retType._retLeftRight),
            (s.throttle.gameObject, Reticule.retType._retUpDown), (GameObject.Find("PaperCollider"), Reticule.retType._retGrabPaper),
            (s.crate, Reticule.retType._retDefault), (s.table, Reticule.retType._retSurface) };
        foreach (var (target, icon) in looks)
        {
            s.Aim(target);
            Host.Frame();
            Assert.Equal(icon, r._retType);
        }

        // Within reach of the wall, which shows the default icon without the bottle in hand.
        s.player.transform.position = new Vector3(1.6f, 1, -2);
        s.Aim(s.bottleWall);
        Host.Frame();
        Assert.Equal(Reticule.retType._retDefault, r._retType);
        Assert.Equal(1, r.retDefault.alpha);
        Assert.Equal(0, r.retSurface.alpha);

        // Dropping the net while aiming at its handle gives the default icon.
        s.Aim(s.netHandle.gameObject);
        Host.Frame();
        s.netControl.DropNet();
        Host.Frame();
        Assert.Equal(Reticule.retType._retDefault, r._retType);

        // With the bottle in hand, the wall shows the throw icon; opening the menu then fades that
        // icon to alpha 0.
        s.interaction.heldItem = s.interaction.MessageBottle;
        s.Aim(s.bottleWall);
        Host.Frame();
        Assert.Equal(Reticule.retType._retThrow, r._retType);
        Assert.Equal(1, r.retThrow.alpha);

        s.menu.menuState = Menu.MenuStates.GameMenu;
        Host.Frame();
        Assert.Equal(0, r.retThrow.alpha);
    }

    [Fact]
    public void ReticuleTypeTakesTheLastTickedFlag()
    {
        ReticuleType type = new GameObject("Thing").AddComponent<ReticuleType>();
        // With both flags ticked, the type after one frame is surface, the one ticked later.
        type.retItem = type.retSurface = true;
        Host.Frame();
        Assert.Equal(ReticuleType.retType._retSurface, type._retType);
    }

    [Fact]
    public void PhysicsObjectIsTakenAtTheHitPointAndTurnedByTheMouse()
    {
        BoatScene s = Play();
        ManipulateObject turner = s.cameraObject.GetComponent<ManipulateObject>();
        s.Aim(s.crate);
        // The same 5-unit ray from the camera gives the point at which the grab must hold the
        // crate.
        Physics.Raycast(s.cameraObject.transform.position, s.cameraObject.transform.forward, out RaycastHit hit, 5);
        Input.SetMouseButton(0, true);
        Host.Frame();
        Assert.Equal(s.crate.GetComponent<Rigidbody>(), turner.thing);
        Assert.Equal(hit.point, turner.thingPoint);
        Move("Mouse X", 2, 1);
        // 340 is -20° in the 0 to 360 form that localEulerAngles reports, reached after one frame
        // at Mouse X 2.
        Near(340, s.crate.transform.localEulerAngles.y);
        Input.SetMouseButton(0, false);
        Host.Frame();
        Assert.Null(turner.thing);
    }

    [Fact]
    public void ControlsRefuseFullHandsDistanceAndARadioOffCourse()
    {
        BoatScene s = Play();
        // With the lantern in hand, neither the throttle nor the wheel can be taken.
        s.Use(s.lantern);
        Grab(s, s.throttle.gameObject);
        Grab(s, s.wheel.gameObject);
        Assert.False(s.movement._throttleActive || s.movement._wheelActive);
        Input.SetMouseButton(0, false);
        Host.Frame();

        // The scene is reset and played again, so the player starts with empty hands before being
        // placed at z -2.5, out of reach of both controls.
        Host.Reset();
        s = Play();
        s.player.transform.position = new Vector3(0, 1, -2.5f);
        Grab(s, s.throttle.gameObject);
        Assert.False(s.movement._throttleActive);
        Input.SetMouseButton(0, false);
        Grab(s, s.wheel.gameObject);
        Assert.False(s.movement._wheelActive);

        // With the net out and the wheel on the bearing but the throttle untouched, the radio
        // timer must not move in 10 frames; with the throttle at 30 but the wheel 25° off, it must
        // not move either.
        s.netControl.DropNet();
        s.netEvents.Event_NetExtended();
        s.wheel._where = s.radio.bearingOptimal;
        float start = s.radio.radioTime;
        BoatScene.Frames(10);
        Assert.Equal(start, s.radio.radioTime);
        s.throttle.throttlePosition = 30;
        s.wheel._where = s.radio.bearingOptimal + 25;
        Host.Frame();
        start = s.radio.radioTime;
        BoatScene.Frames(10);
        Assert.Equal(start, s.radio.radioTime);
    }
}
