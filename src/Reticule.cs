/*
 * Drives a first-person crosshair. Each frame it casts a ray forward from this object and reads
 * the ReticuleType component on whatever it hits. It then fades in the one matching crosshair
 * image and fades out the other nine. The ray length depends on what the sibling PlayerInteraction
 * is holding, and outside the Game menu state every image fades out. Start must run first, because
 * Update reads the Menu and PlayerInteraction references it caches.
 */
using UnityEngine;

public class Reticule : MonoBehaviour {

	/// <summary>
	/// Duration in seconds handed to every CrossFadeAlpha call, so a change of crosshair blends
	/// over this time instead of switching at once.
	/// </summary>
	public float crossfadeTime;
	public Material reticuleMaterial;
	public GameObject reticule;
	public Color reticuleColorDefault, reticuleColorHighlight;
	/// <summary>
	/// Working ray length, overwritten at the start of every Update from one of the two fields
	/// below, so a value set here in the inspector has no lasting effect.
	/// </summary>
	public float reticuleDistance;
	public float reticuleDistanceDefault; 
	/// <summary>
	/// Example: with a default of 2 and a throw distance of 10, holding an item tagged
	/// BottleMessage lets the ray register targets up to 10 units away instead of 2.
	/// </summary>
	public float reticuleDistanceThrow; 


	/// <summary>
	/// Lists the same names in the same order as ReticuleType.retType; Update translates between
	/// the two enums one value at a time by comparison rather than by casting.
	/// </summary>
	public enum retType {_retDefault, _retItem, _retLeftRight, _retUpDown, _retSurface, _retThrow, _retGrabPaper, _retReplacePaper, _retPaperInBottle, _retPaperInToBottle};
	public retType _retType;
	/// <summary>
	/// One image per enum value; in the Game state exactly one is faded to full opacity and the
	/// rest to zero, and every one is dereferenced each frame, so all ten must be assigned.
	/// </summary>
	public UnityEngine.UI.RawImage retDefault, retItem, retLeftRight, retUpDown, retSurface, retThrow, retGrabPaper, retReplacePaper, retPaperInBottle, retPaperInToBottle;
	public LayerMask ReticuleLayerMask;
	
	private ReticuleType retTypeComponent;
	private Menu menu;
	private PlayerInteraction PlayerInteraction;

	
	/// <summary>
	/// The lookup needs an object named Menu carrying a Menu component, and PlayerInteraction must
	/// sit on this same GameObject, since Update dereferences both every frame.
	/// </summary>
	void Start () {
    	menu = GameObject.Find("Menu").GetComponent<Menu>();	
		this.PlayerInteraction = this.gameObject.GetComponent<PlayerInteraction>();
	}
	
