/*
 * Plays the engine's part from the console. Main reads the flags and sets PlayerPrefs to use a
 * file, then Start loads the scene and runs one frame. After that, each input line goes to Execute
 * until quit is set or input ends. Commands either step frames through PlayerLoop or act on an
 * object found by name, through pointer handlers and mouse messages, a Slider's value, or a field
 * set by reflection. Show prints a report of the state, reading private fields such as fsm,
 * chargeLevel and cooldown by name. The quit flag stops both the input loop and any frames still
 * running.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads the scene "Game", runs frames and takes typed commands, one a
/// line: press, release and tap a key or an object, wait seconds, slide a slider, set a field,
/// show the state, quit. --edit loads the scene in edit mode; --lang names the system language.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set by the quit command or by Application.quitting, and checked by Main and RunFrames.
    /// </summary>
    static bool quit;

    public static void Main(string[] args)
    {
        // With --edit, isPlaying is false and Show prints the edit-mode report instead.
        Application.isPlaying = !args.Contains("--edit");
        int lang = Array.IndexOf(args, "--lang");
        if (lang >= 0)
        {
            // The word after --lang has to be a SystemLanguage name, such as "--lang Russian". If
            // the word is missing or not a valid name, the program throws before the scene loads.
            Application.systemLanguage = Enum.Parse<SystemLanguage>(args[lang + 1]);
        }
        PlayerPrefs.UseFile("PlayerPrefs.txt");
        // If game code quits the application, the input loop ends after the current command.
        Application.quitting += () => quit = true;

        Start();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    public static void Start()
    {
        // The scene has to be registered before LoadScene can find "Game".
        GameScene.Register();
        SceneManager.LoadScene("Game");
        PlayerLoop.RunFrame();
    }

    public static void Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces between words make no difference.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        // GameObject.Find returns only active objects, so an inactive window or button is reported
        // as "no active object".
        GameObject target = w.Length > 1 ? GameObject.Find(w[1]) : null;
        // A word that parses as a KeyCode counts as a key, even when an object has the same name.
        bool isKey = w.Length > 1 && Enum.TryParse(w[1], out KeyCode key);
        // The argument to wait is a number, not an object, so wait skips this check. A command
        // with no second word skips it as well.
        if (w[0] != "wait" && w.Length > 1 && !isKey && !target)
        {
            Console.WriteLine("no active object " + w[1]);
            return;
        }
        switch (w[0])
        {
            case "press":
            case "release":
            // A tap presses, runs one frame, releases, and then clicks the Button. The click is
            // checked against Reaches again at that point, because the frame may have hidden the
            // target or made it non-interactable.
            case "tap":
                if (w[0] != "release")
                {
                    Press(w[1], target, true);
                }
                if (w[0] == "tap")
                {
                    RunFrames(1);
                }
                if (w[0] != "press")
                {
                    Press(w[1], target, false);
                }
                if (w[0] == "tap" && target && Reaches(target))
                {
                    target.GetComponent<Button>()?.onClick.Invoke();
                }
                break;
            case "wait":
                // The invariant culture makes "0.5" parse the same way whatever the system locale
                // is.
                RunFrames(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "slide":
                target.GetComponent<Slider>().value = float.Parse(w[2], CultureInfo.InvariantCulture);
                break;
            case "set":
                // The component is matched by its short type name, and the first match wins.
                Component component = target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == w[2]);
                if (!component)
                {
                    Console.WriteLine($"no {w[2]} on {w[1]}");
                    return;
                }
                FieldInfo field = component.GetType().GetField(w[3]);
                // GetField without flags finds only public fields. Convert.ChangeType turns the
                // text into the field's type with the invariant culture, so "1.5" becomes a float
                // and "True" becomes a bool.
                field.SetValue(component, Convert.ChangeType(w[4], field.FieldType, CultureInfo.InvariantCulture));
                break;
            case "show":
                Show();
                break;
            case "quit":
                quit = true;
                break;
            default:
                Console.WriteLine("commands: press, release, tap, wait, slide, set, show, quit");
                break;
        }
    }

    static void RunFrames(float seconds)
    {
        // The frame count is the seconds times targetFrameRate, or times 30 when no target rate is
        // set. For example, "wait 0.5" at 30 fps runs 15 frames, while "wait 0.01" rounds 0.3 down
        // and runs none.
        int frames = (int)Math.Round(seconds * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30));
        for (int i = 0; i < frames && !quit; i++)
        {
            PlayerLoop.RunFrame();
        }
    }

    // A pointer reaches an object whose Graphic takes raycasts and whose Button is interactable.
    static bool Reaches(GameObject target)
    {
        Graphic graphic = target.GetComponent<Graphic>();
        Button button = target.GetComponent<Button>();
        // An active object with no Graphic and no Button counts as reached.
        return target.activeInHierarchy && (!graphic || graphic.raycastTarget) && (!button || button.interactable);
    }

    static void Press(string name, GameObject target, bool down)
    {
        // Key names are tried first, the same order Execute uses.
        if (Enum.TryParse(name, out KeyCode key))
        {
            if (down)
            {
                Input.Press(key);
            }
            else
            {
                Input.Release(key);
            }
        }
        else if (Reaches(target))
        {
            if (down)
            {
                // Every handler gets a new PointerEventData.
                Array.ForEach(target.GetComponents<IPointerDownHandler>(), h => h.OnPointerDown(new PointerEventData()));
            }
            else
            {
                Array.ForEach(target.GetComponents<IPointerUpHandler>(), h => h.OnPointerUp(new PointerEventData()));
            }
            // Components that react to mouse messages rather than pointer interfaces are reached
            // through this message.
            target.SendMessage(down ? "OnMouseDown" : "OnMouseUp");
        }
    }

    /// <summary>
    /// Reads an instance field by name, whether public or private. The field has to exist on the
    /// object's type.
    /// </summary>
    static object Get(object o, string field) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
    /// <summary>
    /// An object whose fsm field holds a machine reports that machine's State. When the field holds
    /// null, the object reports "none".
    /// </summary>
    static object State(object o) => Get(o, "fsm") is object fsm ? fsm.GetType().GetProperty("State").GetValue(fsm) : "none";

    public static void Show()
    {
        G51_GUI_Manager gui = PlayerLoop.Live<G51_GUI_Manager>().FirstOrDefault();
        // Edit mode prints only windows, font characters, HP bars and gizmos, and returns before
        // touching the game manager.
        if (!Application.isPlaying)
        {
            Console.WriteLine("edit mode; windows: " + string.Join(", ", gui.windows.Select(w => $"'{w.name}'")));
            FontImporter importer = PlayerLoop.Live<FontImporter>().First();
            // A font with no character info prints an empty list.
            Console.WriteLine($"font {importer.font.name}: " + string.Join("; ", (importer.font.characterInfo ?? new CharacterInfo[0]).Select(c =>
                $"'{(char)c.index}' uv {c.uv} vert {c.vert} advance {c.advance}")));
            Console.WriteLine("hp bars: " + string.Join(", ", PlayerLoop.Live<G51_HpSlider>().Select(s => $"{s.gameObject.name} value {s.value:F2} fill {s.img_fill.fillAmount:F3}")));
            Gizmos.drawn.ForEach(g => Console.WriteLine("gizmo: " + g));
            return;
        }
        z_GameManager gm = z_GameManager.instance;
        Console.WriteLine("windows shown: " + string.Join(", ", gui.windows.Where(w => w.isActive).Select(w => w.WindowName)));
        foreach (z_Castle castle in gm.castles)
        {
            // A destroyed castle tests as false under Unity's object comparison and is reported as
            // gone.
            if (!castle)
            {
                Console.WriteLine("castle: gone");
                continue;
            }
            Console.WriteLine($"castle {castle.team}: ai {castle.ai}, hp {castle.hp:0.#}, hp bar fill {castle.slider.img_fill.fillAmount:F3}, lane {castle.currentLane}, " +
                $"arrows {castle.arrowButtons[0].interactable}/{castle.arrowButtons[1].interactable} shown {castle.arrowButtons[0].gameObject.activeInHierarchy}, " +
                $"charging {castle.charging}, bar {castle.chargeBar.value:F2} shown {castle.chargeBar.gameObject.activeSelf} level {Get(castle, "chargeLevel")}, " +
                $"cooldown {Get(castle, "cooldown")} fill {castle.cooldownFill.fillAmount:F2}, charge button under {castle.cooldownButton.transform.parent.gameObject.name} " +
                $"at {(Vector2)castle.cooldownButton.transform.position} shown {castle.cooldownButton.gameObject.activeInHierarchy} takes clicks {castle.cooldownButton.GetComponent<Graphic>().raycastTarget}, interactable {castle.cooldownButton.interactable}");
        }
        foreach (z_Unit unit in PlayerLoop.Live<z_Unit>())
        {
            Console.WriteLine($"unit {unit.team} level {unit.level} lane {unit.lane}: hp {unit.hp:0.#}, {State(unit)}, at {unit.transform.position}" +
                (unit.anim && unit.anim.GetComponent<z_SpritesContainer>().sprites[0].material == unit.damagedMaterial ? ", flashing" : ""));
        }
        foreach (z_Tower tower in PlayerLoop.Live<z_Tower>())
        {
            Console.WriteLine($"tower {tower.gameObject.name}: hp {tower.hp:0.#}, {State(tower)}, beam {(tower.line ? tower.line.enabled : false)}");
        }
        Console.WriteLine($"kills: blue '{gm.killTextBlue[0].text}', red '{gm.killTextRed[0].text}'");
        Console.WriteLine($"time scale {Time.timeScale:F2}, slider shown {gm.timeScaleSlider.activeInHierarchy}, text '{gm.timeText.text}'");
        // This counts the playing audio sources other than the two music sources.
        int sounds = PlayerLoop.Live<AudioSource>().Count(a => a.isPlaying && a != gm.music && a != gm.musicMenu);
        Console.WriteLine($"music playing {gm.music.isPlaying}, muted {gm.muteMusic}; menu music playing {gm.musicMenu.isPlaying}; sound muted {gm.muteSound}, sounds playing {sounds}");
        Console.WriteLine($"victory: blue {gm.blueVictoryObject.activeSelf}, red {gm.redVictoryObject.activeSelf}; black screen {gm.blackScreen.gameObject.activeSelf} " +
            $"alpha {gm.blackScreen.color.a:F2}; explosions {PlayerLoop.Live<SpriteRenderer>().Count(s => s.gameObject.name.EndsWith("Explosion"))}");
        Console.WriteLine("flying texts: " + string.Join(", ", PlayerLoop.Live<z_FlyingText>().Select(f => f.GetComponent<Text>().text)));
        Console.WriteLine("rate texts: " + string.Join(", ", new[] { gm.rateTitleEN, gm.rateTitleRU, gm.rateDescriptionEN, gm.rateDescriptionRU }.Where(g => g.activeSelf).Select(g => g.GetComponent<Text>().text)));
        // Find sees only active objects, so this reports whether the message box is active.
        Console.WriteLine($"message box shown {GameObject.Find("MessageBox") != null}; test sprite material {PlayerLoop.Live<z_Test>()[0].renderer.material.name}");
        Console.WriteLine("decoration: " + string.Join(", ", PlayerLoop.Live<z_SinMovement>()[0].layers.Concat(PlayerLoop.Live<G51_ObjectsAnimator>().Select(p => p.transform))
            .Select(t => $"{t.gameObject.name} {(Vector2)t.localPosition} {t.localEulerAngles.z:F1}")));
    }
}
