using UnityEngine;

public class NetPFXPosition : MonoBehaviour
{

    public Transform netPosition;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Follows the target every frame so the effect stays on the moving net.
        transform.position = netPosition.transform.position;
    }
}
