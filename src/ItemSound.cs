using UnityEngine;
using FMOD.Studio;

/// <summary>
/// Plays an FMOD impact event at this object's position, at most once per timeBetweenSounds
/// seconds.
/// </summary>
public class ItemSound : MonoBehaviour 
{
	public FMODAsset fmodAsset;

	EventInstance impact;
	ParameterInstance col_vel;

	public float timeSinceSound;
	public float timeBetweenSounds = 0.5f;


	void Start () 
	{
	
	}
	

	void Update () 
	{
		// Stops counting once past the gap, so the value never grows without bound.
		if(timeSinceSound < timeBetweenSounds)
		{
			timeSinceSound += Time.deltaTime;
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		// Strictly greater, so a sound needs the timer to pass the gap; at 0.5 s the timer starts
		// at 0 and the first impact is silent.
		if(timeSinceSound > timeBetweenSounds )
		{
			// The last impact's instance is released, so it is freed once it has played
			if (impact != null)
			{
				impact.release();
			}
			// Create the event instance we'll use to play the sound
			impact = FMOD_StudioSystem.instance.GetEvent(fmodAsset);
			// Set up parameters values that are derived from the current impact
			impact.getParameter("col_vel", out col_vel);
			float impactVelocity = collision.relativeVelocity.magnitude;
			col_vel.setValue(impactVelocity);

			// Update the position of the gameobject
			Vector3 positionOfObject = transform.position;
			FMOD.Studio.ATTRIBUTES_3D attributes = FMOD.Studio.UnityUtil.to3DAttributes(positionOfObject);
			impact.set3DAttributes(attributes);
			impact.start();

			timeSinceSound = 0;
		}
	}

	void OnDisable()
	{          
		if (impact != null)
		{             
			// Stop and release the sound when the object is disabled
			impact.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			impact.release();
		}
	} 
}
