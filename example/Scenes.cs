/*
 * Builds the Game and Win scenes in code by registering one builder for each with the scene
 * manager. The scene manager runs the builder inside Engine.Build, so every object and field is
 * set up first and the scripts are woken only afterwards. BuildGame creates the player, camera,
 * background, rail, four pickups, a locked door, the textbox, the bag and the sound controllers,
 * wiring them through their public fields. BuildWin sets up fireworks, a restart on the R key and
 * a restart button. The small helpers make named GameObjects at a position and layer, attach
 * children, and create item data, text, clips and colour schemes.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using TMPro;
using RENDAREL.Controller;
using RENDAREL.Item;
using RENDAREL.Player;
using RENDAREL.ScriptableObject;
using RENDAREL.Sound;
using RENDAREL.UIElement;

// Builds the game's two scenes in code, as the engine would load them from scene files.
public static class Scenes
{
    /// <summary>
    /// The player's masks turn these into single bits: layer 8 gives 1 &lt;&lt; 8 = 256 and layer 9
    /// gives 512. Physics2D.OverlapCircle then matches a collider when mask &amp; (1 &lt;&lt; its
    /// layer) is not zero.
    /// </summary>
    public const int SearchableLayer = 8;
    public const int BlockableLayer = 9;

    public static PlayerController Player { get; private set; }
    public static RailController Rail { get; private set; }
    /// <summary>
    /// Set only by BuildWin, so it stays null until the Win scene has been built once. Like Player
    /// and Rail, it keeps its value after its scene is destroyed.
    /// </summary>
    public static Restart RestartButton { get; private set; }

    public static void Register()
    {
        UnityEngine.SceneManagement.SceneManager.Register("Game", BuildGame);
        UnityEngine.SceneManagement.SceneManager.Register("Win", BuildWin);
    }

    private static void BuildGame()
    {
        // During a build, AddComponent wakes nothing, so fields can be filled in after each
        // component is added. The player is made first so that the camera can be given its
        // transform to follow.
        GameObject player = Make("Player", 0, 0);
        GameObject camera = Make("Main Camera", 0, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<PixelPerfectCamera>().assetsPPU = 32;
        camera.AddComponent<CameraController>().follow = player.transform;
        BackgroundController background = camera.AddComponent<BackgroundController>();
        background.changeRate = 2;
        background.colorScheme = new[]
        {
            Scheme(new Color(0.1f, 0.1f, 0.2f), new Color(0.3f, 0.3f, 0.6f), new Color(0.4f, 0.2f, 0.6f)),
            Scheme(new Color(0.2f, 0.1f, 0.1f), new Color(0.6f, 0.3f, 0.3f), new Color(0.6f, 0.5f, 0.2f)),
        };
        // The three line renderers are separate root objects, not children of the camera.
        background.lines = new SpriteRenderer[3];
        for (int i = 0; i < background.lines.Length; i++)
        {
            background.lines[i] = Make("Line", 0, 0).AddComponent<SpriteRenderer>();
        }

        PlayerController controller = player.AddComponent<PlayerController>();
        controller.speed = 5;
        controller.searchableLayerMask = 1 << SearchableLayer;
        controller.blockableLayerMask = 1 << BlockableLayer;
        controller.body = player.AddComponent<Rigidbody2D>();
        controller.animator = player.AddComponent<Animator>();
        // This is the starting state, set directly rather than through Play, so no clip-end event
        // comes from it.
        controller.animator.state = "PlayerIdle";
        controller.playerSpriteRenderer = player.AddComponent<SpriteRenderer>();
        // Both indicators are children at the player's position and start disabled. Sort then
        // links them to the player's YSorting, which runs every frame because runOnlyOnce is
        // false.
        controller.exclamationpoint = Child("Exclamation", player).AddComponent<SpriteRenderer>();
        controller.accessingIndicator = Child("Access", player).AddComponent<SpriteRenderer>();
        controller.exclamationpoint.enabled = false;
        controller.accessingIndicator.enabled = false;
        Sort(player, false, controller.exclamationpoint, controller.accessingIndicator);
        Player = controller;

        GameObject rail = Make("Rail", 0, -2);
        Rail = rail.AddComponent<RailController>();
        rail.AddComponent<SpriteRenderer>();

        // The key is never placed with AddItem. The scene reaches it only as head.combinesInto and
        // as the door's ItemNeeded.
        ItemInformation key = Info("key", false, Text("A whole key."));
        ItemInformation head = Info("head", true, Text("The head of a key."));
        ItemInformation shaft = Info("shaft", true, Text("The shaft of a key."), Text("Nothing else in the drawer."));
        head.combinesInto = key;
        head.canCombineWith = shaft;
        // The items sit at x = 2, 4, 6 and 8, each at y 0.5 on the searchable layer.
        AddItem(2, head);
        AddItem(4, shaft);
        AddItem(6, Info("statue", false, Text("A heavy statue.")));
        ItemInformation leaf = Info("leaf", true, Text("A leaf, picked up."));
        leaf.removeFromLevel = true;
        AddItem(8, leaf);

        GameObject door = Make("Door", 10, 0.5f, BlockableLayer);
        door.AddComponent<CircleCollider2D>();
        door.AddComponent<SpriteRenderer>();
        BlockingObject blocking = door.AddComponent<BlockingObject>();
        blocking.objectInformation = new BlockingObjectInformation
        {
            ItemNeeded = key,
            removeFromBagOnUse = true,
            TextElementAccess = Text("The key turns."),
            TextElementNoAccess = Text("The door is locked."),
            ToPlayOnAccess = Clip("unlock"),
            ToPlayOnAccessDenied = Clip("denied"),
            objectName = "door",
        };
        GameObject barrier = Child("Barrier", door);
        barrier.AddComponent<SpriteRenderer>();
        GameObject win = Make("Win Trigger", 10, 0);
        win.AddComponent<GameWinScript>();
        // Because it is made inactive during the build, Engine.Build skips it. Its GameWinScript
        // gets Awake and OnEnable only when SetActive(true) is later called on it outside a build.
        win.SetActive(false);
        blocking.toBeTurnedOff = new[] { barrier };
        blocking.toBeTurnedON = new[] { win };

        GameObject textbox = Make("Textbox", 0, 0);
        Textbox box = textbox.AddComponent<Textbox>();
        box.rect = textbox.AddComponent<RectTransform>();
        box.animator = textbox.AddComponent<Animator>();
        box.animator.state = "CloseTextBox";
        // When a clip started with Play in the CloseTextBox state ends, at least one frame later,
        // Animator.EndClip sends Done to every script on the textbox.
        box.animator.clipEndEvents["CloseTextBox"] = "Done";
        box.textElement = textbox.AddComponent<TextMeshProUGUI>();
        box.openSfx = Clip("open");
        box.closeSfx = Clip("close");

        GameObject bag = Make("Bag", 0, 0);
        BagController bagController = bag.AddComponent<BagController>();
        bagController.bagItemHolder = Child("Holder", bag).transform;
        // This is the template that BagController copies. As an inactive root it is never woken or
        // updated itself, and Instantiate forces each copy active.
        GameObject prefab = Make("Bag Item", 0, 0);
        BagItem bagItem = prefab.AddComponent<BagItem>();
        bagItem.image = prefab.AddComponent<Image>();
        prefab.AddComponent<RectTransform>();
        bagItem.selectedIndicator = Child("Selected", prefab).AddComponent<Image>();
        bagItem.selectedIndicator.enabled = false;
        prefab.SetActive(false);
        bagController.bagItemPrefab = bagItem;

        GameObject sfx = Make("Sfx", 0, 0);
        SfxController sfxController = sfx.AddComponent<SfxController>();
        // As the engine sets a serialized private field from the scene file.
        typeof(SfxController).GetField("maxnumberofsounds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(sfxController, 8);

        GameObject music = Make("Music", 0, 0);
        MusicController musicController = music.AddComponent<MusicController>();
        musicController.audioSource = music.AddComponent<AudioSource>();
        musicController.audioSource.clip = Clip("music");
        musicController.audioSource.loop = true;
        // Because playOnAwake is set, the clip starts when the build wakes this object, printing
        // "[sound] music volume 0.50 pitch 1.00".
        musicController.audioSource.playOnAwake = true;
        musicController.audioSource.volume = 0.5f;
    }

    private static void BuildWin()
    {
        GameObject fireworks = Make("Fireworks", 0, 0);
        WinScene scene = fireworks.AddComponent<WinScene>();
        scene.ps = Child("Particles", fireworks).AddComponent<ParticleSystem>();
        scene.sfx = new[] { Clip("bang"), Clip("crackle"), Clip("whistle") };
        LoadSceneOnKeyPress onKey = fireworks.AddComponent<LoadSceneOnKeyPress>();
        onKey.sceneName = "Game";
        onKey.key = KeyCode.R;
        RestartButton = Make("Restart Button", 0, -3).AddComponent<Restart>();
    }

    /// <summary>
    /// The GameObject constructor adds the object to Engine.all, which is how Engine.Build finds it
    /// to wake after the builder returns.
    /// </summary>
    private static GameObject Make(string name, float x, float y, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    private static GameObject Child(string name, GameObject parent)
    {
        // The child takes the parent's position at the moment it is created.
        GameObject child = Make(name, parent.transform.position.x, parent.transform.position.y);
        child.transform.parent = parent.transform;
        return child;
    }

    private static void Sort(GameObject go, bool runOnlyOnce, params SpriteRenderer[] linked)
    {
        YSorting sorting = go.AddComponent<YSorting>();
        // The SpriteRenderer must already be on the object, as it is for the player and for each
        // item, or this gets null.
        sorting.spriteRenderer = go.GetComponent<SpriteRenderer>();
        sorting.linkedSpriteRenderers = linked;
        sorting.runOnlyOnce = runOnlyOnce;
    }

    private static void AddItem(float x, ItemInformation information)
    {
        // The item name is also the GameObject name and the name that Program.Click matches in the
        // bag.
        GameObject go = Make(information.objectName, x, 0.5f, SearchableLayer);
        Item item = go.AddComponent<Item>();
        item.itemInformation = information;
        item._collider2d = go.AddComponent<CircleCollider2D>();
        go.AddComponent<SpriteRenderer>();
        Sort(go, true);
    }

    private static ItemInformation Info(string name, bool putInBag, params TextElement[] texts) => new ItemInformation
    {
        objectName = name,
        putInBag = putInBag,
        TextElement = texts,
        bagSprite = new Sprite(0.5f, 0.75f),
        ToPlayOnAccess = Clip(name),
    };

    /// <summary>
    /// The width is 8 per character, so "A whole key." (12 characters) gives 96, and the height is
    /// always 32.
    /// </summary>
    private static TextElement Text(string text) => new TextElement { text = text, textboxWidth = 8 * text.Length, textboxheight = 32 };

    /// <summary>
    /// A clip is only a name; AudioSource.Play prints that name.
    /// </summary>
    private static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// The first colour is the background, and the remaining colours become the element colours.
    /// </summary>
    private static BackgroundColorScheme Scheme(Color background, params Color[] elements) => new BackgroundColorScheme { BackgroundColor = background, elementColors = elements };
}
