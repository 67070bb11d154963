/*
 * Turns a grabbable lever into the boat's speed control. While the player keeps the left mouse
 * button held after clicking the lever, vertical mouse movement changes throttlePosition within 0
 * to 90 and rotates the handle to match. Every frame that single value is pushed into four FMOD
 * engine and water parameters, the boat animator, three particle systems and the wake's texture
 * scroll. Start must run first because it creates and starts the FMOD event instances and caches
 * the parameter handles that Update writes to, and OnDisable stops and releases them. Grabbing and
 * letting go also flag PlayerMovement and raise the toggle event inherited from ToggleUseItem.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using FMOD;
using FMOD.Studio;

public class Throttle : ToggleUseItem
{
    GameObject throttleHandle;
    Vector3 _targetAngle;
    /// <summary>
    /// Kept within 0 to 90 by the clamps at the end of Update; at either limit it also equals the
    /// handle's local X angle.
    /// </summary>
    public float throttlePosition;
    /// <summary>
    /// True only from a click on the lever until the left mouse button is let go; it gates
    /// mouse-driven movement.
    /// </summary>
    private bool _bActive = false;
    PlayerMovement PlayerMovement;
    PlayerInteraction PlayerInteraction;
    MouseLook MouseLook;
    /// <summary>
    /// Scales the raw Mouse Y axis, so a larger value moves throttlePosition further per frame.
    /// </summary>
    public float pullStrengh = 1f;
    public float resetSpeed = 5f;
    public FMODAsset throttleEvent;
    EventInstance throttleInstance;
    ParameterInstance prm_Where;
    public GameObject rearEnginePosition;
    public GameObject deckEnginePosition;
    public GameObject waterLeftPosition;
    public GameObject waterRightPosition;
    public FMODAsset rearEngineAsset;
    public FMODAsset deckEngineAsset;
    public FMODAsset waterLeftAsset;
    public FMODAsset waterRightAsset;
    EventInstance rearEngineInstance;
    EventInstance deckEngineInstance;
    ATTRIBUTES_3D rearEngineAttribute;
    ATTRIBUTES_3D deckEngineAttribute;
    EventInstance waterLeftInstance;
    EventInstance waterRightInstance;
    ATTRIBUTES_3D waterLeftAttribute;
    ATTRIBUTES_3D waterRightAttribute;
    ParameterInstance prm_boat_speed;
    ParameterInstance prm_boat_speed2;
    ParameterInstance prm_boat_speed_waterLeft;
    ParameterInstance prm_boat_speed_waterRight;
    public Animator boatAnimator;
    public ParticleSystem fx_exhaust;
    public ParticleSystem FX_FogLeft;
    public ParticleSystem FX_FogRight;
    /// <summary>
    /// Divisor for particle start speed; with 10, full throttle 90 gives a start speed of 9.
    /// </summary>
    public float fx_multiplier;
    public ScrollingTexture ScrollingTexture;
    GameObject Water_Wake;

    // Use this for initialization
    void Start()
    {
        throttleHandle = GameObject.Find("ThrottleParent");
        PlayerMovement = FindObjectOfType<PlayerMovement>();
        // The wake component is looked up by object name here, replacing any value assigned in the
        // inspector.
        ScrollingTexture = GameObject.Find("Water_Wake").GetComponent<ScrollingTexture>();
        PlayerInteraction = FindObjectOfType<PlayerInteraction>();
        throttleInstance = FMOD_StudioSystem.instance.GetEvent(throttleEvent);
        throttleInstance.getParameter("prm_Where", out prm_Where);
        waterLeftInstance = FMOD_StudioSystem.instance.GetEvent(waterLeftAsset);
        waterRightInstance = FMOD_StudioSystem.instance.GetEvent(waterRightAsset);
        rearEngineInstance = FMOD_StudioSystem.instance.GetEvent(rearEngineAsset);
        deckEngineInstance = FMOD_StudioSystem.instance.GetEvent(deckEngineAsset);
        // Engine sounds get their 3D position once here; unlike the water sounds, Update never
        // repositions them.
        rearEngineAttribute = FMOD.Studio.UnityUtil.to3DAttributes(rearEnginePosition.transform.position);
        deckEngineAttribute = FMOD.Studio.UnityUtil.to3DAttributes(deckEnginePosition.transform.position);
        rearEngineInstance.set3DAttributes(rearEngineAttribute);
        deckEngineInstance.set3DAttributes(deckEngineAttribute);
        waterLeftInstance.start();
        waterRightInstance.start();
        // The water positions are only cached here; Update recomputes them and applies them to the
        // instances every frame.
        waterLeftAttribute = FMOD.Studio.UnityUtil.to3DAttributes(waterLeftPosition.transform.position);
        waterRightAttribute = FMOD.Studio.UnityUtil.to3DAttributes(waterRightPosition.transform.position);
        rearEngineInstance.start();
        deckEngineInstance.start();
        rearEngineInstance.getParameter("boat_speed", out prm_boat_speed);
        deckEngineInstance.getParameter("boat_speed2", out prm_boat_speed2);
        waterLeftInstance.getParameter("boat_speed", out prm_boat_speed_waterLeft);
        waterRightInstance.getParameter("boat_speed", out prm_boat_speed_waterRight);
        // Seeds every speed parameter with the inspector value so the first frame already matches
        // the starting throttle.
        prm_boat_speed.setValue(throttlePosition);
        prm_boat_speed2.setValue(throttlePosition);
        prm_boat_speed_waterLeft.setValue(throttlePosition);
        prm_boat_speed_waterRight.setValue(throttlePosition);


        // If this parameter cannot be fetched, the handle sound is never started, while the engine
        // and water sounds above keep playing.
        if (throttleInstance.getParameter("prm_Where", out prm_Where) != FMOD.RESULT.OK)
        {
            return;
        }

        prm_Where.setValue(throttlePosition);
        throttleInstance.start();
    }

    // Update is called once per frame
    void Update()
    {
        // These consumers read throttlePosition every frame, whether or not the lever is held.
        prm_boat_speed.setValue(throttlePosition);
        prm_boat_speed2.setValue(throttlePosition);
        prm_boat_speed_waterLeft.setValue(throttlePosition);
        prm_boat_speed_waterRight.setValue(throttlePosition);
        boatAnimator.SetFloat("BoatSpeed", throttlePosition);


        // Particle speed is linear in throttle: with fx_multiplier 30, throttle 60 gives a start
        // speed of 2.
        fx_exhaust.startSpeed = (throttlePosition/fx_multiplier);
        FX_FogLeft.startSpeed = (throttlePosition / fx_multiplier);
        FX_FogRight.startSpeed = (throttlePosition / fx_multiplier);
        // Throttle divided by 2800 and negated, then clamped: 0 gives 0, raised to -0.01; 56 gives
        // -0.02; anything from 84 up is held at -0.03.
        ScrollingTexture.scrollSpeedV = Mathf.Clamp(-((throttlePosition) / 2800), -0.03f, -0.01f);

        waterLeftAttribute = FMOD.Studio.UnityUtil.to3DAttributes(waterLeftPosition.transform.position);
        waterRightAttribute = FMOD.Studio.UnityUtil.to3DAttributes(waterRightPosition.transform.position);
        waterLeftInstance.set3DAttributes(waterLeftAttribute);
        waterRightInstance.set3DAttributes(waterRightAttribute);

        if (_bActive == true)
        {
            // The handle sound's parameter and position are updated only while the lever is held.
            prm_Where.setValue(throttlePosition);
            Vector3 throttlePos = throttleHandle.transform.position;
            ATTRIBUTES_3D throttle3DAttributes = FMOD.Studio.UnityUtil.to3DAttributes(throttlePos);
            throttleInstance.set3DAttributes(throttle3DAttributes);

            float mouseInput = Input.GetAxis("Mouse Y") * pullStrengh;

            // Each branch checks the position only before adding, so one frame can overshoot above
            // 90 or below 0; the clamps below correct that.
            if (mouseInput > 0 && throttlePosition < 90)
            {
                throttlePosition += mouseInput;
                throttleHandle.transform.Rotate(Vector3.left, -mouseInput);
            }
            else if (mouseInput < 0 && throttlePosition > 0)
            {
                throttlePosition += mouseInput;
                throttleHandle.transform.Rotate(Vector3.left, -mouseInput);
            }
        }


        // Example: at 89.5 with input 2 the value becomes 91.5, is cut to 90, and the handle angle
        // is set to exactly 90 so it matches the clamped value.
        if (throttlePosition > 90)
        {
            throttlePosition = 90;
            throttleHandle.transform.localEulerAngles = new Vector3(90, 0, 0);
        }
        if (throttlePosition < 0)
        {
            throttlePosition = 0;
            throttleHandle.transform.localEulerAngles = new Vector3(0, 0, 0);
        }

        // A grab starts only on the frame the button goes down, while the lever is not held and
        // the player holds no item; with no main camera the rest of Update is skipped.
        if (Input.GetMouseButtonDown(0) && !_bActive && PlayerInteraction.heldItem == null)
        {
            // Raycast
            if (!Camera.main)
                return;

            RaycastHit hit;
            Ray fwdRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            // The ray goes from the camera through the cursor and must hit this object's own
            // transform within 3 units.
            if (Physics.Raycast(fwdRay, out hit, 3.0f) && hit.transform == transform)
            {
                _bActive = true;
                // PlayerMovement is told the throttle is in use, and ItemToggleEvent listeners
                // receive true; the release block sends false.
                PlayerMovement._throttleActive = true;
                FireToggleHandleEvent(true);
            }
        }

        // Letting go of the button anywhere ends the grab, and the throttle stays at its last
        // value.
        if(_bActive == true && !Input.GetMouseButton(0))
        {
            _bActive = false;
            PlayerMovement._throttleActive = false;
            FireToggleHandleEvent(false);
        }

    }

    private void OnDisable()
    {
        // Each instance is stopped with a fade-out before its release call.
        rearEngineInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        deckEngineInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        throttleInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        waterLeftInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        waterRightInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        rearEngineInstance.release();
        deckEngineInstance.release();
        waterLeftInstance.release();
        waterRightInstance.release();
        throttleInstance.release();
    }
}
