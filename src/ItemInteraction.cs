/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class ItemInteraction : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	void Update () 
	{

	}
}
