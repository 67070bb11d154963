/*
 * Builds a boat scene entirely in code and then drives it with scripted input. The constructor
 * creates each GameObject through the small factories Obj, Box, Blank, Held and Item, attaches the
 * game's components and fills their public fields. Components that refer to one another are wired
 * before any frame runs: throttle and boat animator, net control and net events, journal and
 * typewriter, interaction and bottle. The readonly fields expose the objects a caller inspects.
 * Frames, Tap, Use, Drag and StartGame set Input state and call Host.Frame, so each scripted
 * action spans a fixed number of frames.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The boat scene as the Unity scene would hold it, built in code: every object the scripts look up
/// by name or type, with the values the scene gives their fields. Objects have no art; a blank
/// renderer stands where the code tints, hides or scrolls one. The player's camera sits at
/// (0, 1.6, 0) and each thing to use is within 3 units of it.
/// </summary>
public class BoatScene
{
    // Layers: 9 the deck floor, 10 the bottle wall, 12 placed items, 13 held, 15 ghost, 20 thrown.
    public const int InteractionLayers = ~((1 << 2) | (1 << 13) | (1 << 15) | (1 << 20));

    /// <summary>
    /// Handles to the main objects and components, kept so a caller such as Round can aim at them,
    /// drag them and read their state after each step.
    /// </summary>
    public readonly GameObject boat, player, cameraObject, deck, table, lantern, crate, bottleWall;
    public readonly Menu menu;
    public readonly FirstPersonController controller;
    public readonly PlayerMovement movement;
    public readonly PlayerYPosition playerY;
    public readonly PlayerInteraction interaction;
    public readonly Reticule reticule;
    public readonly Throttle throttle;
    public readonly Wheel wheel;
    public readonly NetControl netControl;
    public readonly RadioControl radio;
    public readonly NetHandle netHandle;
    public readonly NetEvents netEvents;
    public readonly Journal journal;
    public readonly Typewriter typewriter;
    public readonly LightFlicker lightFlicker;
    public readonly QualityAutomator quality;
    public readonly SnapshotControl snapshot;
    /// <summary>
    /// The catch items are built once under the inactive prefab root. NetControl gets its own copy
    /// of this list, so adding to or removing from one list leaves the other as it is.
    /// </summary>
    public readonly List<GameObject> prefabs = new List<GameObject>();

    /// <summary>
    /// Parent of the catch items, placed at y -100 and deactivated right after creation, so the
    /// items under it are inactive in the hierarchy while their own active flag is still true.
    /// </summary>
    GameObject prefabRoot;

    /// <summary>
    /// Every field a component reads is set here, before any frame is advanced.
    /// </summary>
    public BoatScene()
    {
        // The menu and its canvases.
        menu = Obj("Menu", Vector3.zero).AddComponent<Menu>();
        menu.d_useMenu = true;
        menu.mainMenuObjects = Obj("MainMenuObjects", Vector3.zero);
        menu.mainMenuAnim = menu.mainMenuObjects.AddComponent<Animator>();
        menu.gameMenu = Obj("GameMenu", Vector3.zero);
        menu.gameMenuAnim = menu.gameMenu.AddComponent<Animator>();
        menu.fadeCanvas = Obj("FadeCanvas", Vector3.zero);
        menu.fadeCanvasAnim = menu.fadeCanvas.AddComponent<Animator>();
        menu.fadeCanvas2 = Obj("FadeCanvas2", Vector3.zero);
        menu.fadeCanvas2Anim = menu.fadeCanvas2.AddComponent<Animator>();
        menu.menuCamera = Obj("MenuCamera", Vector3.zero);
        menu.gameIntroCanvas = Obj("GameIntroCanvas", Vector3.zero).AddComponent<Animator>();
        // TrawlSteam's DoYourThings unlocks an achievement for each saved SteamManager flag that
        // is set; the component needs no fields.
        Obj("Steam", Vector3.zero).AddComponent<TrawlSteam>();
        // SnapshotControl only carries a floor Transform, which is left null here.
        snapshot = Obj("SnapshotControl", Vector3.zero).AddComponent<SnapshotControl>();

        // The journal's screen and the hint texts.
        GameObject journalGUI = Obj("journalGUI", Vector3.zero);
        // The journal's text and page number sit under journalGUI; the other three texts are root
        // objects. Round reads topText back by name at the end of the round, so these names must
        // stay as they are.
        UiText("journalText", journalGUI.transform);
        UiText("PageNumber", journalGUI.transform);
        UiText("topText", null);
        UiText("RightClick", null);
        UiText("Rotation", null);

        // The boat, its deck and the water.
        boat = Obj("Boat", Vector3.zero);
        // Kept in a local so the throttle can be given this same Animator further down.
        Animator boatAnimator = boat.AddComponent<Animator>();
        // A box 0.5 high centred at y -0.25 spans -0.5 to 0, so the deck's top is at y 0, where
        // the lantern's base and the crate's bottom are placed. Layer 9 is the only bit (1 << 9 =
        // 512) in the player's floor mask.
        deck = Box("Deck", new Vector3(0, -0.25f, 0), new Vector3(8, 0.5f, 16), boat.transform);
        deck.layer = 9;
        GameObject wake = Obj("Water_Wake", new Vector3(0, -0.5f, -8), boat.transform);
        // ScrollingTexture reads the Renderer in Start and offsets its material in every Update,
        // so the wake must have a renderer before its first frame.
        Blank(wake);
        wake.AddComponent<ScrollingTexture>();
        // The table top spans y 0.45 to 0.55. Its centre is offset (0, -1.1, -1.6) from the
        // camera, about 1.94 units away.
        table = Box("Table", new Vector3(0, 0.5f, -1.6f), new Vector3(1.2f, 0.1f, 0.8f), boat.transform);
        table.tag = "Surface";
        table.AddComponent<ReticuleType>().retSurface = true;
        // Layer 10 is the only layer BottleWallLayerMask (1 << 10 = 1024) selects further down.
        // The wall's centre is about 4.24 units from the camera, beyond the reach of 3 but within
        // the throw distance of 6.
        bottleWall = Box("BottleWall", new Vector3(3, 1.5f, -3), new Vector3(0.2f, 3, 3), boat.transform);
        bottleWall.tag = "BottleWall";
        bottleWall.layer = 10;
        bottleWall.AddComponent<ReticuleType>();

        // The desk's scripts update before the camera's, so the examine blur is not switched off
        // by the closed journal after PlayerInteraction switched it on.
        GameObject desk = Box("Typewriter", new Vector3(-1.6f, 1, 0), new Vector3(0.5f, 0.3f, 0.4f), boat.transform);

        // The player and the camera.
        player = Obj("Player", new Vector3(0, 1, 0));
        controller = player.AddComponent<FirstPersonController>();
        movement = player.AddComponent<PlayerMovement>();
        movement.defaultWalkSpeed = 5;
        movement.defaultCameraSensitivity = 2;
        playerY = player.AddComponent<PlayerYPosition>();
        playerY.layerMask = 1 << 9;
        player.AddComponent<MouseInit>();
        // Camera.main finds the camera by the MainCamera tag. Wheel casts its grab ray from
        // Camera.main and returns early without it.
        cameraObject = Obj("FirstPersonCharacter", new Vector3(0, 1.6f, 0), player.transform);
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        interaction = cameraObject.AddComponent<PlayerInteraction>();
        cameraObject.AddComponent<GhostControl>();
        reticule = cameraObject.AddComponent<Reticule>();
        cameraObject.AddComponent<Blur>();
        cameraObject.AddComponent<VignetteAndChromaticAberration>();
        cameraObject.AddComponent<PerCameraFog>();
        cameraObject.AddComponent<ManipulateObject>().enabled = true;
        cameraObject.AddComponent<ManipulateRigidbody>();

        // The throttle, its sounds and effects, and the wheel.
        GameObject throttleObject = Box("ThrottleTrigger", new Vector3(0.7f, 1.2f, 1.4f), new Vector3(0.2f, 0.3f, 0.2f), boat.transform);
        throttle = throttleObject.AddComponent<Throttle>();
        throttleObject.AddComponent<ReticuleType>().retUpDown = true;
        Obj("ThrottleParent", new Vector3(0.7f, 1.1f, 1.4f), boat.transform);
        throttle.throttleEvent = Sound("event:/Boat/Throttle");
        throttle.rearEnginePosition = Obj("RearEngine", new Vector3(0, 0, -6), boat.transform);
        throttle.deckEnginePosition = Obj("DeckEngine", new Vector3(0, 0, 2), boat.transform);
        throttle.waterLeftPosition = Obj("WaterLeft", new Vector3(-4, -0.5f, 0), boat.transform);
        throttle.waterRightPosition = Obj("WaterRight", new Vector3(4, -0.5f, 0), boat.transform);
        throttle.rearEngineAsset = Sound("event:/Boat/RearEngine");
        throttle.deckEngineAsset = Sound("event:/Boat/DeckEngine");
        throttle.waterLeftAsset = Sound("event:/Boat/WaterLeft");
        throttle.waterRightAsset = Sound("event:/Boat/WaterRight");
        throttle.boatAnimator = boatAnimator;
        throttle.fx_exhaust = Obj("FX_Exhaust", new Vector3(0, 3, -6), boat.transform).AddComponent<ParticleSystem>();
        throttle.FX_FogLeft = Obj("FX_FogLeft", new Vector3(-4, 0, 0), boat.transform).AddComponent<ParticleSystem>();
        throttle.FX_FogRight = Obj("FX_FogRight", new Vector3(4, 0, 0), boat.transform).AddComponent<ParticleSystem>();
        throttle.fx_multiplier = 10;
        // Offset (-0.7, -0.1, 1.4) from the camera, about 1.57 units away, inside the 3-unit ray
        // Wheel casts on a left click.
        GameObject wheelObject = Box("Wheel", new Vector3(-0.7f, 1.5f, 1.4f), new Vector3(0.5f, 0.5f, 0.1f), boat.transform);
        wheel = wheelObject.AddComponent<Wheel>();
        wheelObject.AddComponent<ReticuleType>().retLeftRight = true;

        // The net rig: arm, handle, winch, net, bell, light and the radio.
        GameObject netObject = Obj("NetControl", new Vector3(2, 1, 0), boat.transform);
        netControl = netObject.AddComponent<NetControl>();
        radio = netObject.AddComponent<RadioControl>();
        GameObject pole = Obj("NetArmPole", new Vector3(2, 2, 0), boat.transform);
        // The pulley base is a child of the pole, so it follows any rotation of the pole.
        // NetRotation is also handed the pulley base directly.
        GameObject pulleyBase = Obj("NetArmPulleyBase", new Vector3(2, 3, 2), pole.transform);
        pole.AddComponent<NetRotation>().NetArmPulleyBase = pulleyBase;
        GameObject handleObject = Box("IC_NetHandle", new Vector3(1.6f, 1.3f, 0), new Vector3(0.2f, 0.4f, 0.2f), boat.transform);
        handleObject.AddComponent<ReticuleType>().retLeftRight = true;
        netHandle = handleObject.AddComponent<NetHandle>();
        netHandle.netHandleAsset = Sound("event:/Net/Handle");
        // The child positions below are built from netAt, the net's world position (0, 2.6, 1.6),
        // because Obj takes world coordinates.
        GameObject net = Obj("Net", new Vector3(0, 2.6f, 1.6f), boat.transform);
        Vector3 netAt = net.transform.position;
        // Round opens the net by aiming Use at this object, which it finds by name.
        Box("NetCollider", netAt, new Vector3(0.8f, 0.8f, 0.8f), net.transform);
        // A thin slab 0.6 below the net's centre, spanning world y 1.975 to 2.025.
        Box("NetColliderLower", netAt + new Vector3(0, -0.6f, 0), new Vector3(0.6f, 0.05f, 0.6f), net.transform);
        // The spawn point and both net bottoms share the point 0.4 below the net's centre, at y
        // 2.2. Round finds the catch as a child of ItemSpawnPoint.
        netControl.ItemSpawnPoint = Obj("ItemSpawnPoint", netAt + new Vector3(0, -0.4f, 0), net.transform);
        netControl.NetBottomClosed = Obj("NetBottomClosed", netAt + new Vector3(0, -0.4f, 0), net.transform);
        netControl.NetBottomOpen = Obj("NetBottomOpen", netAt + new Vector3(0, -0.4f, 0), net.transform);
        // The net starts closed: the closed bottom stays active and the open bottom is switched
        // off.
        netControl.NetBottomOpen.SetActive(false);
        netControl.NetHanger = Obj("NetHanger", netAt + new Vector3(0, 0.4f, 0), net.transform);
        netControl.netAnim = net.AddComponent<Animator>();
        // An empty clip, with no curves or events.
        netControl.netDrop = new AnimationClip();
        netEvents = net.AddComponent<NetEvents>();
        netEvents.net = net;
        netEvents.netControl = netControl;
        netEvents.enterWater = Sound("event:/Net/EnterWater");
        netEvents.exitWater = Sound("event:/Net/ExitWater");
        netEvents.NetDrippingAsset = Sound("event:/Net/Dripping");
        // The drip effect is a child of the boat, not of the net. NetPFXPosition is given the
        // net's transform instead.
        GameObject drip = Obj("NetDripFX", net.transform.position, boat.transform);
        netEvents.netDrip = drip.AddComponent<ParticleSystem>();
        drip.AddComponent<NetPFXPosition>().netPosition = net.transform;
        GameObject rope = Obj("Rope", new Vector3(2, 3.5f, 1.6f), boat.transform);
        RopeNub ropeNub = rope.AddComponent<RopeNub>();
        ropeNub.ropeNub = Obj("RopeNub", rope.transform.position, rope.transform);
        ropeNub.lookAtObject = net.transform;
        netControl.NetArmPole = pole;
        // The pulley is placed at (2, 3, 2), the same point as the pulley base and
        // NetRopeMain_Start.
        netControl.NetArmPulley = Obj("NetArmPulley", new Vector3(2, 3, 2), pole.transform);
        netControl.NetArmPoleHandle = Obj("NetArmPoleHandle", new Vector3(1.6f, 1.5f, 0), boat.transform);
        netControl.WinchLever = Obj("WinchLever", new Vector3(1.5f, 1, -0.8f), boat.transform);
        netControl.WinchSpoolDrum = Obj("WinchSpoolDrum", new Vector3(1.8f, 0.8f, -0.8f), boat.transform);
        netControl.WinchToPulley = Obj("WinchToPulley", new Vector3(1.8f, 1, -0.8f), boat.transform);
        netControl.WinchPulley1 = Obj("WinchPulley1", new Vector3(1.9f, 1.2f, -0.8f), boat.transform);
        netControl.WinchPulley2 = Obj("WinchPulley2", new Vector3(2, 2, -0.4f), boat.transform);
        netControl.WinchRopeSpool = Obj("WinchRopeSpool", new Vector3(1.8f, 0.8f, -0.8f), boat.transform);
        netControl.WinchToPulleyRope = Obj("WinchToPulleyRope", new Vector3(1.85f, 1, -0.8f), boat.transform);
        netControl.WinchPingPong = Obj("WinchPingPong", new Vector3(1.8f, 0.9f, -0.8f), boat.transform);
        netControl.NetRopeMain_Start = Obj("NetRopeMain_Start", new Vector3(2, 3, 2), boat.transform);
        netControl.winchRopeAnimator = Obj("WinchRope", new Vector3(1.9f, 1.5f, -0.6f), boat.transform).AddComponent<Animator>();
        netControl.Bell = Obj("Bell", new Vector3(2, 3.2f, 1.8f), boat.transform);
        netControl.bellAnimator = netControl.Bell.AddComponent<Animator>();
        Light netLight = Obj("Net Light", new Vector3(0, 3.2f, 1.6f), boat.transform).AddComponent<Light>();
        netLight.enabled = false;
        netControl.radioMoochAsset = Sound("event:/Radio/Mooch");
        netControl.winchWindAsset = Sound("event:/Winch/Wind");
        netControl.winchUnwindAsset = Sound("event:/Winch/Unwind");
        netControl.winchLeverInAsset = Sound("event:/Winch/LeverIn");
        netControl.winchLeverOutAsset = Sound("event:/Winch/LeverOut");
        netControl.netOpenEvent = Sound("event:/Net/Open");
        netControl.BellEvent = Sound("event:/Net/Bell");
        netControl.HandleBounce = Sound("event:/Net/HandleBounce");
        netControl.HandleReturn = Sound("event:/Net/HandleReturn");
        prefabRoot = Obj("Prefabs", new Vector3(0, -100, 0));
        prefabRoot.SetActive(false);
        // The catch items are built without a Rigidbody, unlike the lantern on deck.
        foreach (string name in new[] { "Lobster Pot", "briefcase", "Teapot", "Doll" })
            prefabs.Add(Item(name, Vector3.zero, prefabRoot.transform, false));
        netControl.Objects = new List<GameObject>(prefabs);
        GameObject radioObject = Obj("Radio", new Vector3(-0.3f, 1.4f, 1.5f), boat.transform);
        radio.radio = radioObject.transform;
        radio.minTime = 2;
        radio.maxTime = 3;
        radio.driftFactor = 1;
        // Smoke and bulb are children of the radio and sit at its position. The smoke starts
        // inactive.
        radio.smoke = Obj("RadioSmoke", radioObject.transform.position, radioObject.transform);
        radio.smoke.SetActive(false);
        radio.bulb = Obj("RadioBulb", radioObject.transform.position, radioObject.transform);
        radio.radioBulbLight = radio.bulb.AddComponent<Light>();
        radio.radioAsset = Sound("event:/Radio/Signal");

        // The typewriter desk: journal, typewriter, paper, scroll and the message bottle.
        journal = desk.AddComponent<Journal>();
        typewriter = desk.AddComponent<Typewriter>();
        ReticuleType deskReticule = desk.AddComponent<ReticuleType>();
        deskReticule.retItem = true;
        journal.menu = menu;
        journal._journalReticuleType = deskReticule;
        journal.ReturnPaper = Sound("event:/Typewriter/ReturnPaper");
        // Twenty zero entries, one for each of the 20 lines in the typewriter's linesMax, which is
        // set just below.
        for (int i = 0; i < 20; i++) journal._pageLines.Add(0);
        typewriter._journal = journal;
        typewriter.linesMax = 20;
        typewriter.maxCharactersPerLine = 40;
        typewriter.carriageInitPos = new Vector3(0.1f, 0.15f, 0);
        typewriter.carriageShunt = new Vector3(-0.005f, 0, 0);
        typewriter.downPosition = new Vector3(0, 0.005f, 0);
        // Carriage, lever, ribbon parts and keys all start at the desk's position; only the two
        // paper sheets get points of their own.
        typewriter.carriage = Obj("Carriage", desk.transform.position, desk.transform);
        typewriter.carriageLever = Obj("CarriageLever", desk.transform.position, desk.transform);
        typewriter.paperBack = Obj("PaperBack", new Vector3(-1.6f, 1.2f, -0.05f), desk.transform);
        typewriter.paperFront = Obj("PaperFront", new Vector3(-1.6f, 1.2f, 0.05f), desk.transform);
        typewriter.ribbonSpoolLeft = Obj("RibbonSpoolLeft", desk.transform.position, desk.transform);
        typewriter.ribbonSpoolRight = Obj("RibbonSpoolRight", desk.transform.position, desk.transform);
        typewriter.ribbon = Obj("Ribbon", desk.transform.position, desk.transform);
        typewriter.ribbon.transform.localEulerAngles = new Vector3(270, 0, 0);
        typewriter.ribbonClasp = Obj("RibbonClasp", desk.transform.position, desk.transform);
        // Five key bars, each with a blank renderer that is switched off.
        for (int i = 0; i < 5; i++)
        {
            GameObject bar = Obj("KeyBar" + i, desk.transform.position, desk.transform);
            Blank(bar).enabled = false;
            typewriter.keyBars.Add(bar);
        }
        // Reflection sets the public Typewriter field named after each key to a new object called
        // Key_ plus that name. There are 39 keys: 3 control keys, 10 digits and 26 letters. If a
        // name has no matching public field, GetField returns null and SetValue throws a
        // NullReferenceException.
        foreach (string key in new[] { "space", "backspace", "shift", "n1", "n2", "n3", "n4", "n5", "n6", "n7", "n8", "n9", "n0",
            "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z" })
            typeof(Typewriter).GetField(key).SetValue(typewriter, Obj("Key_" + key, desk.transform.position, desk.transform));
        typewriter.tw_bell = Sound("event:/Typewriter/Bell");
        typewriter.tw_carriage_return = Sound("event:/Typewriter/CarriageReturn");
        typewriter.tw_carriage_slide = Sound("event:/Typewriter/CarriageSlide");
        typewriter.tw_carriage_slide_end = Sound("event:/Typewriter/CarriageSlideEnd");
        typewriter.tw_keypress = Sound("event:/Typewriter/KeyPress");
        typewriter.tw_paper_ratchet = Sound("event:/Typewriter/PaperRatchet");
        typewriter.tw_spacepress = Sound("event:/Typewriter/SpacePress");

        interaction.netControlObj = netObject;
        // A reach of 3 is the same distance the reticule gets as reticuleDistanceDefault below.
        interaction.reachLength = 3;
        // The examine anchor starts 0.6 in front of the camera along +Z and is a child of the
        // camera, so it moves with the view.
        interaction.examineItemPosGO = Obj("ExamineAnchor", new Vector3(0, 1.6f, 0.6f), cameraObject.transform);
        interaction.ghostItemMaterial = new Material("GhostItem");
        // InteractionLayers clears layers 2, 13, 15 and 20 (bits 4 + 8192 + 32768 + 1048576 =
        // 1089540) and keeps every other layer. That includes the deck's 9, the wall's 10 and the
        // items' 12.
        interaction.layerMask = InteractionLayers;
        interaction.rotationModifier = 5;
        interaction._journalReticuleType = deskReticule;
        interaction.TypewriterPaper = Obj("TypewriterPaper", new Vector3(-1.6f, 1.25f, 0), desk.transform);
        // A separate box on the boat, not a child of the paper, carries the paper's collider and
        // the retGrabPaper flag.
        Box("PaperCollider", new Vector3(-1.6f, 1.35f, 0.35f), new Vector3(0.3f, 0.15f, 0.05f), boat.transform).AddComponent<ReticuleType>().retGrabPaper = true;
        // The scroll gets its tag and its held position before it is deactivated, so it starts
        // hidden but fully set up.
        interaction.PaperScroll = Obj("PaperScroll", new Vector3(-1.6f, 1.2f, 0.2f), boat.transform);
        interaction.PaperScroll.tag = "PaperScroll";
        Held(interaction.PaperScroll);
        interaction.PaperScroll.SetActive(false);
        interaction.CorkDesk = Obj("CorkDesk", new Vector3(-1.5f, 1.15f, -0.5f), boat.transform);
        // The bottle is kinematic, so physics does not move it while that flag is set. It also
        // gets a held position and the retPaperInToBottle flag.
        GameObject bottle = Box("BottleMessage", new Vector3(-1.4f, 1.2f, -0.9f), new Vector3(0.15f, 0.3f, 0.15f), boat.transform);
        bottle.tag = "BottleMessage";
        bottle.AddComponent<Rigidbody>().isKinematic = true;
        bottle.AddComponent<ReticuleType>().retPaperInToBottle = true;
        Held(bottle);
        interaction.MessageBottle = bottle;
        // The scroll, the outline and the cork are children of the bottle and start inactive. The
        // cork sits 0.15 up, at y 1.35, the top of the 0.3-high bottle box.
        interaction.PaperScrollBottle = Obj("PaperScrollBottle", bottle.transform.position, bottle.transform);
        interaction.PaperScrollBottle.SetActive(false);
        interaction.PaperScrollOutlineOnly = Obj("PaperScrollOutlineOnly", bottle.transform.position, bottle.transform);
        interaction.PaperScrollOutlineOnly.SetActive(false);
        interaction.CorkBottle = Obj("CorkBottle", bottle.transform.position + new Vector3(0, 0.15f, 0), bottle.transform);
        interaction.CorkBottle.SetActive(false);
        // The throw distance of 6 is the same value the reticule gets as reticuleDistanceThrow
        // below.
        interaction.BottleWallLayerMask = 1 << 10;
        interaction.bottleThrowDistance = 6;
        interaction.ThrowBottleForceX = 0;
        interaction.ThrowBottleForceY = 2;
        interaction.ThrowBottleForceZ = 8;
        interaction.PaperInBottle = Sound("event:/Bottle/PaperIn");
        interaction.CorkPop = Sound("event:/Bottle/CorkPop");
        interaction.RemovePaper = Sound("event:/Typewriter/RemovePaper");
        interaction.ReplacePaper = Sound("event:/Typewriter/ReplacePaper");
        // PlayerInteraction and NetControl share the net's one Animator.
        interaction.Net = netControl.netAnim;

        // The reticule's icons.
        reticule.crossfadeTime = 0.1f;
        reticule.reticuleDistanceDefault = 3;
        reticule.reticuleDistanceThrow = 6;
        reticule.ReticuleLayerMask = InteractionLayers;
        GameObject icons = Obj("ReticuleIcons", Vector3.zero);
        // Reflection gives each of these ten public Reticule fields its own RawImage under
        // ReticuleIcons. Each name must match a field exactly.
        foreach (string icon in new[] { "retDefault", "retItem", "retLeftRight", "retUpDown", "retSurface", "retThrow", "retGrabPaper", "retReplacePaper", "retPaperInBottle", "retPaperInToBottle" })
            typeof(Reticule).GetField(icon).SetValue(reticule, Obj(icon, Vector3.zero, icons.transform).AddComponent<RawImage>());

        // Things on deck to pick up and to turn, the cabin light and the rain.
        lantern = Item("Lantern", new Vector3(0.9f, 0, -1), boat.transform, true);
        // A centre of 0.2 and a height of 0.4 put the crate's bottom on the deck top at y 0. Its
        // Rigidbody is not kinematic, so gravity acts on it.
        crate = Box("Crate", new Vector3(-0.9f, 0.2f, -1), new Vector3(0.4f, 0.4f, 0.4f), boat.transform);
        crate.tag = "physicsObject";
        crate.AddComponent<Rigidbody>();
        // The cabin light's Light sits on a child object, which LightFlicker receives as
        // lightsChildren.
        lightFlicker = Obj("CabinLight", new Vector3(0, 2.5f, 0), boat.transform).AddComponent<LightFlicker>();
        lightFlicker.lightsChildren = Obj("CabinLightBulbs", new Vector3(0, 2.5f, 0), lightFlicker.transform);
        lightFlicker.lightsChildren.AddComponent<Light>();
        quality = Obj("QualityAutomator", Vector3.zero).AddComponent<QualityAutomator>();
        quality.enableQualityAutomator = true;
        quality.maxFrameRate = 70;
        quality.minFrameRate = 25;
        quality.switchThreshold = 30;
        quality.timesDecreasedCutoff = 2;
        quality.PFXHeavyRain = Obj("PFX_HeavyRain", new Vector3(0, 10, 0), boat.transform).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// Obj sets the parent first and the position second, so the position is always in world space
    /// and a parent's offset never shifts it. For example, FirstPersonCharacter at (0, 1.6, 0)
    /// under Player at (0, 1, 0) ends with local position (0, 0.6, 0). Rotation and scale are left
    /// as created.
    /// </summary>
    static GameObject Obj(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// A null parent makes the text a root object.
    /// </summary>
    static Text UiText(string name, Transform parent) { return Obj(name, Vector3.zero, parent).AddComponent<Text>(); }

    /// <summary>
    /// Each call makes a new FMODAsset whose name and path are the same string.
    /// </summary>
    static FMODAsset Sound(string path) { return new FMODAsset { path = path, name = path }; }

    /// <summary>A blank renderer with one material of its own.</summary>
    static Renderer Blank(GameObject go)
    {
        Renderer r = go.AddComponent<Renderer>();
        // Each call creates a fresh Material named after the object, so changing one object's
        // material does not change another's.
        r.sharedMaterials = new[] { new Material(go.name) };
        return r;
    }

    /// <summary>An object with a box collider of the given size.</summary>
    static GameObject Box(string name, Vector3 position, Vector3 size, Transform parent)
    {
        GameObject go = Obj(name, position, parent);
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>
    /// Only heldPosition is set, to (0.35, -0.35, 0.6); heldRotation and examinedPositionOffset
    /// stay zero.
    /// </summary>
    static HeldItemPosition Held(GameObject go)
    {
        HeldItemPosition held = go.AddComponent<HeldItemPosition>();
        held.heldPosition = new Vector3(0.35f, -0.35f, 0.6f);
        return held;
    }

    /// <summary>An item that can be picked up: 0.3 units a side, its pivot at its base.</summary>
    static GameObject Item(string name, Vector3 position, Transform parent, bool withRigidbody)
    {
        GameObject item = Obj(name, position, parent);
        item.tag = "Pickupable";
        item.layer = 12;
        // With a centre of 0.15 and a size of 0.3, the bounds span local y 0 to 0.3.
        Blank(item).localBounds = new Bounds(new Vector3(0, 0.15f, 0), new Vector3(0.3f, 0.3f, 0.3f));
        item.AddComponent<MeshCollider>();
        if (withRigidbody) item.AddComponent<Rigidbody>().isKinematic = true;
        Held(item);
        ItemCollision collision = item.AddComponent<ItemCollision>();
        collision.shouldCollide = true;
        collision.canPlaceColor = Color.green;
        collision.cantPlaceColor = Color.red;
        item.AddComponent<ItemSound>().fmodAsset = Sound("event:/Items/Impact");
        item.AddComponent<ReticuleType>().retItem = true;
        return item;
    }

    // Scripted input, a frame at a time, as a player would give it.

    public static void Frames(int count) { for (int i = 0; i < count; i++) Host.Frame(); }

    /// <summary>Turns the view to the middle of the target's collider, or to the target.</summary>
    public void Aim(GameObject target)
    {
        Collider c = target.GetComponent<Collider>();
        Vector3 point = c != null ? c.bounds.center : target.transform.position;
        cameraObject.transform.rotation = Quaternion.LookRotation(point - cameraObject.transform.position, Vector3.up);
    }

    /// <summary>
    /// The key is down for exactly one frame and up for the next, two frames in all.
    /// </summary>
    public static void Tap(string key)
    {
        Input.SetKey(key, true);
        Host.Frame();
        Input.SetKey(key, false);
        Host.Frame();
    }

    /// <summary>Presses and releases "Use" while looking at the target.</summary>
    public void Use(GameObject target)
    {
        Aim(target);
        Input.SetButton("Use", true);
        Host.Frame();
        Input.SetButton("Use", false);
        Host.Frame();
    }

    /// <summary>Grabs the target with the left button, moves the mouse along the axis for some
    /// frames, then lets go.</summary>
    public void Drag(GameObject target, string axis, float perFrame, int frames)
    {
        Aim(target);
        Input.SetMouseButton(0, true);
        Host.Frame();
        Input.SetAxis(axis, perFrame);
        Frames(frames);
        Input.SetAxis(axis, 0);
        Input.SetMouseButton(0, false);
        Host.Frame();
    }

    /// <summary>From the main menu a key press starts the game; the fade's end, an animation event
    /// in Unity, puts the menu in Game.</summary>
    public void StartGame()
    {
        // One frame runs before the key press, so the scene updates once in its initial state.
        Host.Frame();
        Tap("space");
        // The state is set directly after the tap's two frames, and the final frame then runs in
        // Game state.
        menu.menuState = Menu.MenuStates.Game;
        Host.Frame();
    }
}
