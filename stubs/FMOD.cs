// Stand-in for FMOD Studio's Unity integration (not the real FMOD): no sound plays. Events keep
// their parameters, 3D position and whether they are playing; the system keeps every event it made
// and every one-shot played, with its asset and position.
using System.Collections.Generic;
using UnityEngine;

/// <summary>An FMOD Studio event, named by its path.</summary>
public class FMODAsset : Object
{
    public string path;
}

public class FMOD_StudioSystem : MonoBehaviour
{
    static FMOD_StudioSystem sInstance;

    public readonly List<FMOD.Studio.EventInstance> events = new List<FMOD.Studio.EventInstance>();
    public readonly List<KeyValuePair<FMODAsset, Vector3>> oneShots = new List<KeyValuePair<FMODAsset, Vector3>>();

    /// <summary>Made on first use, on an object of its own in the scene.</summary>
    public static FMOD_StudioSystem instance
    {
        get
        {
            if (!sInstance) sInstance = new GameObject("FMOD_StudioSystem").AddComponent<FMOD_StudioSystem>();
            return sInstance;
        }
    }

    public FMOD.Studio.EventInstance GetEvent(FMODAsset asset)
    {
        var e = new FMOD.Studio.EventInstance(asset);
        events.Add(e);
        return e;
    }

    public void PlayOneShot(FMODAsset asset, Vector3 position)
    {
        oneShots.Add(new KeyValuePair<FMODAsset, Vector3>(asset, position));
    }
}

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct ATTRIBUTES_3D
    {
        public Vector3 position;
    }

    public static class UnityUtil
    {
        public static ATTRIBUTES_3D to3DAttributes(Vector3 position) { return new ATTRIBUTES_3D { position = position }; }
    }

    /// <summary>After release every call answers ERR_INVALID_HANDLE.</summary>
    public class EventInstance
    {
        readonly Dictionary<string, ParameterInstance> parameters = new Dictionary<string, ParameterInstance>();
        public readonly FMODAsset asset;
        public bool isPlaying { get; private set; }
        public bool isReleased { get; private set; }
        public ATTRIBUTES_3D attributes { get; private set; }

        public EventInstance(FMODAsset asset) { this.asset = asset; }

        RESULT Do(System.Action action)
        {
            if (isReleased) return RESULT.ERR_INVALID_HANDLE;
            action();
            return RESULT.OK;
        }

        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            if (!parameters.ContainsKey(name)) parameters[name] = new ParameterInstance();
            instance = parameters[name];
            return isReleased ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) { return Do(() => this.attributes = attributes); }
        public RESULT start() { return Do(() => isPlaying = true); }
        public RESULT stop(STOP_MODE mode) { return Do(() => isPlaying = false); }
        public RESULT release() { return Do(() => isReleased = true); }
    }

    public class ParameterInstance
    {
        public float value { get; private set; }
        public RESULT setValue(float value) { this.value = value; return RESULT.OK; }
    }
}
