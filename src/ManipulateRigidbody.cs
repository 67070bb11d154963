using UnityEngine;

/// <summary>
/// While the left button is held on a physicsObject within 5 units ahead, horizontal mouse movement
/// turns it about its local Y axis.
/// </summary>
public class ManipulateRigidbody : MonoBehaviour 
{
    /// <summary>
    /// Hides MonoBehaviour.enabled; this field, not the component's enabled state, gates Update.
    /// </summary>
    public bool enabled;
    private float startTime;
    public Vector3 d_mouseHeading;   //  current mouse pointer heading 
    public Rigidbody thing;         //  the rigidbody that we are dragging
    public Vector3 thingPoint;       //  the point of the object that we hit
    public Vector3 thingWorldPoint; //  the point where we grabbed the object
    public bool d_dragging;

    public Vector3 heading;
    public Vector3 minRot;
    public Vector3 maxRot;

    void Start () 
	{
	
	}
	

    void Update () 
	{

        if (enabled)
        {
            // Grab Object

            RaycastHit hit;
            if (Input.GetMouseButtonDown(0) && (Physics.Raycast(transform.position, transform.forward, out hit, 5f) && hit.transform.tag == "physicsObject"))
            {
                thing = hit.rigidbody;
                thingPoint = hit.point;
            }
            if (Input.GetMouseButtonUp(0))
            {
                thing = null;
                d_dragging = false;
            }

            // Rotate Object 

            if (Input.GetMouseButton(0) && thing != null)
            {
                float mouseX = Input.GetAxis("Mouse X");
                
                print(Input.GetAxis("Mouse X"));

                // Sets the transform directly; each unit of Mouse X turns the object by 10
                // degrees, against the mouse direction.
                thing.transform.localEulerAngles -= new Vector3(0, mouseX * 10, 0);
            }
        }
	}
}
