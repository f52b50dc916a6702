/*
 * Drives the game end to end through a Game harness: Start writes saved PlayerPrefs values and
 * then calls Load, Play then taps a level button, and Run sends typed commands, each of which must
 * be accepted. Outcomes are read back as text rows of the level, one state letter per menu button,
 * PlayerPrefs values, the EngineLoop log and the GameAnalytics events. QuickSwipe and raw
 * EngineLoop.Step calls drive Input frame by frame where timing matters. The engine loop, Time,
 * Input and PlayerPrefs are all static, so test parallelization is turned off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the start program's scene, loads it and plays typed commands through the game's scripts.
public class GameTests
{
    /// <summary>
    /// The saved pairs are written after the Game is constructed and before Load, so they are
    /// already in the store when Load runs, standing in for progress kept by an earlier run.
    /// </summary>
    static Game Start(params (string key, int value)[] saved)
    {
        var game = new Game();
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        game.Load();
        return game;
    }

    static Game Play(int level, params (string key, int value)[] saved)
    {
        Game game = Start(saved);
        // Command's result is not checked here, so Play also works for a locked level, whose tap
        // opens nothing.
        game.Command("tap lv" + level);
        return game;
    }

    static void Run(Game game, params string[] commands)
    {
        // A command that Command reports as not taken fails the test at once.
        foreach (string command in commands) Assert.True(game.Command(command));
    }

    /// <summary>
    /// Reads levels/level{file}.txt from the test output folder; each line is compared with one
    /// entry of game.LevelRows().
    /// </summary>
    static string[] Map(int file) => File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "levels", $"level{file}.txt"));

    /// <summary>
    /// One ButtonState letter per menu button, in order: a fresh start gives "c" plus 79 "l", and
    /// levelSaveNumber 25 gives 24 "d", then "c", then 55 "l".
    /// </summary>
    static string Levels(Game game) => string.Concat(game.menu.buttons.Select(game.ButtonState));

    static string Row(Game game, int row) => game.LevelRows()[row];

    static int Pref(string key) => PlayerPrefs.GetInt(key);

    static bool Sent(string e) => GameAnalytics.events.Contains(e);

    // A swipe of two short frames, with no settling after it.
    static void QuickSwipe(Vector3 direction)
    {
        // Input.NextFrame inside Step turns the held flag into a press in the first frame and into
        // a release in the second, 300 units from the start point along direction; only 0.004 s
        // pass in all.
        Input.mousePosition = new Vector3(540, 960, 0);
        Input.mouseHeld = true;
        EngineLoop.Step(0.002f);
        Input.mousePosition = new Vector3(540, 960, 0) + direction * 300;
        Input.mouseHeld = false;
        EngineLoop.Step(0.002f);
    }

    static void AssertHoopOnPage(Game game, int page)
    {
        // The scrollbar spans four pages in steps of 1/3: page 0 is 0, page 1 is 0.333 and page 3
        // is 1, checked to three decimals.
        Assert.Equal(page / 3f, game.menu.menuScrollbar.value, 3);
        // The hoop must sit exactly on that page's circle, because Vector3 equality here is exact.
        Assert.Equal(game.menu.lvSetCircles[page].transform.position, game.menu.hoop.transform.position);
    }

    [Fact]
    public void FirstStartSeedsProgressAndPlaysTheIntro_LaterStartRestoresIt()
    {
        Game game = Start();
        Assert.Equal(1, Pref("levelSaveNumber"));
        Assert.False(game.menu.firstAnimPanel.activeSelf);
        Assert.False(game.menu.transImage.gameObject.activeSelf);
        // The first start seeds levelSaveNumber to 1, leaves level 1 current and the other 79
        // buttons locked, and puts the hoop on page 0.
        Assert.Equal("c" + new string('l', 79), Levels(game));
        AssertHoopOnPage(game, 0);

        // Music and sound settings of 2 come back as the off sprites and volume 0, and level 25
        // puts the hoop on page 1.
        game = Start(("levelSaveNumber", 25), ("whiteBlock", 4), ("musicSet", 2), ("soundSet", 2));
        Assert.Equal(new string('d', 24) + "c" + new string('l', 55), Levels(game));
        Assert.Equal("25", game.menu.lastLevelText.text);
        Assert.Equal(4, Pref("whiteBlock"));
        AssertHoopOnPage(game, 1);
        Assert.Same(game.menu.musicOffSpr, game.menu.musicButton.GetComponent<Image>().sprite);
        Assert.Same(game.menu.soundOffSpr, game.menu.soundButton.GetComponent<Image>().sprite);
        Assert.Equal(0f, game.menu.musicManager.volume);
        Assert.Equal(0f, game.menu.soundManager.volume);
    }

    [Fact]
    public void FinishedGameShowsEveryLevelDoneAtStart()
    {
        // With gameFinish 1 and levelSaveNumber 80, no button is current: all 80 read "d" and the
        // last-level text is hidden.
        Game game = Start(("levelSaveNumber", 80), ("gameFinish", 1));
        Assert.Equal(new string('d', 80), Levels(game));
        Assert.False(game.menu.lastLevelText.gameObject.activeSelf);
    }

    [Fact]
    public void DragsSnapOnePageAndStopAtTheEnds()
    {
        Game game = Start();
        // Dragging right from page 0 stays on page 0, and four drags left from page 0 stop at page
        // 3 instead of going past it.
        Run(game, "drag right");
        AssertHoopOnPage(game, 0);
        Run(game, "drag left");
        AssertHoopOnPage(game, 1);
        Run(game, "drag right");
        AssertHoopOnPage(game, 0);
        Run(game, "drag left", "drag left", "drag left", "drag left");
        AssertHoopOnPage(game, 3);
    }

    [Fact]
    public void LevelButtonOpensItsLevel_LockedButtonDoesNothing()
    {
        // Level 2 is still locked on a fresh start, so its tap leaves the level object inactive
        // and sends no analytics event.
        Game game = Play(2);
        Assert.False(game.menu.level.activeSelf);
        Assert.Empty(GameAnalytics.events);

        game = Play(1);
        Assert.Equal("1", game.menu.levelNumText.text);
        Assert.All(game.generator.mozaiks, m => Assert.True(m.activeSelf && m.transform.localScale.x == 0.5845f));
        Assert.Equal(Map(1), game.LevelRows());
        Vector3 topLeft = game.menu.currentLevel.transform.GetChild(0).position;
        Assert.Equal(-1.98f, topLeft.x, 4);
        Assert.Equal(2.475f, topLeft.y, 4);
        foreach (Button b in new[] { game.menu.levelBackButton, game.menu.levelRestartButton })
        {
            Assert.True(b.gameObject.activeSelf);
            Assert.Equal(1f, b.GetComponent<Image>().color.a);
        }
        // Opening a level sends both a progression event and a design event, each with the level
        // number padded to three digits.
        Assert.True(Sent("progression Start LEVEL 001") && Sent("design LevelStart_001"));
    }

    [Fact]
    public void EventNamesArePaddedToThreeDigits()
    {
        Game game = Start();
        // levelNumber is set directly, without opening a level, and the restart handler is
        // expected to pad 42 to "042" in both events.
        game.menu.levelNumber = 42;
        game.menu.levelRestartButtonEvent();
        Assert.True(Sent("progression Undefined RESTART_LEVEL 042") && Sent("design Restart_Level_042"));
    }

    [Fact]
    public void JellySlidesToTheWall_AdjacentWallIsNotCounted_YellowBoxStopsWithoutCount()
    {
        Game game = Play(1);
        // The first swipe up moves P to row 1, raises whiteBlock to 1 and logs the "kayma" sound;
        // the swipe left then meets the wall beside P and leaves the row, the count and the log as
        // they were.
        Run(game, "swipe up");
        Assert.Equal("#P......#", Row(game, 1));
        Assert.Equal(1, Pref("whiteBlock"));
        Assert.Contains("sound: kayma", EngineLoop.log);
        int logged = EngineLoop.log.Count;
        Run(game, "swipe left");
        Assert.Equal("#P......#", Row(game, 1));
        Assert.Equal(1, Pref("whiteBlock"));
        Assert.Equal(logged, EngineLoop.log.Count);

        // On level 2, up, up and right leave P beside Y in row 2 with whiteBlock still 0.
        game = Play(2, ("levelSaveNumber", 2));
        Run(game, "swipe up", "swipe up", "swipe right");
        Assert.Equal("#....PY.#", Row(game, 2));
        Assert.Equal(0, Pref("whiteBlock"));
    }

    [Fact]
    public void JellyStopsBeforeAFarBox_PushesAnAdjacentOne_NotIntoAWall()
    {
        Game game = Play(2, ("levelSaveNumber", 2));
        // P stops in row 3, one short of B, which stays in row 2; the second swipe up moves B to
        // row 1 and P to row 2 and raises pinkBlock to 1, and a third leaves both in place, as B
        // has the wall above it.
        Run(game, "swipe up");
        Assert.Equal(new[] { "#B....Y.#", "#P......#" }, game.LevelRows()[2..4]);
        Assert.Equal(0, Pref("pinkBlock"));
        Run(game, "swipe up");
        Assert.Equal(new[] { "#B......#", "#P....Y.#" }, game.LevelRows()[1..3]);
        Assert.Equal(1, Pref("pinkBlock"));
        Assert.Contains("sound: pinkBox", EngineLoop.log);
        Run(game, "swipe up");
        Assert.Equal(new[] { "#B......#", "#P....Y.#" }, game.LevelRows()[1..3]);
        Assert.Equal(1, Pref("pinkBlock"));
        // A second swipe while the jelly still slides towards a box is not taken.
        Run(game, "swipe right", "swipe up");
        // After right and up, P rests in row 1, column 5; the left quick swipe starts its slide
        // towards B, and the down swipe two frames later is dropped, so P settles beside B in row
        // 1.
        QuickSwipe(new Vector3(-1, 0, 0));
        QuickSwipe(new Vector3(0, -1, 0));
        game.Settle();
        Assert.Equal(new[] { "#BP.....#", "#.....Y.#" }, game.LevelRows()[1..3]);
    }

    [Fact]
    public void ArrowsSendTheJellyAndPushedBoxesOn()
    {
        Game game = Play(3, ("levelSaveNumber", 3));
        // After one swipe right, P sits beside '^' in row 10 and row 1 holds B at column 3; the
        // next swipe right takes P past '^' to row 2, column 3, with '^' still in row 10.
        Run(game, "swipe right");
        Assert.Equal("#..B....#", Row(game, 1));
        Assert.Equal("#.P^....#", Row(game, 10));
        Run(game, "swipe right");
        Assert.Equal("#..P..F.#", Row(game, 2));
        Assert.Equal("#..^....#", Row(game, 10));
    }

    [Fact]
    public void GreenBoxBreaksAfterTheJellyStopsAgainstIt()
    {
        Game game = Play(4, ("levelSaveNumber", 4));
        // After one swipe up, P stands in row 3 and no G is left in any row; the next swipe up
        // reaches row 1.
        Run(game, "swipe up");
        Assert.Equal(new[] { "#.......#", "#P......#" }, game.LevelRows()[2..4]);
        Assert.DoesNotContain(game.LevelRows(), r => r.Contains('G'));
        Run(game, "swipe up");
        Assert.Equal("#P..>..v#", Row(game, 1));
    }

    [Fact]
    public void ReachingTheFinishOpensTheNextLevelAndRaisesProgress()
    {
        Game game = Play(1);
        // Up, right and down take level 1 to its finish: redBlock becomes 1, the complete events
        // are sent, level 2's rows are built, levelSaveNumber rises to 2 and the buttons read "dc"
        // plus 78 "l".
        Run(game, "swipe up", "swipe right", "swipe down");
        Assert.Equal(1, Pref("redBlock"));
        Assert.True(Sent("progression Complete LEVEL 001") && Sent("design LevelComplete_001"));
        Assert.Equal(2, game.menu.levelNumber);
        Assert.Equal(Map(2), game.LevelRows());
        Assert.Equal(2, Pref("levelSaveNumber"));
        Assert.Equal("dc" + new string('l', 78), Levels(game));
        Assert.Equal("2", game.menu.lastLevelText.text);
        // The next level takes swipes again.
        Run(game, "swipe up");
        Assert.Equal("#P......#", Row(game, 3));
    }

    [Fact]
    public void FinishedLevelTakesNoMoreSwipes()
    {
        Game game = Play(1);
        Run(game, "swipe up", "swipe right");
        // The down swipe that finishes level 1 is not settled, and the hundred 0.01 s frames after
        // it give one second of play; after that touchImage must be hidden, and the swipe left is
        // taken on level 2, with whiteBlock at 2 afterwards.
        QuickSwipe(new Vector3(0, -1, 0));
        for (int i = 0; i < 100; i++) EngineLoop.Step(0.01f);
        Assert.False(game.menu.touchImage.activeSelf);
        Run(game, "swipe left");
        Assert.Equal(2, Pref("whiteBlock"));
        Assert.Equal(2, game.menu.levelNumber);
    }

    [Fact]
    public void ReplayingAnOlderLevelKeepsProgress()
    {
        Game game = Play(1, ("levelSaveNumber", 3));
        // With levelSaveNumber 3, finishing level 1 leaves it at 3 and the buttons at "ddc" plus
        // 77 "l".
        Run(game, "swipe up", "swipe right", "swipe down");
        Assert.Equal(3, Pref("levelSaveNumber"));
        Assert.Equal("ddc" + new string('l', 77), Levels(game));
    }

    [Fact]
    public void FinishingLevel80ReturnsToTheMenuWithTheGameFinished()
    {
        Game game = Play(80, ("levelSaveNumber", 80));
        // Finishing level 80 returns to the menu instead of building another level, sets
        // gameFinish to 1, keeps levelSaveNumber at 80 and opens the info panel at y 0.
        Run(game, "swipe up", "swipe up", "swipe right");
        Assert.True(game.menu.menu.activeSelf);
        Assert.False(game.menu.level.activeSelf);
        Assert.Equal(1, Pref("gameFinish"));
        Assert.Equal(80, Pref("levelSaveNumber"));
        Assert.Equal('d', game.ButtonState(game.menu.buttons[79]));
        Assert.True(game.menu.isInfoOpened);
        Assert.Equal(0f, game.menu.infoPanel.transform.localPosition.y);
    }

    [Fact]
    public void RestartRebuildsTheLevel_BackReturnsToTheMenu()
    {
        Game game = Play(1);
        // Restart after one move must rebuild Map(1) exactly and show only the first tutorial hand
        // again.
        Run(game, "swipe up", "tap restart");
        Assert.Equal(Map(1), game.LevelRows());
        Assert.True(game.menu.tutorialHand1.activeSelf && !game.menu.tutorialHand2.activeSelf);
        Assert.True(Sent("progression Undefined RESTART_LEVEL 001") && Sent("design Restart_Level_001"));
        Run(game, "tap back");
        Assert.True(game.menu.menu.activeSelf);
        Assert.False(game.menu.level.activeSelf);
        Assert.True(Sent("progression Undefined BACK_LEVEL 001") && Sent("design Back_Level_001"));
        // The level opened next takes no swipe before it is built.
        GameObject left = game.menu.currentLevel;
        // The button is invoked directly rather than through Command, so nothing settles before
        // the loop below.
        game.buttons["lv1"].onClick.Invoke();
        while (game.menu.currentLevel == left || game.LevelRows()[10][1] != 'P') EngineLoop.Step(0.002f);
        for (int i = 0; i < 60; i++) EngineLoop.Step(0.002f);
        QuickSwipe(new Vector3(0, 1, 0));
        game.Settle();
        Assert.Equal(Map(1), game.LevelRows());
    }

    [Fact]
    public void MusicAndSoundToggle()
    {
        Game game = Start();
        // Each first tap turns its setting off, with volume 0, the off sprite and preference 2; a
        // second tap restores volume 0.3 for music and 1 for sound, with preference 1.
        Run(game, "tap music", "tap sound");
        Assert.Same(game.menu.musicOffSpr, game.menu.musicButton.GetComponent<Image>().sprite);
        Assert.Same(game.menu.soundOffSpr, game.menu.soundButton.GetComponent<Image>().sprite);
        Assert.Equal((0f, 0f, 2, 2), (game.menu.musicManager.volume, game.menu.soundManager.volume, Pref("musicSet"), Pref("soundSet")));
        Assert.True(Sent("progression Undefined MUSIC_OFF") && Sent("design Sound_Off"));
        Run(game, "tap music", "tap sound");
        Assert.Same(game.menu.musicOnSpr, game.menu.musicButton.GetComponent<Image>().sprite);
        Assert.Same(game.menu.soundOnSpr, game.menu.soundButton.GetComponent<Image>().sprite);
        Assert.Equal((0.3f, 1f, 1, 1), (game.menu.musicManager.volume, game.menu.soundManager.volume, Pref("musicSet"), Pref("soundSet")));
        Assert.True(Sent("design Music_On") && Sent("progression Undefined SOUND_ON"));
        // The next start gives the same volumes back.
        game = Start(("musicSet", 1), ("soundSet", 1));
        Assert.Equal((0.3f, 1f), (game.menu.musicManager.volume, game.menu.soundManager.volume));
    }

    [Fact]
    public void InfoPanelOpensAndCloses_LinksAndGameCenter()
    {
        Game game = Start();
        // Closing the panel while it is already closed keeps it at y -2000; opening moves it to y
        // 0 and sets the panelBack alpha to 0.9.
        Run(game, "tap infoClose");
        Assert.Equal(-2000f, game.menu.infoPanel.transform.localPosition.y);
        Run(game, "tap info");
        Assert.True(game.menu.isInfoOpened);
        Assert.Equal(0f, game.menu.infoPanel.transform.localPosition.y);
        Assert.Equal(0.9f, game.menu.panelBack.color.a, 3);
        Run(game, "tap www", "tap fb", "tap gamecenter", "tap infoClose");
        Assert.False(game.menu.isInfoOpened);
        Assert.Equal(-2000f, game.menu.infoPanel.transform.localPosition.y);
        // Link taps are logged as "open:" lines followed by their address.
        Assert.Contains("open: http://gamestudio.example", EngineLoop.log);
        Assert.Contains("open: https://www.facebook.com/examplestudio/", EngineLoop.log);
        Assert.True(Sent("progression Undefined INFO_CLICK") && Sent("design Info_www_Click") && Sent("design Info_Fb_Click") && Sent("design Gamecenter_Click"));
    }

    [Fact]
    public void Level1ShowsItsTutorialHandsInTurn()
    {
        Game game = Play(1);
        GameObject[] hands = { game.menu.tutorialHand1, game.menu.tutorialHand2, game.menu.tutorialHand3 };
        // The null entry runs one last check without a swipe: after up and right the counter
        // reaches 2, and at each check only the hand at the counter's index is shown, at full
        // alpha.
        foreach (string swipe in new[] { "swipe up", "swipe right", null })
        {
            int shown = game.menu.tutorialCounter;
            Assert.Equal(new[] { shown == 0, shown == 1, shown == 2 }, hands.Select(h => h.activeSelf));
            Assert.Equal(1f, hands[shown].GetComponent<Image>().color.a);
            if (swipe != null) Run(game, swipe);
        }
        Assert.Equal(2, game.menu.tutorialCounter);
    }

    [Fact]
    public void ShortDragIsNotASwipe()
    {
        Game game = Play(1);
        // The 30-unit drag is a tenth of QuickSwipe's 300; its release comes in the frames that
        // follow, and neither the rows nor tutorialCounter may change.
        Input.mousePosition = new Vector3(540, 960, 0);
        Input.mouseHeld = true;
        EngineLoop.Step(0.01f);
        Input.mousePosition = new Vector3(570, 960, 0);
        Input.mouseHeld = false;
        game.Settle();
        Assert.Equal(Map(1), game.LevelRows());
        Assert.Equal(0, game.menu.tutorialCounter);
    }

    [Fact]
    public void InterstitialsFollowTheTimeRule()
    {
        Game game = Start();
        int[] shownAt = new[] { 119, 121, 200, 222, 300 }.Select(t =>
        {
            // Each Step moves Time.time to exactly t, however far Load already ran the clock,
            // before the level-complete handler is called; interstitials are expected at 121 and
            // 222, but not at 119, 200 or 300.
            EngineLoop.Step(t - Time.time);
            game.menu.levelCompletedEvent();
            return IronSource.Agent.interstitialsShown;
        }).ToArray();
        Assert.Equal(new[] { 0, 1, 1, 2, 2 }, shownAt);
    }

    // Standard input that is cut off, as when the start program is stopped, after its lines.
    class StoppedAfter : StringReader
    {
        public StoppedAfter(string lines) : base(lines) { }

        /// <summary>
        /// ReadLine gives null at the end of the text; throwing instead ends Program.Main in the
        /// middle of its input loop, as a stopped standard input would.
        /// </summary>
        public override string ReadLine() => base.ReadLine() ?? throw new OperationCanceledException();
    }

    [Fact]
    public void StartProgramKeepsProgressWhenStopped()
    {
        // A fresh temp file for each run, passed with --prefs, is where the start program must
        // have written whiteBlock=1 after "tap lv1" and "swipe up".
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        try
        {
            Console.SetIn(new StoppedAfter("tap lv1\nswipe up\n"));
            Console.SetOut(TextWriter.Null);
            Assert.Throws<OperationCanceledException>(() => Program.Main(new[] { "--prefs", file }));
            Assert.Contains("whiteBlock=1", File.ReadAllLines(file));
        }
        finally
        {
            // Console input and output belong to the whole process, so they are put back even when
            // an assertion fails, and the temp file is removed.
            Console.SetIn(input);
            Console.SetOut(output);
            File.Delete(file);
        }
    }
}
