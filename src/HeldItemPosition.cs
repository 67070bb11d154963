using UnityEngine;

/// <summary>
/// Where an item sits in the player's hand, and where it sits from the examine anchor while
/// examined.
/// </summary>
public class HeldItemPosition : MonoBehaviour
{
	public Vector3 heldPosition;
	public Vector3 heldRotation;
	public Vector3 examinedPositionOffset;
}
