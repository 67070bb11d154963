using UnityEngine;

/* Used to create toggleable objects which have more complex use-cases 
   than just playing open/close sounds - generally to be used with 
   toggle objects that have hand movement (e.g levers)... */
public class ToggleUseItem : MonoBehaviour
{
    public event ItemToggleEventHandler ItemToggleEvent;
    public delegate void ItemToggleEventHandler(bool toggle);


    public void FireToggleHandleEvent(bool toggle)
    {
        // The event is null when nothing has subscribed, so firing without the check would throw.
        if (ItemToggleEvent != null)
            ItemToggleEvent(toggle);
    }
}
