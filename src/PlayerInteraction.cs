/*
 * Lets the first-person player pick up, carry, examine, rotate and set down objects by raycasting
 * straight ahead from this transform. It also runs a scripted chain: take paper from the
 * typewriter, put it in the bottle, then throw the bottle at a wall, which triggers a fade-out.
 * Update polls the "Use" button and the right mouse button every frame and hands off to Interact,
 * FindSurface, the scroll and bottle handling, ghost rotation and examination. heldItem is the
 * shared state: null means empty hands, and its tag ("PaperScroll", "BottleMessage" or anything
 * else) decides which parts of Update run. Picking up an ordinary item creates a see-through ghost
 * copy, which FindSurface moves onto the surface being aimed at. PlaceItem only works after that
 * pass has set surfaceFound and canPlace.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using UnityStandardAssets.Characters.FirstPerson;

using UnityStandardAssets.ImageEffects;

using UnityEngine.SceneManagement;



public class PlayerInteraction : MonoBehaviour 

{

    private GameObject Boat;

    public GameObject netControlObj;

    private NetControl netControl;

    /// <summary>
    /// Null while the hands are empty. Interact, PlaceItem, GetRidOfScroll and ThrowBottle set it
    /// or clear it, and its tag selects the Update branches.
    /// </summary>
    public GameObject heldItem;

    /// <summary>
    /// Maximum ray distance for interacting, finding a surface and aiming the scroll at the bottle.
    /// </summary>
    public float reachLength;



    public GameObject examineItemPosGO;

    private Vector3 examineItemPos;



    /// <summary>
    /// Last point hit on a "Surface", written by FindSurface and used as the drop position by
    /// PlaceItem.
    /// </summary>
    public Vector3 placeItemPos;

    public bool surfaceFound;

    /// <summary>
    /// Mirrors the ghost's ItemCollision.isColliding, inverted, as written by TestPlacement.
    /// </summary>
    public bool canPlace;



    public Material ghostItemMaterial;

    public GameObject ghostItem;



    /// <summary>
    /// Euler angles that GhostControl updates while Use is held; they are applied both to the ghost
    /// and to the item when it is placed.
    /// </summary>
    private Vector3 ghostItemRotation;

    private bool rotatingGhost;

    private GhostControl ghostControl;



    public LayerMask layerMask;



  



    public float rotationModifier;



    FirstPersonController _controller;



    Vector3 itemRotation;

    Quaternion fromRotation;

    Quaternion toRotation;

    float xDeg;

    float yDeg;



    private bool examining;



    private Blur blur;



    private Text examineText;



    /// <summary>
    /// firstExamination and firstRotation drive a one-time pair of hints: first the examine hint,
    /// then the rotate hint.
    /// </summary>
    private bool firstExamination = true;



    private bool firstRotation;

    private Text rotateText;



    private Journal _journal;



    public ReticuleType _journalReticuleType;



    public GameObject PaperScroll;

    public GameObject PaperScrollOutlineOnly;

    public GameObject PaperScrollBottle;

    public GameObject PaperCollider;

    public GameObject CorkDesk;

    public GameObject CorkBottle;

    public GameObject MessageBottle;

    /// <summary>
    /// Stays false until SwitchCorks runs at the end of the scroll-into-bottle tween, so the bottle
    /// can't be taken before it is sealed.
    /// </summary>
    private bool CanPickupBottle;

    public GameObject TypewriterPaper;



    public LayerMask BottleWallLayerMask;

    /// <summary>
    /// Ray length used only when checking for a BottleWall, separate from reachLength.
    /// </summary>
    public float bottleThrowDistance;

    public float ThrowBottleForceZ;

    public float ThrowBottleForceY;

    public float ThrowBottleForceX;



    private Menu menu;



    public FMODAsset PaperInBottle;

    public FMODAsset CorkPop;

    public FMODAsset RemovePaper;

    public FMODAsset ReplacePaper;



    public Animator Net;

    /// <summary>
    /// Scene objects are looked up by name here, so Update must not run before Start has cached
    /// them.
    /// </summary>
    void Start() 

	{

        Boat = GameObject.Find("Boat");

        ghostControl = gameObject.GetComponent<GhostControl>();

        ghostItemRotation = ghostControl.newGhostRotation;

        _controller = FindObjectOfType<FirstPersonController>();

        examineText = GameObject.Find("RightClick").GetComponent<Text>();

        rotateText = GameObject.Find("Rotation").GetComponent<Text>();

        examineText.CrossFadeAlpha(0, 0, true);

        rotateText.CrossFadeAlpha(0, 0, true);

        netControl = netControlObj.GetComponent<NetControl>();

        examineItemPos = examineItemPosGO.transform.localPosition;

        blur = gameObject.GetComponentInChildren<Blur>();

        blur.enabled = false;

        PaperCollider = GameObject.Find("PaperCollider");

        menu = GameObject.Find("Menu").GetComponent<Menu>();

        _journal = FindObjectOfType<Journal>();

    }





	void Update() 

	{

		// Interaction fires when Use is released. It is ignored while the right button holds an
		// item in examination.
		if (Input.GetButtonUp ("Use") && !examining)

		{

            Interact ();

            HideGhostRotationText();

        }



        // Scrolls and bottles get no ghost, so only ordinary items search for a placement surface.
        if (heldItem != null && heldItem.tag != "PaperScroll" && heldItem.tag != "BottleMessage")

        {

            FindSurface();

        }



        if (heldItem != null && heldItem.tag == "PaperScroll")

        {

            RaycastHit hit;

            // Shows the outline of the scroll inside the bottle while the aim is on the bottle
            // within reach. A miss leaves the outline as it was.
            if (Physics.Raycast(transform.position, transform.forward, out hit, reachLength, layerMask))

            {

                if (hit.transform.name == "BottleMessage")

                {

                    PaperScrollOutlineOnly.SetActive(true);

                }

                else

                {

                    PaperScrollOutlineOnly.SetActive(false);

                }

            }



            // Holding Use while aiming at the bottle inserts the scroll. GetRidOfScroll clears
            // heldItem, so this branch stops running right after.
            if (Input.GetButton("Use"))

            {

                RaycastHit hit3;

                if (Physics.Raycast(transform.position, transform.forward, out hit3, reachLength, layerMask))

                {

                    if (hit3.transform.name == "BottleMessage")

                    {

                        PutScrollInBottle();

                    }

                }

            }

        }



        RaycastHit hit2;

        if (heldItem != null && heldItem.tag == "BottleMessage" && Physics.Raycast(transform.position, transform.forward, out hit2, bottleThrowDistance, BottleWallLayerMask))

        {

            // The throw happens on the press (GetButtonDown), unlike Interact, which reacts to the
            // release.
            if (hit2.transform.tag == "BottleWall" && Input.GetButtonDown ("Use"))

            {

                ThrowBottle();

            }

        }



        // The bottle also passes this check, so Use rotation and right-click examination apply to
        // it as well as to ordinary items.
        if (heldItem != null && heldItem.tag != "PaperScroll")

        {

            if (Input.GetButton("Use"))

            {

                rotatingGhost = true;



                ghostItemRotation = ghostControl.rotateGhost();

            }



            // Interact has already run earlier in this frame for the same release. If it placed
            // the item, heldItem is null and this block is skipped; PlaceItem re-enables the
            // controller itself in that case.
            if (Input.GetButtonUp("Use") && rotatingGhost)

            {

                _controller.enabled = true;

                rotatingGhost = false;

            }



            // Called every frame the right button is held, so the item follows the mouse
            // continuously.
            if (Input.GetMouseButton(1))

            {

                HeldItemPosition heldItemPos = heldItem.GetComponent<HeldItemPosition>();

                ExamineItem(heldItemPos.examinedPositionOffset);

            }



            if (Input.GetMouseButtonUp(1))

            {

                HoldItem();

                HideExaminationText();

            }

        }

    }



	private void Interact()

	{

        RaycastHit hit;

        {

            // With an item in hand, only a hit on a "Surface" can do anything, and PlaceItem may
            // still refuse. No other hit drops the item.
            if (heldItem != null)

            {

                if (Physics.Raycast(transform.position, transform.forward, out hit, reachLength, layerMask))

                {

                    if (hit.transform.tag == "Surface")

                    {

                        PlaceItem();

                    }

                    else return;

                }

                else return;

            }

            else if ((Physics.Raycast(transform.position, transform.forward, out hit, reachLength, layerMask)) && !_journal._bActive)

            {

                // These checks are not exclusive, so a single hit can set off several of them, for
                // example toggling the net and a pickup.
                if (hit.collider.name == "NetCollider")

                {

                    netControl.ToggleNetOpen();

                }



                if (hit.transform.tag == "Pickupable")

                {

                    if (heldItem == null)

                    {

                        GameObject item = hit.transform.gameObject;



                        PickupItem(item);

                    }

                }



                // Hitting the paper collider activates and picks up the separate PaperScroll
                // object rather than the object that was hit.
                if (hit.transform.name == "PaperCollider" && heldItem == null && !_journal._bActive)

                {

                    GameObject item = hit.transform.gameObject;

                    PaperScroll.SetActive(true);

                    PickupScrollOrBottle(PaperScroll);

                }



                if (hit.transform.name == "BottleMessage" && heldItem == null  && CanPickupBottle)

                {

                    GameObject item = hit.transform.gameObject;

                    PickupScrollOrBottle(MessageBottle);

                }

            }

        }

    }



    /// <summary>
    /// Parents the item to the player at the pose from HeldItemPosition. It is made kinematic and a
    /// trigger so physics does not push it around. The foreach visits only direct children, so
    /// deeper descendants keep their layer. The ghost is created after heldItem is assigned.
    /// </summary>
    private void PickupItem(GameObject item)

    {

        ExaminationText();

        item.transform.parent = this.transform;

        HeldItemPosition heldItemPos = item.GetComponent<HeldItemPosition>();

        item.transform.localPosition = heldItemPos.heldPosition;

        item.transform.localEulerAngles = heldItemPos.heldRotation;

        item.GetComponent<Rigidbody>().isKinematic = true;

        item.GetComponent<Collider>().isTrigger = true;

        item.layer = 13;



        foreach (Transform child in item.transform)

        {

            child.gameObject.layer = 13;

        }



        heldItem = item;

        CreateGhost(heldItem);

    }



    /// <summary>
    /// Reverses PickupItem: the item is unparented, physics is restored, it goes to layer 12 and
    /// its ghost is destroyed.
    /// </summary>
    private void DropItem(GameObject item)

    {

        item.transform.parent = null;

        item.GetComponent<Rigidbody>().isKinematic = false;

        item.GetComponent<Collider>().isTrigger = false;

        item.layer = 12;

        heldItem = null;

        DestroyGhost();

    }



    /// <summary>
    /// There are four outcomes. A "Surface" hit places and tests the ghost. A hit on any other tag
    /// except "Pickupable" clears surfaceFound and hides the ghost. A "Pickupable" hit changes
    /// nothing. A miss hides the ghost but leaves surfaceFound and placeItemPos at their last
    /// values.
    /// </summary>
    private void FindSurface()

    {

        RaycastHit hit;

        if (Physics.Raycast(transform.position, transform.forward, out hit, reachLength, layerMask))

        {

            if (hit.transform.tag == "Surface")

            {

                surfaceFound = true;

                placeItemPos = hit.point;

                if (heldItem != null)

                {

                    ItemCollision ghostCollision = ghostItem.GetComponent<ItemCollision>();

                    ghostCollision.shouldCollide = true;



                    PlaceGhost(hit.point);

                    TestPlacement();

                    // This is where the rotate hint first appears, once HideExaminationText has
                    // armed firstRotation.
                    GhostRotationText();

                }



                return;



            }



            else if (hit.transform.tag != "Surface" && hit.transform.tag != "Pickupable")

            {

                surfaceFound = false;

                if (heldItem != null)

                {

                    ItemCollision ghostCollision = ghostItem.GetComponent<ItemCollision>();

                    ghostCollision.shouldCollide = false;

                    HideGhost();

                }



                return;

            }

        }

        else

        {

            HideGhost();

            return;

        }

    }



    /// <summary>
    /// Puts the ghost 0.05 units above the hit point with the current ghost rotation and makes it
    /// visible.
    /// </summary>
    private void PlaceGhost(Vector3 hitPoint)

    {

        ItemCollision ghostCollision = ghostItem.GetComponent<ItemCollision>();



        float adjustY = ghostItem.GetComponent<Collider>().bounds.size.y * 0.55f;

        Vector3 offset = new Vector3(0, 0.05f, 0);

        ghostItem.transform.position = hitPoint + offset;

        ghostItem.transform.eulerAngles = ghostItemRotation;

        ghostCollision.itemWithRenderer.GetComponent<Renderer>().enabled = true;



        return;

    }



    /// <summary>
    /// Reads the ghost trigger's collision state. Overlapping anything makes canPlace false.
    /// </summary>
    private void TestPlacement()

    {

        if (ghostItem != null)

        {

            ItemCollision ghostCollision = ghostItem.GetComponent<ItemCollision>();



            if (ghostCollision.isColliding)

            {

                canPlace = false;

            }

            else canPlace = true;



        }



    }



    private void HideGhost()

    {

        ItemCollision ghostCollision = ghostItem.GetComponent<ItemCollision>();

        ghostCollision.itemWithRenderer.GetComponent<Renderer>().enabled = false;

    }



    /// <summary>
    /// The copy is spawned at y = -1000, out of view, and stays hidden until PlaceGhost moves it
    /// and turns on its renderer.
    /// </summary>
    private void CreateGhost(GameObject item)

    {

        Vector3 initPos = new Vector3(0, -1000f, 0);

        ghostItem = Instantiate(item, initPos, Quaternion.identity) as GameObject;

        ItemCollision ghostCollision = ghostItem.GetComponent<ItemCollision>();

        ghostCollision.isGhost = true;



        // Renderer.materials returns an array that has to be assigned back (see below). Only
        // renderers with 1 to 5 material slots get the ghost material; any other count keeps the
        // original materials.
        Material[] materials = ghostCollision.itemWithRenderer.GetComponent<Renderer>().materials;

        if (materials.Length == 1)

        {

            materials[0] = ghostItemMaterial;

        }



        if (materials.Length == 2)

        {

            materials[0] = ghostItemMaterial;

            materials[1] = ghostItemMaterial;

        }



        if (materials.Length == 3)

        {

            materials[0] = ghostItemMaterial;

            materials[1] = ghostItemMaterial;

            materials[2] = ghostItemMaterial;

        }



        if (materials.Length == 4)

        {

            materials[0] = ghostItemMaterial;

            materials[1] = ghostItemMaterial;

            materials[2] = ghostItemMaterial;

            materials[3] = ghostItemMaterial;

        }



        if (materials.Length == 5)

        {

            materials[0] = ghostItemMaterial;

            materials[1] = ghostItemMaterial;

            materials[2] = ghostItemMaterial;

            materials[3] = ghostItemMaterial;

            materials[4] = ghostItemMaterial;

        }



        ghostCollision.itemWithRenderer.GetComponent<Renderer>().materials = materials;

        ghostCollision.itemWithRenderer.GetComponent<Renderer>().enabled = false;

        ghostCollision.collisionCount = 0;



        // Only the ghost's root object is moved to layer 15; its children keep their layers.
        ghostItem.layer = 15;



        // Destroy runs at the end of the frame, so the old collider and the new trigger
        // BoxCollider exist together until then.
        Destroy(ghostItem.GetComponent<Collider>());

        BoxCollider newCol = ghostItem.AddComponent<BoxCollider>();

        newCol.isTrigger = true;

    }



    private void DestroyGhost()

    {

        if (ghostItem != null)

        {

            Destroy(ghostItem);

        }

    }



    /// <summary>
    /// Needs both flags from the latest FindSurface and TestPlacement pass; otherwise the item
    /// stays in hand. It is parented to Boat so it moves with the boat, set at the raw hit point
    /// with the ghost's rotation, and given back to physics.
    /// </summary>
    private void PlaceItem()

    {

        if (surfaceFound && canPlace)

        {

            heldItem.GetComponent<Collider>().isTrigger = false;

            heldItem.transform.parent = Boat.transform;

            float adjustY = ghostItem.GetComponent<Collider>().bounds.size.y * 0.5f;

            Vector3 offset = new Vector3(0, adjustY, 0);

            heldItem.transform.position = placeItemPos;

            heldItem.transform.eulerAngles = ghostItemRotation;

            heldItem.layer = 12;



            heldItem.GetComponent<Rigidbody>().isKinematic = false;

            heldItem = null;

            surfaceFound = false;

            DestroyGhost();

            _controller.enabled = true;

        }

        else

            return;

    }



    /// <summary>
    /// The typewriter paper is hidden, the reticule changed and the removal sound played only while
    /// the bottle's scroll is inactive. Unlike PickupItem, the physics settings are not touched and
    /// no ghost is created.
    /// </summary>
    private void PickupScrollOrBottle(GameObject item)

    {

        if (item.transform.tag == "PaperScroll" && !PaperScrollBottle.activeSelf)

        {

            TypewriterPaper.SetActive(false);

            PaperCollider.SetActive(false);

            _journalReticuleType._retType = ReticuleType.retType._retReplacePaper;

            FMOD_StudioSystem.instance.PlayOneShot(RemovePaper, TypewriterPaper.transform.position);

        }



        // Both branches set the child layers to 13; only the bottle branch also resets the
        // reticule.
        if (item.transform.tag == "BottleMessage")

        {



            _journalReticuleType._retType = ReticuleType.retType._retDefault;

            foreach (Transform child in item.transform)

            {

                child.gameObject.layer = 13;

            }

        }

        else

        {

            foreach (Transform child in item.transform)

            {

                child.gameObject.layer = 13;

            }

        }



        ExaminationText();

        item.transform.parent = this.transform;

        HeldItemPosition heldItemPos = item.GetComponent<HeldItemPosition>();

        item.transform.localPosition = heldItemPos.heldPosition;

        item.transform.localEulerAngles = heldItemPos.heldRotation;

        item.layer = 13;



        heldItem = item;

    }

    

    /// <summary>
    /// Assumes heldItem is the scroll. It moves PaperScroll far below the scene and parents the
    /// held object to Boat. heldItem must not be null.
    /// </summary>
    public void GetRidOfScroll()

    {

        PaperScroll.transform.position = new Vector3(0, -1000f, 0);

        heldItem.transform.parent = Boat.transform;

        heldItem.layer = 12;

        heldItem = null;

        _controller.enabled = true;

    }



    /// <summary>
    /// Runs each frame while the right button is held. The item is parented to the pivot, and the
    /// controller is turned off so the mouse turns the item instead of the view. The pivot spins
    /// about its own position around the player's up and right axes. Example: mouseX 0.5 with
    /// rotationModifier 10 turns it -5 degrees around the up axis in that frame.
    /// </summary>
    private void ExamineItem(Vector3 offset)

    {

        examining = true;

        blur.enabled = true;

        heldItem.transform.parent = examineItemPosGO.transform;

        heldItem.transform.localPosition = offset;

        _controller.enabled = false;



        float mouseX = Input.GetAxis("Mouse X");

        float mouseY = Input.GetAxis("Mouse Y");

        itemRotation = heldItem.transform.localEulerAngles;

        itemRotation.y -= (mouseX * rotationModifier);



        examineItemPosGO.transform.RotateAround(examineItemPosGO.transform.position, transform.up, - mouseX * rotationModifier);

        examineItemPosGO.transform.RotateAround(examineItemPosGO.transform.position, transform.right, mouseY * rotationModifier);

    }



    /// <summary>
    /// Returns the item to its held pose. The pivot's rotation is reset to zero so the next
    /// examination starts level.
    /// </summary>
    private void HoldItem()

    {

        examining = false;

        blur.enabled = false;

        heldItem.transform.parent = this.transform;

        HeldItemPosition heldItemPos = heldItem.GetComponent<HeldItemPosition>();

        heldItem.transform.localPosition = heldItemPos.heldPosition;

        heldItem.transform.localEulerAngles = heldItemPos.heldRotation;

        examineItemPosGO.transform.localEulerAngles = new Vector3(0, 0, 0);

        _controller.enabled = true;



    }



    /// <summary>
    /// The hint fades in only before the first examination and hides itself after 15 seconds unless
    /// the right button is released earlier.
    /// </summary>
    void ExaminationText()

    {

        if (firstExamination)

        {

            examineText.CrossFadeAlpha(1, 0.5f, true);

            StartCoroutine("ExaminationTextCountdown");

        }

        else

            return;

    }



    IEnumerator ExaminationTextCountdown()

    {

        yield return new WaitForSeconds(15);

        HideExaminationText();

    }



    /// <summary>
    /// Does its work only on the first call, from either the timer or the right-button release. It
    /// calls GhostRotationText before setting firstRotation, so the rotate hint actually appears on
    /// the next FindSurface surface hit.
    /// </summary>
    void HideExaminationText()

    {

        if (firstExamination)

        {

            examineText.CrossFadeAlpha(0, 0.5f, true);

            firstExamination = false;

            GhostRotationText();

            firstRotation = true;

        }

        else

            return;

    }



    void GhostRotationText()

    {

        if (firstRotation)

        {

            rotateText.CrossFadeAlpha(1, 0.5f, true);

            firstRotation = false;

            StartCoroutine("GhostRotationTextCountdown");

        }

    }



    IEnumerator GhostRotationTextCountdown()

    {

        yield return new WaitForSeconds(15);

        HideGhostRotationText();

    }



    /// <summary>
    /// Unconditional. Every Use release fades the rotate hint out again.
    /// </summary>
    void HideGhostRotationText()

    {

        rotateText.CrossFadeAlpha(0, 0.5f, true);

    }



    /// <summary>
    /// The bottle's scroll is activated before GetRidOfScroll clears the hand. iTween then slides
    /// it to local z 0.05 over 1.5 seconds and calls SwitchCorks on this object by name when it
    /// finishes.
    /// </summary>
    private void PutScrollInBottle()

    {

        PaperScrollOutlineOnly.SetActive(false);

        PaperScrollBottle.SetActive(true);

        GetRidOfScroll();

        _journalReticuleType._retType = ReticuleType.retType._retDefault;

        FMOD_StudioSystem.instance.PlayOneShot(PaperInBottle, TypewriterPaper.transform.position);

        iTween.MoveTo(PaperScrollBottle, iTween.Hash("z", 0.05f, "time", 1.5f, "easeType", "easeInSine", "isLocal", true, "onCompleteTarget", gameObject, "onComplete", "SwitchCorks"));

    }



    /// <summary>
    /// Moves the cork from the desk to the bottle and allows the bottle to be picked up.
    /// </summary>
    void SwitchCorks()

    {

        CorkDesk.SetActive(false);

        CorkBottle.SetActive(true);

        CanPickupBottle = true;

        FMOD_StudioSystem.instance.PlayOneShot(CorkPop, CorkBottle.transform.position);

    }



    void ThrowBottle()

    {
        SteamManager.saveData.bHasThrownBottle = true;
        SteamManager.saveData.SaveData();
        // More than 2 items means 3 or more, the same count at which RadioControl ends its game.
        // Both flags are saved immediately.
        if (FindObjectOfType<RadioControl>().itemsCollected > 2)
        {
            SteamManager.saveData.bHasFinished = true;
            SteamManager.saveData.SaveData();
        }
        heldItem.layer = 20;

        heldItem.transform.parent = null;

        Rigidbody _rbBottle = heldItem.GetComponent<Rigidbody>();

        _rbBottle.isKinematic = false;

        _rbBottle.useGravity = true;

        // The impulse and the spin about the x axis are relative to the bottle's own axes, so the
        // throw follows how it is held.
        _rbBottle.AddRelativeForce(new Vector3(ThrowBottleForceX, ThrowBottleForceY, ThrowBottleForceZ), ForceMode.Impulse);

        _rbBottle.AddRelativeTorque(new Vector3(1, 0, 0), ForceMode.Impulse);

        heldItem = null;

        StartCoroutine("ThrowBottleFade");

        

    }



    /// <summary>
    /// The menu starts its fade-out three seconds after the throw.
    /// </summary>
    IEnumerator ThrowBottleFade()

    {

        yield return new WaitForSeconds(3);

        menu.menuState = Menu.MenuStates.FadeOut;

    }



}
