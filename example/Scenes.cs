/*
 * Builds the objects of six scenes in code. Each scene is a method registered with EngineHost and
 * run when that scene loads. Helpers create objects, add components and assign their fields by
 * name through Inspector, so every field name must match the script's member or Set throws.
 * Placeholder assets are cached by name across scenes, so repeated lookups return one instance and
 * Commands can find them. Shared builds the objects every scene needs, and each scene method then
 * wires its components' UnityEvents to one another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Builds each scene's objects in code, as Unity would load them from its scene files: tags,
    /// children, components, the inspector's field values and event listeners. Sprites and clips
    /// are blank placeholders named as the scripts and the story look them up.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Keyed by name alone: the first asset made under a name keeps it, and a later request for
        /// another type under that name fails the cast in Asset&lt;T&gt;.
        /// </summary>
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// Registers the scenes in build order, loads the first and runs its first frame.
        /// </summary>
        public static void Start()
        {
            // The host and the cache are both reset, so a restart builds fresh objects and fresh
            // assets.
            EngineHost.Reset();
            assets.Clear();
            // The registration order is the build order, so index 0 passed to LoadScene is Title.
            EngineHost.RegisterScene("Title", Title);
            EngineHost.RegisterScene("Overworld", Overworld);
            EngineHost.RegisterScene("Pano", Pano);
            EngineHost.RegisterScene("SlidePuzzle", SlidePuzzle);
            EngineHost.RegisterScene("Padlock", Padlock);
            EngineHost.RegisterScene("Interior", Interior);
            EngineHost.LoadScene(0);
            // One frame runs before Main's loop reads the first line.
            EngineHost.Frame();
        }

        public static object Asset(string name, Type type)
        {
            // Unknown names and wrong types both give null, which Commands.Convert turns into an
            // ArgumentException.
            return assets.TryGetValue(name, out Object asset) && type.IsInstanceOfType(asset) ? asset : null;
        }

        private static T Asset<T>(string name, Func<T> make) where T : Object
        {
            // The asset is made on first request, named after its key and cached; later calls skip
            // make entirely.
            if (!assets.TryGetValue(name, out Object asset))
            {
                asset = make();
                asset.name = name;
                assets[name] = asset;
            }
            return (T)asset;
        }

        private static string Data(string file)
        {
            // Files are read from the application's base directory, not from the working
            // directory.
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file));
        }

        private static Sprite Sprite(string name) => Asset(name, () => new Sprite());
        /// <summary>
        /// 22050 samples in one channel at 44100 Hz give half a second of silence.
        /// </summary>
        private static AudioClip Clip(string name) => Asset(name, () => AudioClip.Create(name, 22050, 1, 44100, false));
        private static Material Material(string name) => Asset(name, () => new Material());
        private static AudioMixer Mixer => Asset("AudioMixer", () => new AudioMixer());
        /// <summary>
        /// The story file is read only the first time Story is asked for.
        /// </summary>
        private static TextAsset Story => Asset("Story", () => new TextAsset(Data("Story.ink")));
        private static List<T> ListOf<T>(params T[] items) => new List<T>(items);

        private static GameObject Obj(string name, Vector3 position, params Type[] types)
        {
            var go = new GameObject(name, types);
            go.transform.position = position;
            return go;
        }

        private static GameObject Child(GameObject parent, string name, params Type[] types)
        {
            var go = new GameObject(name, types);
            // worldPositionStays false keeps the child's local transform, and a null parent leaves
            // the object at the root, as the canvas is built.
            go.transform.SetParent(parent?.transform, false);
            return go;
        }

        private static GameObject UI(string name, GameObject parent, params Type[] types)
        {
            // RectTransform is appended so every UI element gets one in place of a plain
            // Transform.
            return Child(parent, name, types.Append(typeof(RectTransform)).ToArray());
        }

        private static T Add<T>(GameObject go, params (string name, object value)[] fields) where T : Component
        {
            // A component already on the object, for example one from Obj's type list, is reused
            // and not duplicated; the fields are set in the order given.
            T component = go.GetComponent<T>() ?? go.AddComponent<T>();
            foreach (var (name, value) in fields)
            {
                Inspector.Set(component, name, value);
            }
            return component;
        }

        private static Image Image(string name, GameObject parent, string sprite)
        {
            // A null sprite name leaves the image blank, as the fade image is.
            return Add<Image>(UI(name, parent), ("sprite", sprite == null ? null : Sprite(sprite)));
        }

        private static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
        {
            return Add<TextMeshProUGUI>(UI(name, parent), ("text", text));
        }

        private static Button Button(string name, GameObject parent, string label)
        {
            Button button = Add<Button>(UI(name, parent));
            // The button's image sits on the button's own object, and its label is a child named
            // after it plus "Label".
            Add<Image>(button.gameObject, ("sprite", Sprite("button")));
            Text(name + "Label", button.gameObject, label);
            return button;
        }

        private static GameObject Camera(string name, Vector3 position, params Type[] types)
        {
            GameObject cam = Obj(name, position, types.Append(typeof(Camera)).ToArray());
            // The MainCamera tag is what Unity's Camera.main looks for.
            cam.tag = "MainCamera";
            return cam;
        }

        /// <summary>
        /// The one input actions asset of the project, which every scene's PlayerInput uses, as
        /// Unity's does for a single player.
        /// </summary>
        private static void Controls(GameObject owner)
        {
            // The actions are parsed once under "Controls" and the same asset goes to every
            // PlayerInput in every scene.
            Add<PlayerInput>(owner, ("actions", Asset("Controls", () => InputActionAsset.FromJson(Data("Controls.inputactions")))));
        }

        private static SpriteRenderer Notification(GameObject owner)
        {
            GameObject note = Child(owner, owner.name + "Notification", typeof(SpriteRenderer));
            // The prompt sits one unit above its owner in the owner's local space.
            note.transform.localPosition = new Vector3(0f, 1f, 0f);
            return Add<SpriteRenderer>(note, ("sprite", Sprite("interact_prompt")));
        }

        /// <summary>
        /// A box of its own that Textbox2D types into.
        /// </summary>
        private static GameObject SmallBox(string name, GameObject canvas)
        {
            GameObject box = UI(name, canvas);
            // The text is a child of the box and is handed to Textbox2D as its text field.
            Add<Textbox2D>(box, ("text", Text(name + "Text", box)));
            return box;
        }

        /// <summary>
        /// The objects every scene shares; playable scenes also get the pause menu. Returns the
        /// canvas.
        /// </summary>
        private static GameObject Shared(bool playable, bool unpauseEnableMouse = true)
        {
            // Every scene gets its own copies of these objects, because each scene method calls
            // Shared.
            Obj("EventSystem", Vector3.zero, typeof(EventSystem));
            Add<DataPersistenceManager>(Obj("DataPersistenceManager", Vector3.zero), ("fileName", "save.json"));
            Add<GameState>(Obj("GameState", Vector3.zero), ("audioManager", Mixer));
            GameObject inventory = Obj("Inventory", Vector3.zero);
            // The inventory's items are two of its own children, Key and Photo.
            Add<Inventory>(inventory, ("Items", new[] { Child(inventory, "Key"), Child(inventory, "Photo") }));
            Add<TextLog>(Obj("TextLog", Vector3.zero));
            Add<InkManager>(Obj("InkManager", Vector3.zero), ("inkJsonAsset", Story));
            GameObject canvas = UI("Canvas", null);
            // The fade image has no sprite and sits on the same canvas as the rest of the scene's
            // UI.
            Add<SceneEvents>(Obj("SceneEvents", Vector3.zero), ("fadeImage", Image("Fade", canvas, null)));
            if (playable)
            {
                GameObject panel = UI("PausePanel", canvas);
                GameObject pause = Obj("GamePauseManager", Vector3.zero, typeof(AudioSource));
                // The pause panel holds Resume and Return buttons. Interior passes false for
                // unpauseEnableMouse and every other playable scene keeps true.
                Add<GamePauseManager>(pause, ("settingsMenuPanel", panel), ("unpauseEnableMouse", unpauseEnableMouse),
                    ("resumeButton", Button("Resume", panel, "Resume")), ("settingsReturnButton", Button("SettingsReturn", panel, "Return")),
                    ("menuSFX", pause.GetComponent<AudioSource>()));
            }
            return canvas;
        }

        /// <summary>
        /// The sliding dialogue box on the object that owns the PlayerInput.
        /// </summary>
        private static void Textbox(GameObject owner, GameObject canvas)
        {
            GameObject box = UI("DialogueBox", canvas);
            // The dialogue box and the portrait start inactive.
            box.SetActive(false);
            GameObject portrait = Image("Portrait", canvas, null).gameObject;
            portrait.SetActive(false);
            GameObject choices = UI("Choices", canvas);
            // Two choice buttons, each with a text child.
            var buttons = new[] { UI("Choice0", choices, typeof(Button)), UI("Choice1", choices, typeof(Button)) };
            foreach (GameObject b in buttons)
            {
                Text(b.name + "Text", b);
            }
            // The owner's AudioSource is reused when it has one, as the Overworld player does;
            // otherwise one is added, as for the Interior player.
            Add<TextboxSlide2D>(owner, ("textBox", box), ("text", Text("DialogueText", box)), ("fadeBG", Add<Image>(UI("DialogueFade", canvas), ("enabled", false))),
                ("choices", buttons), ("portrait", portrait), ("portraits", ListOf(Sprite("mira_neutral"), Sprite("mira_happy"), Sprite("guard"))),
                ("dialogueSounds", ListOf(Clip("blip"), Clip("chime"))), ("dialogueSFXsource", owner.GetComponent<AudioSource>() ?? owner.AddComponent<AudioSource>()),
                ("lineSFX", Clip("SFX_Dialogue_Line")));
        }

        /// <summary>
        /// The slide-in menu with three tabs: the transcript, the profiles and the settings.
        /// </summary>
        private static void Menu(GameObject owner, GameObject canvas)
        {
            GameObject box = UI("MenuBox", canvas);
            // The previews sit on the canvas, while the tab highlights and panels sit inside the
            // box; entries with the same index belong together.
            var previews = Enumerable.Range(0, 3).Select(i => Image("TabPreview" + i, canvas, "tab_preview").gameObject).ToList();
            var tabs = Enumerable.Range(0, 3).Select(i => Image("TabButton" + i, box, "tab_highlight").gameObject).ToList();
            var panels = Enumerable.Range(0, 3).Select(i => UI("TabPanel" + i, box)).ToList();
            Button(panels[0].name + "Button", panels[0], "Transcript");
            // Panel 0 holds the transcript with its ScrollRect, panel 1 the profiles and panel 2
            // the settings.
            GameObject transcript = UI("Transcript", panels[0], typeof(ScrollRect));
            var profileButtons = Enumerable.Range(0, 2).Select(i => Button("ProfileButton" + i, panels[1], "Profile " + i).gameObject).ToList();
            var profilePanels = Enumerable.Range(0, 2).Select(i => UI("ProfilePanel" + i, panels[1])).ToList();
            foreach (GameObject profile in profilePanels)
            {
                Button(profile.name + "Back", profile, "Back");
                // Each profile panel starts hidden and carries its own Back button.
                profile.SetActive(false);
            }
            Add<MenuProfiles>(panels[1], ("profileButtons", profileButtons), ("profilePanels", profilePanels));
            Button(panels[2].name + "Button", panels[2], "Settings");
            // The box is hidden only after all its contents are built.
            box.SetActive(false);
            Add<MenuSlide2D>(owner, ("menuBox", box), ("fadeBG", Add<Image>(UI("MenuFade", canvas), ("enabled", false))), ("tabPreviewButtons", previews),
                ("tabButtons", tabs), ("tabPanels", panels), ("transcriptScrollRect", transcript.GetComponent<ScrollRect>()),
                ("transcriptText", Text("TranscriptText", transcript)));
        }

        private static void Title()
        {
            Camera("MainCamera", Vector3.zero);
            // Title is not playable, so it gets no pause menu.
            GameObject canvas = Shared(false);
            GameObject menu = Obj("TitleMenu", Vector3.zero, typeof(AudioSource));
            VolumeProfile profile = Asset("PostProcessing", () => new VolumeProfile());
            // The profile is cached across loads of Title, so the effect is added only once; it
            // starts inactive.
            if (!profile.TryGet(out ChromaticAberration _))
            {
                profile.Add<ChromaticAberration>().active = false;
            }
            Add<TitleSettingsMenu>(menu, ("audioManager", Mixer), ("masterVolume", Add<Slider>(UI("MasterVolume", canvas))),
                ("soundVolume", Add<Slider>(UI("SoundVolume", canvas))), ("musicVolume", Add<Slider>(UI("MusicVolume", canvas))),
                ("menuSFX", menu.GetComponent<AudioSource>()), ("clipList", ListOf(Clip("SFX_Menu_Interact_Click_3"), Clip("SFX_Menu_Back"))),
                ("newGameButton", Button("NewGame", canvas, "New Game")), ("settingsReturnButton", Button("SettingsReturn", canvas, "Return")),
                ("creditsButton", Button("Credits", canvas, "Credits")), ("ppColor", Button("ChromaticAberration", canvas, "Chromatic Aberration")),
                ("ppVolume", profile));
            Button("LoadGame", canvas, "Load Game");
            Add<DropdownSample>(Obj("Dropdowns", Vector3.zero), ("text", Text("DropdownResult", canvas)),
                ("dropdownWithoutPlaceholder", Add<TMP_Dropdown>(UI("Dropdown", canvas))),
                ("dropdownWithPlaceholder", Add<TMP_Dropdown>(UI("DropdownWithPlaceholder", canvas), ("value", -1))));
            Add<QuitGameOnKeypress>(Obj("QuitOnKey", Vector3.zero));
        }

        private static void Overworld()
        {
            Camera("MainCamera", new Vector3(0f, 0f, -10f));
            GameObject canvas = Shared(true);
            GameObject player = Obj("Player", Vector3.zero, typeof(Rigidbody2D), typeof(Animator), typeof(Collider2D), typeof(AudioSource));
            // The Player tag lets Commands' enter and exit commands find this object.
            player.tag = "Player";
            Controls(player);
            Add<Player2D>(player, ("movementSpeed", 2f), ("playerSoundSource", player.GetComponent<AudioSource>()),
                ("footstepSounds", ListOf(Clip("SFX_Footstep_1"), Clip("SFX_Footstep_2"))));
            Textbox(player, canvas);
            Menu(player, canvas);

            // Interactables lie along the x axis: narrative at -3, Mira at 3, the sign at 6 and
            // the door at 9.
            GameObject narrative = Obj("Narrative", new Vector3(-3f, 0f, 0f), typeof(Collider2D));
            Add<Narrative2D>(narrative, ("knotStrings", ListOf("overworld_intro")), ("knotEnd", "narrative_end"));
            GameObject npc = Obj("Mira", new Vector3(3f, 0f, 0f), typeof(Collider2D), typeof(SpriteRenderer));
            Add<SpriteRenderer>(npc, ("sprite", Sprite("mira")));
            Add<NPC2D>(npc, ("knotStrings", ListOf("npc_greeting", "npc_later")), ("knotEnd", "npc_end"), ("interactNotification", Notification(npc)));
            GameObject sign = Obj("Sign", new Vector3(6f, 0f, 0f), typeof(Collider2D));
            Add<Interactable2D>(sign, ("interactNotification", Notification(sign)), ("textBox", SmallBox("SignBox", canvas)), ("knotString", "sign"));

            GameObject door = Obj("Door", new Vector3(9f, 0f, 0f), typeof(Collider2D));
            GameObject sweep = Obj("Transition", new Vector3(10f, 0f, 0f), typeof(SpriteRenderer));
            Add<SpriteRenderer>(sweep, ("sprite", Sprite("transition")));
            OverworldTransition2D transition = Add<OverworldTransition2D>(door, ("interactNotification", Notification(door)),
                ("NewPosition", Obj("DoorExit", new Vector3(20f, 0f, 0f)).transform), ("TransitionObject", sweep));
            ((UnityEngine.Events.UnityEvent)Inspector.Get(transition, "OnInteract")).AddListener(transition.ActivateTransition);
        }

        /// <summary>
        /// The panoramic room: the camera holds the controller, the clickable objects stand in
        /// front of it, the cybereye clues lie hidden around them, and the exit is a button.
        /// </summary>
        private static void Pano()
        {
            GameObject cam = Camera("MainCamera", Vector3.zero, typeof(AudioSource));
            GameObject canvas = Shared(true);
            GameObject cursor = Image("Cursor", canvas, "cursor").gameObject;
            cursor.transform.position = new Vector3(960f, 540f, 0f);
            Controls(cam);
            // The camera's limits run from -60 to 60 horizontally and from -30 to 30 vertically.
            Add<PanoController>(cam, ("limitLeft", -60f), ("limitRight", 60f), ("limitUp", -30f), ("limitDown", 30f), ("cameraSpeed", 1f),
                ("clickSound", Clip("SFX_Click")), ("vCursor", Add<PanoVirtualCursor>(cursor)));

            // Two interactions unlock the exit: the painting's dialogue and the cybereye's clues
            // each report one, and the ticket reports none.
            InteractionCounter counter = Add<InteractionCounter>(Obj("InteractionCounter", Vector3.zero), ("RequiredInteractions", 2));
            GameObject exit = Button("Exit", canvas, "Exit").gameObject;
            Add<PanoExitManager>(exit, ("DestinationScene", "SlidePuzzle"));
            exit.SetActive(false);
            counter.OnInteractionsComplete.AddListener(() => exit.SetActive(true));

            GameObject painting = Obj("Painting", new Vector3(0f, 0f, 10f), typeof(Collider));
            // The Collider added by Obj is reused and sized 2 by 2 by 0.2.
            Add<Collider>(painting, ("size", new Vector3(2f, 2f, 0.2f)));
            PanoDialogueInteractable dialogue = Add<PanoDialogueInteractable>(painting, ("textBox", SmallBox("PaintingBox", canvas)),
                ("knotStrings", ListOf("painting_first", "painting_again")), ("knotEnd", "painting_again"));
            dialogue.OnComplete.AddListener(() => counter.InteractionComplete(painting));
            Add<PanoItemInteractable>(Obj("Ticket", new Vector3(4f, -2f, 10f), typeof(Collider)));

            GameObject eye = Obj("Cybereye", Vector3.zero, typeof(AudioSource));
            CybereyeInvestigation investigation = Add<CybereyeInvestigation>(eye, ("hoverSound", Clip("SFX_Cybereye_Hum")));
            // Each tuple holds a clue's name, position and story knot.
            var clues = new[] { ("ClueOne", new Vector3(-4f, 3f, 10f), "clue_one"), ("ClueTwo", new Vector3(4f, 3f, 10f), "clue_two") }.Select(c =>
            {
                GameObject clue = Obj(c.Item1, c.Item2, typeof(Collider2D));
                Add<SpriteRenderer>(clue, ("sprite", Sprite("clue")));
                return Add<CybereyeItem>(clue, ("investigation", investigation), ("textBox", SmallBox(c.Item1 + "Box", canvas)), ("knotStrings", ListOf(c.Item3)));
            }).ToList();
            // The item list is assigned after the items exist, because each item already refers
            // back to investigation.
            Inspector.Set(investigation, "items", clues);
            investigation.AllItemsFound.AddListener(() => counter.InteractionComplete(eye));

            Add<ReticleControllerPano>(Obj("ReticleController", Vector3.zero), ("reticle", Image("Reticle", canvas, "reticle_default").gameObject),
                ("defaultReticle", Sprite("reticle_default")), ("highlightDefaultReticle", Sprite("reticle_highlight")),
                ("cybereyeReticle", Sprite("reticle_cybereye")), ("highlightCybereyeReticle", Sprite("reticle_cybereye_highlight")),
                ("virtualCursor", cursor.GetComponent<PanoVirtualCursor>()));
        }

        private static GameObject TilePrefab(string name, string sprite)
        {
            // The tile image is built at the root and then handed to EngineHost.Prefab.
            GameObject tile = Image(name, null, sprite).gameObject;
            return EngineHost.Prefab(tile);
        }

        /// <summary>
        /// A 4 by 4 board: two Tier1 tiles merge into the goal at the right end of the top row, and
        /// a Tier2 tile stops against the obstacle onto its goal.
        /// </summary>
        private static void SlidePuzzle()
        {
            GameObject cam = Camera("MainCamera", Vector3.zero, typeof(AudioSource));
            GameObject canvas = Shared(true);
            Controls(cam);
            GameObject cursor = UI("Cursor", canvas);
            Add<PanoController>(cam, ("clickSound", Clip("SFX_Click")), ("vCursor", Add<PanoVirtualCursor>(cursor)));
            GameObject upper = UI("UpperBoard", canvas);
            GameObject lower = UI("LowerBoard", canvas);
            // Both boards are 400 by 400.
            Add<RectTransform>(upper, ("sizeDelta", new Vector2(400f, 400f)));
            Add<RectTransform>(lower, ("sizeDelta", new Vector2(400f, 400f)));
            string[] tiers = { "Tier1", "Tier2", "Tier3", "Tier4" };
            // Tile and goal prefab lists follow the tiers array order, Tier1 to Tier4.
            SlidePuzzleGrid grid = Add<SlidePuzzleGrid>(Obj("SlidePuzzle", Vector3.zero), ("numRows", 4), ("numColumns", 4),
                ("tilePrefabs", tiers.Select(t => TilePrefab("Tile" + t, "tile_" + t)).ToList()),
                ("goalPrefabs", tiers.Select(t => TilePrefab("Goal" + t, "goal_" + t)).ToList()),
                ("obstaclePrefab", TilePrefab("Obstacle", "obstacle")), ("blankPrefab", TilePrefab("Blank", "blank")),
                ("canvas", UI("TileCanvas", canvas)), ("upperBoard", upper), ("lowerCanvas", UI("LowerCanvas", canvas)), ("lowerBoard", lower));
            // Tier1 tiles start at (0,0) and (2,0) in the top row, and a Tier2 tile starts at
            // (0,2).
            grid.tileInitializationList = ListOf(
                new SlidePuzzleGrid.SlideTile { x = 0, y = 0, tile = SlideGridObject.Tile.Tier1 },
                new SlidePuzzleGrid.SlideTile { x = 2, y = 0, tile = SlideGridObject.Tile.Tier1 },
                new SlidePuzzleGrid.SlideTile { x = 0, y = 2, tile = SlideGridObject.Tile.Tier2 });
            // Both goals are Tier2: merged Tier1 tiles must end at (3,0), and the Tier2 tile,
            // sliding right from (0,2), stops against the obstacle at (2,2) onto (1,2).
            grid.goalLocations = ListOf(
                new SlidePuzzleGrid.GoalObjects { x = 3, y = 0, tier = SlideGridObject.Tile.Tier2 },
                new SlidePuzzleGrid.GoalObjects { x = 1, y = 2, tier = SlideGridObject.Tile.Tier2 });
            grid.obstacleLocations = ListOf(new SlidePuzzleGrid.Obstacles { x = 2, y = 2 });
            // Shared made one SceneEvents for this scene, and index 0 takes the first one found.
            SceneEvents events = Object.FindObjectsByType<SceneEvents>(FindObjectsSortMode.None)[0];
            grid.OnComplete.AddListener(() => events.FadeInImageAndLoadScene("Padlock"));
        }

        /// <summary>
        /// Three wheels reading 1, 1, 0: picking the first wheel and turning it down opens the lock.
        /// </summary>
        private static void Padlock()
        {
            GameObject cam = Camera("MainCamera", new Vector3(0f, 0f, -5f));
            Add<TempPadlockCam>(cam);
            Obj("CloseUp", new Vector3(0f, 0f, -2f));
            Controls(Obj("Controls", Vector3.zero));
            Shared(true);
            // The wheels start at 1, 1 and 0 and stand at x = -1, 0 and 1.
            int[] start = { 1, 1, 0 };
            var wheels = Enumerable.Range(0, 3).Select(i =>
            {
                GameObject wheel = Obj("Wheel" + i, new Vector3(i - 1f, 0f, 0f), typeof(Renderer));
                Add<Renderer>(wheel, ("material", Material("Default")));
                return Add<PadlockWheel>(wheel, ("WheelNumber", i), ("CurrentRotation", start[i]));
            }).ToList();
            // Inside Scenes the name Padlock means this method, so global:: is needed to reach the
            // Padlock type.
            global::Padlock padlock = Add<global::Padlock>(Obj("Padlock", Vector3.zero), ("Highlighted", Material("Highlighted")),
                ("DefaultMaterial", Material("Default")), ("padlockWheels", wheels));
            SceneEvents events = Object.FindObjectsByType<SceneEvents>(FindObjectsSortMode.None)[0];
            // Unlocking fades out to Interior, as completing the puzzle above fades to Padlock.
            padlock.Unlock.AddListener(() => events.FadeInImageAndLoadScene("Interior"));
        }

        /// <summary>
        /// The 3D room: the guard straight ahead, the terminal to the right, the narrative trigger
        /// behind and the exit to the left, which opens once the guard has been talked to.
        /// </summary>
        private static void Interior()
        {
            GameObject player = Obj("Player", Vector3.zero, typeof(Rigidbody), typeof(Collider));
            player.tag = "Player";
            // The camera is a child of the player so it follows it, and it is tagged by hand
            // because the Camera helper is not used.
            GameObject cam = Child(player, "MainCamera", typeof(Camera));
            cam.tag = "MainCamera";
            Add<CameraRotation>(cam);
            Controls(player);
            Add<HorizontalRotation>(player);
            // The movement script gets the player's own Rigidbody.
            Add<Movement3D>(player, ("rb", player.GetComponent<Rigidbody>()), ("speed", 250f));
            Add<Player3D>(player, ("camera", cam.GetComponent<Camera>()));
            Add<PanoController3D>(player);
            Add<Interact3D>(player);
            GameObject canvas = Shared(true, unpauseEnableMouse: false);
            Textbox(player, canvas);
            Menu(player, canvas);

            GameObject exit = Obj("Exit", new Vector3(-5f, 0f, 0f), typeof(Collider));
            TriggerSceneChange change = Add<TriggerSceneChange>(exit);
            change.OnEnter.AddListener(() => change.LoadSpecifiedScene("Title"));
            // The exit starts inactive; the guard's OnEnd activates it, and entering it loads
            // Title.
            exit.SetActive(false);
            GameObject guard = Obj("Guard", new Vector3(0f, 0f, 5f), typeof(Collider));
            // The guard's dialogue knots are listed in the order they are met.
            NPC3D npc = Add<NPC3D>(guard, ("knotStrings", ListOf("guard_first", "guard_second")), ("knotEnd", "guard_end"));
            npc.OnEnd.AddListener(() => exit.SetActive(true));
            Add<Interactable3D>(Obj("Terminal", new Vector3(5f, 0f, 0f), typeof(Collider)), ("textBox", SmallBox("TerminalBox", canvas)),
                ("knotStrings", ListOf("terminal_first", "terminal_again")), ("knotEnd", "terminal_again"));
            Add<Narrative3D>(Obj("Narrative", new Vector3(0f, 0f, -5f), typeof(Collider)), ("knotStrings", ListOf("interior_intro")), ("knotEnd", "narrative_end"));
            Add<ReticleController3D>(Obj("ReticleController", Vector3.zero), ("reticle", Image("Reticle", canvas, "reticle_default").gameObject),
                ("defaultReticle", Sprite("reticle_default")), ("highlightDefaultReticle", Sprite("reticle_highlight")),
                ("cybereyeReticle", Sprite("reticle_cybereye")), ("highlightCybereyeReticle", Sprite("reticle_cybereye_highlight")));
            Add<TestPlayer3D>(Obj("TestViewer", Vector3.zero));
        }
    }
}
