// The console host: plays the engine's part for the scripts in src/. It builds the scenes MainMenu
// and Game2 in code, as a scene file would hold them, loads MainMenu, then hands each typed line on
// to the game, runs a frame and prints one status line (the console is the screen).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    // The project's one input actions asset, read once and handed to the player of every Game2.
    public static InputActionAsset controls;

    /// <summary>
    /// Plays the game from standard input until input ends or the game quits.
    /// </summary>
    public static void Main() => Run(Console.In);

    /// <summary>
    /// Boots, prints the first status, then handles each line and prints the status again;
    /// Engine.quit is checked before each read, so a line that quits ends the host without reading
    /// the next one.
    /// </summary>
    public static void Run(TextReader input)
    {
        Boot();
        Console.WriteLine(Status());
        string line;
        while (!Engine.quit && (line = input.ReadLine()) != null)
        {
            // A failing line is reported and the loop goes on; the exception leaves Handle before
            // its frame loop, so that line runs no frame, yet a status line is still printed.
            try { Handle(line); }
            catch (Exception e) { Console.WriteLine($"cannot do '{line}': {e.Message}"); }
            Console.WriteLine(Status());
        }
    }

    public static void Boot()
    {
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("Game2", Game2);
        // LoadScene only records the name; the scene is built, and its behaviours get Awake, at
        // the end of the next frame, so without this frame the host would start with no scene, and
        // Start runs one frame later.
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
    }

    // One typed line, then its frame (or N frames for wait N).
    public static void Handle(string line)
    {
        // Empty entries are dropped, so repeated spaces are harmless; a missing argument such as
        // w[1] throws IndexOutOfRangeException, which Run reports.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var frames = 1;
        switch (w.FirstOrDefault())
        {
            // The Canvas holds the loaded scene's menu or pause controller, so 'click StartGame'
            // calls StartGame on it; with no active Canvas, Find gives null and the call throws.
            case "click": GameObject.Find("Canvas").SendMessage(w[1]); break;
            // The key counts as down for the frame that follows and is cleared at its end.
            case "key": Engine.PressKey(Enum.Parse<KeyCode>(w[1])); break;
            // With both X and Y, 'press Move -1 0' gives the Vector2 (-1, 0); with fewer words the
            // value is the float 1, as for a button. controls stays null until a Game2 is built,
            // so press and release throw before that.
            case "press": controls[w[1]].Press(w.Length > 3 ? new Vector2(Number(w[2]), Number(w[3])) : 1f); break;
            case "release": controls[w[1]].Release(); break;
            // touch starts a contact that every later frame refreshes until part ends it; both
            // names must be active objects.
            case "touch": Engine.Touch(Find(w[1]), Find(w[2])); break;
            case "part": Engine.Part(Find(w[1]), Find(w[2])); break;
            case "event": Find(w[1]).SendMessage(w[2]); break;
            // wait N replaces the single frame by N, so wait 0 runs none.
            case "wait": frames = int.Parse(w[1]); break;
            default: throw new ArgumentException("lines: click METHOD, key KEY, press ACTION [X Y], release ACTION, touch A B, part A B, event OBJECT METHOD, wait N");
        }
        for (var i = 0; i < frames; i++) Engine.Frame();
    }

    /// <summary>
    /// Invariant culture, so '0.5' parses the same under any locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
    /// <summary>
    /// Only objects active in the hierarchy are found, so a hidden panel or destroyed object can't
    /// be named.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException($"no active object {name}");

    public static string Status()
    {
        // Only panels that are active in the hierarchy are listed.
        var panels = new[] { "Menu", "Credits", "Pause" }.Where(n => GameObject.Find(n) != null);
        var status = FormattableString.Invariant($"{SceneManager.GetActiveScene().name} time {Time.timeScale} panels [{string.Join(" ", panels)}] selected {EventSystem.current?.currentSelectedGameObject?.name ?? "-"}");
        var player = Object.FindObjectOfType<PlayerController>();
        // In MainMenu there is no player, so only the first part is printed.
        if (player == null) return status;
        // clip stays null until some sound has been set, printed as '-'.
        var sound = player.GetComponent<AudioSource>().clip;
        status += FormattableString.Invariant($" | player {player.transform.position} velocity {player.GetComponent<Rigidbody2D>().velocity} facing {player.transform.localScale.x} health {player.health}")
            + FormattableString.Invariant($" walking {player.animator.GetFloat("walking")} dashing {player.animator.GetBool("dashing")} sound {sound?.name ?? "-"}")
            + $" | camera {GameObject.Find("Main Camera").transform.position} | invert {player.invertObject.transform.localScale}"
            + FormattableString.Invariant($" | music {GameObject.Find("MusicA").GetComponent<AudioSource>().volume:F2}/{GameObject.Find("MusicB").GetComponent<AudioSource>().volume:F2}");
        foreach (var name in new[] { "DarkEnemy", "LightEnemy" })
        {
            // A destroyed or inactive enemy isn't found and reads as gone.
            var enemy = GameObject.Find(name)?.GetComponent<EnemyScript>();
            status += enemy == null ? $" | {name} gone"
                : $" | {name} {enemy.transform.position} {(enemy.transformed ? "hostile" : "calm")} walking {enemy.animator.GetBool("walking")}";
        }
        return status;
    }

    /// <summary>
    /// A new object starts active, at the origin, with the given tag; a null parent leaves it at
    /// the top of the hierarchy.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent?.transform;
        return made;
    }

    /// <summary>
    /// Attack boxes start off: the engine counts a contact only between enabled colliders, so a hit
    /// needs an animation event to switch the box on first.
    /// </summary>
    static BoxCollider2D DisabledCollider(GameObject owner)
    {
        var collider = owner.AddComponent<BoxCollider2D>();
        collider.enabled = false;
        return collider;
    }

    /// <summary>
    /// The controller on Canvas gets its two panels and the buttons it selects; Credits is hidden
    /// after its button is built, so Find skips both until the panel opens.
    /// </summary>
    static void MainMenu()
    {
        Make("EventSystem").AddComponent<EventSystem>();
        var canvas = Make("Canvas");
        var controller = canvas.AddComponent<MainMenuController>();
        controller.menu = Make("Menu", canvas);
        controller.startButton = Make("StartButton", controller.menu).AddComponent<Button>();
        Make("CreditsButton", controller.menu).AddComponent<Button>();
        Make("ExitButton", controller.menu).AddComponent<Button>();
        controller.credits = Make("Credits", canvas);
        controller.backButton = Make("BackButton", controller.credits).AddComponent<Button>();
        controller.credits.SetActive(false);
    }

    /// <summary>
    /// Every reference a script needs is set here, before Awake, since the scene load calls Awake
    /// only once the builder has returned.
    /// </summary>
    static void Game2()
    {
        Make("EventSystem").AddComponent<EventSystem>();
        var canvas = Make("Canvas");
        var pause = canvas.AddComponent<PauseController>();
        pause.pause = Make("Pause", canvas);
        pause.selectedButton = Make("ContinueButton", pause.pause);
        pause.selectedButton.AddComponent<Button>();
        pause.pause.SetActive(false);

        var player = Make("Player", null, "Player");
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<AudioSource>();
        // The asset is read from the output folder on the first Game2 only and kept in controls,
        // so later games share its actions; a missing file makes this throw.
        player.AddComponent<PlayerInput>().actions = controls ??=
            InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayerControls.inputactions")));
        var controller = player.AddComponent<PlayerController>();
        var sprite = Make("PlayerSprite", player);
        sprite.AddComponent<SpriteRenderer>();
        controller.animator = sprite.AddComponent<Animator>();
        sprite.AddComponent<PlayerAnimationEvents>();
        var attack = Make("PlayerAttack", player);
        controller.boxColliderAttack = DisabledCollider(attack);
        attack.AddComponent<PlayerAttack>();
        controller.invertObject = Make("Invert", player);
        controller.invertObject.transform.localScale = new Vector3(0, 0, 0);
        controller.invertObject.AddComponent<AudioSource>();
        var invert = controller.invertObject.AddComponent<InvertScript>();

        var camera = Make("Main Camera").AddComponent<CameraController>();
        camera.player = player.transform;
        camera.offset = new Vector3(0, 1, -10);
        invert.SourceA = Make("MusicA").AddComponent<AudioSource>();
        invert.SourceB = Make("MusicB").AddComponent<AudioSource>();
        // MusicA starts at full volume and MusicB silent, the starting point of the crossfade.
        invert.SourceB.volume = 0;
        Make("Ground", null, "Ground").AddComponent<BoxCollider2D>();
        // Each zone sets exactly one of its two flags, naming its world.
        foreach (var world in new[] { "Dark", "Light" })
        {
            var zone = Make(world + "Zone");
            zone.AddComponent<BoxCollider2D>();
            var trigger = zone.AddComponent<ZoneTrigger>();
            trigger.zoneDark = world == "Dark";
            trigger.zoneLight = world == "Light";
        }
        // DarkEnemy starts at x 10 and LightEnemy at x 20, both tagged Enemy, each with its own
        // sprite and a disabled attack box built like the player's.
        foreach (var (world, x) in new[] { ("Dark", 10f), ("Light", 20f) })
        {
            var body = Make(world + "Enemy", null, "Enemy");
            body.transform.position = new Vector3(x, 0, 0);
            body.AddComponent<BoxCollider2D>();
            var enemy = body.AddComponent<EnemyScript>();
            enemy.isFromDarkWorld = world == "Dark";
            var enemySprite = Make(world + "EnemySprite", body);
            enemySprite.AddComponent<SpriteRenderer>();
            enemy.animator = enemySprite.AddComponent<Animator>();
            enemySprite.AddComponent<EnemyAnimationEvents>();
            var enemyAttack = Make(world + "EnemyAttack", body);
            enemy.boxColliderAttack = DisabledCollider(enemyAttack);
            enemyAttack.AddComponent<EnemyAttack>();
        }
    }
}