	void Update () {

		// Picks the ray length before casting: the longer throw distance applies only while the
		// held item is tagged BottleMessage, and the null check keeps an empty hand on the default
		// distance.
		if(PlayerInteraction.heldItem != null && PlayerInteraction.heldItem.tag == "BottleMessage")
		{
			reticuleDistance = reticuleDistanceThrow;
		}

		else
		{
			reticuleDistance = reticuleDistanceDefault;
		}

		// Outside gameplay every crosshair fades to transparent and the ray is skipped, so
		// _retType keeps whatever value it had on the last Game frame.
		if (menu.menuState != Menu.MenuStates.Game)
		{
			retDefault.CrossFadeAlpha(0, crossfadeTime, true);
			retItem.CrossFadeAlpha(0, crossfadeTime, true);
			retLeftRight.CrossFadeAlpha(0, crossfadeTime, true);
			retUpDown.CrossFadeAlpha(0, crossfadeTime, true);
			retSurface.CrossFadeAlpha(0, crossfadeTime, true);
			retThrow.CrossFadeAlpha(0, crossfadeTime, true);
			retGrabPaper.CrossFadeAlpha(0, crossfadeTime, true);
			retReplacePaper.CrossFadeAlpha(0, crossfadeTime, true);
			retPaperInBottle.CrossFadeAlpha(0, crossfadeTime, true);
			retPaperInToBottle.CrossFadeAlpha(0, crossfadeTime, true);
		}

		else
		{
			RaycastHit hit;
			// Casts from this object's position along its forward axis, so the crosshair reflects
			// what sits straight ahead within reticuleDistance on the layers in ReticuleLayerMask.
			if (Physics.Raycast(transform.position, transform.forward, out hit, reticuleDistance, ReticuleLayerMask))
			{
				// A hit changes the crosshair type only if the struck object carries ReticuleType;
				// any other hit, like a miss, falls back to the default image.
				if(hit.transform.GetComponent<ReticuleType>())
				{
					retTypeComponent = hit.transform.GetComponent<ReticuleType>();
					// Each comparison maps the component's value to the same-named local value;
					// since the values are distinct, at most one of these assignments runs.
					if(retTypeComponent._retType == ReticuleType.retType._retDefault)
						{_retType = retType._retDefault;}

					if(retTypeComponent._retType == ReticuleType.retType._retItem)
						{_retType = retType._retItem;}
					
					if(retTypeComponent._retType == ReticuleType.retType._retLeftRight)
						{_retType = retType._retLeftRight;}
					
					if(retTypeComponent._retType == ReticuleType.retType._retUpDown)
						{_retType = retType._retUpDown;}
					
					if(retTypeComponent._retType == ReticuleType.retType._retSurface)
						{_retType = retType._retSurface;}
					
					if(retTypeComponent._retType == ReticuleType.retType._retThrow)
						{_retType = retType._retThrow;}
					
					if(retTypeComponent._retType == ReticuleType.retType._retReplacePaper)
						{_retType = retType._retReplacePaper;}
					
					if(retTypeComponent._retType == ReticuleType.retType._retGrabPaper)
						{_retType = retType._retGrabPaper;}
					
					if(retTypeComponent._retType == ReticuleType.retType._retPaperInBottle)
						{_retType = retType._retPaperInBottle;}
					
					if(retTypeComponent._retType == ReticuleType.retType._retPaperInToBottle)
						{_retType = retType._retPaperInToBottle;}

					// Objects tagged BottleWall override their own ReticuleType: they show the
					// throw crosshair while a BottleMessage is held and the default one otherwise.
					// This tag is only seen when the wall also has a ReticuleType, because the
					// check sits inside that branch.
					if(hit.transform.tag == "BottleWall")
					{
						if(PlayerInteraction.heldItem != null && PlayerInteraction.heldItem.tag == "BottleMessage")
						{
							_retType = retType._retThrow;
						}
						else
						{
							_retType = retType._retDefault;
						}
					}
				}
				else
				{
					_retType = retType._retDefault;
				}
			}
			else
			{
				_retType = retType._retDefault;
			}
			
			// Each block below sets one image to opacity 1 and the other nine to 0; as _retType
			// holds a single value, only one block runs per frame. Example: aiming at a
			// ReticuleType set to _retItem fades retItem in and the rest out over crossfadeTime.
			if(_retType == retType._retDefault)
			{
				retDefault.CrossFadeAlpha(1, crossfadeTime, true);
				retItem.CrossFadeAlpha(0, crossfadeTime, true);
				retLeftRight.CrossFadeAlpha(0, crossfadeTime, true);
				retUpDown.CrossFadeAlpha(0, crossfadeTime, true);
				retSurface.CrossFadeAlpha(0, crossfadeTime, true);
				retThrow.CrossFadeAlpha(0, crossfadeTime, true);
				retGrabPaper.CrossFadeAlpha(0, crossfadeTime, true);
				retReplacePaper.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInBottle.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInToBottle.CrossFadeAlpha(0, crossfadeTime, true);
			}
			
			if(_retType == retType._retItem)
			{
				retDefault.CrossFadeAlpha(0, crossfadeTime, true);
				retItem.CrossFadeAlpha(1, crossfadeTime, true);
				retLeftRight.CrossFadeAlpha(0, crossfadeTime, true);
				retUpDown.CrossFadeAlpha(0, crossfadeTime, true);
				retSurface.CrossFadeAlpha(0, crossfadeTime, true);
				retThrow.CrossFadeAlpha(0, crossfadeTime, true);
				retGrabPaper.CrossFadeAlpha(0, crossfadeTime, true);
				retReplacePaper.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInBottle.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInToBottle.CrossFadeAlpha(0, crossfadeTime, true);
			}
			
			if(_retType == retType._retLeftRight)
			{
				retDefault.CrossFadeAlpha(0, crossfadeTime, true);
				retItem.CrossFadeAlpha(0, crossfadeTime, true);
				retLeftRight.CrossFadeAlpha(1, crossfadeTime, true);
				retUpDown.CrossFadeAlpha(0, crossfadeTime, true);
				retSurface.CrossFadeAlpha(0, crossfadeTime, true);
				retThrow.CrossFadeAlpha(0, crossfadeTime, true);
				retGrabPaper.CrossFadeAlpha(0, crossfadeTime, true);
				retReplacePaper.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInBottle.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInToBottle.CrossFadeAlpha(0, crossfadeTime, true);
			}
			
			if(_retType == retType._retUpDown)
			{
				retDefault.CrossFadeAlpha(0, crossfadeTime, true);
				retItem.CrossFadeAlpha(0, crossfadeTime, true);
				retLeftRight.CrossFadeAlpha(0, crossfadeTime, true);
				retUpDown.CrossFadeAlpha(1, crossfadeTime, true);
				retSurface.CrossFadeAlpha(0, crossfadeTime, true);
				retThrow.CrossFadeAlpha(0, crossfadeTime, true);
				retGrabPaper.CrossFadeAlpha(0, crossfadeTime, true);
				retReplacePaper.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInBottle.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInToBottle.CrossFadeAlpha(0, crossfadeTime, true);
			}
			
			if(_retType == retType._retSurface)
			{
				retDefault.CrossFadeAlpha(0, crossfadeTime, true);
				retItem.CrossFadeAlpha(0, crossfadeTime, true);
				retLeftRight.CrossFadeAlpha(0, crossfadeTime, true);
				retUpDown.CrossFadeAlpha(0, crossfadeTime, true);
				retSurface.CrossFadeAlpha(1, crossfadeTime, true);
				retThrow.CrossFadeAlpha(0, crossfadeTime, true);
				retGrabPaper.CrossFadeAlpha(0, crossfadeTime, true);
				retReplacePaper.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInBottle.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInToBottle.CrossFadeAlpha(0, crossfadeTime, true);
			}
			
			if(_retType == retType._retThrow)
			{
				retDefault.CrossFadeAlpha(0, crossfadeTime, true);
				retItem.CrossFadeAlpha(0, crossfadeTime, true);
				retLeftRight.CrossFadeAlpha(0, crossfadeTime, true);
				retUpDown.CrossFadeAlpha(0, crossfadeTime, true);
				retSurface.CrossFadeAlpha(0, crossfadeTime, true);
				retThrow.CrossFadeAlpha(1, crossfadeTime, true);
				retGrabPaper.CrossFadeAlpha(0, crossfadeTime, true);
				retReplacePaper.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInBottle.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInToBottle.CrossFadeAlpha(0, crossfadeTime, true);
			}
			
			if(_retType == retType._retGrabPaper)
			{
				retDefault.CrossFadeAlpha(0, crossfadeTime, true);
				retItem.CrossFadeAlpha(0, crossfadeTime, true);
				retLeftRight.CrossFadeAlpha(0, crossfadeTime, true);
				retUpDown.CrossFadeAlpha(0, crossfadeTime, true);
				retSurface.CrossFadeAlpha(0, crossfadeTime, true);
				retThrow.CrossFadeAlpha(0, crossfadeTime, true);
				retGrabPaper.CrossFadeAlpha(1, crossfadeTime, true);
				retReplacePaper.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInBottle.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInToBottle.CrossFadeAlpha(0, crossfadeTime, true);
			}
			
			if(_retType == retType._retReplacePaper)
			{
				retDefault.CrossFadeAlpha(0, crossfadeTime, true);
				retItem.CrossFadeAlpha(0, crossfadeTime, true);
				retLeftRight.CrossFadeAlpha(0, crossfadeTime, true);
				retUpDown.CrossFadeAlpha(0, crossfadeTime, true);
				retSurface.CrossFadeAlpha(0, crossfadeTime, true);
				retThrow.CrossFadeAlpha(0, crossfadeTime, true);
				retGrabPaper.CrossFadeAlpha(0, crossfadeTime, true);
				retReplacePaper.CrossFadeAlpha(1, crossfadeTime, true);
				retPaperInBottle.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInToBottle.CrossFadeAlpha(0, crossfadeTime, true);
			}
			
			if(_retType == retType._retPaperInBottle)
			{
				retDefault.CrossFadeAlpha(0, crossfadeTime, true);
				retItem.CrossFadeAlpha(0, crossfadeTime, true);
				retLeftRight.CrossFadeAlpha(0, crossfadeTime, true);
				retUpDown.CrossFadeAlpha(0, crossfadeTime, true);
				retSurface.CrossFadeAlpha(0, crossfadeTime, true);
				retThrow.CrossFadeAlpha(0, crossfadeTime, true);
				retGrabPaper.CrossFadeAlpha(0, crossfadeTime, true);
				retReplacePaper.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInBottle.CrossFadeAlpha(1, crossfadeTime, true);
				retPaperInToBottle.CrossFadeAlpha(0, crossfadeTime, true);
			}
			
			// A new enum value needs its own block like this one, its own image field, and a
			// fade-out line in every other block and in the non-Game branch.
			if(_retType == retType._retPaperInToBottle)
			{
				retDefault.CrossFadeAlpha(0, crossfadeTime, true);
				retItem.CrossFadeAlpha(0, crossfadeTime, true);
				retLeftRight.CrossFadeAlpha(0, crossfadeTime, true);
				retUpDown.CrossFadeAlpha(0, crossfadeTime, true);
				retSurface.CrossFadeAlpha(0, crossfadeTime, true);
				retThrow.CrossFadeAlpha(0, crossfadeTime, true);
				retGrabPaper.CrossFadeAlpha(0, crossfadeTime, true);
				retReplacePaper.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInBottle.CrossFadeAlpha(0, crossfadeTime, true);
				retPaperInToBottle.CrossFadeAlpha(1, crossfadeTime, true);
			}
		}
	}
}
