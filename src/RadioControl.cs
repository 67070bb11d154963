/*
 * Runs the radio mini-game. A hidden optimal bearing lies on port or starboard, and while the
 * wheel is within 20 degrees of it with the throttle forward and the net extended but empty, a
 * random timer counts down. Below one second the net is loaded. The FMOD radio event and the bulb
 * light track the time left and how close the wheel is. Once itemsCollected, which is public,
 * reaches 3, EndGame runs once and later frames do nothing.
 */
using UnityEngine;



public class RadioControl : MonoBehaviour 

{

    private Wheel Wheel;

    private NetControl NetControl;

    private Throttle Throttle;



    private bool countDown;



    public float minTime;

    public float maxTime;

	public float radioTime;

    private float initRadioTime;

    public float radioTimePercentage;

    public Transform radio;

    private Vector3 radioPosition;



    private int portOrStarboard;

    private float bearingMin;

    private float bearingMax;

    private float bearingMid;

    /// <summary>
    /// Bearing in the same units as Wheel._where. The wheel is "in range" when the difference is
    /// under 20.
    /// </summary>
    public float bearingOptimal;

    public float distanceFromOptimal;

    public bool inRange;



    public float driftFactor;



    public GameObject smoke;

    public GameObject bulb;



    public Light radioBulbLight;

    public float radioBulbLightRange;

    public float radioBulbLightIntensity;



    public FMODAsset radioAsset;

    private FMOD.Studio.EventInstance radioInstance;

    private FMOD.Studio.ParameterInstance radio_timer;

    private FMOD.Studio.ParameterInstance distanceFromRange;



    public int itemsCollected;



    bool gameOver;



    // Use this for initialization

    void Start () 

	{

        itemsCollected = 0;



        Wheel = FindObjectOfType<Wheel> ();



        NetControl = GameObject.Find("NetControl").GetComponent<NetControl>();

        Throttle = GameObject.Find("ThrottleTrigger").GetComponent<Throttle>();



        radioInstance = FMOD_StudioSystem.instance.GetEvent(radioAsset);



        radioInstance.getParameter("radio_timer", out radio_timer);

        radioInstance.getParameter("distanceFromRange", out distanceFromRange);



        // Both parameters are set before the event starts; 20 is the same value the out-of-range
        // branch writes.
        radio_timer.setValue(radioTime);

        distanceFromRange.setValue(20);



        radioInstance.start();



        InitResetRadioTime();



        InitSetOptimal();

	}

	

	// Update is called once per frame

	void Update () 

	{

        if (itemsCollected < 3)

        {

            // Percentage of the time left. Example: an initial time of 40 with 10 remaining gives
            // 25.
            radioTimePercentage = (100 / initRadioTime) * radioTime;

            radio_timer.setValue(radioTimePercentage);



            radioPosition = radio.position;

            FMOD.Studio.ATTRIBUTES_3D attributes3d = FMOD.Studio.UnityUtil.to3DAttributes(radioPosition);

            radioInstance.set3DAttributes(attributes3d);



            if (Throttle.throttlePosition > 0 && NetControl.NetExtended && !NetControl.NetLoaded && inRange)

            {

                radioTime -= Time.deltaTime;

            }



            // Only needs the net extended and empty, not the bearing or the throttle, so the net
            // is loaded as soon as the timer has run down.
            if (radioTime < 1 && NetControl.NetExtended && !NetControl.NetLoaded)

            {

                NetControl.LoadNet();

            }



            distanceFromOptimal = (Mathf.Abs(Wheel._where - bearingOptimal));



            if (distanceFromOptimal < 20)

            {

                inRange = true;

                distanceFromRange.setValue(Mathf.Abs(Wheel._where - bearingOptimal));



                // Example: a wheel at 45 with the optimum at 60 gives a distance of 15. The range
                // becomes 0.2 + 0.05 = 0.25, plus or minus 0.02 flicker, and the intensity becomes
                // 4 + 4 * 5 = 24.
                radioBulbLightRange = 0.2f + (0.01f * (20 - distanceFromOptimal));

                radioBulbLightRange = radioBulbLightRange + Random.Range(-0.02f, 0.02f);

                radioBulbLightIntensity = 4f + (4f * (20 - distanceFromOptimal));

            }



            else

            {

                distanceFromRange.setValue(20);

                inRange = false;



                radioBulbLightRange = 0.2f;

                radioBulbLightIntensity = 4f;

            }



            radioBulbLight.range = radioBulbLightRange;

            radioBulbLight.intensity = radioBulbLightIntensity;

        }

        else if (!gameOver)

        {

            EndGame();

        }

	}



    /// <summary>
    /// Below -160 the bearing moves up by driftFactor; everywhere else it moves down by
    /// driftFactor.
    /// </summary>
    public void OptimalBearingDrift()

    {

        if (bearingOptimal < -160)

        {

            bearingOptimal += driftFactor;

        }

        else if (bearingOptimal > 160)

        {

            bearingOptimal -= driftFactor;

        }



        else bearingOptimal -= driftFactor;

    }



    public void InitResetRadioTime()

    {

        radioTime = Random.Range(minTime, maxTime);

        initRadioTime = radioTime;

    }



    public void InitSetOptimal()

    {

        // The integer Random.Range excludes its maximum, so this gives 0 or 1. The first bearing
        // then falls in -160..-31 or 30..159.
        portOrStarboard = Random.Range(0, 2);



        if (portOrStarboard == 0)

        {

            bearingOptimal = Random.Range(-160, -30);

        }

        else bearingOptimal = Random.Range(30, 160);

    }



    /// <summary>
    /// Draws a new countdown, makes it the 100% reference, and moves the optimum to the other side.
    /// </summary>
    public void ResetRadioTime()

    {

        radioTime = Random.Range(minTime, maxTime);

        initRadioTime = radioTime;

        SetOptimal();

    }



    /// <summary>
    /// Alternates the side each time. The new bearing is 10..159 for starboard or -160..-11 for
    /// port, since the maximum is excluded.
    /// </summary>
    public void SetOptimal()

    {

        if (portOrStarboard == 0)

        {

            portOrStarboard = 1;

            bearingOptimal = Random.Range(10, 160);

        }

        else

        {

            portOrStarboard = 0;

            bearingOptimal = Random.Range(-160, -10);

        }

    }



    /// <summary>
    /// gameOver stops Update from calling this again. The radio audio fades out and the event is
    /// released.
    /// </summary>
    void EndGame()

    {

        gameOver = true;

        smoke.SetActive(true);

        bulb.SetActive(false);

        radioInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        radioInstance.release();

    }



    private void OnDisable()

    {

        radioInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        radioInstance.release();

    }

}
