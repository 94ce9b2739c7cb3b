// The host: Unity's part for the game in src/. It builds the scenes and prefabs in code, as the
// scene and prefab files would hold them, runs the frames and takes typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using RTS_Cam;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Ties the console to Engine: the constructor sets Build as the scene builder and loads a scene,
/// Do turns each typed command into input and runs frames, and the Make/Add/Set helpers build
/// objects and wire their fields by reflection, as a scene file would.
/// </summary>
public class Host
{
    /// <summary>
    /// Seconds added per simulated frame, so "wait 1" runs 10 frames.
    /// </summary>
    public const float FrameTime = 0.1f;
    /// <summary>
    /// Set by Application.quitting; it stops both the read loop in Main and the frame loop in Do.
    /// </summary>
    public static bool quit;
    /// <summary>
    /// Kept across scene loads so the prefabs are built only once; Resources.Add appends to its
    /// folder list, so building them again would make LoadAll return each dog and prop twice.
    /// </summary>
    private static Dog firstUnlockedDog;

    /// <summary>
    /// The static constructor runs once, so the quitting handler is subscribed only once however
    /// many Host instances are made.
    /// </summary>
    static Host() => Application.quitting += () => quit = true;

    public Host(int scene)
    {
        // quit is static, so a new Host clears any quit left over from an earlier one.
        quit = false;
        // Must be set before the first frame, because LoadScene only records the pending index and
        // Engine.Frame calls buildScene with it.
        Engine.buildScene = Build;
        SceneManager.LoadScene(scene);
        // This first frame builds the scene and sends Awake, Start and Update before any command
        // is read.
        Engine.Frame(FrameTime);
    }

    public static void Main(string[] args)
    {
        // The first argument is the scene index, 0 (the main menu) when there is none; int.Parse
        // throws on text that is not a number.
        var host = new Host(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while (!quit && (line = Console.ReadLine()) != null) Console.Write(host.Do(line));
    }

    /// <summary>Runs one command and the frames after it; returns what it prints.</summary>
    public string Do(string line)
    {
        // Empty entries are dropped, so repeated spaces don't matter and a blank line yields no
        // words, which reaches case null.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The rest of the words joined by single spaces, so object names may contain spaces.
        var arg = string.Join(" ", words.Skip(1));
        string output = "";
        KeyCode key = KeyCode.None;
        int frames = 1;
        switch (words.FirstOrDefault())
        {
            case "press":
                // A trailing number picks the Nth matching button; "press Quit 2" gives arg "Quit"
                // and n 2.
                int n = 1;
                // It needs more than two words, so "press 45" looks for a button named 45 instead
                // of reading 45 as a count; a failed TryParse sets n to 0, which the else resets
                // to 1.
                if (words.Length > 2 && int.TryParse(words[^1], out n)) arg = string.Join(" ", words.Skip(1).SkipLast(1));
                else n = 1;
                // Buttons are taken in Engine.Objects order, parents before children, and inactive
                // or non-interactable ones are neither pressed nor counted; an n of 0 or less
                // skips none.
                var button = Engine.Objects().Where(g => g.activeInHierarchy && g.name == arg)
                    .Select(g => g.GetComponent<Button>()).Where(b => b != null && b.interactable).Skip(n - 1).FirstOrDefault();
                // Returns before any frame runs, so a failed press does not advance time.
                if (button == null) return $"no button {arg}\n";
                // The listeners run at once, outside a frame; the one frame after the switch then
                // lets scripts react.
                button.onClick.Invoke();
                break;
            case "key":
                // The name must match a KeyCode member exactly; the key reaches only the first
                // frame, so GetKeyDown is true for one frame.
                if (!Enum.TryParse(arg, out key)) return $"no key {arg}\n";
                break;
            case "point":
                var target = Find(arg);
                // With no name, target is null and the pointer leaves whatever it was over.
                if (arg != "" && target == null) return $"nothing called {arg}\n";
                Engine.Point(target);
                break;
            case "click":
                // A click is one frame with the mouse button down; it returns here and skips the
                // loop below, so it never carries a key.
                Engine.Frame(FrameTime, mouseDown: true);
                return "";
            case "wait":
                // Seconds become a rounded frame count: "wait 1.5" gives 15 frames, and "wait
                // 0.04" gives 0.4, which rounds to 0, so no frame runs.
                frames = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / FrameTime);
                break;
            case "show":
                // The text is taken before the command's one frame, so it shows the state left by
                // earlier commands.
                output = Show();
                break;
            case null:
                return "";
            default:
                // Unknown commands return this help text and run no frames.
                return "commands: press NAME [N], key KEY, point [NAME], click, wait SECONDS, show\n";
        }
        // The loop stops early once quit is set, for example by a Quit button pressed during these
        // frames.
        for (int i = 0; i < frames && !quit; i++) Engine.Frame(FrameTime, i == 0 ? key : KeyCode.None);
        return output;
    }

