/*
 * The start's scene: builds in code what the Unity scene and its prefabs hold, wires each
 * script's fields, runs the commands of the README on it and prints the state line.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ELBERA.ADV;
using ELBERA.ADV.ChangShangJia;
using ELBERA.ADV.Sigmob;
using ELBERA.ADV.YouLiangHui;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Load is the only way to get a Scene, and only Load sets these fields. Do and State read them
/// back, so both need a loaded scene. Each field points at a component that State reports on or
/// that Do sends messages through.
/// </summary>
public class Scene
{
    public GameManager game;
    public PlayerManager player;
    public CameraManager cameraManager;
    public Camera camera;
    public TimerManager timer;
    public SoundManager sound;
    public MeshFilter lightMesh;
    public Collider langolier;
    public YFAdvMgr ads;

    /// <summary>Builds the scene, loads it (Awake, Start) and runs one frame.</summary>
    public static Scene Load()
    {
        Host.Clear();
        Scene s = new Scene();
        // Every panel, text and image below hangs under this root object, which stays active.
        // Whether a UI element shows therefore depends only on its own panel.
        GameObject canvas = Make("Canvas");

        GameObject cam = Make("CameraManager");
        cam.transform.position = new Vector3(0, 0, -10);
        s.camera = cam.AddComponent<Camera>();
        s.cameraManager = cam.AddComponent<CameraManager>();
        ColorManager colors = cam.AddComponent<ColorManager>();
        colors.shadowColor = new[] { new Color(1, 0.9f, 0.6f), new Color(0.6f, 0.9f, 1), new Color(1, 0.6f, 0.8f) };
        colors.shadowBackgroundColor = new[] { new Color(0.1f, 0.1f, 0.2f), new Color(0.2f, 0.1f, 0.1f), new Color(0.1f, 0.2f, 0.1f) };
        colors.blockColor = new[] { new Color(0.3f, 0.3f, 0.3f), new Color(0.5f, 0.2f, 0.2f), new Color(0.2f, 0.2f, 0.5f) };
        colors.lightMaterial = new Material();
        colors.blockMaterial = new Material();
        colors.mainCamera = s.camera;

        GameObject player = Make("PlayerManager");
        player.AddComponent<Rigidbody>();
        s.player = player.AddComponent<PlayerManager>();
        // The two spark templates are inactive and their names end in Sparks. State counts only
        // objects named with Sparks(Clone), so these templates are left out and only copies of
        // them are counted.
        s.player.particleSystemCrash = Make("CrashSparks", null, "Untagged", false);
        s.player.particleSystemGem = Make("GemSparks", null, "Untagged", false);
        s.cameraManager.player = player.transform;
        // The walls are children of the camera object, so they move along with it.
        s.cameraManager.WallLeft = Make("WallLeft", cam).transform;
        s.cameraManager.WallRight = Make("WallRight", cam).transform;
        s.cameraManager.WallDown = Make("WallDown", cam).transform;

        GameObject light = Make("dynLight");
        s.lightMesh = light.AddComponent<MeshFilter>();
        // The same GameObject holds lightMesh, whose vertex count State prints as light.
        light.AddComponent<dynLight>().player = player.transform;

        GameManager game = s.game = Make("GameManager").AddComponent<GameManager>();
        // The half sizes 1.5 and 0.5 give square templates 3 and 1 units wide. Both are inactive
        // and tagged Block, so Count("Block") leaves them out and counts only active copies.
        game.BlockGO = Obstacle("Block", 1.5f);
        game.SmallBlockGO = Obstacle("SmallBlock", 0.5f);
        // The gem template is inactive. FindWithTag("Gem") in State only finds an active gem, and
        // gives null (spin=none) until one exists.
        game.GemGO = Make("Gem", null, "Gem", false);
        game.GemGO.AddComponent<Collider>();
        game.GemGO.AddComponent<coin>();
        // The four panels are siblings under the canvas. State names the first active one in the
        // order menu, game, gameOver, rules.
        game.menuPanel = Make("MenuPanel", canvas);
        game.gamePanel = Make("GamePanel", canvas);
        game.gameOverPanel = Make("GameOverPanel", canvas);
        game.rulesPanel = Make("RulesPanel", canvas);
        game.menuHiScoreText = Add<Text>("MenuHiScore", game.menuPanel);
        game.scoreText = Add<Text>("Score", game.gamePanel);
        game.miniTut = Add<Image>("MiniTut", game.gamePanel);
        game.gameOverScoreText = Add<Text>("GameOverScore", game.gameOverPanel);
        game.gameOverHiScoreText = Add<Text>("GameOverHiScore", game.gameOverPanel);
        game.playAgain = Add<Button>("PlayAgain", game.gameOverPanel);
        game.tut1 = Add<Image>("Tut1", game.rulesPanel);
        game.tut2 = Add<Image>("Tut2", game.rulesPanel);
        game.tut3 = Add<Image>("Tut3", game.rulesPanel);
        game.tut4 = Add<Image>("Tut4", game.rulesPanel);
        game.tut5 = Add<Image>("Tut5", game.rulesPanel);
        game.tutBackButton = Add<Text>("TutBack", game.rulesPanel);
        game.tutNextButton = Add<Text>("TutNext", game.rulesPanel);

        // No field keeps this component, so Do and State never reach it directly.
        Make("ScoreManager").AddComponent<ScoreManager>();
        TimerManager timer = s.timer = Make("TimerManager").AddComponent<TimerManager>();
        timer.timerRing = Add<Image>("TimerRing", game.gamePanel);
        timer.hourglassUp = Add<Image>("HourglassUp", game.gamePanel);
        timer.hourglassDown = Add<Image>("HourglassDown", game.gamePanel);
        timer.hourglassTurner = Make("HourglassTurner", game.gamePanel).transform;

        GameObject soundObject = Make("SoundManager");
        SoundManager sound = s.sound = soundObject.AddComponent<SoundManager>();
        sound.musicSource = soundObject.AddComponent<AudioSource>();
        sound.soundSource = soundObject.AddComponent<AudioSource>();
        // Each clip is given a name because State prints the music and last sound by their names.
        sound.menu = new AudioClip { name = "menu" };
        sound.game = new AudioClip { name = "game" };
        sound.rules = new AudioClip { name = "rules" };
        sound.gameOver = new AudioClip { name = "gameOver" };
        sound.gem = new AudioClip { name = "gem" };
        sound.jump = new AudioClip { name = "jump" };
        sound.shatter = new AudioClip { name = "shatter" };

        // This collider is what the pass command hands to OnTriggerExit, and it is found nowhere
        // else.
        s.langolier = Make("Langolier", null, "Langolier").AddComponent<Collider>();

        GameObject adv = Make("YFAdvMgr");
        s.ads = adv.AddComponent<YFAdvMgr>();
        adv.AddComponent<Example>();
        adv.AddComponent<UnionExample>();
        adv.AddComponent<SplashExample>();
        adv.AddComponent<RewardVideo>();
        adv.AddComponent<BannerExample>();
        adv.AddComponent<Intersititial>();
        adv.AddComponent<SigmobAdMgr>().information = Add<Text>("Information", canvas);
        s.ads.AwakeLogo = Make("AwakeLogo", canvas, "Untagged", false);
        // Rate gives each listed network a playCount of 1, so every network named here counts as
        // loaded. Reward video lists four networks, interstitial four and banner two.
        s.ads.advRates = new List<AdvRate>
        {
            Rate(AdvType.RewardVideo, AdvManufacturer.ChangShangJia, AdvManufacturer.Sigmob, AdvManufacturer.BaiDu, AdvManufacturer.KuaiShou),
            Rate(AdvType.Intersititial, AdvManufacturer.ChangShangJia, AdvManufacturer.YouLiangHui, AdvManufacturer.Sigmob, AdvManufacturer.BaiDu),
            Rate(AdvType.Banner, AdvManufacturer.ChangShangJia, AdvManufacturer.YouLiangHui),
        };

        // All wiring is done before Host.Load, so the Awake and Start it runs find each field
        // already set.
        Host.Load();
        Host.Frame();
        return s;
    }

    private static GameObject Make(string name, GameObject parent = null, string tag = "Untagged", bool active = true)
    {
        // The tag is set when the object is created, before it gets a parent or is switched off.
        GameObject o = new GameObject(name) { tag = tag };
        // A null parent leaves the object at the root. With false, the local position is kept as
        // it is rather than adjusted to the parent.
        o.transform.SetParent(parent?.transform, false);
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// The new object is always active, unlike Make's default-free calls that switch templates off.
    /// </summary>
    private static T Add<T>(string name, GameObject parent) where T : Component => Make(name, parent).AddComponent<T>();

    /// <summary>An inactive template of a block: a square collider that the light's shadows come from.</summary>
    private static GameObject Obstacle(string name, float half)
    {
        GameObject block = Make(name, null, "Block", false);
        block.AddComponent<Collider>();
        // The corners run from bottom left counterclockwise. With half = 1.5 they are (-1.5,-1.5),
        // (1.5,-1.5), (1.5,1.5) and (-1.5,1.5).
        block.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-half, -half), new Vector2(half, -half), new Vector2(half, half), new Vector2(-half, half) };
        block.AddComponent<disableObstacles>();
        return block;
    }

    private static AdvRate Rate(AdvType type, params AdvManufacturer[] networks) => new AdvRate
    {
        advType = type,
        advItems = networks.Select(n => new AdvItem { advManufacturer = n, playCount = 1 }).ToArray(),
    };

    /// <summary>Does one command of the README, then runs its frames: one, or those of `wait`.</summary>
    public void Do(string line)
    {
        // At most four parts are made, and the last keeps any further spaces. "send A B hi there"
        // gives words[3] = "hi there". An empty line gives words[0] = "" and ends in the
        // unknown-command error. A missing argument throws an index error, which Program prints.
        string[] words = line.Trim().Split(' ', 4);
        int frames = 1;
        switch (words[0])
        {
            case "key":
                // The key name must match a KeyCode member exactly, or Parse throws.
                Input.PressKey(System.Enum.Parse<KeyCode>(words[1]));
                break;
            case "click":
                Input.Click(Number(words[1]));
                break;
            case "send":
                // The fourth word, if any, is the only argument. Without one, null is passed.
                GameObject.Find(words[1]).SendMessage(words[2], words.Length > 3 ? words[3] : null);
                break;
            case "touch":
                // The trigger's argument is the collider of the first object found with the given
                // tag. A tag with no active object makes this throw.
                player.gameObject.SendMessage("OnTriggerEnter", GameObject.FindWithTag(words[1]).GetComponent<Collider>());
                break;
            case "hit":
                player.gameObject.SendMessage("OnCollisionEnter", new Collision(GameObject.FindWithTag(words[1]).transform));
                break;
            case "pass":
                // Only the active obstacle lowest on y gets the exit message. With none present,
                // First throws and no frames run.
                Object.FindObjectsOfType(typeof(disableObstacles)).Cast<disableObstacles>().OrderBy(o => o.transform.position.y).First()
                    .gameObject.SendMessage("OnTriggerExit", langolier);
                break;
            case "wait":
                // The number is multiplied by 50, rounded, and kept at least 1. For example, wait
                // 0.5 gives 25 frames, and wait 0.001 rounds to 0 but still runs 1.
                frames = System.Math.Max(1, (int)System.Math.Round(Number(words[1]) * 50));
                break;
            default:
                throw new System.ArgumentException("unknown command " + words[0]);
        }
        // Frames run only after the command has succeeded. A throwing command skips them, though
        // Program still prints the state.
        for (int i = 0; i < frames; i++) { Host.Frame(); }
    }

    public string State()
    {
        GameManager g = game;
        // When no panel is active, none is printed.
        string panel = g.menuPanel.activeSelf ? "menu" : g.gamePanel.activeSelf ? "game" : g.gameOverPanel.activeSelf ? "gameOver" : g.rulesPanel.activeSelf ? "rules" : "none";
        // FindIndex gives -1 when no tutorial image is active in the hierarchy, so tut is 0.
        // Otherwise it is 1-based: with Tut3 showing, tut=3. activeInHierarchy also needs the
        // rules panel to be on.
        int tut = System.Array.FindIndex(new[] { g.tut1, g.tut2, g.tut3, g.tut4, g.tut5 }, t => t.gameObject.activeInHierarchy) + 1;
        GameObject gem = GameObject.FindWithTag("Gem");
        Color bg = camera.backgroundColor;
        // The true includes inactive objects, so sparks copies that have been switched off are
        // counted too.
        int sparks = Object.FindObjectsOfType(typeof(Transform), true).Count(t => t.name.EndsWith("Sparks(Clone)"));
        return $"state={g.gameState} panel={panel} score=\"{g.scoreText.text}\" menuHi=\"{g.menuHiScoreText.text}\" over=\"{g.gameOverScoreText.text}\""
            + $" overHi=\"{g.gameOverHiScoreText.text}\" tut={tut} back=\"{g.tutBackButton.text}\" next=\"{g.tutNextButton.text}\""
            + $" miniTut={OnOff(g.miniTut)} playAgain={OnOff(g.playAgain)} ring={F(timer.timerRing.fillAmount)}"
            + $" player={F(player.transform.position.x)},{F(player.transform.position.y)} camera={F(cameraManager.transform.position.x)},{F(cameraManager.transform.position.y)}"
            + $" music={Name(sound.musicSource.clip)} sound={Name(sound.soundSource.lastOneShot)} blocks={Count("Block")} gems={Count("Gem")}"
            + $" light={lightMesh.sharedMesh.vertices.Length} speed={F(Time.timeScale)}"
            + $" glass={F(timer.hourglassUp.fillAmount)},{F(timer.hourglassDown.fillAmount)},{F(timer.hourglassTurner.localRotation.eulerAngles.z)}"
            + $" bg={F(bg.r)},{F(bg.g)},{F(bg.b)} spin={(gem == null ? "none" : F(gem.transform.localRotation.eulerAngles.y))} sparks={sparks}";
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse as a half on any system locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
    /// <summary>
    /// Always two decimals with a point, for example 1.234 gives "1.23" and 2 gives "2.00".
    /// </summary>
    private static string F(float f) => f.ToString("0.00", CultureInfo.InvariantCulture);
    private static string OnOff(Component c) => c.gameObject.activeInHierarchy ? "on" : "off";
    /// <summary>
    /// A missing clip is printed as none.
    /// </summary>
    private static string Name(Object o) => o == null ? "none" : o.name;
    /// <summary>
    /// With no second argument, as in Unity, inactive objects are not counted.
    /// </summary>
    private static int Count(string tag) => Object.FindObjectsOfType(typeof(Transform)).Count(t => ((Transform)t).tag == tag);
}
