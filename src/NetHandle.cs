/*
 * Lets the player drag the net arm pole. A click that hits the handle within 3 units starts the
 * drag, and horizontal mouse motion then rotates the pole and moves netPosition within 0..90.
 * NetControl reads netPosition to gate dropping (below 2) and opening (above 50). Drag state is
 * reported through FireToggleHandleEvent and PlayerMovement._netHandleActive. dragTimer rises
 * toward 1 while dragging and falls toward 0 otherwise, and is sent each frame to the handle
 * sound's speed parameter.
 */
using UnityEngine;

public class NetHandle : ToggleUseItem
{
    NetControl NetControl;
    GameObject netArmPole;
    /// <summary>
    /// Degrees of pole swing, kept within 0..90 by the clamps in Update.
    /// </summary>
    public float netPosition;

    bool _bActive;

    public float pullStrengh = 1;

    PlayerMovement PlayerMovement;
    PlayerInteraction PlayerInteraction;

    //SOUNDS
    public FMODAsset netHandleAsset;
    FMOD.Studio.EventInstance netHandleInstance;

    FMOD.Studio.ParameterInstance prm_speed;

    public float currentPos;
    public float previousPos;
    public float moveSpeed;
    /// <summary>
    /// Seconds held within 0..1. At 60 frames per second a drag takes it from 0 to 1 in about 60
    /// frames.
    /// </summary>
    public float dragTimer;

    // Use this for initialization
    void Start ()
    {
        NetControl = FindObjectOfType<NetControl>();
        netArmPole = GameObject.Find("NetArmPole");
        PlayerMovement = FindObjectOfType<PlayerMovement>();
        PlayerInteraction = FindObjectOfType<PlayerInteraction>();

        //Sound
        netHandleInstance = FMOD_StudioSystem.instance.GetEvent(netHandleAsset);
        netHandleInstance.getParameter("prm_Speed", out prm_speed);

        // If the parameter lookup fails, Start returns before starting the event, so the handle
        // sound never plays.
        if (netHandleInstance.getParameter("prm_Speed", out prm_speed) != FMOD.RESULT.OK)
        {
            return;
        }
        else
        {
            netHandleInstance.start();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        Sound();

        if (_bActive)
        {
            dragTimer += Time.deltaTime;
            dragTimer =  Mathf.Clamp(dragTimer, 0f , 1f);

            Vector3 pos = netArmPole.transform.position;
            FMOD.Studio.ATTRIBUTES_3D netHandleAttributes = FMOD.Studio.UnityUtil.to3DAttributes(pos);
            netHandleInstance.set3DAttributes(netHandleAttributes);

            float moveAxis = Input.GetAxis("Mouse X") * pullStrengh;

            // The bound is checked before adding, so one frame can overshoot. For example, 89 plus
            // 3 gives 92 with the pole turned 3 degrees further, and the clamp below then sets 90
            // and snaps the pole to z -90. The rotation uses the negated axis, so a rising
            // netPosition turns z negative.
            if (moveAxis > 0 && netPosition < 90)
            {
                netPosition += moveAxis;
                netArmPole.transform.Rotate(Vector3.forward, -moveAxis);
            }

            else if(moveAxis < 0 && netPosition > 0)
            {
                netPosition += moveAxis;
                netArmPole.transform.Rotate(Vector3.forward, -moveAxis);
            }
        }
        else
        {
            dragTimer -= Time.deltaTime;
            dragTimer = Mathf.Clamp(dragTimer, 0f, 1f);
        }

        if (netPosition > 90)
        {
            netPosition = 90;
            netArmPole.transform.localEulerAngles = new Vector3(0,0,-90);
        }

        if (netPosition < 0)
        {
            netArmPole.transform.localEulerAngles = new Vector3(0,0,0);
            netPosition = 0;
        }
		
        //Begin Dragging
		if ( Input.GetMouseButtonDown(0))
		{
            //If the net isn't already being pulled, and the net isn't dropped
            if (_bActive == false && NetControl.netDropped == false && PlayerInteraction.heldItem == null)
            {
                // Without a main camera, the rest of Update, including the drag-end check, is
                // skipped for that frame.
                if (!Camera.main)
                {
                    return;
                }

                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray, out hit, 3))
                {
                    // The ray must hit this object's own transform; a hit on a child collider does
                    // not count.
                    if (hit.transform == this.transform)
                    {
                        _bActive = true;
                        FireToggleHandleEvent(_bActive);
                        PlayerMovement._netHandleActive = true;
                    }
                }
            }
		}

        // Releasing the button anywhere ends the drag, not only over the handle.
        if (_bActive && !Input.GetMouseButton(0))
        {
            _bActive = false;
            FireToggleHandleEvent(_bActive);
            PlayerMovement._netHandleActive = false;
        }
	}

    void Sound()
    {
        prm_speed.setValue(dragTimer);

        Vector3 pos = transform.position;
        FMOD.Studio.ATTRIBUTES_3D netHandleAttributes = FMOD.Studio.UnityUtil.to3DAttributes(pos);
        netHandleInstance.set3DAttributes(netHandleAttributes);
    }
}
