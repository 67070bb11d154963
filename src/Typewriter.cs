/*
 * Animates and plays sounds on a typewriter model, but only while the journal's _bActive flag is
 * set. Update polls the keyboard each frame and routes letters and digits to PressKeyCharacter and
 * ReleaseKeyCharacter, space to its own pair, backspace and shift to the blank pair, and Return to
 * ResetCarriage. Character and space presses count characters on the current line; releases shunt
 * the carriage one step while that count is below maxCharactersPerLine, and the bell sounds once
 * the limit is reached. A carriage reset tweens the carriage home with iTween, whose completion
 * message calls ReleaseCarriageLever, which then calls RollPaper to advance the paper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Typewriter : MonoBehaviour
{
    /// <summary>
    /// RollPaper advances the paper only while lines is below linesMax.
    /// </summary>
    public int lines = 0;
    public int linesMax = 0;
    /// <summary>
    /// Line length limit: from this count on, each character press rings the bell and releases stop
    /// shunting the carriage.
    /// </summary>
    public int maxCharactersPerLine = 0;
    public int charactersTypedThisLine = 0;
    Vector3 paperBackPosition;
    Vector3 paperFrontPosition;
    public FMODAsset tw_bell;
    public FMODAsset tw_carriage_return;
    public FMODAsset tw_carriage_slide;
    public FMODAsset tw_carriage_slide_end;
    public FMODAsset tw_keypress;
    public FMODAsset tw_paper_ratchet;
    public FMODAsset tw_spacepress;
    public Journal _journal;
    /// <summary>
    /// Pool of key bar objects; PressKeyCharacter picks index 0 to 4 at random, so the list must
    /// hold at least five entries.
    /// </summary>
    public List<GameObject> keyBars = new List<GameObject>();
    /// <summary>
    /// Local positions the ribbon clasp takes after a strike (down) and during one (up).
    /// </summary>
    Vector3 ribbonClaspPositionDown = new Vector3(0, 0f, 0);
    Vector3 ribbonClaspPositionUp = new Vector3(0, 0.0172f, 0);
    public GameObject carriage;
    /// <summary>
    /// Local carriage start position; Start applies it, and every reset tweens back to it.
    /// </summary>
    public Vector3 carriageInitPos;
    /// <summary>
    /// Local offset added per shunt; UnShuntCarriage subtracts the same amount.
    /// </summary>
    public Vector3 carriageShunt;
    public GameObject carriageLever;
    public GameObject paperFront;
    public GameObject paperBack;
    public GameObject ribbonSpoolLeft;
    public GameObject ribbonSpoolRight;
    int keyBarNo;
    /// <summary>
    /// Blocks ResetCarriageBell from starting a second reset until ReleaseCarriageLever sets it
    /// back to true.
    /// </summary>
    bool carriageAudioReady = true;
    /// <summary>
    /// Set true by space and blank presses and cleared by any release; character presses never set
    /// it.
    /// </summary>
    public bool keyPressed = false;
    /// <summary>
    /// Subtracted from a key's local position on press and added back on release, so presses and
    /// releases must pair up for the key to return to rest.
    /// </summary>
    public Vector3 downPosition;
    public GameObject ribbon;
    public GameObject ribbonClasp;
    public GameObject space;
    public GameObject backspace;
    public GameObject shift;
    public GameObject n1;
    public GameObject n2;
    public GameObject n3;
    public GameObject n4;
    public GameObject n5;
    public GameObject n6;
    public GameObject n7;
    public GameObject n8;
    public GameObject n9;
    public GameObject n0;
    public GameObject a;
    public GameObject b;
    public GameObject c;
    public GameObject d;
    public GameObject e;
    public GameObject f;
    public GameObject g;
    public GameObject h;
    public GameObject i;
    public GameObject j;
    public GameObject k;
    public GameObject l;
    public GameObject m;
    public GameObject n;
    public GameObject o;
    public GameObject p;
    public GameObject q;
    public GameObject r;
    public GameObject s;
    public GameObject t;
    public GameObject u;
    public GameObject v;
    public GameObject w;
    public GameObject x;
    public GameObject y;
    public GameObject z;

    // Use this for initialization
    void Start()
    {
        // The carriage starts at carriageInitPos whatever its placement in the scene.
        carriage.transform.localPosition = carriageInitPos;
        // Rest positions are read from objects found by name, while ResetPaper writes them to the
        // objects in the paperBack and paperFront fields.
        paperBackPosition = GameObject.Find("PaperBack").transform.localPosition;
        paperFrontPosition = GameObject.Find("PaperFront").transform.localPosition;

    }

    // Update is called once per frame
    void Update()
    {

        // Keys are polled only while the journal is active; a release that happens while it is
        // inactive is not seen here.
        if (_journal._bActive)
        {
            
            // Space uses its own pair: it counts a character and shunts the carriage, but shows no
            // key bar and does not turn the spools.
            if (Input.GetKeyDown("space"))
            {
                PressKeySpace(space);
            }

            if (Input.GetKeyUp("space"))
            {
                ReleaseKeySpace(space);
            }

            // Backspace and shift only move their key and click; they change neither the character
            // count nor the carriage.
            if (Input.GetKeyDown("backspace"))
            {
                PressKeyBlank(backspace);
            }

            if (Input.GetKeyUp("backspace"))
            {
                ReleaseKeyBlank(backspace);
            }

            if (Input.GetKeyDown("left shift") || Input.GetKeyDown("right shift"))
            {
                PressKeyBlank(shift);
            }

            if (Input.GetKeyUp("left shift") || Input.GetKeyUp("right shift"))
            {
                ReleaseKeyBlank(shift);
            }

            // Return performs a full carriage reset but adds nothing to the journal text.
            if (Input.GetKeyDown("return"))
            {
                ResetCarriage();
            }

            // Each digit and letter maps to one key object; down and up are checked separately, so
            // a press and its release are handled on different frames.
            if (Input.GetKeyDown("1"))
            {
                PressKeyCharacter(n1);
            }
            if (Input.GetKeyDown("2"))
            {
                PressKeyCharacter(n2);
            }
            if (Input.GetKeyDown("3"))
            {
                PressKeyCharacter(n3);
            }
            if (Input.GetKeyDown("4"))
            {
                PressKeyCharacter(n4);
            }
            if (Input.GetKeyDown("5"))
            {
                PressKeyCharacter(n5);
            }
            if (Input.GetKeyDown("6"))
            {
                PressKeyCharacter(n6);
            }
            if (Input.GetKeyDown("7"))
            {
                PressKeyCharacter(n7);
            }
            if (Input.GetKeyDown("8"))
            {
                PressKeyCharacter(n8);
            }
            if (Input.GetKeyDown("9"))
            {
                PressKeyCharacter(n9);
            }
            if (Input.GetKeyDown("0"))
            {
                PressKeyCharacter(n0);
            }

            
            if (Input.GetKeyUp("1"))
            {
                ReleaseKeyCharacter(n1);
            }
            if (Input.GetKeyUp("2"))
            {
                ReleaseKeyCharacter(n2);
            }
            if (Input.GetKeyUp("3"))
            {
                ReleaseKeyCharacter(n3);
            }
            if (Input.GetKeyUp("4"))
            {
                ReleaseKeyCharacter(n4);
            }
            if (Input.GetKeyUp("5"))
            {
                ReleaseKeyCharacter(n5);
            }
            if (Input.GetKeyUp("6"))
            {
                ReleaseKeyCharacter(n6);
            }
            if (Input.GetKeyUp("7"))
            {
                ReleaseKeyCharacter(n7);
            }
            if (Input.GetKeyUp("8"))
            {
                ReleaseKeyCharacter(n8);
            }
            if (Input.GetKeyUp("9"))
            {
                ReleaseKeyCharacter(n9);
            }
            if (Input.GetKeyUp("0"))
            {
                ReleaseKeyCharacter(n0);
            }
            

            if (Input.GetKeyDown("a"))
            {
                PressKeyCharacter(a);
            }
            if (Input.GetKeyDown("b"))
            {
                PressKeyCharacter(b);
            }
            if (Input.GetKeyDown("c"))
            {
                PressKeyCharacter(c);
            }
            if (Input.GetKeyDown("d"))
            {
                PressKeyCharacter(d);
            }
            if (Input.GetKeyDown("e"))
            {
                PressKeyCharacter(e);
            }
            if (Input.GetKeyDown("f"))
            {
                PressKeyCharacter(f);
            }
            if (Input.GetKeyDown("g"))
            {
                PressKeyCharacter(g);
            }
            if (Input.GetKeyDown("h"))
            {
                PressKeyCharacter(h);
            }
            if (Input.GetKeyDown("i"))
            {
                PressKeyCharacter(i);
            }
            if (Input.GetKeyDown("j"))
            {
                PressKeyCharacter(j);
            }
            if (Input.GetKeyDown("k"))
            {
                PressKeyCharacter(k);
            }
            if (Input.GetKeyDown("l"))
            {
                PressKeyCharacter(l);
            }
            if (Input.GetKeyDown("m"))
            {
                PressKeyCharacter(m);
            }
            if (Input.GetKeyDown("n"))
            {
                PressKeyCharacter(n);
            }
            if (Input.GetKeyDown("o"))
            {
                PressKeyCharacter(o);
            }
            if (Input.GetKeyDown("p"))
            {
                PressKeyCharacter(p);
            }
            if (Input.GetKeyDown("q"))
            {
                PressKeyCharacter(q);
            }
            if (Input.GetKeyDown("r"))
            {
                PressKeyCharacter(r);
            }
            if (Input.GetKeyDown("s"))
            {
                PressKeyCharacter(s);
            }
            if (Input.GetKeyDown("t"))
            {
                PressKeyCharacter(t);
            }
            if (Input.GetKeyDown("u"))
            {
                PressKeyCharacter(u);
            }
            if (Input.GetKeyDown("v"))
            {
                PressKeyCharacter(v);
            }
            if (Input.GetKeyDown("w"))
            {
                PressKeyCharacter(w);
            }
            if (Input.GetKeyDown("x"))
            {
                PressKeyCharacter(x);
            }
            if (Input.GetKeyDown("y"))
            {
                PressKeyCharacter(y);
            }
            if (Input.GetKeyDown("z"))
            {
                PressKeyCharacter(z);
            }


            if (Input.GetKeyUp("a"))
            {
                ReleaseKeyCharacter(a);
            }
            if (Input.GetKeyUp("b"))
            {
                ReleaseKeyCharacter(b);
            }
            if (Input.GetKeyUp("c"))
            {
                ReleaseKeyCharacter(c);
            }
            if (Input.GetKeyUp("d"))
            {
                ReleaseKeyCharacter(d);
            }
            if (Input.GetKeyUp("e"))
            {
                ReleaseKeyCharacter(e);
            }
            if (Input.GetKeyUp("f"))
            {
                ReleaseKeyCharacter(f);
            }
            if (Input.GetKeyUp("g"))
            {
                ReleaseKeyCharacter(g);
            }
            if (Input.GetKeyUp("h"))
            {
                ReleaseKeyCharacter(h);
            }
            if (Input.GetKeyUp("i"))
            {
                ReleaseKeyCharacter(i);
            }
            if (Input.GetKeyUp("j"))
            {
                ReleaseKeyCharacter(j);
            }
            if (Input.GetKeyUp("k"))
            {
                ReleaseKeyCharacter(k);
            }
            if (Input.GetKeyUp("l"))
            {
                ReleaseKeyCharacter(l);
            }
            if (Input.GetKeyUp("m"))
            {
                ReleaseKeyCharacter(m);
            }
            if (Input.GetKeyUp("n"))
            {
                ReleaseKeyCharacter(n);
            }
            if (Input.GetKeyUp("o"))
            {
                ReleaseKeyCharacter(o);
            }
            if (Input.GetKeyUp("p"))
            {
                ReleaseKeyCharacter(p);
            }
            if (Input.GetKeyUp("q"))
            {
                ReleaseKeyCharacter(q);
            }
            if (Input.GetKeyUp("r"))
            {
                ReleaseKeyCharacter(r);
            }
            if (Input.GetKeyUp("s"))
            {
                ReleaseKeyCharacter(s);
            }
            if (Input.GetKeyUp("t"))
            {
                ReleaseKeyCharacter(t);
            }
            if (Input.GetKeyUp("u"))
            {
                ReleaseKeyCharacter(u);
            }
            if (Input.GetKeyUp("v"))
            {
                ReleaseKeyCharacter(v);
            }
            if (Input.GetKeyUp("w"))
            {
                ReleaseKeyCharacter(w);
            }
            if (Input.GetKeyUp("x"))
            {
                ReleaseKeyCharacter(x);
            }
            if (Input.GetKeyUp("y"))
            {
                ReleaseKeyCharacter(y);
            }
            if (Input.GetKeyUp("z"))
            {
                ReleaseKeyCharacter(z);
            }
            



        }

    }

    /// <summary>
    /// Keys currently held down; a held key cannot be counted or lowered twice, and a release acts
    /// only on a key that was pressed.
    /// </summary>
    List<GameObject> _pressedList = new List<GameObject>();

    void PressKeyCharacter(GameObject key)
    {
        if (!_pressedList.Contains(key))
        {
            charactersTypedThisLine++;
            _pressedList.Add(key);
            key.transform.localPosition -= downPosition;
            // Random.Range with int arguments excludes the upper bound, so one of keyBars[0] to
            // keyBars[4] is struck.
            GameObject keyBar = keyBars[UnityEngine.Random.Range(0, 5)];
            StartCoroutine(Lever(keyBar, keyBar.transform.localEulerAngles));
            FMOD_StudioSystem.instance.PlayOneShot(tw_keypress, transform.position);
            // Rings once the count reaches the limit: with maxCharactersPerLine 40, the 40th
            // character and every later one ring the bell.
            if (charactersTypedThisLine > maxCharactersPerLine - 1)
            {
                FMOD_StudioSystem.instance.PlayOneShot(tw_bell, transform.position);
            }
        }
    }

    /// <summary>
    /// Shows one strike: lifts the clasp, makes the key bar visible and tilts the ribbon to 279
    /// degrees, then puts all three back after 0.3 seconds. Overlapping strikes share the clasp and
    /// ribbon, so an earlier coroutine finishing lowers them while a later one is still waiting.
    /// </summary>
    IEnumerator Lever(GameObject keyBar, Vector3 origRot)
    {
        
        ribbonClasp.transform.localPosition = ribbonClaspPositionUp;
        keyBar.GetComponent<Renderer>().enabled = true;
        ribbon.transform.localEulerAngles = new Vector3(279, 0, 0);
        yield return new WaitForSeconds(0.3f);
        ribbonClasp.transform.localPosition = ribbonClaspPositionDown;
        keyBar.GetComponent<Renderer>().enabled = false;
        ribbon.transform.localEulerAngles = new Vector3(270, 0, 0);
    }

    void ReleaseKeyCharacter(GameObject key)
    {
        if (_pressedList.Contains(key))
        {
            // Spools and carriage advance on release rather than on press, so a held key moves
            // them only once it is let go.
            RotateSpools();
            key.transform.localPosition += downPosition;
            keyPressed = false;
            ShuntCarriage();
            _pressedList.Remove(key);
        }
    }

    void PressKeySpace(GameObject key)
    {
        key.transform.localPosition -= downPosition;
        keyPressed = true;
        // Space has no held-key guard, but GetKeyDown fires only once per physical press, so each
        // press counts once.
        charactersTypedThisLine++;
        FMOD_StudioSystem.instance.PlayOneShot(tw_spacepress, transform.position);
    }
    void ReleaseKeySpace(GameObject key)
    {
        key.transform.localPosition += downPosition;
        ShuntCarriage();
        keyPressed = false;
    }

    void PressKeyBlank(GameObject key)
    {
        key.transform.localPosition -= downPosition;
        keyPressed = true;
        FMOD_StudioSystem.instance.PlayOneShot(tw_keypress, transform.position);

    }
    void ReleaseKeyBlank(GameObject key)
    {
        key.transform.localPosition += downPosition;
        keyPressed = false;
    }

    void ShuntCarriage()
    {
        // Example: with a limit of 40, releasing the 39th character shunts at count 39; releasing
        // the 40th finds the count equal to the limit, so the carriage stays put.
        if (charactersTypedThisLine < maxCharactersPerLine)
        {
            carriage.transform.localPosition += (carriageShunt);
        }
    }

    void UnShuntCarriage()
    {
        carriage.transform.localPosition -= (carriageShunt);
    }

    /// <summary>
    /// The line count is reset first, so shunting works again from the next key. The carriage moves
    /// in local space over 0.5 seconds, and on completion iTween sends ReleaseCarriageLever to this
    /// object, which returns the lever and then rolls the paper.
    /// </summary>
    public void ResetCarriage()
    {
        charactersTypedThisLine = 0;
        PushCarriageLever();
        iTween.MoveTo(carriage, iTween.Hash("position", carriageInitPos, "Time", 0.5f, "easeType", "easeInCirc", "isLocal", true, "onCompleteTarget", gameObject, "onComplete", "ReleaseCarriageLever"));
        print("resetCarriage");
        FMOD_StudioSystem.instance.PlayOneShot(tw_carriage_slide, transform.position);
    }
    void ResetCarriageBell()
    {
        if (carriageAudioReady)
        {
            // Unlike ResetCarriage, this path also writes a newline into the journal text and
            // plays the bell.
            _journal._typed += "\n";
            charactersTypedThisLine = 0;
            PushCarriageLever();
            iTween.MoveTo(carriage, iTween.Hash("position", carriageInitPos, "Time", 0.5f, "easeType", "easeInCirc", "isLocal", true, "onCompleteTarget", gameObject, "onComplete", "ReleaseCarriageLever"));
            print("resetCarriageBell");
            FMOD_StudioSystem.instance.PlayOneShot(tw_bell, transform.position);
            FMOD_StudioSystem.instance.PlayOneShot(tw_carriage_slide, transform.position);
            carriageAudioReady = false;
        }
    }

    public void CarriageBell()
    {
        FMOD_StudioSystem.instance.PlayOneShot(tw_bell, transform.position);
    }

    /// <summary>
    /// Every character release turns both spools by -9 degrees around local Z.
    /// </summary>
    void RotateSpools()
    {
        ribbonSpoolLeft.transform.localEulerAngles += new Vector3(0, 0, -9);
        ribbonSpoolRight.transform.localEulerAngles += new Vector3(0, 0, -9);
    }

    /// <summary>
    /// Moves the two paper objects 0.02 in opposite local Z directions over 0.5 seconds; once lines
    /// reaches linesMax, nothing moves and no sound plays.
    /// </summary>
    public void RollPaper()
    {
        if (lines < linesMax)
        {
            iTween.MoveBy(paperFront, iTween.Hash("z", 0.02f, "Time", 0.5f, "isLocal", true));
            iTween.MoveBy(paperBack, iTween.Hash("z", -0.02f, "Time", 0.5f, "isLocal", true));
            FMOD_StudioSystem.instance.PlayOneShot(tw_paper_ratchet, transform.position);
        }
    }

    void PaperRolled()
    {

    }

    /// <summary>
    /// Snaps the paper back to the positions captured in Start, cancelling every roll offset.
    /// </summary>
    public void ResetPaper()
    {
        paperBack.transform.localPosition = paperBackPosition;
        paperFront.transform.localPosition = paperFrontPosition;
    }

    /// <summary>
    /// Tilts the lever to -20 degrees over 0.4 seconds; no completion handler is named here, so the
    /// next step comes from the carriage tween's callback.
    /// </summary>
    void PushCarriageLever()
    {
        iTween.RotateTo(carriageLever, iTween.Hash("z", -20, "time", 0.4f, "isLocal", true, "onCompleteTarget", gameObject));

    }

    /// <summary>
    /// Completion handler for the carriage tween; it re-enables ResetCarriageBell and, once the 0.1
    /// second lever return ends, calls RollPaper.
    /// </summary>
    void ReleaseCarriageLever()
    {
        print("ReleaseCarriageLever - roll paper next");
        iTween.RotateTo(carriageLever, iTween.Hash("z", 0, "time", 0.1f, "isLocal", true, "onCompleteTarget", gameObject, "onComplete", "RollPaper"));
        FMOD_StudioSystem.instance.PlayOneShot(tw_carriage_slide_end, transform.position);
        carriageAudioReady = true;


    }
}
