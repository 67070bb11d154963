using UnityEngine;

public class NetRotation : MonoBehaviour {

    public GameObject NetArmPulleyBase;
    Vector3 EulerAngle;

    // Use this for initialization
    void Start ()
    {
        // The captured world rotation with y set to 0 is forced back each frame, so the pulley
        // base never turns with its parent.
        EulerAngle = NetArmPulleyBase.transform.eulerAngles;
        EulerAngle.y = 0;
    }

    // Update is called once per frame
	void Update ()
    {
        NetArmPulleyBase.transform.eulerAngles = EulerAngle;

    }
}
