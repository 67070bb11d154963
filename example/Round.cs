/*
 * Plays a fixed script against a BoatScene and reports six numbered lines through the callback.
 * Each step advances a set number of frames. The waits for the net to load and for the catch to
 * stop are capped at 600 and 300 frames.
 */
using System;
using UnityEngine;

/// <summary>
/// One round of the main loop, played through the boat scene with scripted input. What Unity's
/// animations and the winch lever's wiring would call is called here: the menu fade's end, the
/// winch lever (DropNet, RaiseNet), and the net animation's end events.
/// </summary>
public static class Round
{
    public static void Play(BoatScene scene, Action<string> report)
    {
        scene.StartGame();
        report("1. A key press in the main menu started the game: menu state " + scene.menu.menuState);

        scene.Drag(scene.throttle.gameObject, "Mouse Y", 5, 9);
        report("2. The throttle was pushed to " + scene.throttle.throttlePosition);

        // The difference is spread over 10 frames, so _where lands on the optimal bearing unless
        // the ±180 clamp cuts it off. From 0 to an optimal bearing of 40, the wheel moves 4 per
        // frame.
        float turn = scene.radio.bearingOptimal - scene.wheel._where;
        scene.Drag(scene.wheel.gameObject, "Mouse X", turn / 10, 10);
        report("3. The wheel was steered to bearing " + scene.wheel._where + " (optimal " + scene.radio.bearingOptimal + "): inRange " + scene.radio.inRange);

        scene.netControl.DropNet();
        BoatScene.Frames(60);
        scene.netEvents.Event_NetExtended();
        // Stops as soon as NetLoaded is true; if it never becomes true, the round goes on after
        // 600 frames.
        for (int i = 0; i < 600 && !scene.netControl.NetLoaded; i++) Host.Frame();
        Transform catchInNet = null;
        // The catch is the last child of the spawn point, or null when it has none.
        foreach (Transform t in scene.netControl.ItemSpawnPoint.transform) catchInNet = t;
        report("4. The net was dropped and the radio ran down: in the net " + (catchInNet != null ? catchInNet.name : "nothing")
            + ", the bell ringing " + scene.netControl.bellAnimator.GetBool("BellDinging"));

        scene.netControl.RaiseNet();
        BoatScene.Frames(60);
        scene.netEvents.Event_NetRetracted();
        scene.Drag(scene.netHandle.gameObject, "Mouse X", 6, 10);
        report("5. The net was raised and the arm swung in with the handle to " + scene.netHandle.netPosition);

        scene.Use(GameObject.Find("NetCollider"));
        Rigidbody body = catchInNet != null ? catchInNet.GetComponent<Rigidbody>() : null;
        // The first frame always runs, then frames continue while the body still moves, up to 300.
        // Without a catch or a Rigidbody, no frame runs.
        for (int i = 0; body != null && i < 300 && (i == 0 || body.velocity != Vector3.zero); i++) Host.Frame();
        RaycastHit below = new RaycastHit();
        // A 1-unit downward ray from the catch's collider centre names the object it rests on.
        bool rests = body != null && Physics.Raycast(catchInNet.GetComponent<Collider>().bounds.center, Vector3.down, out below, 1);
        report("6. Use on the net opened it: " + (catchInNet != null ? catchInNet.name : "nothing") + " fell and came to rest at height "
            + (catchInNet != null ? catchInNet.position.y.ToString("0.00") : "-") + " on the " + (rests ? below.transform.name : "-")
            + ", items collected " + scene.radio.itemsCollected + ", journal top text \"" + GameObject.Find("topText").GetComponent<UnityEngine.UI.Text>().text + "\"");
    }
}
