/*
 * Plays the example game as a player would and checks each feature. Every test builds a fresh
 * scene with Launch, or with Started, which also calls StartGame and lets one second pass. It then
 * steers through SimpleInput, calls handlers by name with Call, and advances simulated time with
 * Wait, which also fails on any logged engine error. Results are read back from PlayerPrefs, UI
 * text and component flags. Gold and HeroHealth parse on-screen text, and Health reads the private
 * currentHealth field by reflection. All tests share Play's static scene and prefs file, so they
 * run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// One test for each thing the game does, each through the example's scene.
public class GameplayTests
{
    /// <summary>
    /// Launch deletes all saved prefs first, so every value read here was written by the game's own
    /// first-launch path.
    /// </summary>
    [Fact]
    public void FirstLaunchWritesDefaultsAndAsksForPrivacy()
    {
        Scene s = Launch();
        Assert.Contains(PlayerPrefs.GetString("PlayerName"), s.startManager.randomNames.names);
        Assert.Contains(PlayerPrefs.GetString("CompName1"), s.startManager.randomNames.names);
        // The stored volume of 10 goes with an AudioListener volume of 1. This is the one-tenth
        // scale also seen where 5 gives .5 and 3 gives .3.
        Assert.Equal((0, 0, 1, 0, 10f, 7f, 1), (PlayerPrefs.GetInt("PlayerLevel"), PlayerPrefs.GetInt("Gold"), PlayerPrefs.GetInt("Minimap"),
            PlayerPrefs.GetInt("Quest"), PlayerPrefs.GetFloat("Volume"), PlayerPrefs.GetFloat("Zoom"), PlayerPrefs.GetInt("Shake")));
        Assert.Equal((1, 2, 1, 0), (PlayerPrefs.GetInt("Fps"), PlayerPrefs.GetInt("Quality"), PlayerPrefs.GetInt("Shadow"), PlayerPrefs.GetInt("Privacy")));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(s.privacyPanel.activeSelf);
        Call("StartManager AcceptPrivacy");
        Assert.False(s.privacyPanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Privacy"));
        // Decline runs on the same scene right after accept, so this shows only that it asks the
        // application to quit.
        Call("StartManager DeclinePrivacy");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void StartGameTurnsTheWorldOnAfterAMoment()
    {
        Scene s = Launch();
        Call("StartManager StartGame");
        Assert.True(s.gameController.activeSelf);
        Assert.True(s.startManager.controller.activeSelf);
        // Right after StartGame the world is active but the hero is still disabled. He, the
        // companions and both camera components are enabled only after the .2 s wait.
        Assert.False(s.hero.enabled);
        Wait(.2f);
        Assert.True(s.hero.enabled && s.companions.All(c => c.enabled) && s.camera.GetComponent<RpgCamera>().enabled && s.camera.GetComponent<CameraShake>().enabled);
        Assert.True(s.creatures[0].gameObject.activeInHierarchy && GameObject.Find("GameMenu") != null);
        Assert.Equal("ambience", GameObject.Find("Music").GetComponent<AudioSource>().clip.name);
        // Compared with null as Unity objects are once destroyed, so the start manager is expected
        // to be gone.
        Assert.True(s.startManager == null);
        // The water's texture offset y tracks Time.time to one decimal, one unit per second.
        Assert.Equal(Time.time, GameObject.Find("Water").GetComponent<Renderer>().material.mainTextureOffset.y, 1);
    }

    [Fact]
    public void HeroWalksTurnsAndJumpsWithTheCameraFollowing()
    {
        Scene s = Started();
        Transform hero = s.hero.transform, cam = s.camera.transform;
        // The camera starts 7 units from the hero, trails to 8.5–9.5 while he walks, and is back
        // at 7 after he stops.
        Assert.Equal(7, Vector3.Distance(hero.position, cam.position), 1);
        SimpleInput.SetAxis("Vertical", 1);
        Wait(1);
        Assert.InRange(hero.position.z, 8, 11);
        Assert.Equal(0, hero.position.y, 2);
        Assert.InRange(Vector3.Distance(hero.position, cam.position), 8.5f, 9.5f);
        SimpleInput.SetAxis("Vertical", 0);
        SimpleInput.SetAxis("Horizontal", 1);
        Wait(1);
        Assert.True(hero.position.x > 7 && hero.forward.x > .99f);
        SimpleInput.SetAxis("Horizontal", 0);
        // The first second after release lets him come to rest; the next half second must then
        // move him less than .01.
        Wait(1);
        Vector3 stopped = hero.position;
        Wait(.5f);
        Assert.True(Vector3.Distance(stopped, hero.position) < .01f);
        Assert.Equal(7, Vector3.Distance(hero.position, cam.position), 1);

        // A .02 s tap peaks between 2.3 and 3, and a .5 s hold must peak more than half a unit
        // higher.
        float tapped = JumpHeight(.02f), held = JumpHeight(.5f);
        Assert.InRange(tapped, 2.3f, 3f);
        Assert.True(held > tapped + .5f);
        SimpleInput.SetButton("Jump", true);
        Wait(3);
        Assert.Equal(0, hero.position.y, 2);

        // At a rock's edge he stands on a ledge; a step back onto its flat top ends it.
        BoxCollider rock = new GameObject("Rock").AddComponent<BoxCollider>();
        rock.gameObject.layer = LayerMask.NameToLayer("Rocks");
        (rock.center, rock.size) = (new Vector3(0, .25f, 30), new Vector3(2, .5f, 2));
        GroundDetection feet = s.hero.GetComponent<GroundDetection>();
        // The box spans x from -1 to 1 and y from 0 to .5. So x 1.2 at height .5 puts the feet .2
        // past the top edge, and x 0 puts them on the middle of the top.
        hero.position = new Vector3(1.2f, .5f, 30);
        Wait(.02f);
        Assert.True(feet.standingOnLedge);
        hero.position = new Vector3(0, .5f, 30);
        Wait(.02f);
        Assert.True(feet.isGrounded && !feet.standingOnLedge && feet.surfaceNormal == Vector3.up);
    }

    /// <summary>
    /// Holds Jump for the given time, then samples height every .02 s over 150 steps (3 s) and
    /// keeps the largest. The closing ground check lets the next call start from the ground. It
    /// reads Play's static scene.
    /// </summary>
    static float JumpHeight(float hold)
    {
        SimpleInput.SetButton("Jump", true);
        Wait(hold);
        SimpleInput.SetButton("Jump", false);
        float top = 0;
        for (int i = 0; i < 150; i++, Wait(.02f)) top = Math.Max(top, scene.hero.transform.position.y);
        Assert.Equal(0, scene.hero.transform.position.y, 2);
        return top;
    }
}

public class FightTests
{
    [Fact]
    public void HeroAttackHitsTheCreatureInHisHitboxOnly()
    {
        Scene s = Launch();
        // One creature is placed 2.5 units ahead on z and one 3 behind, before StartGame, so only
        // the first should be hit.
        Enemy front = Place(s.creatures[0], 0, 2.5f), behind = Place(s.creatures[1], 0, -3);
        Call("StartManager StartGame");
        Wait(.2f);
        Quaternion still = s.camera.transform.rotation;
        SimpleInput.SetButton("Attack", true);
        bool shaken = false;
        // 25 steps of .02 s give half a second of held Attack; any camera rotation change over .01
        // degrees counts as shake.
        for (int i = 0; i < 25; i++, Wait(.02f)) shaken |= Quaternion.Angle(still, s.camera.transform.rotation) > .01f;
        Assert.InRange(Health(front), 76, 84);
        Assert.Equal(100, Health(behind));
        Assert.True(shaken);
        Transform number = GameObject.Find("DamageNumber").transform;
        // The number shows the damage dealt, e.g. health 80 gives "20". Its scale is a fifth of
        // its camera distance, e.g. 10 units gives 2.
        Assert.Equal((100 - Health(front)).ToString(), number.GetComponent<Text>().text);
        Assert.Equal(Vector3.Distance(number.position, s.camera.transform.position) * .2f, number.localScale.x, 1);
        Assert.StartsWith("hit", GameObject.Find("HitEffect").GetComponent<AudioSource>().lastOneShot.name);
    }

    [Fact]
    public void HeroIsHurtRegeneratesAndDies()
    {
        Scene s = Started();
        s.hero.GetDamage(50);
        Assert.Equal("150 / 200", HeroHealth);
        Assert.True(s.hero.damageEffect.activeSelf);
        // No regeneration in the first 2.5 s after the hit; by 4 s health has gained 2.
        Wait(2.5f);
        Assert.Equal("150 / 200", HeroHealth);
        Assert.False(s.hero.damageEffect.activeSelf);
        Wait(1.5f);
        Assert.Equal("152 / 200", HeroHealth);

        // Level 2 is set before the fatal hit, as in the ad test, where an interstitial plays only
        // after the level is raised. The shop is opened so death can be seen to close it.
        PlayerPrefs.SetInt("PlayerLevel", 2);
        Call("GameController OpenPanel 0");
        s.hero.GetDamage(500);
        Assert.Equal("0 / 200", HeroHealth);
        Wait(1);
        Assert.False(s.shop.activeSelf);
        Assert.False(s.deathScreen.activeSelf);
        // The video ad is printed between 1 s and 3.1 s after death, before the death screen
        // shows.
        Assert.Contains("Ad played: video", Output(() => Wait(2.1f)));
        Assert.True(s.deathScreen.activeSelf);
        Wait(5);
        Assert.Equal("0 / 200", HeroHealth);
    }
}

public class WorldTests
{
    [Fact]
    public void BraveCreatureChasesAndBitesAgainWhileTheCowardFlees()
    {
        Scene s = Launch();
        Place(s.creatures[0], 0, 7);
        Enemy deer = Place(s.creatures[2], 5, -5);
        Call("StartManager StartGame");
        int bites = 0;
        bool fled = false;
        // Time.time counts from launch, so this samples every .02 s until 8 s. Each change of the
        // health text between samples counts as one bite.
        for (string last = HeroHealth; Time.time < 8; last = HeroHealth, Wait(.02f))
        {
            bites += HeroHealth != last ? 1 : 0;
            // The deer counts as fled if its Animator State parameter reads 2 in any sample.
            fled |= deer.GetComponent<Animator>().GetInteger("State") == 2;
        }
        Assert.True(bites >= 2, bites + " bites");
        Assert.True(fled);
        Assert.True(Vector3.Distance(deer.transform.position, new Vector3(5, 0, -5)) > 1);
    }

    [Fact]
    public void CompanionFightsACreatureNearIt()
    {
        Scene s = Launch();
        Enemy wolf = Place(s.creatures[0], -3, -9);
        Call("StartManager StartGame");
        Wait(1);
        Assert.Equal(PlayerPrefs.GetString("CompName0"), s.canvas.GetComponentsInChildren<HealthSlider>()[0].nameText.text);
        Wait(5);
        Assert.True(Health(wolf) < 90);
        Assert.True(Health(s.companions[0]) < 100 || Health(s.companions[1]) < 100);
    }

    [Fact]
    public void FarCreaturesSleepAndWakeAsTheHeroComes()
    {
        Scene s = Started();
        Enemy bear = s.creatures[3], wolf = s.creatures[0];
        // The bear sleeps while far away. Twenty seconds of walking forward wake it and put the
        // first creature, now left behind, to sleep.
        Wait(2);
        Assert.False(bear.gameObject.activeSelf);
        Assert.Equal(Enemy.Mood.Passive, bear.mood);
        SimpleInput.SetAxis("Vertical", 1);
        Wait(20);
        Assert.True(bear.gameObject.activeSelf);
        Assert.Equal(Enemy.Mood.Active, bear.mood);
        Assert.False(wolf.gameObject.activeSelf);
    }

    [Fact]
    public void KilledCreatureDropsGoldThatTheHeroCollects()
    {
        Scene s = Launch();
        Enemy wolf = Place(s.creatures[0], 0, 2.5f);
        Call("StartManager StartGame");
        SimpleInput.SetButton("Attack", true);
        // Attack is held until the creature is Dead, for at most 500 steps (10 s).
        for (int i = 0; i < 500 && wolf.mood != Enemy.Mood.Dead; i++) Wait(.02f);
        SimpleInput.SetButton("Attack", false);
        GameObject coin = GameObject.FindGameObjectWithTag("Collect");
        Assert.True(Vector3.Distance(coin.transform.position, wolf.transform.position) < 2.1f);
        Quaternion dropped = coin.transform.rotation;
        Wait(.2f);
        Assert.True(Quaternion.Angle(dropped, coin.transform.rotation) > 30 && coin.transform.position.y > 1.5f);
        // The direction includes the coin's height, so the x and z axes come out slightly below
        // unit length but still aim at it.
        Vector3 to = (coin.transform.position - s.hero.transform.position).normalized;
        SimpleInput.SetAxis("Horizontal", to.x);
        SimpleInput.SetAxis("Vertical", to.z);
        for (int i = 0; i < 100 && coin.activeSelf; i++) Wait(.02f);
        Assert.False(coin.activeSelf);
        Assert.Equal(10, Gold);
        Assert.Equal("coin", s.hero.GetComponent<AudioSource>().lastOneShot.name);
    }

    [Fact]
    public void QuestKillsArePaidAndTheNextQuestBegins()
    {
        Scene s = Started();
        QuestManager quests = s.gameController.GetComponent<QuestManager>();
        int prize = int.Parse(quests.questGold.text);
        // The first two creatures both count for the first quest. The second kill pays the prize
        // read above and moves the saved Quest to 1.
        Kill(s.creatures[0]);
        Assert.Equal("( 1 / 2 )", quests.questProgress.text);
        Kill(s.creatures[1]);
        Assert.Equal(prize, Gold);
        Assert.Equal(prize.ToString(), quests.notifText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Quest"));
        Assert.Equal(("Deer", "( 0 / 2 )"), (quests.questName.text, quests.questProgress.text));
        SpriteRenderer icon = GameObject.Find("MapIcon").GetComponent<SpriteRenderer>();
        Assert.Equal(("deerIcon", new Vector3(0, 0, -30)), (icon.sprite.name, icon.transform.position));
    }
}

public class MenuTests
{
    [Fact]
    public void UpgradesCostGoldAndNamesAreSaved()
    {
        Scene s = Launch();
        // With 35 gold, the player upgrade costs 10 (35 to 25, level 0 to 1). It gives health 205,
        // damage 20.1, next price 20, and a label showing stored level plus one.
        PlayerPrefs.SetInt("Gold", 35);
        Call("StartManager StartGame");
        PlayerManager p = Player;
        Call("GameController UpgradePlayerLevel");
        Assert.Equal((25, 1), (Gold, PlayerPrefs.GetInt("PlayerLevel")));
        Assert.Equal(("205", "20.1", "20", "( Level 2 > 3 )"), (p.healthText.text, p.damageText.text, p.playerPriceText.text, p.levelText.text));
        Assert.Equal("200 / 205", HeroHealth);
        Assert.Equal(s.hero.transform, GameObject.Find("LevelUpEffect").transform.parent);
        // The companion upgrade also costs 10 (25 to 15). Both next prices are then 20, more than
        // the 15 left, so the two later calls change nothing.
        Call("GameController UpgradeCompLevel 1");
        Assert.Equal((15, 1), (Gold, PlayerPrefs.GetInt("CompLevel1")));
        Assert.Equal(("105", "10.1", "20"), (p.compHealthTexts[1].text, p.compDamageTexts[1].text, p.compPriceTexts[1].text));
        Call("GameController UpgradeCompLevel 1");
        Call("GameController UpgradePlayerLevel");
        Assert.Equal((15, 1, 1), (Gold, PlayerPrefs.GetInt("PlayerLevel"), PlayerPrefs.GetInt("CompLevel1")));

        Call("GameController SetPlayerName Zed");
        Assert.Equal(("Zed", "Zed"), (PlayerPrefs.GetString("PlayerName"), p.playerNameText.text));
        Call("GameController CompRandomName 0");
        string drawn = PlayerPrefs.GetString("CompName0");
        Assert.Equal(drawn, p.compNameInputs[0].text);
        Assert.Contains(s.canvas.GetComponentsInChildren<HealthSlider>(), b => b.nameText.text == drawn);
    }

    [Fact]
    public void OptionsApplyAtOnceAndLoadOnTheNextLaunch()
    {
        Scene s = Launch();
        Assert.True(GameObject.Find("MinimapView") && GameObject.Find("FPS"));
        foreach (string option in new[] { "Options ToggleMinimap 0", "Options ChangeSoundVolume 5", "Options ToggleFPS 0",
                                          "Options ToggleQuality 0", "Options ToggleShadow 0" })
            Call(option);
        Assert.False(GameObject.Find("MinimapView") || GameObject.Find("MinimapCamera") || GameObject.Find("FPS"));
        // Each option applies at once: volume 5 becomes .5, quality level 0, no Sun shadows.
        Assert.Equal((.5f, 0, LightShadows.None), (AudioListener.volume, QualitySettings.GetQualityLevel(), GameObject.Find("Sun").GetComponent<Light>().shadows));
        Call("StartManager StartGame");
        Wait(1);
        // With shake off, a hit leaves the camera exactly at its resting 20-degree rotation about
        // x.
        Call("MainCamera ChangeCanShake 0");
        s.hero.GetDamage(10);
        Wait(.02f);
        Assert.Equal(Quaternion.Euler(20, 0, 0), s.camera.transform.rotation);

        // Without deleting prefs, the relaunch must load every option into its control. The chosen
        // quality toggle is on and locked.
        s = Launch(firstLaunch: false);
        OptionsManager options = GameObject.Find("Options").GetComponent<OptionsManager>();
        Assert.False(GameObject.Find("MinimapView") || GameObject.Find("FPS") || options.shadowToggle.isOn);
        Assert.Equal((5f, .5f, 0, LightShadows.None), (options.volumeSlider.value, AudioListener.volume, QualitySettings.GetQualityLevel(), options.sun.shadows));
        Assert.True(options.qualityToggles[0].isOn && !options.qualityToggles[0].interactable);
        Call("StartManager StartGame");
        Wait(1);
        Assert.False(s.camera.GetComponent<CameraShake>().toggle.isOn);
    }

    [Fact]
    public void RewardedAdPaysAndInterstitialsInterrupt()
    {
        Scene s = Started();
        Assert.True(s.freeGoldButton.activeSelf);
        Assert.Contains("Ad played: rewardedVideo", Output(() => Call("GameController ShowRewardedAd")));
        Assert.Equal(2500, Gold);
        Assert.Equal(2500, PlayerPrefs.GetInt("Gold"));
        // At stored level 0 no interstitial plays in 301 s; at level 2 one plays within 300 s.
        Assert.DoesNotContain("Ad played", Output(() => Wait(301)));
        PlayerPrefs.SetInt("PlayerLevel", 2);
        Assert.Contains("Ad played: video", Output(() => Wait(300)));
    }

    [Fact]
    public void FightMusicAndHealthBarsFollowTheCreaturesInRange()
    {
        Scene s = Launch();
        Enemy wolf = Place(s.creatures[0], 0, 9), other = Place(s.creatures[1], 6, 22);
        Call("StartManager StartGame");
        Wait(1.5f);
        AudioSource music = s.hero.sliderEnabler.GetComponent<AudioSource>();
        // The fight music plays from the hero's slider enabler. The creature's bar follows its x
        // to three decimals.
        Assert.Equal(("fight1", true, 1f), (music.clip.name, music.isPlaying, music.volume));
        HealthSlider bar = s.canvas.GetComponentsInChildren<HealthSlider>().Single(b => b.nameText.text == "Wolf");
        Assert.Equal(wolf.transform.position.x, bar.transform.position.x, 3);
        // Killing the only creature in range hides its bar. 2.5 s later the music is silent and
        // stopped; walking toward the second creature starts fight2.
        Kill(wolf);
        Assert.False(bar.gameObject.activeSelf);
        Wait(2.5f);
        Assert.Equal((0f, false), (music.volume, music.isPlaying));
        SimpleInput.SetAxis("Vertical", 1);
        Wait(1.5f);
        Assert.Equal(("fight2", true), (music.clip.name, music.isPlaying));
    }

    [Fact]
    public void PanelsSlideInAndOut()
    {
        Scene s = Started();
        RectTransform shop = (RectTransform)s.shop.transform;
        // Opening slides the shop to y 0 within .5 s. A tenth of a second after closing, it is
        // still active but below 0, and within .5 s more it is inactive.
        Call("GameController OpenPanel 0");
        Wait(.5f);
        Assert.True(s.shop.activeSelf);
        Assert.Equal(0, shop.anchoredPosition.y);
        Call("GameController ClosePanel 0");
        Wait(.1f);
        Assert.True(s.shop.activeSelf && shop.anchoredPosition.y < 0);
        Wait(.5f);
        Assert.False(s.shop.activeSelf);
        Call("GameController OpenPanel 0");
        Wait(.5f);
        Assert.Equal((true, 0f), (s.shop.activeSelf, shop.anchoredPosition.y));
    }
}
