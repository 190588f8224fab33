// The engine's part of the four scenes: their objects and the Inspector values that the scripts expect,
// built by build index. Art and sound are blank placeholders. Buttons are named after the method that
// pressing them calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Each builder is keyed by build index and runs when that scene loads; scene 0 holds only
        // the tap-to-play object with its script.
        Engine.Scene(0, () => Make("TapToPlay").AddComponent<TaptoPlayScript>());
        Engine.Scene(1, Menu);
        Engine.Scene(2, LevelSelection);
        Engine.Scene(3, Gameplay);
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        // Builders run while the engine holds back Awake and OnEnable, so objects made here are
        // woken only after the whole scene exists; those made inactive wait until something
        // activates them.
        var g = new GameObject(name) { tag = tag };
        // A null parent leaves the object as a root, which is what Load wakes after building and
        // what the next scene load removes along with its children.
        g.transform.parent = parent?.transform;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Returns the component rather than its new object, so callers reach the object through
    /// gameObject.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() =>
        Make(name, parent, active).AddComponent<T>();

    static GameObject Panel(string name, bool active, params string[] buttons)
    {
        GameObject panel = Make(name, active: active);
        foreach (string button in buttons) Add<Button>(button, panel);
        return panel;
    }

    static void Menu()
    {
        var menu = Make("MainMenu").AddComponent<MainMenu>();
        // Only the main buttons start visible; car selection and the exit dialog start hidden.
        menu.ix = Panel("MenuButtons", true, "PlayBtn", "CarSelectionButton", "RemoveAdsUp", "RestorePurchases", "MoreFunBtn", "RateUsButton", "Exit");
        menu.CarSelection = Panel("CarSelection", false, "NextCar", "PrevCar", "SelectCar");
        // Three hidden preview cars, matching totalNumberOfCars, so preview n is carObjects[n -
        // 1].
        menu.carObjects = Enumerable.Range(1, 3).Select(n => Add<RotateObject>("CarPreview" + n, null, false).gameObject).ToArray();
        menu.totalNumberOfCars = 3;
        menu.ExitDialog = Panel("ExitDialog", false, "OnAdsButtonClick", "Exit");
        var exit = menu.ExitDialog.AddComponent<ExitDialog>();
        exit._adsImage = Add<Image>("Promo", menu.ExitDialog);
        exit.adsArray = Enumerable.Range(1, 2).Select(n => new Ads { _image = new Sprite { name = "promo" + n }, _url = "https://example.com/promo" + n, BundleId = "com.example.promo" + n }).ToArray();
        var rating = Make("RatingDialog").AddComponent<RatingDialog>();
        // One panel is stored in both RatingDialog and MainMenu, so both scripts act on the same
        // object.
        rating.RateUsDilog = menu.RateUs = Panel("RateUsDialog", true, "yes", "no", "later");
        // Two store entries: remove_ads leaves isConsumable unset, while coin_pack is consumable.
        Make("SoomlaManager").AddComponent<SoomlaManager>().inAppItem = new[]
        {
            new Items { purchaseId = "remove_ads" },
            new Items { purchaseId = "coin_pack", isConsumable = true },
        };
    }

    static void LevelSelection()
    {
        var select = Make("LevelSelect").AddComponent<LevelSelect>();
        select.scrollView = Make("ScrollView");
        select.levelSelBtns = new List<GameObject>();
        for (int n = 1; n <= 8; n++)
        {
            // Eight pages under the scroll view with only Page1 active; level n's button lives in
            // page n, so it stays hidden while its page is.
            select.levelSelBtns.Add(Make("Page" + n, select.scrollView, n == 1));
            select.LevelButtons.Add(Add<Button>("Level" + n, select.levelSelBtns[n - 1]));
        }
        select.levelSelectedImages = new GameObject[0];
        select.playButton = Add<Button>("PlayLevel").gameObject;
        select.Locked = true;
        // The loading screen starts hidden with its slider as a child, so the slider is inactive
        // until the screen is shown.
        select.Load_Screen = Make("LoadingScreen", active: false);
        select.FillBar = Add<Slider>("LoadingBar", select.Load_Screen);
        // These buttons are stored in no field; they are reached only by name.
        Panel("LevelSelectButtons", true, "nextBtn", "backBtn", "BackBtn", "GameQuit");
        Make("Controller").AddComponent<Controller>();
    }

    static void Gameplay()
    {
        // The GameController tag lets the manager be found by tag as well as by name.
        var manager = Make("LevelManager", tag: "GameController").AddComponent<LevelManager>();
        var ui = manager.Game_Elements = new Game_Dialogues();
        ui.Timer = Make("Timer", active: false);
        ui.Timer_txt = Add<Text>("TimerText", ui.Timer);
        ui.Instruction_Panel = Panel("InstructionPanel", false, "HideInstruction");
        ui.InstructionText = Add<Text>("InstructionText", ui.Instruction_Panel);
        ui.GameExit = Panel("GameExit", false, "ResumeGame", "MainMenu");
        ui.LevelFailed = Panel("LevelFailed", false, "RetryLevel", "MainMenu");
        ui.LevelComplete = Panel("LevelComplete", false, "NextLevel", "RetryLevel", "MainMenu");
        ui.FinalComplete = Panel("FinalComplete", false, "RetryLevel", "MainMenu");
        ui.LoadingScreen = Make("LoadingScreen", active: false);
        Panel("GameButtons", true, "PauseGame", "ResumeGame");
        manager.SFX_Elements = new SFX_Objects
        {
            CoundDownSFX = Add<AudioSource>("CountDownSFX", null, false).gameObject,
            Background_SFX = Add<AudioSource>("BackgroundSFX").gameObject,
            FXAudioSource = Add<AudioSource>("FXAudioSource"),
            LevelCompleteSFX = new AudioClip { name = "LevelComplete" },
            LevelFailedSFX = new AudioClip { name = "LevelFailed" },
        };
        // Even levels are timed; the others have no time limit.
        manager.Levels = Enumerable.Range(1, 8).Select(n => new Level_Data
        {
            LevelObject = Make("Level" + n, active: false),
            isTimeBased = n % 2 == 0,
            Objective = 1,
            LevelTime = n % 2 == 0 ? 60 : 0,
            Instruction = "Level " + n + ": drive the police car into its parking spot without breaking the chain.",
        }).ToArray();

        var play = Make("GamePlayController").AddComponent<GamePlayController>();
        play.gameObject.AddComponent<AudioSource>();
        play.explodeSound = new AudioClip { name = "Explode" };
        // Asset takes these out of the scene, so they neither run nor turn up in searches until
        // they are instantiated.
        play.blastPrefab = Engine.Asset(Make("Blast"));
        play.firePrefab = Engine.Asset(Make("Fire"));
        // Twelve spawn points stay active, and the six waypoint objects start hidden.
        play.pposition = Enumerable.Range(0, 12).Select(i => Make("SpawnPoint" + i).transform).ToArray();
        play.waypoints = Enumerable.Range(0, 6).Select(i => Make("Waypoints" + i, active: false)).ToArray();
        play.playerCarPrefabs = Enumerable.Range(1, 5).Select(n => Car("PlayerCar" + n, "PlayerCar", "Player")).ToArray();
        play.AICarPrefabs = Enumerable.Range(1, 4).Select(n => Car("AICar" + n, "AICar", "Enemy")).ToArray();
        var chain = Make("Chain");
        // Five links, each with a hinge; only the fifth is tagged aijoint, and the whole chain
        // then becomes a prefab.
        for (int n = 1; n <= 5; n++) Make("Link" + n, chain, tag: n == 5 ? "aijoint" : "Untagged").AddComponent<HingeJoint>();
        play.chainPrefab = Engine.Asset(chain);
        play.circularLoading = Make("CircularLoading", active: false);

        Make("RCCCamera").AddComponent<RCC_Camera>();
        Make("PlayerParking", tag: "PlayerCarParkingPoint").AddComponent<Collider>();
        Make("AIParking", tag: "AICarParkingPoint").AddComponent<Collider>();
        Make("Checkpoint").AddComponent<GameStatusCheck>().gameObject.AddComponent<Collider>();
        Make("Arrow").AddComponent<arrowScript>();
        // Only the target is placed away from the origin, at (30, 0, 30).
        Make("Target", tag: "Target").transform.position = new Vector3(30, 0, 30);
    }

    /// <summary>A car prefab: body collider tagged bodyTag at child 0, effects at child 1, lights.</summary>
    static GameObject Car(string name, string tag, string bodyTag)
    {
        GameObject car = Make(name, tag: tag);
        car.AddComponent<Rigidbody>();
        car.AddComponent<Collider>();
        car.AddComponent<RCC_CarControllerV3>();
        // The child indices in the summary come from creation order: Body is 0, Effects 1, Red 2
        // and Blue 3, so adding a child earlier shifts them.
        Add<Collider>("Body", car).gameObject.tag = bodyTag;
        Make("Effects", car);
        // Red starts active and Blue inactive.
        GameObject red = Make("Red", car), blue = Make("Blue", car, false);
        // Any tag other than PlayerCar gets the AI controller.
        if (tag == "PlayerCar")
        {
            var driver = car.AddComponent<PlayerCarController>();
            driver.red = red;
            driver.blue = blue;
        }
        else
        {
            var driver = car.AddComponent<AiCarController>();
            driver.red = red;
            driver.blue = blue;
        }
        // The finished car and all its children leave the scene together as a prefab.
        return Engine.Asset(car);
    }
}
