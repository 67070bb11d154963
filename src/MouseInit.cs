/*
 * Hides the cursor and locks it to the view's center when the scene starts.
 */
using UnityEngine;

public class MouseInit : MonoBehaviour 
{
	void Start () 
	{
		Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
	}

	void Update () 
	{
	
	}
}
