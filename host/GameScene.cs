/*
 * Builds the scene "Game" in code: Register gives Build to SceneManager, and Build creates every
 * object, then fills each component's fields and button listeners with methods of the game
 * manager, castles and other components. Most objects come from Make, and MakeButton, MakeText,
 * MakeSprite and MakeSkin each add one component on top of it. The canvas field is shared so that
 * anything made under it becomes a UI object. Build has to follow a set order: the window
 * dictionary is filled before buttons are added to it, the lanes are made before castles take
 * their spawns, and the unit prefab exists before castles store it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Window = G51_GUI_Manager.G51__WindowPropertys;

/// <summary>
/// Builds the scene "Game" from the game's classes, with the fields set as the scene file would
/// set them. The art is blank placeholders.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Set by Build and used as the parent of every window, the per-team controls, the HP bars and
    /// the message box.
    /// </summary>
    static Transform canvas;

    public static void Register()
    {
        // Build runs only when "Game" is loaded, so Register has to be called before
        // SceneManager.LoadScene("Game").
        SceneManager.AddScene("Game", Build);
    }

    static GameObject Make(string name, Transform parent, float x = 0, float z = 0, bool active = true)
    {
        // A child of any object that has a RectTransform gets a RectTransform as well, so the
        // canvas and everything under it form a UI tree. For example, Make("Pause", play) gets one
        // because play sits under the canvas, while a lane point made with a null parent keeps the
        // plain Transform.
        var go = new GameObject(name, parent != null && parent.GetComponent<RectTransform>() ? new[] { typeof(RectTransform) } : new Type[0]);
        if (parent)
        {
            // The false argument keeps the local values, so the position set next is relative to
            // the parent rather than to the world.
            go.transform.SetParent(parent, false);
        }
        // The x and z arguments place the object on the ground plane, and Y stays 0.
        go.transform.localPosition = new Vector3(x, 0, z);
        // An object made inactive, such as the Rate window, cannot be found by GameObject.Find
        // until something turns it on.
        go.SetActive(active);
        return go;
    }

    static UnityEvent Event(Action call = null)
    {
        // The event is returned even when no call is given, so components that invoke it never
        // find the field empty.
        var e = new UnityEvent();
        if (call != null)
        {
            e.AddListener(call);
        }
        return e;
    }

    static Button MakeButton(string name, Transform parent, Action onClick)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static Text MakeText(string name, Transform parent, string text = "", bool active = true)
    {
        Text t = Make(name, parent, active: active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static SpriteRenderer MakeSprite(string name, Transform parent, Material material, bool active = true)
    {
        SpriteRenderer sprite = Make(name, parent, active: active).AddComponent<SpriteRenderer>();
        sprite.material = material;
        return sprite;
    }

    static z_SpritesContainer MakeSkin(string name, Transform parent, Material material, AnimationClip clip = null)
    {
        SpriteRenderer sprite = MakeSprite(name, parent, material, false);
        // The Animator gets only the given clip, or an empty array when no clip is given.
        sprite.gameObject.AddComponent<Animator>().clips = clip ? new[] { clip } : new AnimationClip[0];
        z_SpritesContainer container = sprite.gameObject.AddComponent<z_SpritesContainer>();
        // The container lists only its own renderer, so code that reads sprites[0] reaches this
        // object's SpriteRenderer.
        container.sprites = new[] { sprite };
        return container;
    }

    static void Build()
    {
        // These two Material instances are handed to every castle, tower, unit and test sprite.
        // Code that compares a renderer's material against damagedMaterial is therefore comparing
        // against the same object.
        var damaged = new Material { name = "Damaged" };
        var plain = new Material { name = "Plain" };
        var sortingGroups = new List<SortingGroup>();

        Make("Camera", null).AddComponent<Camera>();
        // The canvas is created with a RectTransform, so Make gives a RectTransform to each child
        // made under it.
        canvas = new GameObject("Canvas", typeof(RectTransform), typeof(z_Canvas)).transform;

        z_GameManager gm = Make("GameManager", null).AddComponent<z_GameManager>();
        // The settings come from GameSettings.json beside the executable, and IncludeFields lets
        // public fields be filled as well as properties. If the file is missing or malformed, the
        // call throws and the rest of the scene is never built.
        gm.gameSettings = JsonSerializer.Deserialize<z_GameSettings>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameSettings.json")),
            new JsonSerializerOptions { IncludeFields = true });
        gm.music = Make("Music", null).AddComponent<AudioSource>();
        gm.musicMenu = Make("MusicMenu", null).AddComponent<AudioSource>();

        // The GUI windows, each with an Animator taking the In and Out triggers.
        gm.guiManager = Make("GUI", null).AddComponent<G51_GUI_Manager>();
        gm.guiManager.windows = new List<Window>();
        var windows = new Dictionary<string, Transform>();
        // Every name gets one window entry whose single animator takes the In and Out triggers.
        foreach (string name in new[] { "MainMenu", "Logo", "MenuBg", "ExitButton", "InGameplay", "PauseMenu", "CompleteMenu", "Rate" })
        {
            // Every window starts active except Rate.
            GameObject go = Make(name, canvas, active: name != "Rate");
            windows[name] = go.transform;
            gm.guiManager.windows.Add(new Window
            {
                WindowName = name,
                animators = new List<Window.AnimatorParameters> { new Window.AnimatorParameters { animator = go.AddComponent<Animator>(), InTriggerKey = "In", OutTriggerKey = "Out" } },
                eventsWillDo = new Window.EventsWillDo { DoOnShow = Event(), DoOnHide = Event() },
            });
        }

        Transform menu = windows["MainMenu"];
        MakeButton("Mode1vs1", menu, gm.Mode1vs1);
        MakeButton("Mode1vsAI", menu, gm.Mode1vsAI);
        MakeButton("AIvsAI", menu, gm.AIvsAI);
        MakeButton("Rate", menu, gm.RateStart);
        var toggles = new Dictionary<string, GameObject>();
        // Each tuple pairs a button with its opposite. A click calls the manager's method, hides
        // the clicked button and shows the other one. For example, MusicOn calls gm.MusicOn, hides
        // MusicOn and shows MusicOff. The dictionary lookups inside the lambda run at click time,
        // after all four buttons exist, so toggles[off] is always present.
        foreach (var (on, off, call) in new (string, string, Action)[] { ("MusicOn", "MusicOff", gm.MusicOn), ("MusicOff", "MusicOn", gm.MusicOff), ("SoundOn", "SoundOff", gm.SoundOn), ("SoundOff", "SoundOn", gm.SoundOff) })
        {
            toggles[on] = MakeButton(on, menu, () =>
            {
                call();
                toggles[on].SetActive(false);
                toggles[off].SetActive(true);
            }).gameObject;
        }
        gm.musicButtonsOn = new[] { toggles["MusicOn"] };
        gm.musicButtonsOff = new[] { toggles["MusicOff"] };
        gm.soundButtonsOn = new[] { toggles["SoundOn"] };
        gm.soundButtonsOff = new[] { toggles["SoundOff"] };
        MakeButton("Quit", windows["ExitButton"], gm.Quit);

        Transform play = windows["InGameplay"];
        MakeButton("Pause", play, gm.Pause);
        gm.killTextBlue = new[] { MakeText("BlueKills", play) };
        gm.killTextRed = new[] { MakeText("RedKills", play) };
        gm.blueButtonRightCorner = Make("BlueCorner", play).transform;
        // This sets the world position, not a local one like Make sets.
        gm.blueButtonRightCorner.position = new Vector3(1800, 100, 0);
        // The panel holding the slider, its text and the reset button starts hidden.
        gm.timeScaleSlider = Make("TimeScalePanel", play, active: false);
        gm.timeSlider = Make("TimeScale", gm.timeScaleSlider.transform).AddComponent<Slider>();
        // The slider starts at 1 to match the text "Time scale: 1.00". The listener is added after
        // the value is set, so building the slider does not call SetTimeScale.
        gm.timeSlider.value = 1;
        gm.timeSlider.onValueChanged.AddListener(gm.SetTimeScale);
        gm.timeText = MakeText("TimeText", gm.timeScaleSlider.transform, "Time scale: 1.00");
        MakeButton("ResetTimeScale", gm.timeScaleSlider.transform, gm.ResetTimeScale);

        MakeButton("Unpause", windows["PauseMenu"], gm.Unpause);
        MakeButton("Restart", windows["PauseMenu"], gm.Restart);
        MakeButton("Menu", windows["PauseMenu"], gm.GotoMenu);
        z_SceneLoader loader = windows["CompleteMenu"].gameObject.AddComponent<z_SceneLoader>();
        // The Play button on the complete menu asks the loader to load "Game".
        gm.restartButton = MakeButton("Play", windows["CompleteMenu"], () => loader.LoadScene("Game")).gameObject;

        Transform rate = windows["Rate"];
        for (int i = 1; i <= 5; i++)
        {
            // Each lambda needs its own copy of the loop counter. Without the copy, all five
            // lambdas would share i, and every star would call SetRating(6), the value i holds
            // once the loop ends.
            int stars = i;
            MakeButton("Star" + i, rate, () => gm.SetRating(stars));
        }
        MakeButton("RateClose", rate, gm.RateStop);
        // All four rate texts start hidden.
        gm.rateTitleEN = MakeText("RateTitleEN", rate, "Do you like the game?", false).gameObject;
        gm.rateDescriptionEN = MakeText("RateDescriptionEN", rate, "Rate it in the store.", false).gameObject;
        gm.rateTitleRU = MakeText("RateTitleRU", rate, "Вам нравится игра?", false).gameObject;
        gm.rateDescriptionRU = MakeText("RateDescriptionRU", rate, "Оцените её в магазине.", false).gameObject;

        // The message box is made directly under the canvas, and its two buttons call the box's
        // own btnOk and btnBack.
        MessageBox box = Make("MessageBox", canvas).AddComponent<MessageBox>();
        MakeButton("MessageOk", box.transform, box.btnOk);
        MakeButton("MessageBack", box.transform, box.btnBack);

        // Three lanes of nine waypoints from the blue castle to the red one; red walks them
        // reversed.
        var lanes = new List<Transform>[3];
        for (int lane = 0; lane < 3; lane++)
        {
            // Point k of lane n sits at x = -10 + 2.5k and z = 4 - 4n. Point 0 is at x -10 and
            // point 8 at x 10, and the lanes lie at z 4, 0 and -4. ToList runs the query within
            // the iteration, so each lane's points use that iteration's value of lane.
            lanes[lane] = Enumerable.Range(0, 9).Select(k => Make($"Lane{lane}Point{k}", null, -10 + 2.5f * k, 4 - 4 * lane).transform).ToList();
        }
        gm.topLine = lanes[0];
        gm.middleLine = lanes[1];
        gm.bottomLine = lanes[2];
        // Enumerable.Reverse returns a new sequence. List.Reverse would instead reverse in place
        // the very lists just stored in topLine, middleLine and bottomLine.
        gm.topLineReversed = Enumerable.Reverse(lanes[0]).ToList();
        gm.middleLineReversed = Enumerable.Reverse(lanes[1]).ToList();
        gm.bottomLineReversed = Enumerable.Reverse(lanes[2]).ToList();

        // The unit prefab is built here because each castle stores it as unitPrefab inside the
        // loop below.
        GameObject unit = BuildUnit(damaged, plain);

        gm.blackScreen = MakeSprite("BlackScreen", null, plain, false);
        gm.blackScreen.color = new Color(0, 0, 0, 0.8f);
        gm.blueVictoryObject = Make("BlueVictory", null, active: false);
        gm.redVictoryObject = Make("RedVictory", null, active: false);
        gm.blueExplosion = MakeSprite("BlueExplosion", null, plain).gameObject.AsPrefab();
        gm.redExplosion = MakeSprite("RedExplosion", null, plain).gameObject.AsPrefab();

        gm.castles = new z_Castle[2];
        gm.controlAnchors = new GameObject[2];
        gm.rectFollows = new z_RectFollowWorld[2];
        foreach (Team team in new[] { Team.Blue, Team.Red })
        {
            // t indexes the three per-team arrays by the team's integer value.
            int t = (int)team;
            // side is -1 for blue and +1 for red, which mirrors every x below. For blue, the
            // castle sits at -12, its damage boxes at -11, its lane pickers and main tower at -9,
            // its lane zones at -6 and its outer tower at -5.
            float side = team == Team.Blue ? -1 : 1;
            GameObject castleObject = Make(team + "Castle", null, 12 * side);
            z_Castle castle = gm.castles[t] = castleObject.AddComponent<z_Castle>();
            castleObject.AddComponent<AudioSource>();
            SortingGroup group = castleObject.AddComponent<SortingGroup>();
            // Each castle's SortingGroup starts disabled and is collected for gm.sortingGroups.
            group.enabled = false;
            sortingGroups.Add(group);
            castle.team = team;
            castle.unitPrefab = unit;
            castle.damagedMaterial = damaged;
            castle.crystalSprites = new[] { MakeSprite(team + "Crystal", castleObject.transform, plain) };
            // Blue spawns at the first point of each lane (x -10), and red spawns at the last (x
            // 10).
            castle.spawns = Enumerable.Range(0, 3).Select(i => (team == Team.Blue ? lanes[i][0] : lanes[i][8])).ToArray();
            castle.lanePickers = Enumerable.Range(0, 3).Select(i => Make($"{team}LanePicker{i}", null, 9 * side, 4 - 4 * i)).ToArray();

            GameObject controls = Make(team + "Controls", canvas);
            gm.controlAnchors[t] = controls;
            z_RectFollowWorld follow = gm.rectFollows[t] = controls.AddComponent<z_RectFollowWorld>();
            follow.target = castleObject.transform;
            // The Up button calls LaneLeft and the Down button calls LaneRight.
            castle.arrowButtons = new[] { MakeButton(team + "Up", controls.transform, castle.LaneLeft), MakeButton(team + "Down", controls.transform, castle.LaneRight) };
            GameObject charge = Make(team + "Charge", controls.transform);
            // NonDrawingGraphic gives the charge button a Graphic that draws nothing, and Show
            // reads that Graphic's raycastTarget.
            charge.AddComponent<NonDrawingGraphic>();
            castle.cooldownButton = charge.AddComponent<Button>();
            // Holding the charge button calls ChargeStart and letting go calls ChargeStop.
            z_MyButton hold = charge.AddComponent<z_MyButton>();
            hold.holdEvent = Event(castle.ChargeStart);
            hold.releaseEvent = Event(castle.ChargeStop);
            castle.cooldownFill = Make(team + "CooldownFill", charge.transform).AddComponent<Image>();
            // Only the blue team's charge transform is handed to the manager.
            if (team == Team.Blue)
            {
                gm.blueChargeTransform = charge.GetComponent<RectTransform>();
            }
            castle.chargeBar = Make(team + "ChargeBar", controls.transform).AddComponent<G51_RadialBar>();
            castle.chargeBar.img_fill = castle.chargeBar.gameObject.AddComponent<Image>();
            // The radial bar calls the castle whenever its value reaches 0 or 1.
            castle.chargeBar.onLeftEdge = Event(castle.LeftEdge);
            castle.chargeBar.onRightEdge = Event(castle.RightEdge);

            // The HP bar is placed under the canvas, not under the controls that follow the
            // castle.
            castle.slider = Make(team + "HpBar", canvas).AddComponent<G51_HpSlider>();
            castle.slider.img_fill = Make(team + "HpFill", castle.slider.transform).AddComponent<Image>();

            for (int i = 0; i < 3; i++)
            {
                // lane is copied for the same reason stars is copied above, so each zone picks its
                // own lane.
                int lane = i;
                z_ColliderButton zone = Make($"{team}Lane{i}", null, 6 * side, 4 - 4 * i).AddComponent<z_ColliderButton>();
                zone.myEvent = Event(() => castle.SetLanePicker(lane));
                // The up event is left empty but not null.
                zone.myEventUp = Event();
            }
            // ToArray makes the three damage boxes right away, during this team's iteration.
            castle.damageBoxes = Enumerable.Range(0, 3).Select(i =>
            {
                GameObject go = Make($"{team}DamageBox{i}", null, 11 * side, 4 - 4 * i);
                z_DamageTransmitter transmitter = go.AddComponent<z_DamageTransmitter>();
                transmitter.castle = castle;
                transmitter.team = team;
                go.AddComponent<CapsuleCollider>().radius = 1;
                return go;
            }).ToArray();

            BuildTower(team + "Tower", team, 5 * side, false, damaged, plain);
            BuildTower(team + "MainTower", team, 9 * side, true, damaged, plain);
        }
        // This runs after the loop, once both castles have added their groups.
        gm.sortingGroups = sortingGroups.ToArray();
        // The explosions appear at the castles, with index 0 holding the castle made for
        // Team.Blue.
        gm.blueExplosionSpawn = gm.castles[0].transform;
        gm.redExplosionSpawn = gm.castles[1].transform;

        BuildDecoration(damaged, plain);
    }

    /// <summary>
    /// Builds one tower at x on the ground plane, with a solid capsule of radius 1 as its body and
    /// a trigger sphere of radius 4.5 around it. A tower has two slots for beams, glows and beam
    /// ends, and every slot starts off.
    /// </summary>
    static void BuildTower(string name, Team team, float x, bool main, Material damaged, Material plain)
    {
        GameObject go = Make(name, null, x);
        z_Tower tower = go.AddComponent<z_Tower>();
        tower.team = team;
        tower.main = main;
        tower.damagedMaterial = damaged;
        tower.collider = go.AddComponent<CapsuleCollider>();
        tower.collider.radius = 1;
        SphereCollider range = go.AddComponent<SphereCollider>();
        range.isTrigger = true;
        range.radius = 4.5f;
        go.AddComponent<NavMeshObstacle>();
        go.AddComponent<Rigidbody>();
        tower.punchSource = go.AddComponent<AudioSource>();
        tower.deathSource = go.AddComponent<AudioSource>();
        // Both skins start inactive because MakeSkin hides its sprite.
        tower.skinBlue = MakeSkin("SkinBlue", go.transform, plain).gameObject;
        tower.skinRed = MakeSkin("SkinRed", go.transform, plain).gameObject;
        tower.lines = new LineRenderer[2];
        tower.crystalGlows = new GameObject[2];
        tower.lineEnds = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            tower.lines[i] = Make("Beam" + i, go.transform).AddComponent<LineRenderer>();
            tower.lines[i].enabled = false;
            tower.crystalGlows[i] = Make("Glow" + i, go.transform, active: false);
            tower.lineEnds[i] = Make("BeamEnd" + i, go.transform, active: false).transform;
        }
    }

    /// <summary>
    /// Builds the one unit template that both castles receive. It has a NavMeshAgent, a body
    /// capsule, a trigger sphere of radius 1.5, three audio clip sets and six skins, and AsPrefab
    /// turns it into a prefab at the end.
    /// </summary>
    static GameObject BuildUnit(Material damaged, Material plain)
    {
        GameObject go = Make("Unit", null);
        z_Unit unit = go.AddComponent<z_Unit>();
        go.AddComponent<NavMeshAgent>();
        unit.collider = go.AddComponent<CapsuleCollider>();
        SphereCollider range = go.AddComponent<SphereCollider>();
        range.isTrigger = true;
        range.radius = 1.5f;
        go.AddComponent<Rigidbody>();
        unit.punchSource = go.AddComponent<AudioSource>();
        unit.deathSource = go.AddComponent<AudioSource>();
        unit.punchClips = Enumerable.Range(1, 3).Select(i => new AudioClip { name = "Punch" + i }).ToArray();
        unit.deathClips = Enumerable.Range(1, 2).Select(i => new AudioClip { name = "Death" + i }).ToArray();
        unit.spawnClips = Enumerable.Range(1, 3).Select(i => new AudioClip { name = "Spawn" + i }).ToArray();
        unit.damagedMaterial = damaged;

        // Each skin's Attack clip calls Attack halfway through, which z_AninmationTransmitter
        // hands to the unit.
        var attack = new AnimationClip { name = "Attack", length = 1, events = new[] { new AnimationEvent { time = 0.5f, functionName = "Attack" } } };
        var skins = new Dictionary<string, GameObject>();
        foreach (string skin in new[] { "blueOne", "blueTwo", "blueThree", "redOne", "redTwo", "redThree" })
        {
            // Each skin starts inactive and shares the one Attack clip. The SortingGroup added
            // next is the one G51_SortByAxes looks up in its Awake.
            GameObject s = skins[skin] = MakeSkin(skin, go.transform, plain, attack).gameObject;
            s.AddComponent<SortingGroup>();
            s.AddComponent<G51_SortByAxes>();
            s.AddComponent<z_AninmationTransmitter>();
        }
        (unit.blueOne, unit.blueTwo, unit.blueThree) = (skins["blueOne"], skins["blueTwo"], skins["blueThree"]);
        (unit.redOne, unit.redTwo, unit.redThree) = (skins["redOne"], skins["redTwo"], skins["redThree"]);
        unit.flyingTextBlue = BuildFlyingText("FlyingTextBlue");
        unit.flyingTextRed = BuildFlyingText("FlyingTextRed");
        return go.AsPrefab();
    }

    static z_FlyingText BuildFlyingText(string name)
    {
        // The flying text starts with a Text component and becomes a prefab before z_FlyingText is
        // added to it.
        GameObject go = new GameObject(name, typeof(RectTransform), typeof(Text)).AsPrefab();
        z_FlyingText text = go.AddComponent<z_FlyingText>();
        text.speed = 60;
        return text;
    }

    /// <summary>
    /// Adds the background and scenery objects, the test sprite, two colour markers and a digit
    /// font importer.
    /// </summary>
    static void BuildDecoration(Material damaged, Material plain)
    {
        z_SinMovement background = Make("Background", null).AddComponent<z_SinMovement>();
        background.hoverSpeed = 1;
        background.hoverAmplitude = 0.2f;
        background.timeOffset = 0.5f;
        background.layers = Enumerable.Range(0, 3).Select(i => MakeSprite("Layer" + i, background.transform, plain).transform).ToArray();
        // Each background layer has its own offset: 0, 0.3 and 0.6.
        background.timeOffsets = new[] { 0f, 0.3f, 0.6f };

        // The curve rises from 0 to 1 at the halfway point and falls back to 0 at 1. The same
        // curve drives X, Y and rotation on both props.
        var wave = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        for (int i = 0; i < 2; i++)
        {
            G51_ObjectsAnimator prop = MakeSprite("Prop" + i, null, plain).gameObject.AddComponent<G51_ObjectsAnimator>();
            // The props sit at x -3 and 3, at height 6.
            prop.transform.localPosition = new Vector3(-3 + 6 * i, 6, 0);
            prop.setDefaultValues = true;
            prop.offsets = new G51_ObjectsAnimator.Vector3Container();
            prop.animX = new G51_ObjectsAnimator.Animset { curve = wave };
            prop.animY = new G51_ObjectsAnimator.Animset { curve = wave };
            prop.animR = new G51_ObjectsAnimator.Animset { curve = wave };
        }

        z_Test test = Make("TestSprite", null).AddComponent<z_Test>();
        test.renderer = test.gameObject.AddComponent<SpriteRenderer>();
        test.renderer.material = plain;
        test.damagedMaterial = damaged;

        for (int i = 0; i < 2; i++)
        {
            z_ColoredTransform marker = Make("Marker" + i, null, 4 * i, -7).AddComponent<z_ColoredTransform>();
            // The green channel follows i, so marker 0 is red (1, 0, 0) and marker 1 is yellow (1,
            // 1, 0).
            marker.clr = new Color(1, i, 0, 1);
        }

        FontImporter importer = Make("FontImporter", null).AddComponent<FontImporter>();
        importer.text = "0123456789";
        importer.charMaxHeight = 32;
        importer.pixelYoffset = 4;
        importer.pixelPerUnit = 16;
        // The 320 by 32 atlas holds ten cells, each 32 pixels wide.
        var atlas = new Texture2D(320, 32);
        // Sprite i takes x from 32i to 32i + 30 at full height, with its pivot at the centre. For
        // example, sprite 3, the fourth character of text, covers x 96 to 126.
        importer.sprites = Enumerable.Range(0, 10).Select(i => Sprite.Create(atlas, new Rect(32 * i, 0, 30, 32), new Vector2(0.5f, 0.5f))).ToList();
        importer.font = new Font { name = "Digits" };
    }
}
