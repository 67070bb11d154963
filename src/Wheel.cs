using UnityEngine;

/// <summary>
/// The boat's wheel: while the player holds left click on it, horizontal mouse movement turns it
/// and sets the bearing _where, kept within -180 to 180, that RadioControl compares with its
/// optimal bearing.
/// </summary>
public class Wheel : ToggleUseItem
{
    public float _where;
    private bool _bActive = false;
    PlayerMovement PlayerMovement;
    PlayerInteraction PlayerInteraction;
    public float pullStrengh = 1f;

    // Use this for initialization
    void Start()
    {
        PlayerMovement = FindObjectOfType<PlayerMovement>();
        PlayerInteraction = FindObjectOfType<PlayerInteraction>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_bActive == true)
        {
            float mouseInput = Input.GetAxis("Mouse X") * pullStrengh;

            // The wheel turns by the same amount the bearing changes, against the mouse
            // direction, as the throttle handle does.
            _where = Mathf.Clamp(_where + mouseInput, -180, 180);
            transform.Rotate(Vector3.forward, -mouseInput);
        }

        // A grab starts only on a fresh left click with empty hands that hits this object within 3
        // units.
        if (Input.GetMouseButtonDown(0) && !_bActive && PlayerInteraction.heldItem == null)
        {
            if (!Camera.main)
                return;

            RaycastHit hit;
            Ray fwdRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(fwdRay, out hit, 3.0f) && hit.transform == transform)
            {
                _bActive = true;
                PlayerMovement._wheelActive = true;
                FireToggleHandleEvent(true);
            }
        }

        // Letting go of the mouse button ends the grab.
        if (_bActive == true && !Input.GetMouseButton(0))
        {
            _bActive = false;
            PlayerMovement._wheelActive = false;
            FireToggleHandleEvent(false);
        }
    }
}
