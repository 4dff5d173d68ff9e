/*
 * Reads commands from standard input, one a line, and drives the scene with them. Building a
 * Commands loads the scene and runs one frame; after that, each trimmed line is dispatched by its
 * first word. A command can advance frames of 1/60 s, change input state, call a UI handler, or
 * print a dump of the game's state. Changes to keys, mouse movement and scroll only reach the
 * scripts at the next frame, so click and move run frames themselves. A line with a bad number or
 * a missing argument prints "Can't read" and the lines after it still run.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: loads the village scene, runs frames and takes the player's mouse, keys
/// and buttons as typed commands, one a line.
/// </summary>
public class Commands
{
    public static void Main()
    {
        // The constructor loads the scene and runs its first frame before any line is read.
        var commands = new Commands();
        string line;
        // ReadLine gives null at the end of input, which ends the program.
        while ((line = System.Console.ReadLine()) != null)
            commands.Run(line);
    }

    /// <summary>
    /// Loads the scene and runs its first frame.
    /// </summary>
    public Commands()
    {
        Scene.Load();
        // One frame runs here, so scripts have had their Start and first Update before the first
        // command arrives.
        Frames(1);
    }

    static void Frames(int count)
    {
        // Each frame lasts 1/60 s; a count of zero or less runs no frame.
        for (int i = 0; i < count; i++)
            Engine.Frame(1 / 60f);
    }

    static float Number(string text)
    {
        // The invariant culture makes "0.5" read with a dot on any system. Text that is not a
        // number throws FormatException, which Run catches.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    public void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            try
            {
                // Only FormatException (bad number) and IndexOutOfRangeException (too few words)
                // are caught. Both cost only the current line; any other exception leaves Run.
                RunLine(line.Trim());
            }
            catch (System.Exception e) when (e is System.FormatException || e is System.IndexOutOfRangeException)
            {
                System.Console.WriteLine("Can't read: " + line);
            }
        }
    }

    void RunLine(string line)
    {
        // Blank lines and lines starting with # are skipped, so command files can carry comments.
        if (line.Length == 0 || line.StartsWith("#"))
            return;
        // The split is on single spaces, so two spaces in a row give an empty word. For example,
        // "frames  5" makes words[1] empty, and the line reads as "Can't read".
        var words = line.Split(' ');
        // rest is everything after the first word, rejoined, so names and keys may contain spaces.
        string rest = string.Join(" ", words.Skip(1));
        KeyCode key;
        float x;
        switch (words[0])
        {
            case "frames":
                // The cast truncates: "frames 2.9" runs 2 frames.
                Frames((int)Number(words[1]));
                return;
            case "seconds":
                // Seconds become frames at 60 a second, truncated: "seconds 0.5" runs 30 frames,
                // and "seconds 0.01" runs none.
                Frames((int)(Number(words[1]) * 60));
                return;
            case "mouse":
                // This sets the position directly and adds nothing to the frame's mouse movement,
                // so GetAxis("Mouse X") stays unchanged; "move" does add to it.
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                return;
            case "point":
                // With exactly two words after "point" and a number first, the target is the
                // ground point (x, 0, z): "point 3 5" aims at (3, 0, 5). Otherwise the rest is an
                // object name: "point Villager1".
                Point(words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ? new Vector3(x, 0, Number(words[2])) : Aim(rest));
                return;
            case "press":
            case "release":
                // This Enum.TryParse overload is case-sensitive, so the key must be written
                // "LeftShift". A numeric string is also accepted as a key value.
                if (System.Enum.TryParse(rest, out key))
                    Input.Hold(key, words[0] == "press");
                else
                    System.Console.WriteLine("No such key: " + rest);
                return;
            case "click":
            case "rclick":
                key = words[0] == "click" ? KeyCode.Mouse0 : KeyCode.Mouse1;
                // The button is held for one frame, so GetButtonDown sees it; the release frame
                // then makes GetButtonUp true, because the previous frame had the button and this
                // one does not.
                Input.Hold(key, true);
                Frames(1);
                Input.Hold(key, false);
                Frames(1);
                return;
            case "move":
                // The optional fourth word is the number of frames, each moving the mouse by (x,
                // y). "move 10 0 3" moves 10 px right on each of 3 frames, 30 in all.
                for (int i = 0; i < (words.Length > 3 ? Number(words[3]) : 1); i++)
                {
                    Input.MoveMouse(Number(words[1]), Number(words[2]));
                    Frames(1);
                }
                return;
            case "scroll":
                // The scroll amount is summed with any other scroll and read by the scripts at the
                // next frame.
                Input.Scroll(Number(words[1]));
                return;
            case "seed":
                // Seeding UnityEngine.Random makes later runs with the same commands repeatable.
                Random.InitState((int)Number(words[1]));
                return;
            case "shop":
                // If no object is named Shop, Find gives null. The resulting exception is logged
                // by Button and play goes on.
                Button(() => GameObject.Find("Shop").GetComponent<ToggleButton>().Toggle());
                return;
            case "menu":
                // rest passes the item name unchanged, as in "menu hut".
                Button(() => GameManager.Instance.BuyManager.SetUpBuyMenu(rest));
                return;
            case "buy":
                Button(GameManager.Instance.BuyManager.BuyCurrentItem);
                return;
            case "cancel":
                Button(GameManager.Instance.BuyManager.Cancel);
                return;
            case "state":
                State();
                return;
        }
        // Every case returns, so only an unmatched first word reaches this line.
        System.Console.WriteLine("Unknown command: " + line);
    }

    /// <summary>
    /// Where a pointer at the named object aims: its collider's centre, or its position.
    /// </summary>
    static Vector3? Aim(string name)
    {
        // An unknown name gives null, which Point ignores, so the mouse stays where it was.
        var target = GameObject.Find(name);
        if (target == null)
        {
            System.Console.WriteLine("Nothing in the world is named " + name);
            return null;
        }
        var box = target.GetComponent<BoxCollider>();
        // Villager1 at (-4, 0, -6), whose box centre is (0, 1, 0), is aimed at (-4, 1, -6).
        return target.transform.position + (box != null ? box.center : Vector3.zero);
    }

    static void Point(Vector3? target)
    {
        if (!target.HasValue)
            return;
        // Only x and y are kept; the depth in front of the camera is dropped.
        Vector3 screen = Camera.main.WorldToScreenPoint(target.Value);
        Input.mousePosition = new Vector3(screen.x, screen.y, 0);
    }

    /// <summary>
    /// A button's exception is logged as Unity logs it, and play goes on.
    /// </summary>
    static void Button(System.Action press)
    {
        try
        {
            press();
        }
        catch (System.Exception e)
        {
            // The same "Type: message" form as Engine.Send, so handler errors and script errors
            // print alike.
            Debug.LogError(e.GetType().Name + ": " + e.Message);
        }
    }

    static string Shown(GameObject shown)
    {
        // This reads activeSelf, so a child of a hidden parent still prints as shown.
        return shown.activeSelf ? "shown" : "hidden";
    }

    static string F(float value)
    {
        // Up to two decimals, with trailing zeros dropped: 0.5 gives "0.5", 1.256 gives "1.26" and
        // 2 gives "2".
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Lines print in a fixed order: day, texts, cursor, GUI, the buy menu only while it is shown,
    /// camera, villagers, buildings, storages, placement, enemies and the two bodies.
    /// </summary>
    static void State()
    {
        var game = GameManager.Instance;
        var day = game.DayManager;
        var selector = game.selector;
        var buy = game.BuyManager;
        var song = game.GetComponent<AudioSource>().clip;
        Print("day number={0} state={1} timeLeft={2} sun1={3} sun2={4} song={5} timeScale={6}", day.dayNumber, day.dayState, F(day.timeLeft), F(day.sun1.intensity), F(day.sun2.intensity), song, F(Time.timeScale));
        Print("texts food=\"{0}\" wood=\"{1}\" stone=\"{2}\"", game.food.text, game.wood.text, game.stone.text);
        Print("cursor texture={0} lock={1} mode={2} isPlacementBad={3} selected={4}", Cursor.texture, Cursor.lockState, selector.mode, selector.isPlacementBad, string.Join(",", selector.units.Select(u => u.name)));
        Print("gui bottomBar={0} blackScreen={1} buyMenu={2} loseScreen={3}", Shown(game.GuiManager.bottomBar), Shown(game.GuiManager.blackScreen), Shown(buy.buyMenu), Shown(game.loseScreen));
        if (buy.buyMenu.activeSelf)
            Print("buyMenu name=\"{0}\" description=\"{1}\" food=\"{2}\" wood=\"{3}\" stone=\"{4}\" image={5}", buy.nameItem.text, buy.discription.text, buy.food.text, buy.wood.text, buy.stone.text, buy.image.texture);
        Print("camera position={0} forward={1}", Camera.main.transform.position, Camera.main.transform.forward);
        // Villagers are found by the tag "Unit". selected tells whether the selector's unit list
        // holds each one.
        foreach (var unit in GameObject.FindGameObjectsWithTag("Unit").Select(o => o.GetComponent<Villager>()))
            Print("villager {0} position={1} AI={2} work={3} health={4} icon={5}({6}) progress={7} selected={8}", unit.name, unit.transform.position, unit.AI, unit.work, unit.health,
                Shown(unit.actionIcon.gameObject), unit.actionIcon.texture, F(unit.progressBar.value), selector.units.Contains(unit));
        // Buildings come from Engine.World, which keeps hidden objects and leaves out prefabs, and
        // are filtered to those with a Building component; shown is their activeSelf.
        foreach (var building in Engine.World.Select(o => o.GetComponent<Building>()).Where(b => b != null))
            Print("building {0} class={1} type={2} position={3} health={4} shown={5} occupied={6} material={7} obstacle={8}", building.name, building.GetType().Name, building.buildingType, building.transform.position,
                building.health, building.gameObject.activeSelf, building.isOccupied, building.GetComponent<Renderer>().material, building.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled);
        Print("storages {0}", string.Join(",", game.storages.Select(s => s.name)));
        Print("placing {0}", selector.boughtBuilding != null ? selector.boughtBuilding.name : "none");
        foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy").Select(o => o.GetComponent<Enemy>()))
            Print("enemy {0} position={1} health={2} target={3} occupied={4}", enemy.name, enemy.transform.position, enemy.health, enemy.targetVillager != null ? enemy.targetVillager.name : "none", enemy.isOccupied);
        // The two bodies on the planet are looked up by name.
        foreach (var body in new[] { "Wanderer", "Player" }.Select(GameObject.Find))
            Print("body {0} position={1} up={2}", body.name, body.transform.position, body.transform.up);
    }

    static void Print(string format, params object[] values)
    {
        // Numbers format with dots whatever the system's culture.
        System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, format, values));
    }
}
