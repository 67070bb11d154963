/*
 * Each frame turns this object toward lookAtObject and sets ropeNub's local Y scale to their
 * distance, keeping X and Z; a target 3 units away gives a Y scale of 3.
 */
using UnityEngine;

public class RopeNub : MonoBehaviour {

	public GameObject ropeNub;
	public Transform lookAtObject;
	private float distanceToObject;
	private Vector3 nubScale;

	void Start () 
	{
	
	}
	
	void Update () 
	{
		this.transform.LookAt(lookAtObject);

		distanceToObject = Vector3.Distance(lookAtObject.position, this.transform.position);
		nubScale = ropeNub.transform.localScale;
		nubScale.y = 1*distanceToObject;
		ropeNub.transform.localScale = nubScale;
	}
}
