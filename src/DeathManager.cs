/*
 * Shows and hides enemies based on their distance from the player, relays deaths and pools gold
 * pickups. CheckEnemyMood runs every 2 seconds over allEnemies and uses each Enemy's mood and
 * type. Enemies add and remove themselves from activeEnemies through AddThis and RemoveThis.
 * ThisDead passes every death on to that list. When Enemy.GetDamage reports a companion as the
 * killer, ThisDead credits the quest and spawns gold. The gold carries the dead enemy's maxHealth,
 * which PlayCollectEffect later turns into gold.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeathManager : MonoBehaviour
{
    private Transform               player;
    
    private List<Enemy>             activeEnemies = new List<Enemy>();
    public  List<Enemy>             allEnemies = new List<Enemy>();
    /// <summary>
    /// Non-companions come back within 175 units and are hidden beyond it. Dead ones are cleared
    /// only beyond 215, so a body between 175 and 215 stays where it is.
    /// </summary>
    private float                   enableDisableRange = 175;
    private float                   disableRange = 215;

    private QuestManager            questManager;

    public  Enemy[]                 companions = new Enemy[2];

    public  GameObject              deathScreen;
    private SliderEnabler           sliderEnabler;

    // Audio
    public  AudioClip               deathSound;

    // Gold
    private PlayerManager playerManager;
    public  Collectable goldPrefab;
    public  ParticleSystem collectEffectPrefab;
    private ParticleSystem collectEffect;
    private List<Collectable> goldPool = new List<Collectable>();
    private Vector3 goldOffset = new Vector3(0, 1.5f, 0);

    void Start()
    {
        questManager = GetComponent<QuestManager>();
        playerManager = GetComponent<PlayerManager>();

        player = GameObject.FindGameObjectWithTag("Player").transform;
        sliderEnabler = player.GetComponent<BaseCharacterController>().sliderEnabler;

        collectEffect = Instantiate(collectEffectPrefab);
        // Starts at once and repeats every 2 seconds, so a toggle can lag a moving player by up to
        // that long.
        InvokeRepeating("CheckEnemyMood", 0, 2f);
    }

    void CheckEnemyMood()
    {
        for (int i = 0; i < allEnemies.Count; i++)
        {
            float dist = Vector3.Distance(player.position, allEnemies[i].transform.position);

            // if Companion, it has different range
            if (allEnemies[i].type == Enemy.Types.Companion)
            {
                if (allEnemies[i].mood == Enemy.Mood.Passive)
                {
                    if (!allEnemies[i].gameObject.activeInHierarchy)
                    {
                        allEnemies[i].gameObject.SetActive(true);
                    }
                }
                else if (allEnemies[i].mood == Enemy.Mood.Dead &&
                         dist > enableDisableRange)
                {
                    allEnemies[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (allEnemies[i].mood == Enemy.Mood.Passive)
                {
                    // Re-enabling runs Enemy.OnEnable, which sets the enemy back to its starting
                    // position and to full health.
                    if (dist < enableDisableRange)
                    {
                        allEnemies[i].gameObject.SetActive(true);
                    }
                }
                else if (allEnemies[i].mood == Enemy.Mood.Active)
                {
                    if (dist > enableDisableRange)
                    {
                        allEnemies[i].gameObject.SetActive(false);
                    }
                }
                else if (allEnemies[i].mood == Enemy.Mood.Dead &&
                         dist > disableRange)
                {
                    allEnemies[i].gameObject.SetActive(false);
                    allEnemies[i].mood = Enemy.Mood.Passive;
                }
            }
        }
    }

    // Called from Enemy
    public void AddThis(Enemy e)
    {
        activeEnemies.Add(e);
    }

    // Called from Enemy
    public void RemoveThis(Enemy e)
    {
        activeEnemies.Remove(e);
    }

    // Called from Enemy
    public void ThisDead(Transform t, bool killedPlayer, float f)
    {
        if (t.CompareTag("Player"))
        {
            // Both companion slots must be assigned. CompanionStop only affects companions that
            // are already dead.
            companions[0].CompanionStop();
            companions[1].CompanionStop();

            // The death screen, death ad and sound wait 3 seconds after the player dies.
            Invoke("EnableDeathScreen", 3);
            GetComponent<PanelManager>().PlayerDead();
        }
        sliderEnabler.EnemyDead(t);

        // Killed player, spawn gold
        if (killedPlayer)
        {
            questManager.KilledEnemy(t.name);
            SpawnGold(t.position, f);
        }

        // The dying enemy can still be in this list, because Enemy calls this before StartDeath
        // removes it.
        for (int i = 0; i < activeEnemies.Count; i++)
        {
            activeEnemies[i].ThisEnemyDead(t);
        }
    }

    void EnableDeathScreen()
    {
        deathScreen.SetActive(true);
        GetComponent<AdsManager>().ShowDeadAds();
        GetComponent<AudioSource>().PlayOneShot(deathSound);
    }

    /// <summary>
    /// Stores the value f on the pickup's maxHealth. PlayCollectEffect receives it back when the
    /// pickup is collected.
    /// </summary>
    public void SpawnGold(Vector3 pos, float f)
    {
        Collectable c = GetPooledGold();
        c.transform.position = pos + goldOffset;
        c.maxHealth = f;
        c.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reuses the first inactive pickup. If none is free, the pool grows by one instance and never
    /// shrinks.
    /// </summary>
    Collectable GetPooledGold()
    {
        for (int i = 0; i < goldPool.Count; i++)
        {
            if (!goldPool[i].gameObject.activeInHierarchy)
            {
                return goldPool[i];
            }
        }
        Collectable g = Instantiate(goldPrefab);
        goldPool.Add(g);
        return g;
    }
    
    // Called from BaseCharacterController when the hero picks up a Collectable
    public void PlayCollectEffect(Vector3 pos, float f)
    {
        collectEffect.transform.position = pos;
        collectEffect.Play();
        // Gold is one tenth of the value, truncated. For example, 250 gives 25 gold and 95 gives
        // 9.
        playerManager.AddGold((int)(f / 10));
    }
}
