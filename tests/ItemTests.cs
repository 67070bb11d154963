/*
 * Drives a scripted boat scene through frames and fake input to check how items are picked up,
 * previewed through a ghost copy, examined, placed, posted into the bottle, thrown, and dropped
 * from the net. The static helpers share the scene passed in and the global Input and Host state,
 * so each one leaves inputs released when it returns. Release and PlaceAtTheTableCorner chain
 * together: an item freed from the net can then be carried to the table. Most checks read
 * component state straight after a fixed number of frames or seconds, so the order of input
 * changes and frame steps is part of each expectation.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class ItemTests : SceneTest
{
    /// <summary>
    /// Presses or releases Use and then runs exactly one frame, so a full click through this helper
    /// costs two frames and the item reacts on the frame of each edge.
    /// </summary>
    static void HoldUse(bool down)
    {
        Input.SetButton("Use", down);
        Host.Frame();
    }

    /// <summary>
    /// Casts the same 3-unit ray from the camera along its view on the interaction layers. If
    /// nothing is hit, the out struct keeps its default point of the zero vector.
    /// </summary>
    static Vector3 HitPoint(BoatScene s)
    {
        Physics.Raycast(s.cameraObject.transform.position, s.cameraObject.transform.forward, out RaycastHit hit, 3, BoatScene.InteractionLayers);
        return hit.point;
    }

    /// <summary>Takes the item and places it at the table's corner, clear of the table's middle.</summary>
    static void PlaceAtTheTableCorner(BoatScene s, GameObject item)
    {
        s.Use(item);
        // The corner is taken on the collider's top face, 0.2 units in from the maximum X and Z,
        // so the placement lands on the table surface rather than on its edge.
        Vector3 corner = s.table.GetComponent<Collider>().bounds.max - new Vector3(0.2f, 0, 0.2f);
        s.cameraObject.transform.rotation = Quaternion.LookRotation(corner - s.cameraObject.transform.position, Vector3.up);
        // Two frames let the ghost follow the new aim before Use is pressed, so the placement
        // happens at the corner and not at the previous spot.
        BoatScene.Frames(2);
        HoldUse(true);
        HoldUse(false);
    }

    /// <summary>Loads the net, swings it in and opens it: the catch falls from the net.</summary>
    static GameObject Release(BoatScene s)
    {
        s.netControl.LoadNet();
        GameObject item = null;
        // The loop keeps the last child of the spawn point, which is the item just loaded when the
        // spawn point holds nothing else.
        foreach (Transform t in s.netControl.ItemSpawnPoint.transform) item = t.gameObject;
        // Position 60 is above the opening threshold that NetTests finds between 50 and 51, so
        // ToggleNetOpen really opens the bottom and frees the item.
        s.netHandle.netPosition = 60;
        s.netControl.ToggleNetOpen();
        return item;
    }

    [Fact]
    public void UseTakesAnItemToTheHandAndMakesItsHiddenGhost()
    {
        BoatScene s = Play();
        GameObject wick = new GameObject("Wick");
        wick.transform.parent = s.lantern.transform;
        s.Use(s.lantern);
        Assert.Equal(s.lantern, s.interaction.heldItem);
        Assert.Equal(s.cameraObject.transform, s.lantern.transform.parent);
        Assert.Equal(s.lantern.GetComponent<HeldItemPosition>().heldPosition, s.lantern.transform.localPosition);
        Assert.True(s.lantern.GetComponent<Rigidbody>().isKinematic);
        Assert.True(s.lantern.GetComponent<Collider>().isTrigger);
        // Layer 13 is expected on the held item and on its child too, because the wick was added
        // under the lantern before it was taken.
        Assert.Equal(13, s.lantern.layer);
        Assert.Equal(13, wick.layer);

        GameObject ghost = s.interaction.ghostItem;
        Renderer look = ghost.GetComponent<Renderer>();
        // Every material slot of the ghost must be the shared ghost material, not a copy, because
        // Assert.Same compares references.
        Assert.All(look.materials, m => Assert.Same(s.interaction.ghostItemMaterial, m));
        Assert.False(look.enabled);
        // The ghost gets a box trigger on layer 15, apart from the held item's layer 13.
        Assert.Equal(15, ghost.layer);
        Assert.IsType<BoxCollider>(ghost.GetComponent<Collider>());
        Assert.True(ghost.GetComponent<Collider>().isTrigger);
        Assert.Equal(1, GameObject.Find("RightClick").GetComponent<Text>().alpha);
    }

    [Fact]
    public void GhostShowsWhereTheItemGoesTurnsWithTheMouseAndPlacesIt()
    {
        BoatScene s = Play();
        s.Use(s.lantern);
        GameObject ghost = s.interaction.ghostItem;
        // The bottle wall is not a surface for placing, so the ghost stays hidden there.
        s.Aim(s.bottleWall);
        Host.Frame();
        Assert.False(ghost.GetComponent<Renderer>().enabled);

        s.Aim(s.table);
        BoatScene.Frames(2);
        Vector3 spot = HitPoint(s);
        Assert.True(ghost.GetComponent<Renderer>().enabled);
        // The ghost floats 0.05 units above the ray's hit point. When the item is placed, it lands
        // at the hit point itself.
        Assert.Equal(spot + new Vector3(0, 0.05f, 0), ghost.transform.position);
        Material outline = ghost.GetComponent<Renderer>().materials[0];
        Assert.Equal(Color.green, outline.GetColor("_OutlineColor"));

        GameObject obstacle = new GameObject("Obstacle");
        obstacle.AddComponent<BoxCollider>();
        // A box 0.6 units to the side overlaps the ghost's trigger. The outline turns red and
        // canPlace goes false until the box is moved far away.
        obstacle.transform.position = ghost.transform.position + new Vector3(0.6f, 0, 0);
        BoatScene.Frames(3);
        Assert.Equal(Color.red, outline.GetColor("_OutlineColor"));
        Assert.False(s.interaction.canPlace);
        obstacle.transform.position = new Vector3(0, 50, 0);
        BoatScene.Frames(2);
        Assert.Equal(Color.green, outline.GetColor("_OutlineColor"));

        HoldUse(true);
        Assert.False(s.controller.enabled);
        // Holding Use freezes the controller, and mouse movement then turns the ghost instead.
        // Here 3 units of Mouse X over two frames give 60 degrees of yaw.
        Input.SetAxis("Mouse X", 3);
        BoatScene.Frames(2);
        Input.SetAxis("Mouse X", 0);
        Assert.Equal(60, s.cameraObject.GetComponent<GhostControl>().newGhostRotation.y);
        HoldUse(false);
        Host.Frame();
        Assert.Null(s.interaction.heldItem);
        Assert.Equal(spot, s.lantern.transform.position);
        Near(60, s.lantern.transform.eulerAngles.y);
        Assert.Equal(s.boat.transform, s.lantern.transform.parent);
        Assert.Equal(12, s.lantern.layer);
        Assert.False(s.lantern.GetComponent<Rigidbody>().isKinematic);
        Assert.False(s.lantern.GetComponent<Collider>().isTrigger);
        // Assert.Null would miss a destroyed Unity object, while Unity's overloaded == reports a
        // destroyed object as null.
        Assert.True(ghost == null);
        Assert.True(s.controller.enabled);
    }

    [Fact]
    public void RightButtonExaminesTheHeldItemUnderBlurAndReturnsIt()
    {
        BoatScene s = Play();
        s.Use(s.lantern);
        // The examine anchor becomes the item's parent while the right button is held, so turning
        // the anchor with Mouse X turns the item.
        Transform anchor = s.interaction.examineItemPosGO.transform;
        Input.SetMouseButton(1, true);
        Input.SetAxis("Mouse X", 2);
        Host.Frame();
        Assert.Equal(anchor, s.lantern.transform.parent);
        Assert.Equal(s.lantern.GetComponent<HeldItemPosition>().examinedPositionOffset, s.lantern.transform.localPosition);
        Assert.True(s.cameraObject.GetComponent<Blur>().enabled);
        Assert.False(s.controller.enabled);
        Assert.NotEqual(0, anchor.localEulerAngles.y);

        Input.SetAxis("Mouse X", 0);
        Input.SetMouseButton(1, false);
        Host.Frame();
        Assert.Equal(s.cameraObject.transform, s.lantern.transform.parent);
        Assert.Equal(s.lantern.GetComponent<HeldItemPosition>().heldPosition, s.lantern.transform.localPosition);
        Assert.False(s.cameraObject.GetComponent<Blur>().enabled);
        Assert.True(s.controller.enabled);
    }

    [Fact]
    public void PaperTakenFromTheTypewriterGoesBackWithAClick()
    {
        BoatScene s = Play();
        PlayerInteraction pi = s.interaction;
        s.Use(pi.PaperCollider);
        Assert.Equal(pi.PaperScroll, pi.heldItem);
        Assert.True(pi.PaperScroll.activeSelf);
        // Taking the paper hides both the typewriter's sheet and its collider, so the same paper
        // cannot be taken twice.
        Assert.False(pi.TypewriterPaper.activeSelf || pi.PaperCollider.activeSelf);
        Assert.Equal(ReticuleType.retType._retReplacePaper, pi._journalReticuleType._retType);
        Assert.Equal(1, Played("event:/Typewriter/RemovePaper"));

        s.Aim(s.journal.gameObject);
        Input.SetMouseButton(0, true);
        Host.Frame();
        Input.SetMouseButton(0, false);
        // Two tenths of a second let the paper return finish. The scroll object is then parked at
        // a height of about -1000 rather than being disabled.
        Host.Run(0.2f);
        Assert.Null(pi.heldItem);
        Assert.True(pi.TypewriterPaper.activeSelf && pi.PaperCollider.activeSelf);
        Near(-1000, pi.PaperScroll.transform.position.y);
        Assert.Equal(1, Played("event:/Typewriter/ReturnPaper"));
        // The click that puts the paper back is used up by that action and does not also open the
        // journal.
        Assert.False(s.journal._bActive);
    }

    [Fact]
    public void ScrollGoesInTheBottleWhichIsCorkedTakenAndThrown()
    {
        BoatScene s = Play();
        PlayerInteraction pi = s.interaction;
        GameObject bottle = pi.MessageBottle;
        // Placing the lantern first leaves the hands empty before the paper is taken.
        PlaceAtTheTableCorner(s, s.lantern);
        Assert.Null(pi.heldItem);
        s.Use(pi.PaperCollider);
        // Using the table while holding the paper keeps the paper in hand, so the scroll cannot be
        // laid down there.
        s.Use(s.table);
        Assert.Equal(pi.PaperScroll, pi.heldItem);
        s.Aim(bottle);
        Host.Frame();
        // Aiming at the bottle with the scroll shows an outline-only preview. Aiming elsewhere
        // hides it again.
        Assert.True(pi.PaperScrollOutlineOnly.activeSelf);
        s.Aim(s.table);
        Host.Frame();
        Assert.False(pi.PaperScrollOutlineOnly.activeSelf);
        s.Aim(bottle);
        HoldUse(true);
        Assert.Null(pi.heldItem);
        Assert.True(pi.PaperScrollBottle.activeSelf);
        Assert.Equal(1, Played("event:/Bottle/PaperIn"));
        HoldUse(false);
        // While the scroll is being sealed in, using the bottle does not pick it up.
        s.Use(bottle);
        Assert.Null(pi.heldItem);

        // After 1.6 seconds the scroll has slid to a local z of about 0.05, and the cork has moved
        // from the desk onto the bottle.
        Host.Run(1.6f);
        Near(0.05f, pi.PaperScrollBottle.transform.localPosition.z);
        Assert.False(pi.CorkDesk.activeSelf);
        Assert.True(pi.CorkBottle.activeSelf);
        Assert.Equal(1, Played("event:/Bottle/CorkPop"));
        s.Use(bottle);
        Assert.Equal(bottle, pi.heldItem);

        s.Use(s.table);
        Assert.Equal(bottle, pi.heldItem);
        // With three items collected the bottle can be thrown. It leaves on layer 20 with no
        // parent, and its speed is about sqrt(68), roughly 8.25.
        s.radio.itemsCollected = 3;
        s.Aim(s.bottleWall);
        HoldUse(true);
        Assert.Null(pi.heldItem);
        Assert.Equal(20, bottle.layer);
        Assert.Null(bottle.transform.parent);
        Rigidbody body = bottle.GetComponent<Rigidbody>();
        Assert.False(body.isKinematic);
        Near((float)System.Math.Sqrt(68), body.velocity.magnitude);
        HoldUse(false);
        Assert.Equal(1, PlayerPrefs.GetInt("bHasThrownBottle"));
        Assert.Equal(1, PlayerPrefs.GetInt("bHasFinished"));
        // The menu stays in Game for 2.9 seconds after the throw and has switched to FadeOut by
        // 3.1 seconds.
        Host.Run(2.9f);
        Assert.Equal(Menu.MenuStates.Game, s.menu.menuState);
        Host.Run(0.2f);
        Assert.Equal(Menu.MenuStates.FadeOut, s.menu.menuState);
    }

    [Fact]
    public void LandingPlaysTheImpactSoundAtTheItemOncePerGapAndStopsWhenDisabled()
    {
        BoatScene s = Play();
        GameObject item = Release(s);
        // This is free-fall speed from the item's release height, v = sqrt(2gh): from 2 units up
        // it is sqrt(39.24), about 6.26. The impact's col_vel parameter must match it within 0.2.
        float speed = (float)System.Math.Sqrt(2 * 9.81f * item.transform.position.y);
        Host.Run(1);
        FMOD.Studio.EventInstance impact = Event("event:/Items/Impact");
        Assert.True(impact.isPlaying);
        Assert.InRange(Parameter("event:/Items/Impact", "col_vel"), speed - 0.2f, speed + 0.2f);
        Assert.Equal(item.transform.position, impact.attributes.position);
        Assert.Single(FMOD_StudioSystem.instance.events, e => e.asset.path == "event:/Items/Impact");
        // A second impact within the gap, which a single landing cannot give.
        item.SendMessage("OnCollisionEnter", new Collision(new Vector3(1, 0, 0)));
        Assert.Single(FMOD_StudioSystem.instance.events, e => e.asset.path == "event:/Items/Impact");
        // Dropped again after the gap: a new event, and the first one is released.
        Host.Run(0.6f);
        // Lifting the item by one unit makes it fall again after the gap has passed. The new
        // landing creates a second Impact event and releases the first.
        item.transform.position += new Vector3(0, 1, 0);
        Host.Run(1);
        Assert.True(impact.isReleased);
        impact = Event("event:/Items/Impact");
        Assert.Equal(2, FMOD_StudioSystem.instance.events.Count(e => e.asset.path == "event:/Items/Impact"));

        // Disabling the item stops its current impact sound and releases it.
        item.SetActive(false);
        Assert.False(impact.isPlaying);
        Assert.True(impact.isReleased);
    }

    [Fact]
    public void CaughtItemFallsOntoTheDeckAndIsTakenToTheTable()
    {
        BoatScene s = Play();
        GameObject item = Release(s);
        Host.Run(1);
        // A freed catch comes to rest on the deck at a height of about 0, and it can then be
        // carried like any other item.
        Near(0, item.transform.position.y);
        PlaceAtTheTableCorner(s, item);
        Assert.Null(s.interaction.heldItem);
        Near(s.table.GetComponent<Collider>().bounds.max.y, item.transform.position.y);
        Host.Run(0.5f);
        // Half a second later the item is still at table height, so it rests on the table and does
        // not drop through or slide off.
        Near(s.table.GetComponent<Collider>().bounds.max.y, item.transform.position.y);
    }

    [Fact]
    public void ItemsStayInHandWhenThePlaceIsTakenOrOutOfReach()
    {
        BoatScene s = Play();
        // An item whose own collider is a box gets a trigger ghost too.
        Object.Destroy(s.lantern.GetComponent<Collider>());
        s.lantern.AddComponent<BoxCollider>();
        s.Use(s.lantern);
        s.Aim(s.table);
        Host.Frame();
        GameObject obstacle = new GameObject("Obstacle");
        obstacle.AddComponent<BoxCollider>();
        obstacle.transform.position = s.interaction.ghostItem.transform.position + new Vector3(0.6f, 0, 0);
        BoatScene.Frames(2);
        // With the spot blocked, using the table keeps the item in hand.
        s.Use(s.table);
        Assert.Equal(s.lantern, s.interaction.heldItem);
        // Pitching the camera 80 degrees up leaves the ray without a surface within reach, so Use
        // does nothing.
        s.cameraObject.transform.rotation = Quaternion.Euler(-80, 0, 0);
        HoldUse(true);
        HoldUse(false);
        Assert.Equal(s.lantern, s.interaction.heldItem);

        Host.Reset();
        s = Play();
        // With a scroll already inside the bottle, using the typewriter paper leaves the sheet in
        // place and plays no removal sound.
        s.interaction.PaperScrollBottle.SetActive(true);
        s.Use(s.interaction.PaperCollider);
        Assert.True(s.interaction.TypewriterPaper.activeSelf);
        Assert.Equal(0, Played("event:/Typewriter/RemovePaper"));
    }
}
