/*
 * Public handlers for the net's trips in and out of the water, plus a per-frame update that keeps
 * the looping drip sound at the net's position. The water handlers play one-shots, start or stop
 * the drip loop and restart the drip particles. The extended and retracted handlers write
 * NetControl's state flags and zero its winch speed, which is what allows NetControl.RaiseNet and
 * the next DropNet to proceed.
 */
using UnityEngine;

public class NetEvents : MonoBehaviour
{

    public FMODAsset enterWater;

    public FMODAsset exitWater;

    public GameObject net;
    public NetControl netControl;

    public ParticleSystem netDrip;

    public FMODAsset NetDrippingAsset;
    public FMOD.Studio.EventInstance NetDripping;

    // Use this for initialization
    void Start()
    {
        NetDripping = FMOD_StudioSystem.instance.GetEvent(NetDrippingAsset);
    }

    void Update()
    {
        FMOD.Studio.ATTRIBUTES_3D NetPosition = FMOD.Studio.UnityUtil.to3DAttributes(net.transform.position);

        if (NetDripping != null){
            NetDripping.set3DAttributes(NetPosition);
        }
    }


    public void Event_NetEmergesFromWater()
    {
        //Play Net Sound
        FMOD_StudioSystem.instance.PlayOneShot(exitWater, net.transform.position);
        NetDripping.start();

        //Play Net Drip Effect
        netDrip.Stop();
        // Stop before Play restarts emission from the beginning even if it is still running.
        netDrip.Play();
    }


    public void Event_NetEntersWater()
    {
        //Play Net Sound
        FMOD_StudioSystem.instance.PlayOneShot(enterWater, net.transform.position);
        NetDripping.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }

    public void Event_NetExtended()
    {
        netControl.NetExtended = true;
        netControl.NetRetracted = false;
        // Ends the winch spin and the rope slide in NetControl.Update.
        netControl.WinchRotateSpeed = 0;
    }

    public void Event_NetRetracted()
    {
        netControl.NetExtended = false;
        netControl.NetRetracted = true;
        // Clearing netDropped re-enables dragging in NetHandle and the next DropNet.
        netControl.netDropped = false;
        netControl.WinchRotateSpeed = 0;
        netControl.NetArmPoleHandleLower();
    }

    public void Event_ResetParticles()
    {
        netDrip.Stop();
        netDrip.Play();
    }
}
