/*
 * Builds the scene's objects in code, fills the fields of menuManager and
 * levelGeneratorFromTexture with them, then drives the engine from typed commands. The constructor
 * must run first: it resets EngineLoop and creates the UI, the prefabs and the level textures, and
 * only Load then starts the scene through EngineLoop.Load. Command turns tap, swipe and drag into
 * button clicks, Input state and scrollbar changes, and each is followed by Settle, which steps
 * frames until nothing is pending. Screen reports new log lines, then reads the menu, the level
 * grid, the audio buttons and PlayerPrefs off the live objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: builds in code the objects that the scene would hold, sets the
/// values the inspector would give them, loads the scene, runs frames, feeds input and reads the
/// screen off the live objects. The game's behaviour stays in src/.
/// </summary>
public class Game
{
    // The generator's colours, one for each letter of the level files.
    static readonly Dictionary<char, Color32> pieceColors = new Dictionary<char, Color32>
    {
        ['#'] = new Color32(255, 255, 255, 255), ['P'] = new Color32(255, 102, 178, 255),
        ['F'] = new Color32(230, 40, 40, 255), ['B'] = new Color32(240, 120, 200, 255),
        ['Y'] = new Color32(250, 220, 0, 255), ['G'] = new Color32(40, 200, 80, 255),
        ['^'] = new Color32(0, 0, 255, 255), ['v'] = new Color32(0, 0, 200, 255),
        ['<'] = new Color32(0, 0, 150, 255), ['>'] = new Color32(0, 0, 100, 255),
    };
    /// <summary>
    /// Lets LevelRows turn a piece's tag back into its level-file letter. Arrows are looked up by
    /// their arrowDirection instead, because every arrow carries the tag "arrow", which is not a
    /// key here.
    /// </summary>
    static readonly Dictionary<string, char> tagLetters = new Dictionary<string, char>
    {
        ["wallIn"] = '#', ["player"] = 'P', ["finish"] = 'F', ["box"] = 'B', ["yBox"] = 'Y', ["gBox"] = 'G',
        ["up"] = '^', ["down"] = 'v', ["left"] = '<', ["right"] = '>',
    };
    /// <summary>
    /// Unit steps in screen pixels with y pointing up. Swipe multiplies them by the distance the
    /// finger has moved.
    /// </summary>
    static readonly Dictionary<string, Vector3> directions = new Dictionary<string, Vector3>
    {
        ["up"] = new Vector3(0, 1, 0), ["down"] = new Vector3(0, -1, 0), ["left"] = new Vector3(-1, 0, 0), ["right"] = new Vector3(1, 0, 0),
    };
    /// <summary>
    /// The keys that Screen prints. A key that was never set prints as 0, because GetInt gives 0
    /// for a missing key.
    /// </summary>
    static readonly string[] prefKeys = { "levelSaveNumber", "whiteBlock", "pinkBlock", "redBlock", "gameFinish", "musicSet", "soundSet" };

    public readonly menuManager menu;
    public readonly levelGeneratorFromTexture generator;
    public readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    /// <summary>
    /// How many EngineLoop.log lines earlier Screen calls have already printed, so each log line is
    /// shown only once.
    /// </summary>
    int logShown;

    /// <summary>An empty engine and the game's scene, built but not loaded.</summary>
    public Game()
    {
        // Clears the engine state before anything is created, so every object built below belongs
        // to this Game.
        EngineLoop.Reset();
        // Names layer 8 so that LayerMask.NameToLayer("notFinish") in Piece finds it; an unnamed
        // layer would give -1.
        EngineLoop.layerNames[8] = "notFinish";
        GameObject gameManager = new GameObject("gameManager");
        menu = gameManager.AddComponent<menuManager>();
        gameManager.AddComponent<moveScript>();
        generator = new GameObject("levelGen").AddComponent<levelGeneratorFromTexture>();

        GameObject sound = new GameObject("sound");
        menu.soundManager = sound.AddComponent<AudioSource>();
        soundManager clips = sound.AddComponent<soundManager>();
        // DeclaredOnly limits this to the public instance fields written on soundManager itself,
        // the six clips, and leaves out inherited ones.
        foreach (var field in typeof(soundManager).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
        {
            // Each clip is named after its field, so PlayOneShot logs for example "sound: kayma".
            field.SetValue(clips, new AudioClip { name = field.Name });
        }
        menu.musicManager = new GameObject("music").AddComponent<AudioSource>();
        menu.musicManager.volume = 0.3f;
        BuildMenu();
        BuildLevelRoot();

        // These overlays have no parent and start at alpha 0, so they are invisible until the
        // game's code fades them in.
        menu.transImage = Image("transImage", null, 0, 0, 0).GetComponent<Image>();
        menu.transImage2 = Image("transImage2", null, 0, 0, 0).GetComponent<Image>();
        menu.levelNumText = Ui("levelNumText", null).AddComponent<Text>();
        menu.levelNumText.color = new Color(1, 1, 1, 0);
        menu.firstAnimPanel = Ui("firstAnimPanel", null);
        menu.fapChar = Image("fapChar", menu.firstAnimPanel, -130, 150, 0);
        menu.fapStone1 = Image("fapStone1", menu.firstAnimPanel, 100, 250, 0);
        menu.fapStone2 = Image("fapStone2", menu.firstAnimPanel, 100, -230, 0);
        menu.fapFinish = Image("fapFinish", menu.firstAnimPanel, -130, -130, 0);
        menu.fapName = Image("fapName", menu.firstAnimPanel, 0, 400, 0);
        BuildPrefabs();
    }

    void BuildMenu()
    {
        menu.menu = Ui("menu", null);
        menu.charColor = new Color(1f, 0.4f, 0.7f);
        menu.locked = new Sprite { name = "locked" };
        menu.buttons = new List<GameObject>();
        menu.buttonImages = new List<Sprite>();
        menu.levelSets = new List<GameObject>();
        menu.lvSetCircles = new List<GameObject>();
        // 4 pages of 20 buttons make 80 buttons, one for each level texture; Screen's levels line
        // therefore has 80 letters.
        for (int page = 0; page < 4; page++)
        {
            // Pages sit 1080 units apart side by side, and their page dots sit at x = -90, -30, 30
            // and 90.
            GameObject set = Ui("levelSet" + (page + 1), menu.menu.transform, page * 1080, 0);
            menu.levelSets.Add(set);
            menu.lvSetCircles.Add(Ui("circle" + (page + 1), menu.menu.transform, page * 60 - 90, -850));
            // The handler is the menuManager method named "lv" plus the level number;
            // CreateDelegate throws if no such method exists. The button layout is 4 columns at x
            // = -300, -100, 100 and 300, and 5 rows from y = 600 down to -200. For example, i = 25
            // sits at x = -100, y = 400.
            for (int i = page * 20; i < page * 20 + 20; i++)
            {
                // A mosaic of colours, none of them the current level's charColor.
                GameObject levelButton = Button("lv" + (i + 1), set, (Action)Delegate.CreateDelegate(typeof(Action), menu, "lv" + (i + 1)), i % 4 * 200 - 300, 600 - i % 20 / 4 * 200);
                // Red is at most 0.9 and never reaches charColor's 1, so ButtonState reports 'c'
                // only after the game's code recolours a button. For example, i = 25 gives (0.3,
                // 0.65, 0.7).
                levelButton.GetComponent<Image>().color = new Color(0.2f + i % 8 * 0.1f, 0.3f + i % 10 * 0.07f, 0.9f - i / 20 * 0.2f);
                menu.buttonImages.Add(new Sprite { name = "button" + (i + 1) });
                Ui("icon", levelButton.transform).AddComponent<Image>().sprite = menu.buttonImages[i];
                menu.buttons.Add(levelButton);
            }
        }
        menu.hoop = Ui("hoop", menu.menu.transform);
        menu.menuScrollbar = Ui("scrollbar", menu.menu.transform).AddComponent<Scrollbar>();
        menu.lastLevelText = Ui("lastLevelText", menu.menu.transform).AddComponent<Text>();
        menu.musicOnSpr = new Sprite { name = "musicOn" };
        menu.musicOffSpr = new Sprite { name = "musicOff" };
        menu.soundOnSpr = new Sprite { name = "soundOn" };
        menu.soundOffSpr = new Sprite { name = "soundOff" };
        menu.musicButton = Button("music", menu.menu, menu.musicOnOffButton, -400, 850);
        menu.musicButton.GetComponent<Image>().sprite = menu.musicOnSpr;
        menu.soundButton = Button("sound", menu.menu, menu.soundOnOffButton, -250, 850);
        menu.soundButton.GetComponent<Image>().sprite = menu.soundOnSpr;
        Button("info", menu.menu, menu.infoButtonEnter, 400, 850);
        Button("gamecenter", menu.menu, menu.gameCenterButton, 250, 850);
        menu.panelBack = Image("panelBack", menu.menu, 0, 0, 0).GetComponent<Image>();
        // At y = -2000 the info panel starts off screen, but it is still active, so its buttons
        // can be tapped.
        menu.infoPanel = Ui("infoPanel", menu.menu.transform, 0, -2000);
        Button("infoClose", menu.infoPanel, menu.infoButtonExit, 400, 700);
        Button("www", menu.infoPanel, menu.infoWWWButton, 0, 0);
        Button("fb", menu.infoPanel, menu.infoFbPageButton, 0, -200);
    }

    void BuildLevelRoot()
    {
        menu.level = Ui("level", null);
        // The level root starts inactive, so Screen prints no level section until the game's code
        // activates it.
        menu.level.SetActive(false);
        menu.levelBackButton = Button("back", menu.level, menu.backButton, -400, 850, 0).GetComponent<Button>();
        menu.levelRestartButton = Button("restart", menu.level, menu.restartButton, 400, 850, 0).GetComponent<Button>();
        // Back and restart are transparent and inactive, and Command ignores taps on them until
        // they are activated.
        menu.levelBackButton.gameObject.SetActive(false);
        menu.levelRestartButton.gameObject.SetActive(false);
        menu.touchImage = Image("touchImage", menu.level, 0, 0, 0);
        menu.tutorialHand1 = Image("tutorialHand1", menu.level, -300, -300, 0);
        menu.tutorialHand2 = Image("tutorialHand2", menu.level, -300, 300, 0);
        menu.tutorialHand3 = Image("tutorialHand3", menu.level, 300, 300, 0);
        generator.mozaiks = new List<GameObject>();
        for (int i = 0; i < 12; i++)
        {
            // The tiles form 3 columns at x = -300, 0 and 300 and 4 rows at y = 750, 350, -50 and
            // -450.
            GameObject tile = Image("mozaik" + (i + 1), menu.level, i % 3 * 300 - 300, 750 - i / 3 * 400, 1);
            tile.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
            generator.mozaiks.Add(tile);
        }
        foreach (GameObject hidden in generator.mozaiks.Concat(new[] { menu.tutorialHand1, menu.tutorialHand2, menu.tutorialHand3 }))
        {
            hidden.SetActive(false);
        }
    }

    void BuildPrefabs()
    {
        generator.character = Piece("character", "player", "Ignore Raycast", 0.36f);
        generator.character.AddComponent<Animator>();
        generator.character.AddComponent<jellyScript>();
        generator.stone = Piece("stone", "wallIn", "notFinish", 0.36f);
        generator.box = Piece("box", "box", "notFinish", 0.36f);
        generator.yBox = Piece("yBox", "yBox", "notFinish", 1f);
        generator.gBox = Piece("gBox", "gBox", "notFinish", 0.36f);
        generator.gBox.AddComponent<gBoxScript>();
        generator.finish = Piece("finish", "finish", "Default", 0.34f);
        generator.upArrow = Arrow("up");
        generator.downArrow = Arrow("down");
        generator.leftArrow = Arrow("left");
        generator.rightArrow = Arrow("right");
        generator.thisLevel = Prefab(new GameObject("thisLevel"));
        menu.finishPartical1 = Prefab(new GameObject("finishParticle1"));
        menu.finishParticle2 = Prefab(new GameObject("finishParticle2"));

        // LevelTexture paints with the same pieceColors table, so each pixel matches one of these
        // colours exactly.
        generator.charColor = pieceColors['P'];
        generator.stoneColor = pieceColors['#'];
        generator.finishColor = pieceColors['F'];
        generator.boxColor = pieceColors['B'];
        generator.yellowBoxColor = pieceColors['Y'];
        generator.greenBoxColor = pieceColors['G'];
        generator.upArrowColor = pieceColors['^'];
        generator.downArrowColor = pieceColors['v'];
        generator.leftArrowColor = pieceColors['<'];
        generator.rightArrowColor = pieceColors['>'];

        // The level files fill the 80 level slots in turn.
        string[] files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "levels"), "level*.txt").OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f).Substring(5))).ToArray();
        // Files are sorted by the number after "level", so level2 comes before level10. When there
        // are fewer than 80 files they repeat: with 30 files, slot 30 reuses files[0]. With no
        // files, i % 0 throws.
        generator.levelTextures = Enumerable.Range(0, 80).Select(i => LevelTexture(File.ReadAllLines(files[i % files.Length]))).ToList();
    }

    /// <summary>A 9x12 map, its first line the image's top row, in the generator's colours.</summary>
    static Texture2D LevelTexture(string[] lines)
    {
        var texture = new Texture2D(9, 12);
        for (int row = 0; row < 12; row++)
        {
            for (int col = 0; col < 9; col++)
            {
                // Each line needs at least 9 characters, and there must be 12 lines, or the
                // indexing throws. Row 0 is written to y = 11, and an unknown letter such as '.'
                // becomes opaque black.
                texture.SetPixel(col, 11 - row, pieceColors.TryGetValue(lines[row][col], out Color32 c) ? c : new Color32(0, 0, 0, 255));
            }
        }
        return texture;
    }

    static GameObject Prefab(GameObject template)
    {
        EngineLoop.MakePrefab(template);
        // Hands back the same object, so callers go on configuring the registered template.
        return template;
    }

    // A piece whose collider, at the piece's final scale, is a little under one grid cell.
    static GameObject Piece(string name, string tag, string layer, float finalScale)
    {
        GameObject piece = Prefab(new GameObject(name));
        piece.tag = tag;
        piece.layer = LayerMask.NameToLayer(layer);
        // Physics2D.Raycast multiplies size by lossyScale, so at finalScale the box is 0.49 world
        // units wide, just under the 0.495 cell pitch that LevelRows uses. For example, a stone
        // gets 0.49 / 0.36 ≈ 1.361, and 1.361 × 0.36 = 0.49.
        piece.AddComponent<BoxCollider2D>().size = new Vector2(0.49f / finalScale, 0.49f / finalScale);
        return piece;
    }

    static GameObject Arrow(string direction)
    {
        // An arrow's collider is 0.49 / 1.2 ≈ 0.408 units in local size.
        GameObject arrow = Piece(direction + "Arrow", "arrow", "notFinish", 1.2f);
        arrow.AddComponent<arrowScript>().arrowDirection = direction;
        return arrow;
    }

    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject ui = new GameObject(name, typeof(RectTransform));
        ui.transform.SetParent(parent);
        ui.transform.localPosition = new Vector3(x, y, 0);
        return ui;
    }

    static GameObject Image(string name, GameObject parent, float x, float y, float alpha)
    {
        // A null parent leaves the object at the root.
        GameObject ui = Ui(name, parent?.transform, x, y);
        ui.AddComponent<Image>().color = new Color(1, 1, 1, alpha);
        return ui;
    }

    GameObject Button(string name, GameObject parent, Action onClick, float x, float y, float alpha = 1)
    {
        GameObject ui = Image(name, parent, x, y, alpha);
        Button button = ui.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        // Command finds buttons by their object name; a later button with the same name would
        // replace the earlier one here.
        buttons[name] = button;
        return ui;
    }

    /// <summary>Loads the scene (Awake runs, the intro starts) and plays until it settles.</summary>
    public void Load()
    {
        EngineLoop.Load();
        Settle();
    }

    /// <summary>Runs a typed command and the frames after it; false for an unknown command.</summary>
    public bool Command(string line)
    {
        // Extra spaces between words are dropped, so "tap   back" still counts as two words.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A tap on a name that is not in buttons fails every branch and returns false. A tap on a
        // disabled or inactive button still returns true, without a click.
        if (words.Length != 2) return false;
        if (words[0] == "tap" && buttons.TryGetValue(words[1], out Button button))
        {
            // As the event system does: only an enabled button on an object active in hierarchy.
            if (button.enabled && button.gameObject.activeInHierarchy) button.onClick.Invoke();
        }
        else if (words[0] == "swipe" && directions.TryGetValue(words[1], out Vector3 direction))
        {
            // The first loop pass keeps the pointer at the centre, so the press frame records that
            // point. Release comes 300 pixels away, well beyond moveScript's 50-pixel tap limit.
            Input.mousePosition = new Vector3(540, 960, 0);
            Input.mouseHeld = true;
            for (int i = 0; i < 4; i++)
            {
                Input.mousePosition = new Vector3(540, 960, 0) + direction * (100 * i);
                Frame();
            }
            Input.mouseHeld = false;
            Frame();
        }
        else if (words[0] == "drag" && (words[1] == "left" || words[1] == "right"))
        {
            // The scroll view would move the scrollbar while the finger moves: left goes to the next page.
            Input.mouseHeld = true;
            // One held frame before the scrollbar moves. The five steps below change its value by
            // 0.1 in total.
            Frame();
            for (int i = 0; i < 5; i++)
            {
                menu.menuScrollbar.value += words[1] == "left" ? 0.02f : -0.02f;
                Frame();
            }
            Input.mouseHeld = false;
            Frame();
        }
        else
        {
            return false;
        }
        Settle();
        return true;
    }

    static void Frame()
    {
        // With targetFrameRate 30 each step is about 0.0333 s; when it is 0 or -1, steps are 1/60
        // s.
        EngineLoop.Step(Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60);
    }

    /// <summary>Frames until no tween or coroutine is pending (at most 30 s), then one more for Update.</summary>
    public void Settle()
    {
        // The 30 s of game time cap a tween or coroutine that never ends, which at 60 fps is at
        // most 1800 frames plus the final one.
        float end = Time.time + 30f;
        do
        {
            Frame();
        } while (EngineLoop.Pending && Time.time < end);
        Frame();
    }

    /// <summary>What the game logged since the last screen, then the screen read off the live objects.</summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        string[] lines = EngineLoop.log.Skip(logShown).ToArray();
        logShown = EngineLoop.log.Count;
        // Runs of identical consecutive lines are merged: three "sound: tas" lines print as
        // "sound: tas (x3)".
        for (int i = 0, n; i < lines.Length; i += n)
        {
            for (n = 1; i + n < lines.Length && lines[i + n] == lines[i]; n++) { }
            screen.AppendLine(n > 1 ? $"{lines[i]} (x{n})" : lines[i]);
        }
        if (menu.menu.activeInHierarchy)
        {
            // Maps scrollbar value 0 to 1 onto pages 1 to 4; for example, 0.7 × 3 = 2.1 rounds to
            // 2, giving page 3.
            screen.AppendLine($"menu page {Math.Round(menu.menuScrollbar.value * 3) + 1}/4");
            screen.AppendLine("levels: " + string.Concat(menu.buttons.Select(ButtonState)));
        }
        if (menu.level.activeInHierarchy)
        {
            screen.AppendLine("level " + menu.levelNumber);
            foreach (string row in LevelRows()) screen.AppendLine(row);
            GameObject[] hands = { menu.tutorialHand1, menu.tutorialHand2, menu.tutorialHand3 };
            for (int i = 0; i < hands.Length; i++)
            {
                if (hands[i].activeInHierarchy) screen.AppendLine($"tutorial hand {i + 1}");
            }
        }
        screen.AppendLine($"music {OnOff(menu.musicButton, menu.musicOnSpr)}, sound {OnOff(menu.soundButton, menu.soundOnSpr)}, info {(menu.isInfoOpened ? "open" : "closed")}");
        screen.AppendLine("prefs: " + string.Join(" ", prefKeys.Select(k => k + "=" + PlayerPrefs.GetInt(k))));
        return screen.ToString();
    }

    /// <summary>
    /// Only the exact On sprite object reads as on; any other sprite reads as off.
    /// </summary>
    static string OnOff(GameObject button, Sprite on) => button.GetComponent<Image>().sprite == on ? "on" : "off";

    /// <summary>d done, c current, l locked.</summary>
    public char ButtonState(GameObject button) =>
        !button.GetComponent<Button>().enabled ? 'l' : button.GetComponent<Image>().color == menu.charColor ? 'c' : 'd';

    /// <summary>The current level's pieces in the level files' letters; the jelly and boxes show over what they stand on.</summary>
    public string[] LevelRows()
    {
        char[][] grid = Enumerable.Range(0, 12).Select(_ => new string('.', 9).ToCharArray()).ToArray();
        // With no current level, all 12 rows stay as dots.
        Transform level = menu.currentLevel == null ? null : menu.currentLevel.transform;
        for (int i = 0; level != null && i < level.childCount; i++)
        {
            GameObject piece = level.GetChild(i).gameObject;
            arrowScript arrow = piece.GetComponent<arrowScript>();
            // A piece at x = -1.98 is column 0 and one at x = 0 is column 4. Likewise y = 2.475 is
            // row 0 and y = -2.97 is row 11. Each 0.495 step moves one cell.
            int col = (int)Math.Round((piece.transform.position.x + 1.98f) / 0.495f);
            int row = (int)Math.Round((2.475f - piece.transform.position.y) / 0.495f);
            // Pieces whose letter is unknown or that fall outside the 9x12 grid are skipped.
            if (!tagLetters.TryGetValue(arrow != null ? arrow.arrowDirection : piece.tag, out char letter) || row < 0 || row > 11 || col < 0 || col > 8) continue;
            // The first letter written in a cell stays, except that P and B overwrite it. A jelly
            // on an arrow therefore shows P, while a G on a stone keeps whichever came first among
            // the children.
            if (grid[row][col] == '.' || letter == 'P' || letter == 'B') grid[row][col] = letter;
        }
        return grid.Select(r => new string(r)).ToArray();
    }
}
