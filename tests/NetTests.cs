/*
 * Checks the fishing rig: the handle that swings the net arm, the winch that drops and raises the
 * net, animation events for extending, retracting and water contact, loading a catch, and
 * releasing it onto the boat. InNet and Catch work on the shared NetControl and NetHandle of one
 * scene, and Catch leaves the arm back at position 0 so that calls can be repeated. Found items
 * are saved under SaveKey as one character per prefab, which controls what later loads can offer
 * across resets of the host. RigRefusesOutOfOrderUse goes through the guards that require the arm,
 * the winch and the hands to be in a valid state before each action.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NetTests : SceneTest
{
    /// <summary>
    /// The saved value holds one '0' or '1' per prefab in list order, with '1' for an item already
    /// found.
    /// </summary>
    const string SaveKey = "SAVE_NET_DATA";

    static GameObject InNet(BoatScene s)
    {
        // Returns the first child of the spawn point, or null when the net is empty.
        foreach (Transform t in s.netControl.ItemSpawnPoint.transform) return t.gameObject;
        return null;
    }

    /// <summary>Loads the net, opens it with the arm swung in and closes it; gives the item's name.</summary>
    static string Catch(BoatScene s)
    {
        s.netControl.LoadNet();
        string name = InNet(s).name;
        s.netHandle.netPosition = 60;
        s.netControl.ToggleNetOpen();
        // Opening and then closing again releases the item and leaves the bottom shut for the next
        // load.
        s.netControl.ToggleNetOpen();
        s.netHandle.netPosition = 0;
        return name;
    }

    [Fact]
    public void HandleGrabSwingsTheArmWithinItsRangeAndLetsGo()
    {
        BoatScene s = Play();
        bool? toggled = null;
        s.netHandle.ItemToggleEvent += t => toggled = t;
        Transform pole = s.netControl.NetArmPole.transform;
        s.Aim(s.netHandle.gameObject);
        Input.SetMouseButton(0, true);
        Host.Frame();
        Assert.True(s.movement._netHandleActive);
        Assert.True(toggled);

        // At 40 per frame the arm is clamped at 90 within three frames, with the pole at 270
        // degrees. A frame of -50 brings it to 40, and the next would give -10 but is clamped at
        // 0.
        Input.SetAxis("Mouse X", 40);
        BoatScene.Frames(3);
        Assert.Equal(90, s.netHandle.netPosition);
        Near(270, pole.localEulerAngles.z);
        Input.SetAxis("Mouse X", -50);
        BoatScene.Frames(1);
        Assert.Equal(40, s.netHandle.netPosition);
        BoatScene.Frames(1);
        Assert.Equal(0, s.netHandle.netPosition);
        Near(0, pole.localEulerAngles.z);

        Input.SetAxis("Mouse X", 0);
        BoatScene.Frames(70);
        // After 70 frames without movement, dragTimer is 1 and the handle sound's speed is 1.
        // After release it falls back to 0.
        Assert.Equal(1, s.netHandle.dragTimer);
        Assert.Equal(1, Parameter("event:/Net/Handle", "prm_Speed"));
        Input.SetMouseButton(0, false);
        Host.Frame();
        Assert.False(s.movement._netHandleActive);
        Assert.False(toggled);
        BoatScene.Frames(70);
        Assert.Equal(0, Parameter("event:/Net/Handle", "prm_Speed"));
    }

    [Fact]
    public void DropTurnsTheWinchOutUntilExtendedAndRaiseWindsItBack()
    {
        BoatScene s = Play();
        NetControl nc = s.netControl;
        ReticuleType handleIcon = GameObject.Find("IC_NetHandle").GetComponent<ReticuleType>();
        Transform drum = nc.WinchSpoolDrum.transform, rope = nc.WinchToPulley.transform;
        float ropeX = rope.localPosition.x;

        nc.DropNet();
        // A dropped net turns the handle's reticule to the default icon, so the arm cannot be
        // worked, until the retracted event sets the left-right icon again.
        Assert.Equal(ReticuleType.retType._retDefault, handleIcon._retType);
        Assert.True(nc.netAnim.GetBool("Dropped") && nc.winchRopeAnimator.GetBool("Dropped"));
        Assert.Equal(1, Played("event:/Winch/Unwind"));
        Assert.Equal(1, Played("event:/Winch/LeverOut"));
        BoatScene.Frames(2);
        // The drum turns 6 degrees in two frames and the rope shifts 0.0032 units while unwinding.
        Near(6, drum.localEulerAngles.x);
        Near(ropeX + 0.0032f, rope.localPosition.x);
        BoatScene.Frames(70);
        Near(270, nc.NetArmPoleHandle.transform.localEulerAngles.y);

        // The extended event stops the drum: two more frames leave its angle unchanged.
        s.netEvents.Event_NetExtended();
        Vector3 stopped = drum.localEulerAngles;
        BoatScene.Frames(2);
        Assert.Equal(stopped, drum.localEulerAngles);

        nc.RaiseNet();
        Assert.False(nc.netAnim.GetBool("Dropped") || nc.winchRopeAnimator.GetBool("Dropped"));
        Assert.Equal(1, Played("event:/Winch/Wind"));
        Assert.Equal(1, Played("event:/Winch/LeverIn"));
        Quaternion before = drum.localRotation;
        BoatScene.Frames(1);
        // Winding back turns the drum by -3 degrees per frame, which appears as 357 in the
        // frame-to-frame rotation.
        Near(357, (Quaternion.Inverse(before) * drum.localRotation).eulerAngles.x);

        s.netEvents.Event_NetRetracted();
        Assert.Equal(ReticuleType.retType._retLeftRight, handleIcon._retType);
        Assert.False(nc.netDropped);
        Assert.Equal(0, nc.WinchRotateSpeed);
        BoatScene.Frames(120);
        Near(0, nc.NetArmPoleHandle.transform.localEulerAngles.y);
    }

    [Fact]
    public void NetLeavingAndEnteringTheWaterDripsAndSplashes()
    {
        BoatScene s = Play();
        FMOD.Studio.EventInstance dripping = s.netEvents.NetDripping;
        s.netEvents.netDrip.Stop();
        // The drip particles are stopped first, so the event has to start both the dripping sound
        // and the particles.
        s.netEvents.Event_NetEmergesFromWater();
        Assert.Equal(1, Played("event:/Net/ExitWater"));
        Assert.True(dripping.isPlaying);
        Assert.True(s.netEvents.netDrip.isPlaying);
        s.netEvents.Event_NetEntersWater();
        Assert.Equal(1, Played("event:/Net/EnterWater"));
        Assert.False(dripping.isPlaying);
    }

    [Fact]
    public void ArmPoleSwingsInAndBackOutThroughITween()
    {
        BoatScene s = Play();
        NetControl nc = s.netControl;
        nc.ToggleNetArmPole();
        // NetArmPoleOut is still true three seconds into the swing. By 6.5 seconds the pole rests
        // at 270 and the flag reads false.
        Host.Run(3);
        Assert.True(nc.NetArmPoleOut);
        Host.Run(3.5f);
        Near(270, nc.NetArmPole.transform.eulerAngles.y);
        Assert.False(nc.NetArmPoleOut);

        nc.ToggleNetArmPole();
        // Toggling back sets the flag at once, and the pole is home at 0 after 6.5 seconds.
        Assert.True(nc.NetArmPoleOut);
        Host.Run(6.5f);
        Near(0, nc.NetArmPole.transform.eulerAngles.y);
    }

    [Fact]
    public void LoadingPutsANewItemInTheNetAndOpeningReleasesItOntoTheBoat()
    {
        BoatScene s = Play();
        NetControl nc = s.netControl;
        nc.LoadNet();
        GameObject item = InNet(s);
        Assert.Contains(item.name, s.prefabs.Select(p => p.name));
        Assert.Equal(nc.ItemSpawnPoint.transform.position, item.transform.position);
        Assert.Equal("found", PlayerPrefs.GetString(item.name));
        string saved = PlayerPrefs.GetString(SaveKey);
        // Exactly one slot in the saved string is '1', at the caught prefab's index in the prefab
        // list.
        Assert.Equal(1, saved.Count(c => c == '1'));
        Assert.Equal('1', saved[s.prefabs.FindIndex(p => p.name == item.name)]);
        Light netLight = GameObject.Find("Net Light").GetComponent<Light>();
        Assert.True(netLight.enabled);
        Assert.Equal(8, netLight.intensity);
        Assert.True(nc.BellInstance.isPlaying);
        Assert.True(nc.bellAnimator.GetBool("BellDinging"));

        // Position 51 opens the net, while 50 is refused, as shown in RigRefusesOutOfOrderUse.
        s.netHandle.netPosition = 51;
        float oldBearing = s.radio.bearingOptimal;
        nc.ToggleNetOpen();
        Assert.True(nc.NetBottomOpen.activeSelf);
        Assert.False(nc.NetBottomClosed.activeSelf);
        Assert.Equal(s.boat.transform, item.transform.parent);
        Rigidbody body = item.GetComponent<Rigidbody>();
        Assert.True(!body.isKinematic && body.useGravity);
        Assert.Equal(CollisionDetectionMode.ContinuousDynamic, body.collisionDetectionMode);
        Assert.Equal(1, s.radio.itemsCollected);
        Assert.InRange(s.radio.radioTime, s.radio.minTime, s.radio.maxTime);
        // Opening the net counts the item, picks a radio time within its limits, and flips the
        // sign of the optimal bearing.
        Assert.True(System.Math.Sign(oldBearing) != System.Math.Sign(s.radio.bearingOptimal));
        Assert.False(nc.BellInstance.isPlaying || nc.bellAnimator.GetBool("BellDinging"));
        Assert.Equal(item.name + "... ", GameObject.Find("topText").GetComponent<Text>().text);
        BoatScene.Frames(10);
        // The net light starts at 8 and has dimmed to about 6.9 after ten frames.
        Near(6.9f, netLight.intensity);

        nc.ToggleNetOpen();
        Assert.True(nc.NetBottomClosed.activeSelf);
        Assert.False(nc.NetBottomOpen.activeSelf);
    }

    [Fact]
    public void DebugKeysLoadAndOpenAndTheBriefcaseStartsTheMooch()
    {
        var s = new BoatScene();
        // Restricting the net to the briefcase makes the debug load certain, and that item starts
        // the Mooch radio event and the prowled flag.
        s.netControl.Objects = new List<GameObject> { s.prefabs.Single(p => p.name == "briefcase") };
        s.netControl.useDebugKeys = true;
        s.StartGame();
        BoatScene.Tap("i");
        Assert.Equal("briefcase", InNet(s).name);
        Assert.True(Event("event:/Radio/Mooch").isPlaying);
        Assert.True(SteamManager.saveData.bHasProwled);
        Assert.Equal(1, PlayerPrefs.GetInt("bHasProwled"));

        s.netHandle.netPosition = 60;
        BoatScene.Tap("o");
        Assert.Equal(1, s.radio.itemsCollected);
    }

    [Fact]
    public void SavedCatchIsNeverOfferedAgainUntilEveryItemHasBeenGiven()
    {
        var caught = new List<string> { Catch(Play()) };

        Host.Reset();
        BoatScene second = Play();
        caught.Add(Catch(second));
        caught.Add(Catch(second));
        // The three catches over two runs are all different, yet the three-item flag is only set
        // when the next scene starts.
        Assert.Equal(3, caught.Distinct().Count());
        Assert.False(SteamManager.saveData.bHasGot3Items);

        Host.Reset();
        BoatScene third = Play();
        Assert.True(SteamManager.saveData.bHasGot3Items);
        caught.Add(Catch(third));
        Assert.Equal(4, caught.Distinct().Count());
        // The fourth distinct catch gives out the last unfound item, so the saved string resets to
        // all zeros.
        Assert.Equal("0000", PlayerPrefs.GetString(SaveKey));
    }

    [Fact]
    public void RigRefusesOutOfOrderUse()
    {
        // A saved string that does not fit the prefab list is replaced by "0000" when the scene
        // starts.
        PlayerPrefs.SetString(SaveKey, "11");
        BoatScene s = Play();
        NetControl nc = s.netControl;
        Assert.Equal("0000", PlayerPrefs.GetString(SaveKey));

        // The net can only drop with the arm at 0, so position 2 blocks it.
        s.netHandle.netPosition = 2;
        nc.DropNet();
        Assert.False(nc.netDropped);
        s.netHandle.netPosition = 0;
        nc.DropNet();
        nc.RaiseNet();
        // Raising before the extended event is refused: the net stays dropped and the winch keeps
        // unwinding at -3.
        Assert.True(nc.netDropped);
        Assert.Equal(-3, nc.WinchRotateSpeed);

        // While the net is down, dragging the handle leaves the arm at 0.
        s.Drag(s.netHandle.gameObject, "Mouse X", 10, 2);
        Assert.Equal(0, s.netHandle.netPosition);
        s.netEvents.Event_NetExtended();
        nc.RaiseNet();
        // After raising has started, dropping again is refused until the net has retracted.
        nc.DropNet();
        Assert.False(nc.netDropped);

        s.netEvents.Event_NetRetracted();
        s.Use(s.lantern);
        Assert.Equal(s.lantern, s.interaction.heldItem);
        // Holding an item blocks dragging the handle.
        s.Drag(s.netHandle.gameObject, "Mouse X", 10, 2);
        Assert.Equal(0, s.netHandle.netPosition);

        nc.LoadNet();
        s.netHandle.netPosition = 50;
        // At 50 the bottom does not open, so no item is counted.
        nc.ToggleNetOpen();
        Assert.False(nc.NetBottomOpen.activeSelf);
        Assert.Equal(0, s.radio.itemsCollected);
    }
}
