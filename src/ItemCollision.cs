/*
 * Drives a placement preview. While isGhost is set, trigger enters and exits keep a running
 * overlap count, and Update paints the outline of the renderer's materials each frame:
 * canPlaceColor at zero overlaps, cantPlaceColor otherwise. Start turns the collider off and falls
 * back to this object for the renderer. After that, shouldCollide alone decides each frame whether
 * the collider is on, and turning it off also zeroes the count. Example: entering two triggers
 * gives a count of 2 and red, and leaving both gives 0 and green.
 */
using UnityEngine;

public class ItemCollision : MonoBehaviour
{
	public bool isGhost;
	public bool isColliding;
	/// <summary>
	/// Rises on each trigger enter and falls on each exit, but only for ghosts. Unity sends these
	/// messages only while a collider is enabled, so the count stays 0 whenever shouldCollide is
	/// false.
	/// </summary>
	public int collisionCount;
	public bool shouldCollide;
	public GameObject isCollidingWith;
	public Color canPlaceColor;
	public Color cantPlaceColor;
	public GameObject itemWithRenderer;

	void Start () 
	{
		// Disable this object's collider to prevent a self collider
		transform.GetComponent<Collider>().enabled = false;

		// Fallback for this object, if nothing is populated in the editor
		if(itemWithRenderer == null)
		{
			itemWithRenderer = gameObject;
		}
	}

	void Update () 
	{
		if(isGhost == true)
		{
			// If not colliding, become green
			if(collisionCount == 0)
			{
				isColliding = false;

				// Renderer.materials returns this renderer's own material instances, so the colour
				// change affects only this item; only material counts from one to five are
				// recoloured.
				Material[] mats = itemWithRenderer.GetComponent<Renderer>().materials;
				if(mats.Length == 1)
				{
					mats[0].SetColor("_OutlineColor", canPlaceColor);
				}
				if(mats.Length == 2)
				{
					mats[0].SetColor("_OutlineColor", canPlaceColor);
					mats[1].SetColor("_OutlineColor", canPlaceColor);
				}
				if(mats.Length == 3)
				{
					mats[0].SetColor("_OutlineColor", canPlaceColor);
					mats[1].SetColor("_OutlineColor", canPlaceColor);
					mats[2].SetColor("_OutlineColor", canPlaceColor);
				}
				if(mats.Length == 4)
				{
					mats[0].SetColor("_OutlineColor", canPlaceColor);
					mats[1].SetColor("_OutlineColor", canPlaceColor);
					mats[2].SetColor("_OutlineColor", canPlaceColor);
					mats[3].SetColor("_OutlineColor", canPlaceColor);
				}
				if(mats.Length == 5)
				{
					mats[0].SetColor("_OutlineColor", canPlaceColor);
					mats[1].SetColor("_OutlineColor", canPlaceColor);
					mats[2].SetColor("_OutlineColor", canPlaceColor);
					mats[3].SetColor("_OutlineColor", canPlaceColor);
					mats[4].SetColor("_OutlineColor", canPlaceColor);
				}
			}
			// If being collided with, become red
			else
			{
				isColliding = true;

				Material[] mats = itemWithRenderer.GetComponent<Renderer>().materials;
				if(mats.Length == 1)
				{
					mats[0].SetColor("_OutlineColor", cantPlaceColor);
				}
				if(mats.Length == 2)
				{
					mats[0].SetColor("_OutlineColor", cantPlaceColor);
					mats[1].SetColor("_OutlineColor", cantPlaceColor);
				}
				if(mats.Length == 3)
				{
					mats[0].SetColor("_OutlineColor", cantPlaceColor);
					mats[1].SetColor("_OutlineColor", cantPlaceColor);
					mats[2].SetColor("_OutlineColor", cantPlaceColor);
				}
				if(mats.Length == 4)
				{
					mats[0].SetColor("_OutlineColor", cantPlaceColor);
					mats[1].SetColor("_OutlineColor", cantPlaceColor);
					mats[2].SetColor("_OutlineColor", cantPlaceColor);
					mats[3].SetColor("_OutlineColor", cantPlaceColor);
				}
				if(mats.Length == 5)
				{
					mats[0].SetColor("_OutlineColor", cantPlaceColor);
					mats[1].SetColor("_OutlineColor", cantPlaceColor);
					mats[2].SetColor("_OutlineColor", cantPlaceColor);
					mats[3].SetColor("_OutlineColor", cantPlaceColor);
					mats[4].SetColor("_OutlineColor", cantPlaceColor);
				}
			}
		}

		// Determines if the collider can be enabled when the item is placed
		if(shouldCollide == true)
		{
			transform.GetComponent<Collider>().enabled = true;
		}
		else
		{
			transform.GetComponent<Collider>().enabled = false;
			// Resetting here keeps a ghost whose collider is off from holding a stale count and
			// staying red.
			collisionCount = 0;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(isGhost == true)
		{
			collisionCount += 1;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(isGhost == true)
		{
			collisionCount -= 1;
		}
	}
}
