/*
 * Turns keyboard input into a paged typewriter journal and writes it to a text file under the
 * user's Documents folder. Update filters Input.inputString into _typed one character at a time
 * and copies _typed into the on-screen text at the end of each frame. It swaps pages by storing
 * each page's text in _pages and its Typewriter line count in _pageLines. Every frame it shares
 * state with Menu.menuState, PlayerMovement._journalActive, the Typewriter counters and
 * SteamManager's save data. The first opening picks the file path, and each closing rewrites that
 * file from all pages.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using UnityStandardAssets.ImageEffects;

public class Journal : MonoBehaviour
{
    /// <summary>
    /// Set to Journal every frame the journal is open and back to Game on closing, which keeps
    /// Menu's own Escape handling idle while typing.
    /// </summary>
    public Menu menu;
    public bool _bActive;

    /// <summary>
    /// Source of the visible text; Update overwrites the UI text with it each frame.
    /// </summary>
    public string _typed = string.Empty;

    public Dictionary<int, string> _pages = new Dictionary<int, string>();
    public List<int> _pageLines = new List<int>();

    public bool bActive { get { return _bActive; } set { } }

    private int _currentPageNumber;

    private GameObject _journal;

    private float _beginFocalLength = 1.2f;

    /// <summary>
    /// Anchored pattern tested on one character at a time, so a character passes only if it is a
    /// letter, digit, space or one of the listed symbols.
    /// </summary>
    Regex regCheck = new Regex(@"^[a-zA-Z0-9 .,!?/:;_+=~@£%^&*()#€$'""-]*$");
    /// <summary>
    /// Matches any string containing 'x'; Backspace uses it to find the last character that is not
    /// already an 'x'.
    /// </summary>
    Regex regCheckDelete = new Regex(@"x");

    private string kJournalPath;
    private string kJournalNumberSaveKey = "JOURNAL_NUMBER_SAVE_KEY";
    
    private PlayerMovement PlayerMovement;
    private Typewriter Typewriter;
    private VignetteAndChromaticAberration _vignette;
    private DepthOfField _depthOfField;
    private Blur _blur;
    private PlayerMovement _movement;
    private Text _journalTxt;
    private Text _topTxt;
    private Text _pageNumberText;
    public PlayerInteraction PlayerInteraction;

    public FMODAsset ReturnPaper;

    public ReticuleType _journalReticuleType;

    public void FoundItem(string Name)
    {
        _topTxt.gameObject.SetActive(true);

        _topTxt.text += Name + "... ";
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so topText and journalGUI must be active in the
    /// scene when this runs; they are hidden right after being found.
    /// </summary>
    private void Awake()
    {
        Typewriter = FindObjectOfType<Typewriter>();
        PlayerMovement = FindObjectOfType<PlayerMovement>();
        PlayerInteraction = FindObjectOfType<PlayerInteraction>();
        _journalTxt = GameObject.Find("journalText").GetComponent<Text>();
        _topTxt = GameObject.Find("topText").GetComponent<Text>();
        _topTxt.gameObject.SetActive(false);
        _pageNumberText = GameObject.Find("PageNumber").GetComponent<Text>();
        _journal = GameObject.Find("journalGUI").gameObject;
        _journal.SetActive(false);

        CreateDirectory();
    }


    private void Update()
    {
        // Listen For Post Effects

        if (Camera.main)
        {
            if (!_vignette) { _vignette = Camera.main.GetComponent<VignetteAndChromaticAberration>(); }
            
            if (!_blur)
            {
                _blur = Camera.main.GetComponent<Blur>();
                _blur.enabled = false;
            }
        }


        // Journal Is Open

        if (_bActive)
        {
            int pageNumber = _currentPageNumber + 1;
            _pageNumberText.text = pageNumber.ToString();

            menu.menuState = Menu.MenuStates.Journal;

            PlayerMovement._journalActive = true;

            // Not At Capacity
            if(Typewriter.lines < 20 && Typewriter.charactersTypedThisLine < Typewriter.maxCharactersPerLine)
            {
                if (Input.anyKeyDown)
                {
                }

                // Reached only while there are fewer than 20 lines and the current line is below
                // maxCharactersPerLine. Each accepted character is appended, and the save data is
                // marked and saved once per character.
                foreach (char c in Input.inputString)
                {
                    if (regCheck.IsMatch(c.ToString()))
                    {
                        _typed = _typed.Substring(0, _typed.Length);
                        _typed += c;

                        SteamManager.saveData.bHasWrote = true;
                        SteamManager.saveData.SaveData();
                    }
                }

                // Enter
                if (Input.GetKeyDown(KeyCode.Return))
                {
                    Typewriter.lines++;
                    _typed += "\n";
                }
            }

            // At Capacity
            else if (Typewriter.lines < 20 && Typewriter.charactersTypedThisLine < Typewriter.maxCharactersPerLine + 1)
            {
                // Taken when the line holds exactly maxCharactersPerLine characters, and every
                // allowed character becomes a hyphen. With a limit of 40, counts 0 to 39 type
                // normally, a count of 40 yields hyphens, and input beyond 40 is dropped.
                foreach (char c in Input.inputString)
                {
                    if (regCheck.IsMatch(c.ToString()))
                    {
                        _typed = _typed.Substring(0, _typed.Length);
                        _typed += "-";
                    }
                }
            }

            // Next Page
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                // The page advances only when something has been typed on it; the paper and
                // carriage are reset either way.
                if (_typed.Length > 0)
                {
                    // save
                    _pageLines[_currentPageNumber] = Typewriter.lines;
                    Typewriter.lines++;
                    _pages[_currentPageNumber] = _journalTxt.text;
                    _currentPageNumber++;
                    Typewriter.lines = _pageLines[_currentPageNumber];

                    // A new page starts empty, while a revisited page gets a hyphen line appended;
                    // the page just left is also closed with a hyphen line.
                    if (!_pages.ContainsKey(_currentPageNumber))
                    {
                        _pages.Add(_currentPageNumber, string.Empty);
                    }
                    else
                    {
                        _pages[_currentPageNumber] += "- \n";
                    }

                    _typed = _pages[_currentPageNumber];

                    _pages[_currentPageNumber - 1] += "- \n";

                    Typewriter.charactersTypedThisLine = 0;
                }

                Typewriter.ResetPaper();
                Typewriter.ResetCarriage();
            }

            // Prev Page
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                // Going back stops at page 0, and the current page is stored first so it can be
                // restored later.
                if (_currentPageNumber > 0)
                {
                    // save
                    _pages[_currentPageNumber] = _journalTxt.text;
                    _pageLines[_currentPageNumber] = Typewriter.lines;

                    _currentPageNumber--;

                    _typed = _pages[_currentPageNumber];
                    Typewriter.lines = _pageLines[_currentPageNumber];
                }

                Typewriter.ResetPaper();
                Typewriter.ResetCarriage();
            }

            // Ramps up at 30 per second until reaching 4, and down at 50 per second when closed;
            // at 60 frames per second that is about 8 frames to open and 5 to close.
            if (_vignette && _vignette.intensity < 4) { _vignette.intensity += Time.deltaTime * 30; }

            if (_blur)  {   _blur.enabled = true;   }

            // Backspace
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                print("hit backspace");
                // Walks back from the end to the last character that is not 'x' and overwrites it
                // with 'x'. The return ends Update for this frame, so the UI refresh and the
                // Escape check wait until the next frame.
                char[] chars = _typed.ToCharArray();
                for(int i = chars.Length - 1; i > -1; i--)
                {
                    if(!regCheckDelete.IsMatch(chars[i].ToString()))
                    {
                        chars[i] = 'x';
                        _typed = new string(chars);
                        return;
                    }
                }
            }

            // Interact
            if (Input.GetKeyDown(KeyCode.Escape) || (Input.GetMouseButtonDown(1) && _bActive))
            {
                if (_bActive)
                {
                    // Escape or a right click stores the visible text as the current page, closes
                    // the GUI and hands control back to Menu's Game state.
                    _pages[_currentPageNumber] = _journalTxt.text;
                    _bActive = false;
                    _journal.SetActive(false);
                    menu.menuState = Menu.MenuStates.Game;

                    // SaveText appends, so deleting first makes each closing rewrite the whole
                    // journal instead of adding the pages again after the previous save.
                    if (File.Exists(kJournalPath))
                    {
                        File.Delete(kJournalPath);
                    }

                    SaveText();
                }
            }
        }
        else
        {
            if (_vignette && _vignette.intensity > 0) { _vignette.intensity -= Time.deltaTime * 50; }
            if (_blur)  {   _blur.enabled = false;   }
            PlayerMovement._journalActive = false;
        }

        if(Input.GetMouseButtonUp(0) && !_bActive)
        {
            // Journal Press
            if (!Camera.main) { return; }
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Reached only on a left-button release while closed; the ray from the mouse must hit
            // an object that itself carries a Journal component.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.transform.GetComponent<Journal>())
            {
                // Paper Scroll
                if(PlayerInteraction.heldItem != null && PlayerInteraction.heldItem.tag == "PaperScroll")
                {
                    // Holding a PaperScroll returns it: the paper and its collider come back after
                    // 0.1 seconds, the scroll is removed and a sound plays here.
                    StartCoroutine("EnablePaperAndCollider");
                    _journalReticuleType._retType = ReticuleType.retType._retItem;
                    PlayerInteraction.GetRidOfScroll();
                    FMOD_StudioSystem.instance.PlayOneShot(ReturnPaper, transform.position);
                }
                // Wasn't paper scroll, display journal
                else
                {
                    // player is holding bottle message
                    if (PlayerInteraction.heldItem != null && PlayerInteraction.heldItem.tag == "BottleMessage")
                    {
                        return;
                    }
                    // player doesn't have paper in hand...
                    if (!PlayerInteraction.TypewriterPaper.activeInHierarchy)
                    {
                        // if player has anything in hand that isn't the paper it can't type to journal
                        return;
                    }

                    _bActive = true;
                    _journal.SetActive(true);
                    CreateJournal();
                }

            }
        }

        if(_journalTxt)
        {
            _journalTxt.text = _typed;   
        }
    }

    public IEnumerator EnablePaperAndCollider()
    {
        yield return new WaitForSeconds(0.1f);

        PlayerInteraction.TypewriterPaper.SetActive(true);
        PlayerInteraction.PaperCollider.SetActive(true);

        yield return null;
    }

	
	#region public methods
    /// <summary>
    /// Saves and advances like the right-arrow step, but adds no hyphen lines and does not reset
    /// the paper or carriage.
    /// </summary>
    public void NextPage()
    {
        if (_typed.Length > 0)
        {
            // save
            _pages[_currentPageNumber] = _journalTxt.text;
            _pageLines[_currentPageNumber] = Typewriter.lines;
            _currentPageNumber++;

            if (!_pages.ContainsKey(_currentPageNumber))
            {
                _pages.Add(_currentPageNumber, string.Empty);
            }
            _typed = _pages[_currentPageNumber];
            Typewriter.lines = _pageLines[_currentPageNumber];
            Typewriter.charactersTypedThisLine = 0;
        }
    }
	#endregion

    void CreateDirectory()
    {
        if(!Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/TRAWL/"))
        {
            Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/TRAWL/");
        }
    }

    bool journalCreated = false;
    void CreateJournal()
    {
		print ("creating journal");
        if(!journalCreated)
        {
            

            journalCreated = true;

            // Entry numbers start at 1, and the next number is stored right after use, so a later
            // journal gets a new file; entry 3 on day 45 of the year ends in "Day 45 - Entry
            // 3.txt".
            if (!PlayerPrefs.HasKey(kJournalNumberSaveKey))
            {
                PlayerPrefs.SetInt(kJournalNumberSaveKey, 1);
            }

            int journalNumber = PlayerPrefs.GetInt(kJournalNumberSaveKey);

            kJournalPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/TRAWL/" + "Year " + System.DateTime.Now.Year + " - " + "Day " + System.DateTime.Now.DayOfYear + " - " + "Entry " + journalNumber + ".txt";

            journalNumber++;
            PlayerPrefs.SetInt(kJournalNumberSaveKey, journalNumber);

            LoadJournal();
        }
    }

    void LoadJournal()
    {
        File.CreateText(kJournalPath).Close();

        _typed = string.Empty;

        _pages.Add(0, _typed);

    }

    void SaveText()
    {
        string s = string.Empty;
        int x = 0;
        foreach (KeyValuePair<int, string> val in _pages)
        {
            // Pages are joined in the dictionary's enumeration order, and each non-empty page is
            // followed by a separator, so pages "a" and "" produce "a" plus one separator.
            s += val.Value;

            if (!string.IsNullOrEmpty(val.Value))
            {
                
                s += "\n\n----------------- -=- -----------------\n\n";
                x++;
                
            }

        }

        StreamWriter writer = new StreamWriter(kJournalPath, true);

        // Every '|' is removed before the text is appended to the file.
        writer.Write(s.Replace("|", string.Empty));

        writer.Close();
    }
}
