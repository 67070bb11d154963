/*
 * Runs the boat's net rig. It drops and raises the net through animator flags and the winch spin,
 * opens the net's bottom to release a catch, and picks each catch at random from prefabs not yet
 * brought up. Progress is kept as a saved bool array whose indices match Objects. NetHandle's
 * netPosition gates the actions: dropping and raising need it below 2, and opening needs it above
 * 50. NetEvents sets NetExtended and NetRetracted and zeroes the winch when the animations reach
 * their ends. LoadNet parents the spawned item to the net and sets NetLoaded, and a later OpenNet
 * hands that item to physics on the boat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class NetControl : MonoBehaviour
{

    /// <summary>
    /// Key under which one flag per entry of Objects is saved, true once that entry has been pulled
    /// up. The flags are matched by index, so reordering Objects changes which prefab each saved
    /// flag refers to.
    /// </summary>
    private const string kSaveNetDataArrayString = "SAVE_NET_DATA";

    GameObject Boat;

    public RadioControl RadioControl;

    NetHandle NetHandle;
    /// <summary>
    /// Reticule component on the handle object. The handle methods switch it between the default
    /// and left-right types.
    /// </summary>
    ReticuleType ReticuleType;

    public FMODAsset radioMoochAsset;
    FMOD.Studio.EventInstance radioMoochInstance;

    public GameObject NetArmPole;
    public GameObject WinchLever;
    public GameObject WinchSpoolDrum;
    public GameObject WinchPulley1;
    public GameObject WinchPulley2;
    public GameObject NetArmPulley;

    public GameObject NetBottomClosed;
    public GameObject NetBottomOpen;
    public GameObject NetHanger;

    GameObject NetContents;
    public GameObject ItemSpawnPoint;

    public GameObject NetArmPoleHandle;

    GameObject NetColliderLower;

    /// <summary>
    /// Prefabs the net can bring up. Their order defines the index of each saved flag.
    /// </summary>
    public List<GameObject> Objects;

    public GameObject WinchRopeSpool;

    public GameObject WinchToPulleyRope;

    public GameObject WinchPingPong;

    public GameObject NetRopeMain_Start;
    /// <summary>
    /// Degrees the spool drum turns per frame. DropNet sets it to -3 and RaiseNet to +3, NetEvents
    /// sets it to 0 at either end of travel, and its sign also drives the rope slide in Update.
    /// </summary>
    public float WinchRotateSpeed;

    public FMODAsset winchWindAsset;
    public FMODAsset winchUnwindAsset;
    public FMODAsset winchLeverInAsset;
    public FMODAsset winchLeverOutAsset;

    bool NetOpen = false;
    public bool NetArmPoleOut = true;
    public bool NetUp = true;
    public bool NetExtended = false;
    /// <summary>
    /// NetEvents writes these two flags. DropNet requires NetRetracted and RaiseNet requires
    /// NetExtended.
    /// </summary>
    public bool NetRetracted = true;
    /// <summary>
    /// True between LoadNet spawning an item and OpenNet releasing it, which blocks a second
    /// LoadNet.
    /// </summary>
    public bool NetLoaded = false;
    bool NetArmPoleHandleUp = false;

    public GameObject WinchToPulley;

    public Animator winchRopeAnimator;

    private Light netLight;

    /// <summary>
    /// NetEvents clears this on retraction. NetHandle refuses to start a drag while it is true.
    /// </summary>
    public bool netDropped;
    public Animator netAnim;

    public AnimationClip netDrop;

    private ScrollingTexture scrollingTexture;

    public Animator bellAnimator;

    AnimationState netAnimation;

    public FMODAsset netOpenEvent;

    public FMODAsset BellEvent;
    public FMOD.Studio.EventInstance BellInstance;
    public FMOD.Studio.ATTRIBUTES_3D bellPosition;
    public GameObject Bell;

    public FMODAsset HandleBounce;
    public FMODAsset HandleReturn;

    //Debug Keys
    public bool useDebugKeys;

    // Save Data
    SaveDataScript _saveNetData;



    /// <summary>
    /// Working copy of Objects minus the collected entries. LoadNet draws from it and removes from
    /// it.
    /// </summary>
    private List<GameObject> _availableObjects;

    /// <summary>
    /// Set only when a briefcase is loaded and never cleared, so once a mooch instance exists,
    /// DropNet and OnDisable always stop it.
    /// </summary>
    private bool _bMoochPlaying = false;

    void Start()
    {
        _saveNetData = gameObject.AddComponent<SaveDataScript>();
        ReticuleType = GameObject.Find("IC_NetHandle").GetComponent<ReticuleType>();
        Boat = GameObject.Find("Boat");
       
        NetHandle = FindObjectOfType<NetHandle>();
        RadioControl = GetComponent<RadioControl>();
        NetOpen = false;
        NetRetracted = true;
        NetColliderLower = GameObject.Find("NetColliderLower");
        NetColliderLower.SetActive(false);
        netLight = GameObject.Find("Net Light").GetComponent<Light>();

        //Sound Event
        BellInstance = FMOD_StudioSystem.instance.GetEvent(BellEvent);

        // Save and Load Objects
        _availableObjects = new List<GameObject>(Objects);

        // Counts saved true flags. It is incremented only in the branch that reads a saved array
        // whose length matches Objects.
        int count = 0;

        // Check if array exists
        if (!PlayerPrefs.HasKey(kSaveNetDataArrayString))        
        {
            // Default all false if content hasn't been collected yet. This is also the first time setup
            bool[] SaveNetDataArray = new bool[Objects.Count];
            for (int i = 0; i < SaveNetDataArray.Length - 1; i++)
            {
                SaveNetDataArray[i] = false;
            }

            _saveNetData.SetBoolArray(kSaveNetDataArrayString, SaveNetDataArray);
        }

        // catch case when Game Objects have been modified
        else if(_saveNetData.GetBoolArray(kSaveNetDataArrayString).Length != Objects.Count)
        {
            // A length mismatch means the indices no longer line up, so saved progress is replaced
            // by an all-false array of the new length.
            bool[] SaveNetDataArray = new bool[Objects.Count];
            for (int i = 0; i < SaveNetDataArray.Length - 1; i++)
            {
                SaveNetDataArray[i] = false;
            }

            _saveNetData.SetBoolArray(kSaveNetDataArrayString, SaveNetDataArray);
        }

        // Check what has been collected and remove from available objects
        else
        {
			bool[] saveNetDataArray = _saveNetData.GetBoolArray(kSaveNetDataArrayString);
            
            // Each true flag at index i removes Objects[i] from the pool and adds to count. For
            // example, 5 Objects with flags [T,F,T,F,T] leave 2 available and a count of 3.
            for (int i = Objects.Count - 1; i > -1 ; --i)
            {
                if (saveNetDataArray[i])
                {
                    GameObject obj = Objects[i];
                    count++;
                    _availableObjects.Remove(obj);
                }
            }
        }

        // Three or more items collected in earlier sessions set the achievement flag and save it,
        // as the count of 3 above would.
        if (count > 2)
        {
            SteamManager.saveData.bHasGot3Items = true;
            SteamManager.saveData.SaveData();
        }
    }

    void Update()
    {
        if (useDebugKeys) // debug keys
        {
           

            if (Input.GetKeyDown("i"))
            {
                    LoadNet();
            }


            if (Input.GetKeyDown("o"))
            {
                    ToggleNetOpen();
            }
        }

        // Refreshed every frame so the looping bell sound follows the bell object.
        bellPosition = FMOD.Studio.UnityUtil.to3DAttributes(Bell.transform.position);
        BellInstance.set3DAttributes(bellPosition);

        WinchSpoolDrum.transform.Rotate(Vector3.left, WinchRotateSpeed, Space.Self);

        // While the drum unwinds, the rope segment slides 0.0016 along local x each frame, and
        // winding slides it back. At speed 0 it stays put.
        if (WinchRotateSpeed < 0.0f)
        {
            WinchToPulley.transform.localPosition += new Vector3(0.0016f, 0.0f, 0.0f);
        }

        else if (WinchRotateSpeed > 0.0f)
        {
            WinchToPulley.transform.localPosition += new Vector3(-0.0016f, 0.0f, 0.0f);
        }
    }


    public void ToggleNetArmPole()
    {
        // Swings the pole to -90 only when it is out and the net is up. NetArmPoleOut flips only
        // when the tween's onComplete callback runs. On the other branch the flag is set at once,
        // the pole rotates back to 0 and the net is closed.
        if (NetArmPoleOut && NetUp)
        {
            iTween.RotateTo(NetArmPole, iTween.Hash("y", -90, "speed", 15, "easeType", "EaseInOutSine", "OnCompleteTarget", gameObject, "onComplete", "SetNetArmPoleOutFalse"));
        }

        else
        {
            SetNetArmPoleOutTrue();
            iTween.RotateTo(NetArmPole, iTween.Hash("y", 0, "speed", 15, "easeType", "EaseInOutSine"));
            CloseNet();
        }
    }

    public void NetArmPoleHandleRaise()
    {
        {
            // Guarded by NetArmPoleHandleUp, so repeated calls do not replay the sound or the
            // tween.
            if (!NetArmPoleHandleUp)
            {
                //Sound
                FMOD_StudioSystem.instance.PlayOneShot(HandleReturn, NetArmPoleHandle.transform.position);
                iTween.RotateTo(NetArmPoleHandle, iTween.Hash("y", -90, "speed", 80, "isLocal", true, "easeType", "easeInCubic"));
                NetArmPoleHandleUp = true;
                ReticuleType._retType = global::ReticuleType.retType._retDefault;
            }	
        }
    }

    public void NetArmPoleHandleLower()
    {
        {
            // Counterpart of the raise. It bounces the handle back to 0 and restores the
            // left-right reticule. NetEvents calls it on retraction.
            if (NetArmPoleHandleUp)
            {
                //Sound
                FMOD_StudioSystem.instance.PlayOneShot(HandleBounce, NetArmPoleHandle.transform.position);
                iTween.RotateTo(NetArmPoleHandle, iTween.Hash("y", 0, "speed", 50, "isLocal", true, "easeType", "easeOutBounce"));
                NetArmPoleHandleUp = false;
                ReticuleType._retType = global::ReticuleType.retType._retLeftRight;
            }	
        }
    }

public void DropNet()
{
        // Needs the net retracted and the arm near its 0 end (NetHandle keeps netPosition within
        // 0..90). Setting netDropped here blocks repeats until NetEvents clears it.
        if (!netDropped && NetRetracted && NetHandle.netPosition < 2)
        {
            NetArmPoleHandleRaise();
            netDropped = true;
            netAnim.SetBool("Dropped", true);

            winchRopeAnimator.SetBool("Dropped", true);

            //FMOD
            FMOD_StudioSystem.instance.PlayOneShot(winchUnwindAsset, WinchSpoolDrum.transform.position);
            FMOD_StudioSystem.instance.PlayOneShot(winchLeverOutAsset, WinchLever.transform.position);

            WinchRotateSpeed = -3.0f;

            if (_bMoochPlaying)
            {
                radioMoochInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            }

            if (NetOpen)
            {
                CloseNet();
            }
        }
}

public void RaiseNet()
	{
        // Allowed only after NetEvents reports full extension. netDropped clears at once, but
        // NetRetracted stays false until retraction is reported, so DropNet cannot fire while the
        // net is coming up.
        if (netDropped && NetExtended && NetHandle.netPosition < 2)
        {
            netDropped = false;
            netAnim.SetBool("Dropped", false);

            winchRopeAnimator.SetBool("Dropped", false);

            //FMOD
            FMOD_StudioSystem.instance.PlayOneShot(winchWindAsset, WinchSpoolDrum.transform.position);
			FMOD_StudioSystem.instance.PlayOneShot(winchLeverInAsset, WinchLever.transform.position);

			WinchRotateSpeed = 3.0f;
        }
	}

    public void ToggleNetOpen()
    {
        // Opening needs the arm swung past 50. Closing has no position condition.
        if (!NetOpen && NetHandle.netPosition > 50)
        {
            OpenNet();
        }

        else if (NetOpen)
        {
            CloseNet();           
        }
    }

    void SetNetArmPoleOutTrue()
    {
        NetArmPoleOut = true;
    }

    void SetNetArmPoleOutFalse()
    {
        NetArmPoleOut = false;
    }

    public void LoadNet()
    {
        if (NetLoaded == false)
        {
            // The integer Random.Range excludes its upper bound, so rand is in 0..Count-1.
            int rand = UnityEngine.Random.Range(0, _availableObjects.Count);
            NetContents = Instantiate(_availableObjects[rand]) as GameObject;
            // Instantiate appends "(Clone)". Stripping it restores the prefab name, which the
            // briefcase check and Journal.FoundItem use.
            NetContents.name = NetContents.name.Replace("(Clone)", string.Empty);

            // control for taking note
            PlayerPrefs.SetString(_availableObjects[rand].name, "found");

            if (NetContents.name.Contains("briefcase"))
            {
                //Sound
                if (radioMoochInstance != null)
                {
                    radioMoochInstance.release();
                }
                radioMoochInstance = FMOD_StudioSystem.instance.GetEvent(radioMoochAsset);
                radioMoochInstance.start();
                _bMoochPlaying = true;
                SteamManager.saveData.bHasProwled = true;
                SteamManager.saveData.SaveData();
            }

            //physics bug fix
            NetColliderLower.SetActive(true);

            //Net Light
            netLight.enabled = true;
            netLight.intensity = 8;

            // Note that this game object has been collected
            bool[] saveNetDataArray = _saveNetData.GetBoolArray(kSaveNetDataArrayString);
            // The saved index is found by matching the prefab reference in Objects.
            for (int i = 0; i < Objects.Count; i++)
            {
                if (Objects[i] == _availableObjects[rand])
                {
                    // mark as retrieved
                    saveNetDataArray[i] = true;
                }
            }

            _saveNetData.SetBoolArray(kSaveNetDataArrayString, saveNetDataArray);

            // Removal comes after marking the flag, because rand indexes the list as it was before
            // removal.
            _availableObjects.Remove(_availableObjects[rand]);
            NetContents.transform.parent = ItemSpawnPoint.transform;
            NetContents.transform.position = ItemSpawnPoint.transform.position;

            NetLoaded = true;
            RingBell();

            // When the pool empties, it is refilled with every entry of Objects and all flags are
            // cleared. The save on the next line persists the reset. For example, with 4 Objects
            // the fourth LoadNet empties the pool, and the next one can draw any of the 4 again.
            if (_availableObjects.Count < 1)
            {
                _availableObjects = new List<GameObject>(Objects);

                for (int i = 0; i < saveNetDataArray.Length; i++)
                {
                    saveNetDataArray[i] = false;
                }
            }
            _saveNetData.SetBoolArray(kSaveNetDataArrayString, saveNetDataArray);
        }
    }
    /// <summary>
    /// Swaps the closed bottom for the open one. If an item is loaded, it also gives the item
    /// physics, stops the bell, counts it for RadioControl, fades the light and reports the item to
    /// the Journal.
    /// </summary>
    void OpenNet()
    {
        NetBottomOpen.SetActive(true);
        NetBottomClosed.SetActive(false);
        NetOpen = true;



        //SOUND
        FMOD_StudioSystem.instance.PlayOneShot(netOpenEvent, ItemSpawnPoint.transform.position);

        if (NetLoaded)
        {
            PrepareItem(NetContents);
            NetLoaded = false;
            RadioControl.ResetRadioTime();
            StopBell();
            RadioControl.itemsCollected++;
            NetColliderLower.SetActive(false);
            // Started by name, so the string must match the FadeNetLight coroutine below.
            StartCoroutine("FadeNetLight");

            Journal journal = FindObjectOfType<Journal>();
            journal.FoundItem(NetContents.transform.name);
        }
    }
    void CloseNet()
    {
        NetBottomOpen.SetActive(false);
        NetBottomClosed.SetActive(true);
        NetOpen = false;
       

        //SOUND
        FMOD_StudioSystem.instance.PlayOneShot(netOpenEvent, ItemSpawnPoint.transform.position);
    }

    /// <summary>
    /// Parented to the boat so the item stays with the boat once out of the net. ContinuousDynamic
    /// collision detection keeps the falling body from passing through thin colliders.
    /// </summary>
    void PrepareItem(GameObject item)
    {
        item.transform.parent = Boat.transform;
        item.AddComponent<Rigidbody>();
        item.GetComponent<Rigidbody>().useGravity = true;
        item.GetComponent<Rigidbody>().isKinematic = false;
        item.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
    }

    void RingBell()
    {
        BellInstance.start();
        bellAnimator.SetBool("BellDinging", true);
    }

    void StopBell()
    {
        BellInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        bellAnimator.SetBool("BellDinging", false);
    }

    /// <summary>
    /// Releases the bell instance, and the mooch instance too if one was started.
    /// </summary>
    void OnDisable()
    {
        BellInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        BellInstance.release();

        if (_bMoochPlaying)
        {
            radioMoochInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            radioMoochInstance.release();
        }
    }

    IEnumerator FadeNetLight()
    {
        // Drops by 0.1 per frame, so from the 8 set in LoadNet it takes about 80 frames, depending
        // on frame rate.
        while (netLight.intensity > 0)
        {
            netLight.intensity -= 0.1f;
            yield return null;
        }
    }
}
