/*
 * Each frame, any of six interaction flags (set by other scripts) stops walking and overrides the
 * camera sensitivity; when none is set, the defaults are written back. Because the values are
 * written every frame, changes made elsewhere to FirstPersonController's walk speed or sensitivity
 * are overwritten. When several flags are set together, the later check wins. Example: throttle
 * and wheel both active gives the wheel sensitivity, and the anchor handle beats every other flag.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityStandardAssets.Characters.FirstPerson;



public class PlayerMovement : MonoBehaviour 

{

	public float defaultWalkSpeed;

    public float defaultCameraSensitivity;



    public bool _throttleActive;

    public float _throttleSensitivity;



    public bool _journalActive;

    public float _journalSensitivity;



    public bool _wheelActive;

    public float _wheelSensitivity;



    public bool _winchLeverActive;

    public float _winchLeverSensitivity;



    public bool _netHandleActive;

    public float _netHandleSensitivity;



    public bool _anchorHandleActive;

    public float _anchorLeverSensitivity;



    FirstPersonController FirstPersonController;



    void Start() 

	{

        FirstPersonController = FindObjectOfType<FirstPersonController>();

	}



    void Update()

    {

        if (_throttleActive || _journalActive || _wheelActive || _winchLeverActive || _netHandleActive || _anchorHandleActive)

        {

            FirstPersonController.m_WalkSpeed = 0;

            if (_throttleActive)

            {

                FirstPersonController.cameraSensitivity = _throttleSensitivity;

            }



            if (_journalActive)

            {

                FirstPersonController.cameraSensitivity = _journalSensitivity;

            }



            if (_wheelActive)

            {

                FirstPersonController.cameraSensitivity = _wheelSensitivity;

            }



            if (_winchLeverActive)

            {

                FirstPersonController.cameraSensitivity = _winchLeverSensitivity;

            }



            if (_netHandleActive)

            {

                FirstPersonController.cameraSensitivity = _netHandleSensitivity;

            }



            if (_anchorHandleActive)

            {

                FirstPersonController.cameraSensitivity = _anchorLeverSensitivity;

            }



        }



        else

        {

            FirstPersonController.m_WalkSpeed = defaultWalkSpeed;

            FirstPersonController.cameraSensitivity = defaultCameraSensitivity;

        }

    }

}
