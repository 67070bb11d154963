/*
 * A component whose Start and Update are both empty, so adding it changes nothing at runtime.
 */
using UnityEngine;

public class Rocking : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
