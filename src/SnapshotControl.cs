using UnityEngine;

/// <summary>
/// Holds the floor the player stands on, as PlayerYPosition reports it.
/// </summary>
public class SnapshotControl : MonoBehaviour
{
	public Transform floor;
}
