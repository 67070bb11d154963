/*
 * Checks the typewriter journal: opening it by clicking the typewriter, typing and filtering
 * characters, turning pages, saving pages to a dated text file, unlocking the writing achievement,
 * and animating the typewriter's parts. Open and Click drive the scene with a real mouse press, so
 * each check starts from the same state that a player's click produces. Pages end with a "- \n"
 * mark when turned, and EntryFile and Divider rebuild the file name and the exact text the journal
 * writes on closing.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class JournalTests : SceneTest
{
    /// <summary>
    /// Placed after every saved page in the entry file, including the last one.
    /// </summary>
    const string Divider = "\n\n----------------- -=- -----------------\n\n";

    static void Click(BoatScene s, GameObject target)
    {
        s.Aim(target);
        Input.SetMouseButton(0, true);
        Host.Frame();
        Input.SetMouseButton(0, false);
        // The extra frames after the release let the opening or closing caused by the click settle
        // before assertions run.
        BoatScene.Frames(2);
    }

    static BoatScene Open()
    {
        BoatScene s = Play();
        Click(s, s.journal.gameObject);
        return s;
    }

    static string EntryFile(int entry)
    {
        System.DateTime now = System.DateTime.Now;
        // The name uses the current year and day of year plus the entry number under
        // Documents/TRAWL, so it must be built while the day is the same as when the journal wrote
        // the file.
        return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/TRAWL/Year " + now.Year + " - Day " + now.DayOfYear + " - Entry " + entry + ".txt";
    }

    static string Page() { return GameObject.Find("PageNumber").GetComponent<Text>().text; }

    [Fact]
    public void ClickOnTheTypewriterOpensTheJournalAndCreatesItsEntryFile()
    {
        BoatScene s = Open();
        Assert.True(s.journal._bActive);
        Assert.NotNull(GameObject.Find("journalGUI"));
        Assert.Equal(Menu.MenuStates.Journal, s.menu.menuState);
        Assert.True(s.movement._journalActive);
        Assert.Equal(0, s.controller.m_WalkSpeed);
        Assert.True(s.cameraObject.GetComponent<Blur>().enabled);
        Assert.True(s.cameraObject.GetComponent<VignetteAndChromaticAberration>().intensity > 0);
        Assert.True(File.Exists(EntryFile(1)));
        // After entry 1 is created, the saved counter already points at the next entry, 2.
        Assert.Equal(2, PlayerPrefs.GetInt("JOURNAL_NUMBER_SAVE_KEY"));
    }

    [Fact]
    public void TypingAddsAllowedCharactersBreaksLinesAndStrikesOut()
    {
        BoatScene s = Open();
        // The character '<' is dropped while letters and '!' are kept.
        Input.Type("Ax<!");
        Host.Frame();
        Assert.Equal("Ax!", s.journal._typed);
        BoatScene.Tap("return");
        Assert.Equal("Ax!\n", s.journal._typed);
        Assert.Equal(1, s.typewriter.lines);
        // Filling the line to its maximum makes the next character come out as "-" in the typed
        // text rather than as "z".
        s.typewriter.charactersTypedThisLine = s.typewriter.maxCharactersPerLine;
        Input.Type("z");
        Host.Frame();
        Assert.Equal("Ax!\n-", s.journal._typed);

        s.journal._typed = "Ax";
        BoatScene.Tap("backspace");
        // With "Ax" typed, Backspace leaves "xx". The page number stays at 1.
        Assert.Equal("xx", s.journal._typed);
        Assert.Equal("1", Page());
    }

    [Fact]
    public void ArrowsTurnAndReturnPagesAndNextPageSkipsTheMarks()
    {
        BoatScene s = Open();
        Journal j = s.journal;
        Transform front = s.typewriter.paperFront.transform;
        Vector3 frontStart = front.localPosition;
        Input.Type("one");
        Host.Frame();
        // The paper front is pushed forward so the page turn can be seen resetting it to its
        // starting position.
        front.localPosition += new Vector3(0, 0, 0.1f);
        BoatScene.Tap("right");
        // Turning the page stores the text with a "- \n" mark appended and clears the typing area.
        Assert.Equal("one- \n", j._pages[0]);
        Assert.Equal("", j._typed);
        Assert.Equal("2", Page());
        Assert.Equal(frontStart, front.localPosition);

        BoatScene.Tap("left");
        // Going back loads the stored page, mark included, into the typed text.
        Assert.Equal("one- \n", j._typed);
        Assert.Equal("1", Page());
        BoatScene.Tap("right");
        Assert.Equal("- \n", j._typed);

        // NextPage with only the mark typed stores it as page 2. A second NextPage with nothing
        // typed leaves the counter at 3.
        j.NextPage();
        Assert.Equal("- \n", j._pages[1]);
        Assert.Equal("", j._typed);
        Host.Frame();
        Assert.Equal("3", Page());
        j.NextPage();
        Host.Frame();
        Assert.Equal("3", Page());
    }

    [Fact]
    public void ClosingFreesThePlayerAndRewritesTheEntryWithEveryPage()
    {
        BoatScene s = Open();
        // The '|' in the typed text does not reach the file: the saved page reads "fishnet".
        s.journal._typed = "fish|net";
        Host.Frame();
        BoatScene.Tap("right");
        BoatScene.Tap("escape");
        Assert.False(s.journal._bActive);
        Assert.Null(GameObject.Find("journalGUI"));
        Assert.Equal(Menu.MenuStates.Game, s.menu.menuState);
        Assert.False(s.movement._journalActive);
        // Closing writes every page followed by the divider, and the page turned before closing
        // carries its "- \n" mark.
        Assert.Equal("fishnet- \n" + Divider, File.ReadAllText(EntryFile(1)));

        Click(s, s.journal.gameObject);
        Input.Type("c");
        Host.Frame();
        // A right click also closes the journal. The rewrite keeps the earlier page and adds "c"
        // unmarked, because that page was never turned.
        Input.SetMouseButton(1, true);
        Host.Frame();
        Input.SetMouseButton(1, false);
        Assert.False(s.journal._bActive);
        Assert.Equal("fishnet- \n" + Divider + "c" + Divider, File.ReadAllText(EntryFile(1)));
    }

    [Fact]
    public void WritingIsUnlockedAsAnAchievementByTheNextMainMenu()
    {
        Open();
        Input.Type("a");
        Host.Frame();
        // Writing sets only a saved flag, and the achievement is not unlocked during the same run.
        Assert.False(Unlocked("ACH_WROTE"));

        // A new run of the program reads the flags back from PlayerPrefs.
        Host.Reset();
        // Clearing the flags held in memory forces the new scene to read them back from
        // PlayerPrefs.
        SteamManager.saveData = new SteamManager.Flags();
        new BoatScene();
        Host.Frame();
        Assert.True(Unlocked("ACH_WROTE"));
        Assert.False(Unlocked("ACH_PROWLED") || Unlocked("ACH_GOT_3_ITEMS") || Unlocked("ACH_THREW_BOTTLE") || Unlocked("ACH_FINISHED"));
        Steamworks.SteamUserStats.ResetAllStats(true);
        // After the stats are reset, starting the game with Space does not unlock the writing
        // achievement again.
        BoatScene.Tap("space");
        Assert.False(Unlocked("ACH_WROTE"));
    }

    [Fact]
    public void TypewriterKeysBarsRibbonSpoolsCarriageAndPaperMoveWithTheKeys()
    {
        BoatScene s = Open();
        Typewriter t = s.typewriter;
        Vector3 keyUp = t.a.transform.localPosition, carriage = t.carriage.transform.localPosition;
        Input.SetKey("a", true);
        BoatScene.Frames(2);
        // A pressed key sinks by downPosition, and exactly one key bar is drawn while the key is
        // down.
        Assert.Equal(keyUp - t.downPosition, t.a.transform.localPosition);
        Assert.Single(t.keyBars, bar => bar.GetComponent<Renderer>().enabled);
        // The ribbon lifts to about 279 degrees and is back at about 270 by 0.35 seconds.
        Near(279, t.ribbon.transform.localEulerAngles.x);
        Assert.Equal(1, Played("event:/Typewriter/KeyPress"));
        Host.Run(0.35f);
        Assert.DoesNotContain(t.keyBars, bar => bar.GetComponent<Renderer>().enabled);
        Near(270, t.ribbon.transform.localEulerAngles.x);
        Input.SetKey("a", false);
        Host.Frame();
        Assert.Equal(keyUp, t.a.transform.localPosition);
        // Releasing the key turns both spools to about 351 degrees, which is 9 degrees back, and
        // shunts the carriage by one step.
        Near(351, t.ribbonSpoolLeft.transform.localEulerAngles.z);
        Near(351, t.ribbonSpoolRight.transform.localEulerAngles.z);
        Assert.Equal(carriage + t.carriageShunt, t.carriage.transform.localPosition);

        t.charactersTypedThisLine = t.maxCharactersPerLine - 1;
        // With one character left on the line, typing rings the bell and the carriage does not
        // move past its first shunt.
        BoatScene.Tap("b");
        Assert.Equal(1, Played("event:/Typewriter/Bell"));
        Assert.Equal(carriage + t.carriageShunt, t.carriage.transform.localPosition);
        foreach (var (key, name) in new[] { (t.space, "space"), (t.backspace, "backspace"), (t.shift, "left shift") })
        {
            Vector3 up = key.transform.localPosition;
            Input.SetKey(name, true);
            Host.Frame();
            Assert.Equal(up - t.downPosition, key.transform.localPosition);
            Input.SetKey(name, false);
            Host.Frame();
            Assert.Equal(up, key.transform.localPosition);
        }
        // Space, Backspace and Shift all sink and rise, but across the loop only Space plays
        // SpacePress, and it plays once.
        Assert.Equal(1, Played("event:/Typewriter/SpacePress"));

        float paperZ = t.paperFront.transform.localPosition.z;
        BoatScene.Tap("return");
        Assert.Equal(1, Played("event:/Typewriter/CarriageSlide"));
        // At 0.4 seconds the return lever is at about 340 degrees. By 1.6 seconds the carriage is
        // back at its starting position, the lever is at 0, and the paper has advanced 0.02 units.
        Host.Run(0.4f);
        Near(340, t.carriageLever.transform.localEulerAngles.z);
        Host.Run(1.2f);
        Assert.Equal(t.carriageInitPos, t.carriage.transform.localPosition);
        Near(0, t.carriageLever.transform.localEulerAngles.z);
        Near(paperZ + 0.02f, t.paperFront.transform.localPosition.z);
        Assert.Equal(1, Played("event:/Typewriter/CarriageSlideEnd"));
        Assert.Equal(1, Played("event:/Typewriter/PaperRatchet"));
    }

    [Fact]
    public void JournalStaysShutWithTheBottleOrWithoutPaperAndKeysNeedItOpen()
    {
        BoatScene s = Play();
        Vector3 keyUp = s.typewriter.a.transform.localPosition;
        // With the journal closed, a key tap neither moves the key nor plays a sound.
        BoatScene.Tap("a");
        Assert.Equal(keyUp, s.typewriter.a.transform.localPosition);
        Assert.Equal(0, Played("event:/Typewriter/KeyPress"));

        // Holding the bottle blocks the journal from opening, and so does a typewriter with no
        // sheet.
        s.interaction.heldItem = s.interaction.MessageBottle;
        Click(s, s.journal.gameObject);
        Assert.False(s.journal._bActive);
        s.interaction.heldItem = null;
        s.interaction.TypewriterPaper.SetActive(false);
        Click(s, s.journal.gameObject);
        Assert.False(s.journal._bActive);

        s.interaction.TypewriterPaper.SetActive(true);
        Click(s, s.journal.gameObject);
        s.journal._typed = "first";
        Transform front = s.typewriter.paperFront.transform;
        Vector3 frontStart = front.localPosition;
        front.localPosition += new Vector3(0, 0, 0.1f);
        // Left on page 1 keeps the typed text and the page number, but the paper front still snaps
        // back to its start.
        BoatScene.Tap("left");
        Assert.Equal("first", s.journal._typed);
        Assert.Equal("1", Page());
        Assert.Equal(frontStart, front.localPosition);
    }
}
