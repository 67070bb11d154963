/*
 * Every frame, a 2-unit ray cast downward on layerMask keeps this object exactly one unit above
 * the floor it hits and hands that floor to SnapshotControl.
 */
using UnityEngine;



public class PlayerYPosition : MonoBehaviour 

{

    public SnapshotControl SnapshotControl;



    public LayerMask layerMask;

    public Transform debug_floor;

    // Use this for initialization



    void Start () 

	{

        SnapshotControl = FindObjectOfType<SnapshotControl>();

    }

    private void Update()

    {



        RaycastHit hit;

        if (Physics.Raycast(transform.position, -transform.up, out hit, 2, layerMask))

        {

            Vector3 newPosition = transform.position;



            // With no hit within 2 units, the height and the floor reference stay unchanged.
            newPosition.y = hit.point.y + 1f;



            transform.position = newPosition;



            {

                debug_floor = hit.transform;

                SnapshotControl.floor = hit.transform;

            }

        }

    }

}
