/*
 * Marks a scene object with the crosshair the Reticule script shows when aimed at it. Start turns
 * the ten inspector checkboxes into one enum value; checks run in declaration order, so if several
 * are ticked the last one wins, and if none is ticked _retType keeps its inspector value.
 */
using UnityEngine;

public class ReticuleType : MonoBehaviour {

	public enum retType {_retDefault, _retItem, _retLeftRight, _retUpDown, _retSurface, _retThrow, _retGrabPaper, _retReplacePaper, _retPaperInBottle, _retPaperInToBottle};
	public bool retDefault, retItem, retLeftRight, retUpDown, retSurface, retThrow, retGrabPaper, retReplacePaper, retPaperInBottle, retPaperInToBottle;
	public retType _retType;

	void Start () 
	{
		if (retDefault){_retType = retType._retDefault;}
		if (retItem){_retType = retType._retItem;}
		if (retLeftRight){_retType = retType._retLeftRight;}
		if (retUpDown){_retType = retType._retUpDown;}
		if (retSurface){_retType = retType._retSurface;}
		if (retThrow){_retType = retType._retThrow;}
		if (retGrabPaper){_retType = retType._retGrabPaper;}
		if (retReplacePaper){_retType = retType._retReplacePaper;}
		if (retPaperInBottle){_retType = retType._retPaperInBottle;}
		if (retPaperInToBottle){_retType = retType._retPaperInToBottle;}
	}
	
	void Update () 
	{
	
	}
}
