// Stand-in for iTween (not the real one): MoveTo, MoveBy and RotateTo move or turn an object
// linearly over the frames of their time, whatever the easeType, end exactly on the target, then
// send onComplete to onCompleteTarget (else to the object itself). Keys are read without regard to
// case. "speed" is units, or degrees, a second.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    bool rotate, isLocal;
    Vector3 from, to;
    float duration, elapsed;
    string onComplete;
    GameObject onCompleteTarget;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        // An unpaired last argument is dropped without notice; iTween's own Hash reports an error
        // for an odd count.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false, false); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, false, true); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, true, false); }

    static void Launch(GameObject target, Hashtable args, bool rotate, bool relative)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.rotate = rotate;
        tween.isLocal = args.ContainsKey("isLocal") && (bool)args["isLocal"];
        tween.from = tween.Current();
        Vector3 to = relative ? tween.from + new Vector3(Get(args, "x", 0), Get(args, "y", 0), Get(args, "z", 0))
            : args.ContainsKey("position") ? (Vector3)args["position"] : tween.from;
        if (!relative)
            to = new Vector3(Get(args, "x", to.x), Get(args, "y", to.y), Get(args, "z", to.z));
        if (rotate)
            to = tween.from + new Vector3(Mathf.DeltaAngle(tween.from.x, to.x), Mathf.DeltaAngle(tween.from.y, to.y), Mathf.DeltaAngle(tween.from.z, to.z));
        tween.to = to;
        float distance = Vector3.Distance(tween.from, to);
        // Keys such as delay and looptype, which iTween honours, are not read here, so each tween
        // starts at once and runs only once.
        tween.duration = args.ContainsKey("time") ? Get(args, "time", 1) : args.ContainsKey("speed") ? distance / Get(args, "speed", 1) : 1;
        tween.onComplete = args["onComplete"] as string;
        tween.onCompleteTarget = args["onCompleteTarget"] as GameObject ?? target;
    }

    static float Get(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    Vector3 Current()
    {
        if (rotate) return isLocal ? transform.localEulerAngles : transform.eulerAngles;
        return isLocal ? transform.localPosition : transform.position;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration <= 0 || elapsed >= duration ? 1 : elapsed / duration;
        Vector3 v = from + (to - from) * t;
        if (rotate && isLocal) transform.localEulerAngles = v;
        else if (rotate) transform.eulerAngles = v;
        else if (isLocal) transform.localPosition = v;
        else transform.position = v;
        if (t < 1) return;
        Destroy(this);
        if (onComplete != null) onCompleteTarget.SendMessage(onComplete);
    }
}