    /// <summary>The active object of that name.</summary>
    public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);

    /// <summary>
    /// One line per active object: two spaces of indent per ancestor, then the name and the
    /// descriptions of its components, two spaces apart; since Objects lists parents before
    /// children, the lines read as a tree.
    /// </summary>
    private static string Show()
    {
        var text = new StringBuilder();
        foreach (var g in Engine.Objects().Where(g => g.activeInHierarchy))
        {
            var depth = 0;
            // Counts ancestors, so a root object gets depth 0 and no indent.
            for (var t = g.transform.parent; t != null; t = t.parent) depth++;
            var states = g.GetComponents<Component>().Select(Describe).Where(s => s != null);
            text.AppendLine(new string(' ', depth * 2) + string.Join("  ", states.Prepend(g.name)));
        }
        return text.ToString();
    }

    /// <summary>
    /// Gives null for components with nothing to print, which Show drops; an AudioSource is listed
    /// only while it is playing.
    /// </summary>
    private static string Describe(Component c) => c switch
    {
        TextMeshProUGUI t => $"text \"{t.text}\"",
        Image i => $"image {i.color} fill {i.fillAmount:0.00}",
        Button b => b.interactable ? "button" : "button (not interactable)",
        Animator a => $"animator {a.state} " + string.Join(" ", a.parameters.Select(p => $"{p.Key}={p.Value:0.00}")),
        Camera => $"camera at {c.transform.position} rotation {c.transform.eulerAngles}",
        PostProcessVolume v => $"profile {v.profile.name}",
        AudioSource s when s.isPlaying => $"playing {s.clip.name} (pitch {s.pitch:0.00})",
        _ => null,
    };

    /// <summary>
    /// Called by Engine with the index of the pending scene: 0 builds the main menu, 2 the demo
    /// scene, and any other index the game.
    /// </summary>
    private static void Build(int scene)
    {
        if (scene == 0)
        {
            var menu = Add<MainMenu>("MainMenu", null);
            MakeButton("Start", menu.transform, menu.StartGame);
            MakeButton("Quit", menu.transform, menu.QuitGame);
        }
        else if (scene == 2)
        {
            var camera = Make("MainCamera", null, typeof(Camera));
            // The tag lets Camera.main find this camera.
            camera.tag = "MainCamera";
            camera.transform.eulerAngles = new Vector3(20, 30, 5);
            var demo = Add<DemoScene>("DemoScene", null);
            // The demo buttons get no listener here, since MakeButton skips a null action.
            demo.btn45 = MakeButton("45", demo.transform, null);
            demo.btn90 = MakeButton("90", demo.transform, null);
        }
        else BuildGame();
    }

    private static void BuildGame()
    {
        // Builds the prefabs only on the first game scene; later loads reuse the cached dog.
        firstUnlockedDog ??= BuildPrefabs();

        var camera = Make("MainCamera", null, typeof(Camera), typeof(RTS_Camera), typeof(TargetSelector));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 15, -15);
        camera.transform.eulerAngles = new Vector3(45, 0, 0);
        // Matches the "Dog" tag MakeDog gives every dog.
        camera.GetComponent<TargetSelector>().targetsTag = "Dog";
        var guiCamera = Make("GUICamera", null, typeof(Camera));
        var volume = Add<PostProcessVolume>("PostProcessVolume", null);
        var defaultProfile = new PostProcessProfile { name = "Default" };
        // The same profile object is passed to GameHandler as pppDefault below, so both refer to
        // one instance.
        volume.profile = defaultProfile;

        var sound = Add<SoundHandler>("SoundHandler", null);
        // A clip's length sets how long an AudioSource playing it reports isPlaying.
        Set(sound, "sfx_button", Clip("button", 0.3f), "dogAudios", new[] { Clip("bark", 1), Clip("woof", 1) });

        var gui = Make("GameGUI", null).transform;
        var game = Add<GameHandler>("GameHandler", null);
        game.borksText = Add<TextMeshProUGUI>("Borks", gui);
        var snootbox = MakeButton("Snootbox", gui, game.OpenSnootBox);
        // The Snootbox button starts hidden.
        snootbox.gameObject.SetActive(false);
        MakeButton("Test", gui, game.Test);

        var reward = Make("RewardScreen", null).transform;
        reward.gameObject.SetActive(false);
        var opened = Make("OpenedChest", reward).transform;
        // Continue hides the reward screen and shows the game GUI again.
        MakeButton("Continue", opened, () => { reward.gameObject.SetActive(false); gui.gameObject.SetActive(true); });
        // Each name must match a field of GameHandler; a misspelled one makes GetField return
        // null, and SetValue then throws.
        Set(game, "firstUnlockedDog", firstUnlockedDog, "snootboxButtonTransform", snootbox.transform,
            "expProgressBar", Add<Image>("ExpBar", gui), "expText", Add<TextMeshProUGUI>("Exp", gui),
            "reward_dog", RewardCard("DogCard", reward), "reward_prop1", RewardCard("PropCard1", reward),
            "reward_prop2", RewardCard("PropCard2", reward), "defaultUI", gui, "rewardUI", reward,
            "rewardUI_closedChest", MakeButton("Chest", reward, game.HandleChestOpening).transform,
            "rewardUI_chest", Add<Animator>("ChestAnimator", reward), "rewardUI_openedChest", opened,
            "openingClip", Clip("opening", 1.5f), "ppVol", volume, "pppDefault", defaultProfile,
            "pppSnootbox", new PostProcessProfile { name = "Snootbox" }, "guiCamera", guiCamera.transform);

        var shop = Add<AdditionsMenuHandler>("AdditionsMenuHandler", null);
        var panel = Make("AdditionsPanel", null).transform;
        // The shop panel starts hidden, so its sample buttons start inactive too.
        panel.gameObject.SetActive(false);
        MakeButton("Close", panel, () => panel.gameObject.SetActive(false));
        Set(shop, "carrier", panel, "sampleDogButton", ShopButton<GUI_DogButton>("DogButton", panel, "dogPortrait", b => b.DogButtonPressed),
            "samplePropButton", ShopButton<GUI_PropButton>("PropButton", panel, "propPortrait", b => b.PropButtonPressed));

        var pause = Add<MenuHandler>("MenuHandler", null);
        var pausePanel = Make("PausePanel", null).transform;
        pausePanel.gameObject.SetActive(false);
        MakeButton("Resume", pausePanel, pause.Resume);
        MakeButton("Quit", pausePanel, pause.Quit);
        Set(pause, "guiTransform", gui, "carrier", pausePanel);

        MakeExhibit("Exhibit1", 0, 3, 3);
        // The second exhibit sits 20 units along x and starts hidden; the Unlock button's
        // enablesTarget points at it.
        var locked = MakeExhibit("Exhibit2", 20, 4, 4);
        locked.gameObject.SetActive(false);
        var unlocker = Make("Unlock", null, typeof(ExhibitUnlocker), typeof(Button));
        // The button's click calls PurchaseExhibit on the ExhibitUnlocker of the same object.
        unlocker.GetComponent<Button>().onClick.AddListener(unlocker.GetComponent<ExhibitUnlocker>().PurchaseExhibit);
        Set(unlocker.GetComponent<ExhibitUnlocker>(), "enablesTarget", locked.transform, "priceText", Add<TextMeshProUGUI>("UnlockPrice", unlocker.transform));
    }

    /// <summary>The Resources folders; returns the first unlocked dog.</summary>
    private static Dog BuildPrefabs()
    {
        // Resources.Add takes each prefab out of the scene roots, so prefabs get no frames and
        // neither press nor show finds them; the Shiba is returned as the first unlocked dog.
        var first = MakeDog("Shiba", Quality.Common, TypeCool.Normal, 2);
        MakeDog("Pug", Quality.Rare, TypeCool.Derp, 3);
        MakeDog("Husky", Quality.Epic, TypeCool.Cool, 4);
        MakeProp("Ball", Quality.Common, TypeCool.Normal, 0.3f);
        MakeProp("Bone", Quality.Rare, TypeCool.Cool, 0.45f);
        MakeProp("Kennel", Quality.Epic, TypeCool.Derp, 0.7f);
        return first;
    }

    private static Dog MakeDog(string name, Quality quality, TypeCool type, float baseHappiness)
    {
        var dog = Add<Dog>(name, null);
        dog.gameObject.tag = "Dog";
        dog.gameObject.AddComponent<Animator>();
        // The NavMeshAgent is moved by Engine in each frame the dog is active.
        dog.gameObject.AddComponent<NavMeshAgent>();
        (dog.dogName, dog.quality, dog.typeCool, dog.baseHappiness, dog.portrait) = (name, quality, type, baseHappiness, new Sprite { name = name });
        // The dog's GUI canvas sits 2 units above it.
        var canvas = Make("DogGUI", dog.transform).transform;
        canvas.localPosition = new Vector3(0, 2, 0);
        var happiness = Make("Happiness", canvas).transform;
        var pet = MakeButton("Pet", canvas, dog.Pet);
        var petAnimation = Make("PetAnimation", canvas);
        var gain = Add<Animator>("BorksGain", canvas);
        // The pet button, pet animation and borks gain start hidden.
        foreach (var hidden in new[] { pet.gameObject, petAnimation, gain.gameObject }) hidden.SetActive(false);
        Set(dog, "happinessImage", Add<Image>("HappinessBar", happiness), "happinessCarrier", happiness, "petButton", pet.transform,
            "petAnimation", petAnimation.transform, "borksGainAnimation", gain, "borksGainText", Add<TextMeshProUGUI>("BorksGainText", gain.transform),
            "directionRotator", Make("Direction", dog.transform).transform, "guiCanvas", canvas);
        // Registered under "Dogs", the folder the game loads dogs from.
        Resources.Add("Dogs", dog.gameObject);
        return dog;
    }

    private static void MakeProp(string name, Quality quality, TypeCool type, float bonus)
    {
        var prop = Add<Prop>(name, null);
        (prop.propName, prop.quality, prop.typeCool, prop.maximumHapinessMultiplierBonus, prop.portrait) = (name, quality, type, bonus, new Sprite { name = name });
        // Registered under "Props", like the dogs above.
        Resources.Add("Props", prop.gameObject);
    }

    private static Exhibit MakeExhibit(string name, float x, int limitDogs, int limitProps)
    {
        var exhibit = Add<Exhibit>(name, null);
        exhibit.gameObject.AddComponent<HighlightHandler>();
        exhibit.gameObject.AddComponent<Animator>();
        exhibit.transform.position = new Vector3(x, 0, 0);
        (exhibit.limitDogs, exhibit.limitProps) = (limitDogs, limitProps);
        var points = Make("SpawnPoints", exhibit.transform).transform;
        // Spawn points are spread along x at 2i - limitProps and z 4: with limitProps 3 they sit
        // at x -3, -1 and 1.
        for (int i = 0; i < limitProps; i++) Make("SpawnPoint", points).transform.localPosition = new Vector3(2 * i - limitProps, 0, 4);
        var floor = Make("Floor", exhibit.transform).transform;
        // The floor is scaled 10 by 10 on x and z.
        floor.localScale = new Vector3(10, 1, 10);
        Set(exhibit, "pointsCarrier", points, "floorTransform", floor,
            "dogsCountText", Add<TextMeshProUGUI>("DogsCount", exhibit.transform), "propsCountText", Add<TextMeshProUGUI>("PropsCount", exhibit.transform));
        MakeButton("Open", exhibit.transform, exhibit.OpenAdditionMenu);
        return exhibit;
    }

    private static T ShopButton<T>(string name, Transform panel, string portraitField, Func<T, UnityAction> pressed) where T : MonoBehaviour
    {
        var script = Add<T>(name, panel);
        var button = script.gameObject.AddComponent<Button>();
        // The listener's target is the script itself, so when this sample button is cloned, the
        // copy's listener is remapped to the cloned script.
        button.onClick.AddListener(pressed(script));
        Set(script, "button", button, portraitField, Add<Image>("Portrait", script.transform), "currencyCost", Add<TextMeshProUGUI>("Price", script.transform),
            "qualityFrame", Add<Image>("QualityFrame", script.transform), "onLocked", Make("Locked", script.transform).transform,
            "onUnlocked", Make("Unlocked", script.transform).transform, "typeCoolTransform", Make("Cool", script.transform).transform,
            "typeDerpTransform", Make("Derp", script.transform).transform, "typeDefaultTransform", Make("Normal", script.transform).transform);
        return script;
    }

    private static GUI_Reward RewardCard(string name, Transform parent)
    {
        var card = Add<GUI_Reward>(name, parent);
        Set(card, "portrait", Add<Image>("Portrait", card.transform), "nameText", Add<TextMeshProUGUI>("Name", card.transform),
            "qualityText", Add<TextMeshProUGUI>("Quality", card.transform), "qualityFrame", Add<Image>("QualityFrame", card.transform),
            "qualityGlow", Add<Image>("QualityGlow", card.transform));
        return card;
    }

    private static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // The GameObject constructor adds the object to the scene roots; SetParent then moves it
        // under the parent.
        var g = new GameObject(name, components);
        // worldPositionStays false keeps the local position at zero, so children start at their
        // parent's position; sibling order follows the order of Make calls, which sets the order
        // press and show use.
        g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Returns the first component of type T on the new object, which is the one just added.
    /// </summary>
    private static T Add<T>(string name, Transform parent) where T : Component => Make(name, parent, typeof(T)).GetComponent<T>();

    private static Button MakeButton(string name, Transform parent, UnityAction click)
    {
        var button = Add<Button>(name, parent);
        if (click != null) button.onClick.AddListener(click);
        return button;
    }

    /// <summary>
    /// Only a name and a length are set.
    /// </summary>
    private static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    /// <summary>Sets serialized fields by name, as a scene file does: name, value, name, value…</summary>
    private static void Set(object target, params object[] pairs)
    {
        // Reads pairs as name, value; an odd count throws at pairs[i + 1], and GetField finds
        // public fields of base classes but not private fields declared there.
        for (int i = 0; i < pairs.Length; i += 2)
            target.GetType().GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, pairs[i + 1]);
    }
}
