using UnityEngine;

[RequireComponent(typeof(Camera))]
public class PerCameraFog : MonoBehaviour
{
  
    private bool previousFogState;
    [SerializeField]
    private bool enableFog = true;


    /// <summary>
    /// RenderSettings.fog is global, so it is saved before this camera draws and put back after,
    /// leaving other cameras with their own fog state.
    /// </summary>
    void OnPreRender()
    {
        previousFogState = RenderSettings.fog;

        // Apply this camera's fog setting
        RenderSettings.fog = enableFog;
    }


    void OnPostRender()
    {
        // Restore the previous fog setting
        RenderSettings.fog = previousFogState;
    }
}
