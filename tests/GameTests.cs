/*
 * Drives the built scenes through Program's text commands (click, wait, key, enter, leave, break)
 * and asserts on which objects are active, the loaded scene index, time scale, kept preferences
 * and the Console output. Each test gets a new instance whose constructor clears saved
 * preferences, resets the shared GameManager fields and the market flag, sends Console into the
 * log, and boots to the splash scene. Helpers chain commands: Menu taps through the splash,
 * Revisit goes to level select and back, and Level reboots and walks to a chosen level. Tests then
 * read results back through Shown, Of and the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scenes that example/ builds with the start's own commands and checks what a player sees
/// and what is kept.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything written to Console by this instance; lines such as "OpenURL: ...", "Ads:
    /// ..." and "PlayOneShot: ..." are checked by substring or counted with Times.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // Preferences are cleared and Console redirected before Boot, so boot reads empty saved
        // values and its output already lands in log.
        PlayerPrefs.DeleteAll();
        GameManager.Instance.CurrentLevel = 1;
        GameManager.Instance.GameStatus = null;
        GameManager.Instance.SessionStatus = 0;
        // With MarketPays false a purchase is not paid and leaves RemoveAds at 0; a test sets it
        // true only where a paid purchase is wanted.
        StoreInventory.MarketPays = false;
        Console.SetOut(log);
        Program.Boot();
    }

    static void Play(params string[] commands)
    {
        // Commands run in the given order. In the tests, "wait n" lets n seconds of game time
        // pass, which timers, coroutines and the loading bar depend on.
        foreach (string command in commands) Program.Do(command);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so Shown means the object exists and is active
    /// now.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    static void Menu() => Play("click TapToPlay LoadMenuScene");

    /// <summary>
    /// Going to level select and back brings up the menu again, which the rating tests count as one
    /// more menu visit.
    /// </summary>
    static void Revisit() => Play("click MainMenu PlayBtn", "click LevelSelect BackBtn");

    /// <summary>Starts level n from the level select and hides its instruction.</summary>
    static void Level(int n, bool hideInstruction = true)
    {
        // Rebooting first makes each call start from the splash whatever scene the test is in, so
        // a test can call Level twice.
        Program.Boot();
        Play("click TapToPlay LoadMenuScene", "click MainMenu PlayBtn", "click Controller loadLevel " + n);
        if (hideInstruction) Play("click LevelManager HideInstruction");
    }

    /// <summary>
    /// Splitting the whole log on the line gives one piece more than its occurrences; a log holding
    /// "PlayOneShot: LevelFailed" once splits into 2 pieces and yields 1.
    /// </summary>
    int Times(string line) => log.ToString().Split(line).Length - 1;

    /// <summary>
    /// Looks up by name first, then by tag; if neither matches, the null result throws and fails
    /// the test.
    /// </summary>
    static T Of<T>(string nameOrTag) where T : Component => (GameObject.Find(nameOrTag) ?? GameObject.FindWithTag(nameOrTag)).GetComponent<T>();

    [Fact]
    public void Splash_tap_opens_the_menu()
    {
        Menu();
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(Shown("MenuButtons"));
    }

    [Fact]
    public void Menu_restores_time_and_sound_shows_ads_and_its_buttons_work()
    {
        // Setting both to their paused values first proves that opening the menu restores them,
        // rather than finding them already normal.
        Time.timeScale = 0;
        AudioListener.pause = true;
        Menu();
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.Contains("Ads: ShowBanner 0", log.ToString());
        Play("click MainMenu MoreFunBtn", "click MainMenu RateUsButton", "click MainMenu Exit");
        Assert.Contains("OpenURL: https://example.com/more-fun", log.ToString());
        Assert.Contains("OpenURL: https://example.com/rate-us", log.ToString());
        Assert.True(Engine.quit);
        Play("click MainMenu PlayBtn");
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void Car_selection_clamps_at_both_ends_and_previews_spin()
    {
        Menu();
        // PrevCar on the first car must keep CarPreview1 active, which checks the lower clamp.
        Play("click MainMenu CarSelectionButton", "click MainMenu PrevCar");
        Assert.True(Shown("CarSelection") && !Shown("MenuButtons") && Shown("CarPreview1"));
        // Three NextCar presses from car 1 would pass car 3 if unclamped. The one-second wait lets
        // the preview spin its yaw past 30 degrees.
        Play("click MainMenu NextCar", "click MainMenu NextCar", "click MainMenu NextCar", "wait 1");
        Assert.True(Shown("CarPreview3") && !Shown("CarPreview2"));
        Assert.True(Of<Transform>("CarPreview3").eulerAngles.y > 30);
        Play("click MainMenu SelectCar");
        Assert.True(!Shown("CarSelection") && Shown("MenuButtons"));
    }

    [Fact]
    public void Rating_prompt_shows_on_the_third_visit_and_later_hides_it()
    {
        Menu();
        // Menu is visit 1 and this Revisit is visit 2, so no prompt yet; the next Revisit, visit
        // 3, shows it.
        Revisit();
        Assert.False(Shown("RateUsDialog"));
        Revisit();
        Assert.True(Shown("RateUsDialog"));
        Play("click RatingDialog eventHandler later");
        Assert.False(Shown("RateUsDialog"));
    }

    /// <summary>Visits the menu again until the prompt shows; returns how many visits that took.</summary>
    static int VisitsToPrompt()
    {
        // Counts the first Revisit as visit 1. The cap of 20 ends the loop if the prompt never
        // shows, so the assertion fails rather than the test hanging.
        int visits = 1;
        for (Revisit(); !Shown("RateUsDialog") && visits < 20; Revisit()) visits++;
        return visits;
    }

    [Fact]
    public void Rating_answer_sets_the_visits_to_the_next_prompt()
    {
        Menu();
        // Answers move the next prompt: after "no" it takes 6 more visits, after "yes" 10, and
        // after "later" 3.
        Assert.Equal(2, VisitsToPrompt());
        Play("click RatingDialog eventHandler no");
        Assert.Contains("OpenURL: mailto:support@example.com?subject=Game%20feedback&body=Please%20tell", log.ToString());
        Assert.Equal(6, VisitsToPrompt());
        Play("click RatingDialog eventHandler yes");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.game", log.ToString());
        Assert.Equal(10, VisitsToPrompt());
        Play("click RatingDialog eventHandler later");
        Assert.Equal(3, VisitsToPrompt());
    }

    [Fact]
    public void Exit_dialog_shows_a_random_promo_and_opens_it()
    {
        Menu();
        Play("key escape");
        GameObject dialog = GameObject.Find("ExitDialog");
        var seen = new HashSet<string>();
        // The test relies on each reactivation to draw a promo anew. Forty draws must show both
        // promos, and each click must write exactly the URL line and the screen-log line for the
        // promo on display.
        for (int i = 0; i < 40; i++)
        {
            dialog.SetActive(false);
            dialog.SetActive(true);
            string promo = Of<Image>("Promo").sprite.name;
            seen.Add(promo);
            // Marks where this click's output starts, so the substring compares only what that
            // click wrote.
            int from = log.ToString().Length;
            Play("click ExitDialog OnAdsButtonClick");
            Assert.Equal("OpenURL: https://example.com/" + promo + "\nAds: LogScreen com.example." + promo + "\n", log.ToString().Substring(from));
        }
        Assert.Equal(2, seen.Count);
    }

    [Fact]
    public void Paid_ad_removal_hides_the_ads_and_is_restored()
    {
        Menu();
        // The first registered good is lifetime and the second single use.
        Assert.IsType<LifetimeVG>(Soomla.SoomlaCore.goods[0]);
        Assert.IsType<SingleUseVG>(Soomla.SoomlaCore.goods[1]);
        Assert.Contains("OnStoreControllerInitialized", log.ToString());
        StoreInventory.MarketPays = true;
        Play("click MainMenu RemoveAdsUp");
        Assert.Equal(1, Preferences.Instance.RemoveAds);
        Assert.Contains("Ads: hideAllAds", log.ToString());
        // Marks the log so only the revisit's output is searched for a banner call.
        int seen = log.ToString().Length;
        Revisit();
        Assert.DoesNotContain("Ads: ShowBanner", log.ToString().Substring(seen));
        // Clearing the kept flag and then restoring checks that the restore path sets it to 1
        // again.
        Preferences.Instance.RemoveAds = 0;
        Play("click MainMenu RestorePurchases");
        Assert.Equal(1, Preferences.Instance.RemoveAds);
    }

    [Fact]
    public void Store_unpaid_purchase_keeps_the_ads_and_an_unknown_item_is_an_error()
    {
        Menu();
        Play("click MainMenu RemoveAdsUp");
        Assert.Equal(0, Preferences.Instance.RemoveAds);
        Assert.Contains("Market: remove_ads not paid", log.ToString());
        StoreInventory.BuyItem("no_such_item");
        Assert.Contains("OnUnexpectedErrorInStoreunknown item no_such_item", log.ToString());
    }

    [Fact]
    public void Level_select_locks_pages_and_plays_the_chosen_level()
    {
        Preferences.Instance.Level = 3;
        Menu();
        Play("click MainMenu PlayBtn");
        List<Button> buttons = Of<LevelSelect>("LevelSelect").LevelButtons;
        // With Level 3 kept, buttons for levels 1 to 3 are interactable and 4 to 8 locked.
        Assert.Equal(new[] { true, true, true, false, false, false, false, false }, buttons.ConvertAll(b => b.interactable));
        // Back on the first page keeps page 1, and next then shows page 2; the later back returns
        // to page 1 before a level is picked.
        Play("click LevelSelect backBtn", "click LevelSelect nextBtn");
        Assert.True(Shown("Page2") && !Shown("Page1"));
        Play("click LevelSelect backBtn", "click LevelSelect SelectedLevel 3", "click LevelSelect PlayLevel");
        Assert.True(Shown("Page1") && Shown("LoadingScreen"));
        // After 0.05 s the loading bar has moved above 0; after 0.5 s more the level scene, index
        // 3, is loaded and level select is gone.
        Play("wait 0.05");
        Assert.True(Of<Slider>("LoadingBar").value > 0);
        Play("wait 0.5");
        Assert.Equal(3, Application.loadedLevel);
        Assert.True(Shown("Level3"));
        Assert.Contains("Ads: LogScreen SelectionScreen", log.ToString());
        Assert.False(Shown("LevelSelect"));
    }

    [Fact]
    public void Controller_starts_the_chosen_level()
    {
        Level(5, false);
        // Every level loads scene index 3; the number only picks which Level object is active.
        Assert.Equal(3, Application.loadedLevel);
        Assert.True(Shown("Level5"));
    }

    [Fact]
    public void Level_start_applies_its_data_waits_for_the_instruction_and_joins_cars_and_chain()
    {
        Level(6, false);
        Assert.True(Shown("InstructionPanel") && Shown("Timer") && Shown("Waypoints4"));
        Assert.StartsWith("Level 6:", Of<Text>("InstructionText").text);
        // Time is frozen while the instruction is shown and runs again once it is hidden.
        Assert.Equal(0, Time.timeScale);
        var play = Of<GamePlayController>("GamePlayController");
        // Level 6's data puts the player car under SpawnPoint6 and the chain under SpawnPoint8;
        // the camera follows the player, the chain's first link hangs on the player's Rigidbody,
        // and the AI joint sits under the AI car.
        Assert.Equal("SpawnPoint6", play.playerCar.transform.parent.gameObject.name);
        Assert.Equal("SpawnPoint8", play.chain.transform.parent.gameObject.name);
        Assert.Same(play.playerCar.transform, Of<RCC_Camera>("RCCCamera").playerCar);
        Assert.Same(play.playerCar.GetComponent<Rigidbody>(), play.chain.transform.GetChild(0).GetComponent<HingeJoint>().connectedBody);
        Assert.Same(play.AICar.transform, Of<Transform>("aijoint").parent);
        Play("click LevelManager HideInstruction");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("InstructionPanel"));
    }

    [Fact]
    public void Countdown_shows_minutes_and_seconds_turns_red_and_running_out_loses()
    {
        Level(2, false);
        // Level 2 starts at 59 seconds, shown as mm:ss. After 46 s, 13 remain, under fifteen, so
        // the text turns red and the countdown sound plays; 20 s more runs out and fails once.
        Assert.Equal("00:59", Of<Text>("TimerText").text);
        Play("click LevelManager HideInstruction", "wait 46");
        Assert.Equal(Color.red, Of<Text>("TimerText").color);
        Assert.True(Shown("CountDownSFX"));
        Play("wait 20");
        Assert.True(Shown("LevelFailed"));
        Assert.Equal(1, Times("PlayOneShot: LevelFailed"));
    }

    [Fact]
    public void Win_or_loss_in_the_last_fifteen_seconds_stands()
    {
        Level(2);
        // Parking with 5 s left and waiting 8 s runs past the timer's end, yet the win stands and
        // no failure shows; the second run breaks the chain with 11 s left and the loss stands.
        Play("wait 54", "enter PlayerCar PlayerParking", "wait 8");
        Assert.True(Shown("LevelComplete") && !Shown("LevelFailed"));
        Level(2);
        Play("wait 48", "break Link2", "wait 12");
        Assert.True(Shown("LevelFailed"));
    }

    [Fact]
    public void Parking_four_seconds_wins_unlocks_and_goes_on_to_the_next_level()
    {
        Level(1);
        // Eight seconds covers the four-second hold needed to win; winning level 1 keeps Level 2.
        Play("enter PlayerCar PlayerParking", "wait 8");
        Assert.True(Shown("LevelComplete"));
        Assert.Contains("PlayOneShot: LevelComplete", log.ToString());
        Assert.Equal(2, Preferences.Instance.Level);
        Play("click LevelManager NextLevel");
        Assert.True(Shown("Level2") && !Shown("LevelComplete"));
    }

    [Fact]
    public void Leaving_the_parking_spot_restarts_the_four_seconds()
    {
        Level(1);
        // Leaving after 3 s hides the progress circle. After re-entry, 3 s is not yet a win, while
        // 4.5 s in all is.
        Play("enter PlayerCar PlayerParking", "wait 3", "leave PlayerCar PlayerParking");
        Assert.False(Shown("CircularLoading"));
        Play("enter PlayerCar PlayerParking", "wait 3");
        Assert.NotEqual("Success", GameManager.Instance.GameStatus);
        Play("wait 1.5");
        Assert.Equal("Success", GameManager.Instance.GameStatus);
    }

    [Fact]
    public void Level_unlocks_only_from_the_highest_and_the_last_shows_final_complete()
    {
        // Winning level 2 while level 3 is kept leaves 3, and the last level shows FinalComplete
        // and keeps 8.
        Preferences.Instance.Level = 3;
        Level(2);
        Play("enter PlayerCar PlayerParking", "wait 8");
        Assert.Equal(3, Preferences.Instance.Level);
        Preferences.Instance.Level = 8;
        Level(8);
        Play("enter PlayerCar PlayerParking", "wait 8");
        Assert.True(Shown("FinalComplete") && !Shown("LevelComplete"));
        Assert.Equal(8, Preferences.Instance.Level);
    }

    [Fact]
    public void Broken_chain_blasts_both_cars_and_loses()
    {
        Level(1);
        // Breaking a link blasts both cars, plays the explosion, slows time to 0.3, and 12 s later
        // the level is lost.
        Play("break Link2", "wait 1");
        var play = Of<GamePlayController>("GamePlayController");
        foreach (GameObject car in new[] { play.playerCar, play.AICar })
        {
            Assert.Equal("Blast(Clone)", car.transform.GetChild(1).GetChild(0).gameObject.name);
            Assert.Equal("Fire(Clone)", car.transform.GetChild(1).GetChild(1).gameObject.name);
        }
        Assert.Contains("PlayOneShot: Explode", log.ToString());
        Assert.Equal(.3f, Time.timeScale);
        Play("wait 12");
        Assert.True(Shown("LevelFailed"));
        Play("click LevelManager RetryLevel");
        Assert.True(Shown("Level1") && !Shown("LevelFailed"));
    }

    [Fact]
    public void Checkpoint_meets_an_objective_for_the_player_and_loses_for_the_enemy()
    {
        Level(1);
        // The player reaching the checkpoint hides it and wins; the enemy reaching it loses, with
        // the failure sound played once.
        Play("enter Player Checkpoint", "wait 8");
        Assert.True(Shown("LevelComplete") && !Shown("Checkpoint"));
        Level(1);
        Play("enter Enemy Checkpoint", "wait 8");
        Assert.True(Shown("LevelFailed"));
        Assert.Equal(1, Times("PlayOneShot: LevelFailed"));
    }

    [Fact]
    public void Parked_ai_car_stops_and_both_cars_flash()
    {
        Level(1);
        // After 1.1 s the parked AI car is frozen along Z, its controller is off, and both cars
        // show blue; 0.5 s later both show red.
        Play("enter AICar AIParking", "wait 1.1");
        var ai = Of<AiCarController>("AICar");
        Assert.Equal(RigidbodyConstraints.FreezePositionZ, ai.GetComponent<Rigidbody>().constraints);
        Assert.False(ai.GetComponent<RCC_CarControllerV3>().enabled);
        var player = Of<PlayerCarController>("PlayerCar");
        Assert.True(!ai.red.activeSelf && ai.blue.activeSelf && !player.red.activeSelf && player.blue.activeSelf);
        Play("wait 0.5");
        Assert.True(ai.red.activeSelf && !ai.blue.activeSelf && player.red.activeSelf);
    }

    [Fact]
    public void In_level_pause_resume_and_main_menu()
    {
        Level(1);
        Play("click LevelManager PauseGame");
        Assert.True(Time.timeScale == 0 && AudioListener.pause);
        Play("click LevelManager ResumeGame");
        Assert.True(Time.timeScale == 1 && !AudioListener.pause);
        // The short wait lets the menu scene finish loading.
        Play("click LevelManager MainMenu", "wait 0.1");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void Back_key_in_each_scene()
    {
        // Escape on the splash keeps scene 0; on the menu it opens the exit dialog, on level
        // select it returns to the menu, and in a level it shows GameExit.
        Play("key escape");
        Assert.Equal(0, Application.loadedLevel);
        Menu();
        Play("key escape");
        Assert.True(Shown("ExitDialog"));
        Play("click MainMenu PlayBtn", "key escape");
        Assert.Equal(1, Application.loadedLevel);
        Assert.False(Shown("ExitDialog"));
        Level(1);
        Play("key escape");
        Assert.True(Shown("GameExit"));
    }

    [Fact]
    public void Guide_arrow_points_at_the_target_every_frame()
    {
        Level(1);
        // The arrow starts at 45 degrees yaw; after the target moves behind to z = -5, one short
        // wait turns it to 180.
        Assert.Equal(new Vector3(0, 45, 0), Of<Transform>("Arrow").eulerAngles);
        Of<Transform>("Target").position = new Vector3(0, 0, -5);
        Play("wait 0.1");
        Assert.Equal(new Vector3(0, 180, 0), Of<Transform>("Arrow").eulerAngles);
    }
}
