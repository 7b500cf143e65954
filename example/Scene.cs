// The game's scene, as Unity's scene file would hold it: the objects, their components and the
// values set in the inspector. Built anew for each run and each test.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Scene
{
    public StartManager startManager;
    public GameObject gameController, canvas, shop, privacyPanel, deathScreen, freeGoldButton;
    public BaseCharacterController hero;
    public Camera camera;
    public Enemy[] companions, creatures;
    public Text goldText, healthText;

    static GameObject Make(string name, Transform parent = null, bool active = true, params Type[] types)
    {
        GameObject g = new GameObject(name, types);
        g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component =>
        Make(name, parent, active, typeof(RectTransform)).AddComponent<T>();

    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    static AnimatorState State(string name, string tag = "", float length = 0, string animationEvent = null, float eventTime = 0)
    {
        AnimatorState s = new AnimatorState { name = name, tag = tag, length = length };
        if (animationEvent != null) s.events.Add((eventTime, animationEvent));
        return s;
    }

    static Enemy Creature(string name, string tag, Transform parent, Vector3 position, Enemy.Types type, float health, float damage, float runSpeed, float sight)
    {
        GameObject g = Make(name, parent);
        g.tag = tag;
        g.transform.position = position;
        Enemy e = g.AddComponent<Enemy>();
        e.type = type;
        e.maxHealth = health;
        e.damage = damage;
        e.runSpeed = runSpeed;
        e.wanderRadius = type == Enemy.Types.Companion ? 15 : 6;
        e.attackSounds = Clips("bite");
        e.deathSounds = Clips("die");
        e.reactionSounds = Clips("growl");
        g.AddComponent<NavMeshAgent>();
        Animator a = g.AddComponent<Animator>();
        AnimatorState locomotion = State("Locomotion", "Can Hit");
        locomotion.behaviours.Add(new EnemyAttackFinisher());
        a.states.AddRange(new[] { locomotion, State("Melee1", "", .8f, "MeleeAttack", .4f), State("Melee2", "", .8f, "MeleeAttack", .4f), State("Hit", "", .4f) });
        g.AddComponent<AudioSource>();
        CapsuleCollider body = g.AddComponent<CapsuleCollider>();
        body.center = new Vector3(0, 1, 0);
        Make("Minimap", g.transform).AddComponent<SpriteRenderer>();
        SphereCollider sightRange = Make("Detector", g.transform).AddComponent<SphereCollider>();
        sightRange.isTrigger = true;
        sightRange.radius = sight;
        sightRange.gameObject.AddComponent<EnemyDetector>();
        return e;
    }

    public static Scene Build()
    {
        Engine.Reset();
        SimpleInput.Clear();
        Scene s = new Scene();
        s.startManager = Make("StartManager").AddComponent<StartManager>();
        RandomNames names = Make("RandomNames").AddComponent<RandomNames>();
        names.names = new[] { "Arlo", "Brina", "Cade", "Dara", "Evan", "Fenn", "Gwen", "Hale" };

        BoxCollider ground = Make("Ground").AddComponent<BoxCollider>();
        ground.gameObject.layer = LayerMask.NameToLayer("Ground");
        ground.center = new Vector3(0, -.5f, 0);
        ground.size = new Vector3(1000, 1, 1000);
        Make("Water", null, true, typeof(Renderer), typeof(TexturePan)).transform.position = new Vector3(40, -.2f, 40);

        // Camera
        GameObject cam = Make("MainCamera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 2.4f, -6.6f);
        cam.transform.rotation = Quaternion.Euler(20, 0, 0);
        s.camera = cam.AddComponent<Camera>();
        CameraShake shake = cam.AddComponent<CameraShake>();
        shake.enabled = false;
        shake.sounder = cam.AddComponent<AudioSource>();
        shake.switchSound = new AudioClip { name = "switch" };
        RpgCamera rpgCamera = cam.AddComponent<RpgCamera>();
        rpgCamera.enabled = false;

        // Hero
        GameObject heroObject = Make("Hero");
        heroObject.tag = "Player";
        CapsuleCollider heroBody = heroObject.AddComponent<CapsuleCollider>();
        heroBody.center = new Vector3(0, 1, 0);
        heroObject.AddComponent<AudioSource>();
        GroundDetection feet = heroObject.AddComponent<GroundDetection>();
        feet.center = new Vector3(0, 1, 0);
        feet.radius = .4f;
        feet.distance = 1.2f;
        heroObject.AddComponent<CharacterMovement>();
        BaseCharacterController hero = s.hero = heroObject.AddComponent<BaseCharacterController>();
        hero.enabled = false;
        hero.attackSounds = Clips("swing");
        hero.deathSounds = Clips("scream");
        hero.collectSound = new AudioClip { name = "coin" };
        GameObject model = Make("Model", heroObject.transform);
        model.AddComponent<Animator>().states.AddRange(new[] {
            State("Locomotion", "Can Hit"), State("Attack0", "Attack", .6f, "MeleeAttack", .3f),
            State("Attack1", "Attack", .6f, "MeleeAttack", .3f), State("Hit", "", .4f), State("Dead") });
        model.AddComponent<PlayerAttacker>();
        BoxCollider hitbox = Make("Hitbox", heroObject.transform).AddComponent<BoxCollider>();
        hitbox.enabled = false;
        hitbox.isTrigger = true;
        hitbox.center = new Vector3(0, 1, 1.5f);
        hitbox.size = new Vector3(2, 2, 2);
        hitbox.gameObject.AddComponent<Damager>();
        GameObject fightRange = Make("FightRange", heroObject.transform, false);
        SphereCollider range = fightRange.AddComponent<SphereCollider>();
        range.isTrigger = true;
        range.radius = 12;
        hero.sliderEnabler = fightRange.AddComponent<SliderEnabler>();
        hero.sliderEnabler.fightMusics = Clips("fight1", "fight2", "fight3");
        fightRange.AddComponent<AudioSource>().volume = 0;

        // Companions and creatures
        s.companions = new[] {
            Creature("Companion0", "Companion", null, new Vector3(-2, 0, -2), Enemy.Types.Companion, 100, 10, 6, 10),
            Creature("Companion1", "Companion", null, new Vector3(2, 0, -2), Enemy.Types.Companion, 100, 10, 6, 10) };
        foreach (Enemy c in s.companions) c.enabled = false;
        GameObject enemies = Make("Enemies", null, false);
        s.creatures = new[] {
            Creature("Wolf", "Enemy", enemies.transform, new Vector3(-6, 0, 25), Enemy.Types.Brave, 100, 10, 6, 8),
            Creature("Wolf", "Enemy", enemies.transform, new Vector3(6, 0, 25), Enemy.Types.Brave, 100, 10, 6, 8),
            Creature("Deer", "Enemy", enemies.transform, new Vector3(0, 0, -30), Enemy.Types.Coward, 60, 0, 8, 8),
            Creature("Bear", "Enemy", enemies.transform, new Vector3(0, 0, 300), Enemy.Types.Brave, 300, 30, 5, 8) };

        // Prefabs: assets outside the scene, under an inactive holder. Pooled ones are inactive
        // themselves, as their pools expect; the particle effects are active, so their copies play.
        Transform prefabs = Make("Prefabs", null, false).transform;
        HealthSlider bar = Add<HealthSlider>("HealthBar", prefabs, false);
        bar.slider = Add<Image>("Fill", bar.transform);
        bar.nameText = Add<Text>("Name", bar.transform);
        GameObject hitEffect = Make("HitEffect", prefabs, false, typeof(AudioSource), typeof(ParticleSystem));
        hitEffect.AddComponent<DisableTimer>().time = .5f;
        hitEffect.AddComponent<RandomSound>().sounds = Clips("hit1", "hit2");
        Text damageNumber = Add<Text>("DamageNumber", prefabs, false);
        damageNumber.gameObject.AddComponent<CombatText>();
        damageNumber.gameObject.AddComponent<DisableTimer>().time = 1;
        GameObject coin = Make("Coin", prefabs, false);
        coin.tag = "Collect";
        coin.AddComponent<SphereCollider>().isTrigger = true;
        Collectable gold = coin.AddComponent<Collectable>();
        coin.AddComponent<CoinRotater>();
        ParticleSystem collectEffect = Make("CollectEffect", prefabs).AddComponent<ParticleSystem>();
        ParticleSystem levelUpEffect = Make("LevelUpEffect", prefabs).AddComponent<ParticleSystem>();
        SpriteRenderer mapIcon = Make("MapIcon", prefabs, false).AddComponent<SpriteRenderer>();

        // Canvas
        s.canvas = Make("Canvas", null, true, typeof(RectTransform));
        Transform ui = s.canvas.transform;
        GameObject gameMenu = Make("GameMenu", ui, false, typeof(RectTransform));
        Transform menu = gameMenu.transform;
        s.healthText = hero.healthText = Add<Text>("HealthText", menu);
        hero.healthSlider = Add<Slider>("HealthBar", menu);
        s.goldText = Add<Text>("GoldText", menu);
        s.freeGoldButton = Make("FreeGoldButton", menu, false, typeof(RectTransform));
        hero.damageEffect = Make("DamageFlash", ui, false, typeof(RectTransform));
        hero.damageEffect.AddComponent<DisableTimer>().time = .3f;
        s.deathScreen = Make("DeathScreen", ui, false, typeof(RectTransform));
        s.privacyPanel = Make("PrivacyPanel", ui, false, typeof(RectTransform));
        Add<Text>("PrivacyText", s.privacyPanel.transform).text = "We use ads. Accept the privacy policy to play.";
        Text fps = Add<Text>("FPS", ui, false);
        fps.gameObject.AddComponent<FPSDisplay>();
        GameObject minimapView = Make("MinimapView", ui, false, typeof(RectTransform));

        s.shop = Make("Shop", ui, false, typeof(RectTransform), typeof(Tweening));
        GameObject optionsPanel = Make("OptionsPanel", ui, false, typeof(RectTransform), typeof(Tweening));
        foreach (GameObject panel in new[] { s.shop, optionsPanel }) ((RectTransform)panel.transform).anchoredPosition = new Vector2(0, -2000);
        Transform shopUi = s.shop.transform, optionsUi = optionsPanel.transform;

        // GameController, inactive until StartGame
        s.gameController = Make("GameController", null, false);
        GameObject gc = s.gameController;
        gc.tag = "GameController";
        gc.AddComponent<AudioSource>();
        DeathManager death = gc.AddComponent<DeathManager>();
        death.deathScreen = s.deathScreen;
        death.deathSound = new AudioClip { name = "gameover" };
        death.goldPrefab = gold;
        death.collectEffectPrefab = collectEffect;
        death.allEnemies.AddRange(s.creatures);
        PoolManager pool = gc.AddComponent<PoolManager>();
        pool.healthSliderPrefab = bar;
        pool.canvas = ui;
        pool.hitEffect = hitEffect;
        pool.combatText = damageNumber.gameObject;
        pool.sliderSprites = new[] { new Sprite { name = "red" }, new Sprite { name = "green" } };
        QuestManager quests = gc.AddComponent<QuestManager>();
        quests.quests = new[] {
            new QuestManager.Quests { progressName = "Wolf", image = new Sprite { name = "wolf" }, positions = new[] { new Vector3(0, 0, 25) }, iconNumber = 0 },
            new QuestManager.Quests { progressName = "Deer", image = new Sprite { name = "deer" }, positions = new[] { new Vector3(0, 0, -30) }, iconNumber = 1 } };
        quests.questImage = Add<Image>("QuestImage", menu);
        quests.questName = Add<Text>("QuestName", menu);
        quests.questProgress = Add<Text>("QuestProgress", menu);
        quests.questGold = Add<Text>("QuestGold", menu);
        quests.questNameFrame = Add<Text>("QuestFrame", menu);
        quests.questCounterFrame = Add<Text>("QuestCounter", menu);
        quests.questSound = new AudioClip { name = "quest" };
        quests.animQuest = quests.questCounterFrame.gameObject.AddComponent<Animator>();
        quests.animQuest.states.Add(State("Scale", "", .3f));
        quests.notif = Make("QuestDone", ui, false, typeof(RectTransform));
        quests.notif.AddComponent<DisableTimer>().time = 2;
        quests.notifText = Add<Text>("QuestPrize", quests.notif.transform);
        PlayerManager player = gc.AddComponent<PlayerManager>();
        player.randomNames = names;
        player.playerNameText = Add<Text>("PlayerName", menu);
        player.playerNameInput = Add<InputField>("PlayerNameInput", shopUi);
        player.playerPriceText = Add<Text>("PlayerPrice", shopUi);
        player.healthText = Add<Text>("PlayerHealth", shopUi);
        player.levelText = Add<Text>("PlayerLevel", shopUi);
        player.damageText = Add<Text>("PlayerDamage", shopUi);
        player.compNameInputs = new[] { Add<InputField>("Comp0NameInput", shopUi), Add<InputField>("Comp1NameInput", shopUi) };
        player.compHealthTexts = new[] { Add<Text>("Comp0Health", shopUi), Add<Text>("Comp1Health", shopUi) };
        player.compDamageTexts = new[] { Add<Text>("Comp0Damage", shopUi), Add<Text>("Comp1Damage", shopUi) };
        player.compPriceTexts = new[] { Add<Text>("Comp0Price", shopUi), Add<Text>("Comp1Price", shopUi) };
        player.compLevelTexts = new[] { Add<Text>("Comp0Level", shopUi), Add<Text>("Comp1Level", shopUi) };
        player.goldText = s.goldText;
        player.levelUpParticlePrefab = levelUpEffect;
        player.buySound = new AudioClip { name = "buy" };
        player.noBuySound = new AudioClip { name = "nobuy" };
        player.randomSound = new AudioClip { name = "dice" };
        player.collectSound = new AudioClip { name = "bonus" };
        gc.AddComponent<AdsManager>().freeGoldButton = s.freeGoldButton;
        MapIconCreator icons = gc.AddComponent<MapIconCreator>();
        icons.iconPrefab = mapIcon;
        icons.icons = new[] { new Sprite { name = "wolfIcon" }, new Sprite { name = "deerIcon" } };
        gc.AddComponent<PanelManager>().panels = new[] { s.shop.GetComponent<Tweening>(), optionsPanel.GetComponent<Tweening>() };

        // Options
        GameObject optionsObject = Make("Options", null, true, typeof(AudioSource));
        OptionsManager options = optionsObject.AddComponent<OptionsManager>();
        options.minimap = minimapView;
        options.minimapToggle = Add<Toggle>("MinimapToggle", optionsUi);
        options.minimapCam = Make("MinimapCamera", null, false, typeof(Camera), typeof(MinimapMover));
        options.volumeSlider = Add<Slider>("VolumeSlider", optionsUi);
        options.switchSound = new AudioClip { name = "switch" };
        options.fpsText = fps.gameObject;
        options.fpsToggle = Add<Toggle>("FpsToggle", optionsUi);
        options.qualityToggles = new[] { Add<Toggle>("Quality0", optionsUi), Add<Toggle>("Quality1", optionsUi), Add<Toggle>("Quality2", optionsUi) };
        options.sun = Make("Sun").AddComponent<Light>();
        options.shadowToggle = Add<Toggle>("ShadowToggle", optionsUi);
        options.shadowToggle.isOn = true;
        shake.toggle = Add<Toggle>("ShakeToggle", optionsUi);

        // StartManager's inspector values
        StartManager start = s.startManager;
        start.randomNames = names;
        start.companions = s.companions;
        start.controller = Make("Controller", ui, false, typeof(RectTransform));
        start.rpgCamera = rpgCamera;
        start.gameMenu = gameMenu;
        start.starter = gc;
        start.enemies = enemies;
        start.cameraShake = shake;
        start.characterController = hero;
        start.backMusic = Make("Music", null, true, typeof(AudioSource)).GetComponent<AudioSource>();
        start.ambiance = new AudioClip { name = "ambience" };
        start.privacyPanel = s.privacyPanel;
        return s;
    }
}
