using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// Turns the placement ghost about Y with the mouse while "Use" is held; PlayerInteraction turns
/// the controller back on when "Use" is released.
/// </summary>
public class GhostControl : MonoBehaviour
{
	public Vector3 newGhostRotation;

	FirstPersonController _controller;

	void Start()
	{
		_controller = FindObjectOfType<FirstPersonController>();
	}

	public Vector3 rotateGhost()
	{
		// The mouse turns the ghost, not the view, so the controller is off while turning.
		_controller.enabled = false;

		// Each unit of Mouse X turns the ghost by 10 degrees, the rate ManipulateObject uses.
		newGhostRotation.y += Input.GetAxis("Mouse X") * 10;

		return newGhostRotation;
	}
}
