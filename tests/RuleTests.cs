/*
 * Checks the rules behind the gameplay tests. Enemy's private state and runLowHealth fields are
 * read by reflection, and State turns the enum into its name, e.g. "Attack". Long waits loop in
 * .02 s steps up to a cap, stopping once the awaited state appears.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;

/// The rules and branches the gameplay rests on.
public class RuleTests
{
    static string State(Enemy e) => typeof(Enemy).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(e).ToString();
    /// <summary>
    /// Waits .2 s, the delay before the world is enabled after StartGame. Then it deals 1000 to
    /// each companion with type Brave and the first creature as source.
    /// </summary>
    static void KillCompanions() { Wait(.2f); foreach (Enemy c in scene.companions) c.GetDamage(1000, Enemy.Types.Brave, scene.creatures[0].transform); }

    [Fact]
    public void SecondLaunchKeepsWhatWasSavedAndWritesNoDefaults()
    {
        Launch();
        Call("StartManager AcceptPrivacy");
        string name = PlayerPrefs.GetString("PlayerName");
        PlayerPrefs.SetInt("Gold", 40);
        PlayerPrefs.SetFloat("Volume", 3);
        // Seed 2 draws differently, so an unchanged name shows it was loaded. Volume 3 loads as
        // .3.
        Scene s = Launch(seed: 2, firstLaunch: false);
        Assert.Equal((name, 40, .3f), (PlayerPrefs.GetString("PlayerName"), PlayerPrefs.GetInt("Gold"), AudioListener.volume));
        Assert.False(s.privacyPanel.activeSelf);
    }

    [Fact]
    public void SettingAnOptionToItsValueChangesNothing()
    {
        Scene s = Started();
        AudioSource options = GameObject.Find("Options").GetComponent<AudioSource>();
        UnityEngine.UI.Toggle[] quality = options.GetComponent<OptionsManager>().qualityToggles;
        // Each value is already set, so these calls must play no switch sound and leave the prefs
        // alone.
        Call("Options ToggleMinimap 1");
        Call("Options ToggleQuality 2");
        Call("MainCamera ChangeCanShake 1");
        Assert.Null(options.lastOneShot);
        Assert.Null(s.camera.GetComponent<AudioSource>().lastOneShot);
        Assert.Equal((1, 2, 1), (PlayerPrefs.GetInt("Minimap"), PlayerPrefs.GetInt("Quality"), PlayerPrefs.GetInt("Shake")));
        Assert.False(quality[2].interactable);
        Call("Options ToggleQuality 1");
        Assert.True(quality[2].interactable && !quality[1].interactable);
        Assert.Equal("switch", options.lastOneShot.name);
    }

    [Fact]
    public void OnlyTheQuestCreatureCountsAndEachCycleAsksForMoreKills()
    {
        Scene s = Started();
        QuestManager quests = s.gameController.GetComponent<QuestManager>();
        // The deer does not count for the first quest. Quest 2 returns to Wolf but asks for 4
        // kills instead of 2.
        Kill(s.creatures[2]);
        Assert.Equal("( 0 / 2 )", quests.questProgress.text);
        PlayerPrefs.SetInt("Quest", 2);
        s = Launch(firstLaunch: false);
        Call("StartManager StartGame");
        Wait(.1f);
        quests = s.gameController.GetComponent<QuestManager>();
        Assert.Equal(("Wolf", "( 0 / 4 )"), (quests.questName.text, quests.questProgress.text));
        Assert.InRange(int.Parse(quests.questGold.text), 210, 390);
    }

    [Fact]
    public void BraveCreatureRepositionsAfterSomeAttacks()
    {
        Scene s = Launch();
        Enemy wolf = Place(s.creatures[0], 0, 6);
        Call("StartManager StartGame");
        KillCompanions();
        bool repositioned = false;
        for (int i = 0; i < 1000 && !repositioned; i++, Wait(.02f)) repositioned = State(wolf) == "Reposition";
        Assert.True(repositioned);
        for (int i = 0; i < 250 && State(wolf) != "Attack"; i++) Wait(.02f);
        Assert.Equal("Attack", State(wolf));
    }

    [Fact]
    public void LowHealthBraveCreatureFleesAndComesBackAfterRegen()
    {
        Enemy wolf = null;
        // runLowHealth depends on the seed, so seeds are tried from 1 until the first creature has
        // it.
        for (int seed = 1; wolf == null; seed++)
        {
            Scene s = Launch(seed);
            Place(s.creatures[0], 0, 6);
            Call("StartManager StartGame");
            Wait(.2f);
            if ((bool)typeof(Enemy).GetField("runLowHealth", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s.creatures[0])) wolf = s.creatures[0];
        }
        KillCompanions();
        // 90 damage leaves 10 of 100 and triggers Flee. Health above 15 on return to Chase shows
        // it regenerated.
        wolf.GetDamage(90, Enemy.Types.Companion, scene.hero.transform);
        Assert.Equal("Flee", State(wolf));
        for (int i = 0; i < 2000 && State(wolf) != "Chase"; i++) Wait(.02f);
        Assert.Equal("Chase", State(wolf));
        Assert.True(Health(wolf) > 15);
    }

    [Fact]
    public void DeadCompanionComesBackBehindTheCameraAfterAMinute()
    {
        Scene s = Started();
        Enemy companion = s.companions[0];
        companion.GetDamage(1000, Enemy.Types.Brave, s.creatures[0].transform);
        Assert.Equal(Enemy.Mood.Dead, companion.mood);
        // Dead at 59 s and alive within the next 3 s, it reappears near the point 15 units behind
        // the camera at height 0.
        Wait(59);
        Assert.Equal(Enemy.Mood.Dead, companion.mood);
        for (int i = 0; i < 150 && companion.mood != Enemy.Mood.Active; i++) Wait(.02f);
        Assert.Equal(Enemy.Mood.Active, companion.mood);
        Vector3 behind = s.camera.transform.position - s.camera.transform.forward * 15;
        Assert.True(Vector3.Distance(companion.transform.position, new Vector3(behind.x, 0, behind.z)) < 3);
        Assert.Contains(s.canvas.GetComponentsInChildren<HealthSlider>(), b => b.nameText.text == PlayerPrefs.GetString("CompName0"));
    }

    [Fact]
    public void CreatureDeadFarAwayWakesAgainAtItsSpawnPoint()
    {
        Scene s = Started();
        Enemy wolf = s.creatures[0];
        Vector3 spawn = wolf.transform.position;
        Kill(wolf);
        SimpleInput.SetAxis("Vertical", -1);
        Wait(22);
        Assert.False(wolf.gameObject.activeSelf);
        Assert.Equal(Enemy.Mood.Passive, wolf.mood);
        SimpleInput.SetAxis("Vertical", 1);
        Wait(22);
        Assert.Equal((Enemy.Mood.Active, 100f), (wolf.mood, Health(wolf)));
        Assert.True(Vector3.Distance(wolf.transform.position, spawn) <= 6.5f);
    }

    [Fact]
    public void AfterTheHeroDiesCreaturesLeaveHimAndDeadCompanionsStay()
    {
        Scene s = Launch();
        Enemy wolf = Place(s.creatures[0], 0, 6);
        Call("StartManager StartGame");
        Wait(1.5f);
        s.companions[0].GetDamage(1000, Enemy.Types.Brave, wolf.transform);
        s.hero.GetDamage(1000);
        // 70 s is longer than the minute after which a companion otherwise revives, yet this one
        // stays dead.
        Assert.Equal("Walk", State(wolf));
        Wait(70);
        Assert.Equal(("0 / 200", Enemy.Mood.Dead), (HeroHealth, s.companions[0].mood));
    }
}
