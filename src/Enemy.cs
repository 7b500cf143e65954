/*
 * Runs one AI character as a state machine that moves a NavMeshAgent and sets the Animator's
 * "State" integer. EnemyDetector's trigger feeds targets in through TargetEnter and TargetExit.
 * Animation events call MeleeAttack, and EnemyAttackFinisher calls FinishAttack to end a swing.
 * GetDamage reports a death to DeathManager, which sends ThisEnemyDead to every registered enemy.
 * DeathManager also switches objects on and off by mood, and each OnEnable resets the enemy for
 * reuse. Companions get their PoolManager and DeathManager through SetFirstDetails, not in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// DeathManager reads and writes mood to decide when to activate, hide or recycle this object.
    /// </summary>
    public enum Mood { Passive, Active, Dead };
    public Mood     mood = Mood.Passive;
    public enum Types { Coward, Brave, Companion };
    public Types    type = Types.Brave;
    
    /// <summary>
    /// The Animator "State" values used are 0 for still, 1 for walking or turning, 2 for running,
    /// -1 for attacking and 4 for dead.
    /// </summary>
    private enum States { Idle, Walk, Flee, Follow, Chase, Attack, Reposition, Dead };
    private States  state;

    private float   IdleEndTime;
    private float   IdleTimer;
    public  float   runSpeed;
    private float   walkSpeed;
    public  float   wanderRadius;

    /// <summary>
    /// Centre of the wander area for RandomDestination. For non-companions it is also the respawn
    /// point, and companions move it to the player's position.
    /// </summary>
    private Vector3 startingPos;

    private NavMeshAgent agent;
    private Animator     anim;

    private Transform   currentTarget;
    private float       attackDistance;
    private float       playerRadius;
    private float       nextAttack; // If attack is finished, time to next attack
    private float       targetDistance;
    private bool        attacking;

    public  float       damage;
    public  float       maxHealth        = 100;
    private float       currentHealth;
    /// <summary>
    /// Health fraction below which a runLowHealth enemy flees. It is only set when runLowHealth is
    /// rolled true.
    /// </summary>
    private float       healthPercentToFlee;
    private bool        runLowHealth;

    /// <summary>
    /// Players, companions or enemies now inside the detector trigger. Arrival order decides which
    /// one causes a reaction.
    /// </summary>
    private List<Transform> potentialTargets = new List<Transform>();
    private HealthSlider    healthSlider;

    private float rotationSpeed = 20.0f;
    /// <summary>
    /// An attack starts only when the enemy faces within 5 degrees of its target. Otherwise it
    /// turns at rotationSpeed.
    /// </summary>
    private float attackAngle = 5.0f;

    private PoolManager  poolManager;
    private DeathManager deathManager;

    private Transform  player;
    private float      height;
    private Enemy      aiEnemy;
    /// <summary>
    /// After SetNewTarget, exactly one of aiEnemy or playerEnemy is set, matching currentTarget.
    /// </summary>
    private BaseCharacterController playerEnemy;
    private bool       dead;
    /// <summary>
    /// Once set, the enemy ignores detector events and death broadcasts. OnEnable does not clear
    /// it.
    /// </summary>
    private bool       playerDead;

    private CapsuleCollider capsule;
    private SphereCollider  sphere;

    // Companion only
    private Transform  cam;
    private LayerMask  ground;

    private int        attackToReposition; // Reposition to attack from another side after every 3-7 attacks
    private int        attackNumber; // Accumulates every attack to decide to reposition
    
    // Camera
    private GameObject minimap;

    // Sounds
    private AudioSource sounder;
    public  AudioClip[] attackSounds;
    public  AudioClip[] deathSounds;
    public  AudioClip[] reactionSounds;

    // Regen
    private float regenAmount;
    private float timeToStartRegen;
    private float regenTimer;

    /// <summary>
    /// Only non-companions look up the managers here, through the GameController tag.
    /// </summary>
    void Awake()
    {
        if (type != Types.Companion)
        {
            poolManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<PoolManager>();
            deathManager = poolManager.GetComponent<DeathManager>();
        }

        agent = GetComponent<NavMeshAgent>();
        // The agent height is passed to health sliders and hit effects to place them above the
        // body.
        height = agent.height;
        anim = GetComponent<Animator>();
        sounder = GetComponent<AudioSource>();

        capsule = GetComponent<CapsuleCollider>();
        sphere = GetComponentInChildren<SphereCollider>();

        minimap = transform.Find("Minimap").gameObject;
        // Regen is 1% of maxHealth per tick with a minimum of 1. For example, 250 gives 2.5 and 50
        // gives 1.
        regenAmount = maxHealth / 100;
        if (regenAmount < 1)
        {
            regenAmount = 1;
        }

        startingPos = transform.position;
        // Walking is a third of running speed. For example, runSpeed 6 gives 2.
        walkSpeed = runSpeed / 3;

        // Cowards never attack, so they do not need the player radius for attackDistance.
        if (type != Types.Coward)
        {
            playerRadius = GameObject.FindGameObjectWithTag("Player").GetComponent<CapsuleCollider>().radius;
        }

        if (type == Types.Companion)
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
            cam = Camera.main.transform;
            // Turns the Ground layer index into a single-bit mask for the respawn linecast.
            ground = (1 << LayerMask.NameToLayer("Ground"));
        }
    }
    
    /// <summary>
    /// Runs on first activation and whenever DeathManager re-enables the object, so all combat and
    /// health state is reset here.
    /// </summary>
    void OnEnable()
    {
        // Low health if 20% of small-medium enemies, and if less than 400 hp
        runLowHealth = (Random.value > 0.8f && maxHealth < 400 && type != Types.Companion) && type != Types.Coward;
        if (runLowHealth)
        {
            healthPercentToFlee = Random.Range(0.15f, 0.3f);
        }

        mood = Mood.Active;

        SetAttackToRepos();
        // The integer range excludes its upper bound. With attackToReposition 5 the start is 0 to
        // 3, so the first reposition comes after 2 to 5 attacks.
        attackNumber = Random.Range(0, attackToReposition - 1); // Not always 0

        currentHealth = maxHealth;

        if (type == Types.Companion)
        {
            // Only Dead enemies with respawn call this
            if (dead)
            {
                // At another warrior's side
                healthSlider = poolManager.GetPooledHealthSlider(1);
                healthSlider.SetFirstValue(transform, height, compName);
                healthSlider.SetSliderValue(currentHealth / maxHealth);
                healthSlider.gameObject.SetActive(true);

                // The companion respawns 15 units behind the camera. A vertical linecast 50 units
                // up and down finds Ground, and the hit point is snapped to the nearest NavMesh
                // point within 50 units.
                Vector3 lookAt = cam.position - cam.forward * 15;
                Vector3 above = lookAt + new Vector3(0, 50f, 0);
                Vector3 below = lookAt - new Vector3(0, 50f, 0);

                RaycastHit hit;
                if (Physics.Linecast(above, below, out hit, ground))
                {
                    NavMeshHit nav;
                    if (NavMesh.SamplePosition(hit.point, out nav, 50, NavMesh.AllAreas))
                    {
                        transform.position = nav.position;
                    }
                    else
                    {
                        Debug.Log("NavMeshHitError");
                    }
                }
                    
            }
            // First time
        }
        else
        {
            // Non-companions always respawn at the position captured in Awake.
            transform.position = startingPos;
        }

        attacking   = false;
        dead        = false;

        capsule.enabled         = true;
        sphere.enabled          = true;
        agent.enabled           = true;
        potentialTargets.Clear();
        // Registration means this enemy receives ThisEnemyDead broadcasts from DeathManager.
        deathManager.AddThis(this);
        minimap.SetActive(true);

        if (Random.value > 0.5f)
            StartIdle();
        else
            StartWalk();
    }

    void Update()
    {
        if (dead)
            return;

        // Regen starts 5 seconds after the last hit, which GetDamage sets. It then adds
        // regenAmount for each full second that builds up in regenTimer.
        if (currentHealth < maxHealth && Time.time > timeToStartRegen)
        {
            regenTimer += Time.deltaTime;
            if (regenTimer > 1)
            {
                regenTimer = 0;
                currentHealth += regenAmount;
                if (currentHealth > maxHealth)
                {
                    currentHealth = maxHealth;
                }
                if (healthSlider)
                {
                    healthSlider.SetSliderValue(currentHealth / maxHealth);
                }

                // A fleeing Brave enemy goes back to fighting once regen lifts it above its flee
                // threshold while a target is still in range.
                if (type        != Types.Coward  && 
                    runLowHealth       &&
                    currentHealth / maxHealth > healthPercentToFlee &&
                    state       == States.Flee &&
                    HasTargetToAttack())
                {
                    FindTargetAttackedMe();
                    StartChase();
                }
            }
        }

        // A companion further than wanderRadius from the player drops whatever it is doing and
        // follows.
        if (type == Types.Companion && Vector3.Distance(transform.position, player.position) > wanderRadius && state != States.Follow)
        {
            StartFollow();
        }

        switch (state)
        {
            case States.Idle:
                IdleTimer += Time.deltaTime;
                if (IdleTimer > IdleEndTime)
                {
                    StartWalk();
                }
                break;
            case States.Walk:
                // targetDestination is the agent's resolved destination, so arrival is judged
                // against the point the agent actually uses.
                if (Vector3.Distance(transform.position, targetDestination) < 2)
                {
                    StartIdle();
                }
                break;
            case States.Flee:
                if (Vector3.Distance(transform.position, targetDestination) < 2)
                {
                    // While threats remain in range, a fleeing enemy keeps picking new random
                    // points. Otherwise it calms down to walking.
                    if (potentialTargets.Count > 0)
                    {
                        RandomDestination();
                    }
                    else
                    {
                        StartWalk();
                    }
                }
                break;
            case States.Follow:
                targetDistance = Vector3.Distance(transform.position, player.position);
                // The follow speed grows with distance. Being 30 units away with runSpeed 6 gives
                // 30/5 + 6 = 12.
                if (targetDistance > wanderRadius / 2)
                {
                    agent.speed = Vector3.Distance(transform.position, player.position) / 5 + runSpeed;
                    SetDestination(player.position);
                }
                else
                {
                    // On arrival, the wander area is centred on the player before choosing to
                    // fight or idle.
                    startingPos = player.position;
                    if (HasTargetToAttack())
                    {
                        FindNewTarget();
                        StartChase();
                    }
                    else
                    {
                        StartIdle();
                    }
                }
                break;

            case States.Chase:
                targetDistance = Vector3.Distance(transform.position, currentTarget.position);
                if (targetDistance > attackDistance)
                {
                    SetDestination(currentTarget.position);
                }
                else
                {
                    StartAttack();
                }
                break;

            // Attacking
            case States.Attack:
                // attacking stays true from the swing's start until FinishAttack, so nothing below
                // runs mid-swing.
                if (attacking)
                {
                    return;
                }

                // After 3-7 attacks, reposition
                // Then go to Reposition state
                // Then go back to chase
                if (attackNumber == attackToReposition)
                {
                    attackNumber = 0;
                    SetAttackToRepos();
                    StartRepos();
                }
                else
                {
                    Vector3 direction = currentTarget.position - transform.position;
                    direction.y = 0;

                    if (Quaternion.Angle(transform.rotation, Quaternion.LookRotation(direction, Vector3.up)) < attackAngle)
                    {
                        // Clears the turning walk animation once the enemy is facing the target.
                        if (anim.GetInteger("State") == 1)
                        {
                            anim.SetInteger("State", 0);
                        }

                        // nextAttack comes from FinishAttack, which gives a 1 to 2 second gap
                        // between swings.
                        if (Time.time > nextAttack)
                        {
                            attacking = true;
                            attackNumber++;

                            anim.SetInteger("State", -1);
                            PlaySoundWithPitch(attackSounds[Random.Range(0, attackSounds.Length)]);
                            // The integer range 1 to 3 gives "Melee1" or "Melee2".
                            anim.CrossFadeInFixedTime("Melee" + Random.Range(1, 3), 0.1f);
                        }
                    }
                    else
                    {
                        anim.SetInteger("State", 1);
                        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction, Vector3.up), rotationSpeed * Time.deltaTime);
                    }

                    // Check if target went outside Attack region
                    if (!attacking)
                    {
                        // The range check happens only between swings, so a target stepping back
                        // mid-swing is followed after the swing.
                        targetDistance = Vector3.Distance(transform.position, currentTarget.position);
                        if (targetDistance > attackDistance)
                        {
                            StartChase();
                        }
                    }
                }
                break;

            case States.Reposition:
                if (Vector3.Distance(transform.position, targetDestination) < 2)
                {
                    StartChase();
                }
                break;
        }
    }

    void StartIdle()
    {
        // Setting the destination to the current position stops the agent without disabling it.
        SetDestination(transform.position); // Stop NavMeshAgent
        anim.SetInteger("State", 0);
        IdleTimer   = 0;
        // Idle lasts 3 to 5 seconds before StartWalk.
        IdleEndTime = Random.Range(3f, 5f);

        state = States.Idle;
    }

    void StartWalk()
    {
        RandomDestination();
        agent.speed = walkSpeed;

        anim.SetInteger("State", 1);
        state = States.Walk;
    }

    void StartFlee()
    {
        RandomDestination();
        agent.speed = runSpeed;

        anim.SetInteger("State", 2);
        state = States.Flee;
    }

    /// <summary>
    /// The random point chosen here matters only briefly. While the player is further than
    /// wanderRadius/2, the Follow case steers to the player every frame.
    /// </summary>
    void StartFollow()
    {
        attacking = false;
        startingPos = player.position;
        RandomDestination();
        agent.speed = runSpeed;

        anim.SetInteger("State", 2);
        state = States.Follow;
    }

    void StartChase()
    {
        attacking = false;

        agent.speed = runSpeed;
        anim.SetInteger("State", 2);

        state = States.Chase;
    }

    void StartAttack()
    {
        SetDestination(transform.position); // Stop NavMeshAgent
        anim.SetInteger("State", 0);
        state = States.Attack;
    }

    /// <summary>
    /// The offset runs along this enemy's own right axis, by attackDistance + 1 or by 1 -
    /// attackDistance. With attackDistance 3 that is 4 to the right or 2 to the left of the target.
    /// </summary>
    void StartRepos()
    {
        if (Random.value > 0.5f)
        {
            SetDestination(currentTarget.position + transform.right * (attackDistance + 1));
        }
        else
        {
            SetDestination(currentTarget.position + transform.right * (-attackDistance + 1));
        }
        
        anim.SetInteger("State", 2);
        state = States.Reposition;
    }

    void RandomDestination()
    {
        // Picks a point inside a sphere of wanderRadius around startingPos and flattens it to the
        // current height. The agent resolves it onto the NavMesh.
        Vector3 randomDirection = startingPos + Random.insideUnitSphere * wanderRadius;
        randomDirection.y = transform.position.y;
        SetDestination(randomDirection);
    }

    /// <summary>
    /// Disabling the colliders and agent removes the body from detection and movement. Companions
    /// hide themselves after 60 seconds, and others wait for DeathManager's distance check.
    /// </summary>
    void StartDeath()
    {
        deathManager.RemoveThis(this);
        dead = true;
        currentHealth = 0;

        anim.SetInteger("State", 4);
        capsule.enabled = false;
        sphere.enabled = false;
        agent.enabled = false;
        minimap.SetActive(false);

        if (healthSlider)
        {
            healthSlider.gameObject.SetActive(false);
            healthSlider = null;
        }
        
        mood = Mood.Dead;
        PlaySoundWithPitch(deathSounds[Random.Range(0, deathSounds.Length)]);

        if (type == Types.Companion)
        {
            Invoke("DisableCompanion", 60);
        }
    }

    /// <summary>
    /// Passive lets DeathManager re-enable the companion on its next check, which runs the respawn
    /// path in OnEnable.
    /// </summary>
    void DisableCompanion()
    {
        mood = Mood.Passive;
        gameObject.SetActive(false);
    }

    // Called from EnemyDetector
    public void TargetEnter(Transform obje)
    {
        if (playerDead)
        {
            return;
        }

        if (obje != transform && obje.name != transform.name)
        {
            if (obje.CompareTag("Player") || obje.CompareTag("Companion"))
            {
                if (type == Types.Coward)
                {
                    potentialTargets.Add(obje);
                    // Only the first target to enter causes a reaction. Later ones are just added
                    // to the list.
                    if (potentialTargets.Count == 1)
                    {
                        StartFlee();
                        PlaySoundWithPitch(reactionSounds[Random.Range(0, reactionSounds.Length)]);
                    }
                }
                else if (type == Types.Brave)
                {
                    potentialTargets.Add(obje);
                    if (!runLowHealth || (runLowHealth && currentHealth / maxHealth > healthPercentToFlee))
                    {
                        if (potentialTargets.Count == 1)
                        {
                            PlaySoundWithPitch(reactionSounds[Random.Range(0, reactionSounds.Length)]);
                            SetNewTarget(obje);
                            StartChase();
                        }
                    }
                    else if (runLowHealth && currentHealth / maxHealth < healthPercentToFlee)
                    {
                        if (potentialTargets.Count == 1)
                        {
                            // Running reaction sound
                            PlaySoundWithPitch(reactionSounds[Random.Range(0, reactionSounds.Length)]);

                            StartFlee();
                        }
                    }
                }
            }
            else if (obje.CompareTag("Enemy"))
            {
                if (type == Types.Companion)
                {
                    // Even when the companion is busy, the enemy is kept so TargetExit and
                    // FindNewTarget can pick it later.
                    potentialTargets.Add(obje);
                    if (state != States.Chase && state != States.Attack && state != States.Follow)
                    {
                        SetNewTarget(obje);
                        StartChase();
                    }
                }
            }
        }
    }
    
    // Called from EnemyDetector
    public void TargetExit(Transform obje)
    {
        if (playerDead)
        {
            return;
        }

        // Only a departing currentTarget forces a new choice. Cowards ignore departures beyond the
        // list update.
        if (potentialTargets.Contains(obje))
        {
            potentialTargets.Remove(obje);
            if (type != Types.Coward)
            {
                if (currentTarget == obje)
                {
                    if (HasTargetToAttack())
                    {
                        FindNewTarget();
                        StartChase();
                    }
                    else
                    {
                        currentTarget = null;
                        StartWalk();
                    }
                }
            }
        }
    }

    // Event call 
    private void MeleeAttack()
    {
        // Animation events can still fire on the death frame, so hits from a dead enemy are
        // dropped.
        if (dead)
        {
            return;
        }

        if (playerEnemy)
        {
            playerEnemy.GetDamage(GetRandomDamage());
        }
        else if (aiEnemy)
        {
            // Passing this enemy's type lets a companion's kill reach DeathManager as a companion
            // kill.
            aiEnemy.GetDamage(GetRandomDamage(), type, transform);
        }
    }

    public void FinishAttack() // For Events and StateMachineBehaviour
    {
        nextAttack = Time.time + 1f + Random.value;
        attacking = false;
    }

    // Called from Damager and MeleeAttack
    public bool GetDamage(float amount, Types attackerType, Transform attacker)
    {
        // Returns true only on the killing hit. Hits after death change nothing and return false.
        bool died = false;
        if (!dead)
        {
            currentHealth -= amount;
            poolManager.SendHitEffect(transform.position, height, healthSlider != null, amount);
            if (currentHealth <= 0)
            {
                // Reported before StartDeath, so the broadcast reaches this enemy while it is
                // still registered. maxHealth sets the value of the gold drop.
                deathManager.ThisDead(transform, (attackerType == Types.Companion), maxHealth);
                died = true;
                StartDeath();
            }
            else
            {
                // Set Hit anim
                if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Can Hit") && !attacking)
                {
                    anim.CrossFadeInFixedTime("Hit", 0.1f);
                }
                if (type != Types.Coward &&
                    runLowHealth &&
                    currentHealth / maxHealth < healthPercentToFlee &&
                    state != States.Flee)
                {
                    // Running reaction sound
                    PlaySoundWithPitch(reactionSounds[Random.Range(0, reactionSounds.Length)]);
                    StartFlee();
                }
                if (healthSlider)
                {
                    healthSlider.SetSliderValue(currentHealth / maxHealth);
                }
                if (state == States.Chase)
                {
                    // A chasing enemy that is hit switches to the closest potential target.
                    FindTargetAttackedMe();
                }
            }

            // Each hit, killing or not, pushes regen back to 5 seconds from now.
            timeToStartRegen = Time.time + 5f;
            regenTimer = 0;
        }
        return died;
    }

    bool HasTargetToAttack()
    {
        return potentialTargets.Count > 0;
    }

    void FindNewTarget()
    {
        if (potentialTargets.Count > 0)
        {
            SetNewTarget(potentialTargets[Random.Range(0, potentialTargets.Count)]);
        }
    }
    
    void FindTargetAttackedMe()
    {
        // Keeps the current target when the list is empty. SetNewTarget returns early if the
        // nearest is already the target.
        Transform tr = currentTarget;
        float min = Mathf.Infinity;
        Vector3 pos = transform.position;
        for (int i = 0; i < potentialTargets.Count; i++)
        {
            float dist = Vector3.Distance(potentialTargets[i].position, pos);
            if (dist < min)
            {
                tr = potentialTargets[i];
                min = dist;
            }
        }
        SetNewTarget(tr);
    }

    void SetNewTarget(Transform t)
    {
        if (currentTarget == t)
        {
            return;
        }
        currentTarget = t;

        if (t.CompareTag("Player"))
        {
            playerEnemy = t.GetComponent<BaseCharacterController>();
            aiEnemy = null;
            // Melee reach is the two radii plus 1. An agent radius of 0.5 and a player radius of
            // 0.5 give 2.
            attackDistance = agent.radius + playerRadius + 1; // +1 risky, for safety
        }
        else
        {
            aiEnemy = t.GetComponent<Enemy>();
            playerEnemy = null;
            // The target must have an Enemy component, because its agent radius is read here.
            attackDistance = agent.radius + aiEnemy.GetRadius() + 1; // +1 risky, for safety
        }
    }

    private int GetRandomDamage()
    {
        // Scales damage by 0.8 to 1.2 and truncates it. Damage 10 gives 8 to 12.
        return (int)(damage * Random.Range(.8f, 1.2f));
    }

    public void CompanionStop()
    {
        // Only a dead companion is affected. It stays down instead of respawning after 60 seconds,
        // and playerDead blocks any further targeting.
        if (dead)
        {
            CancelInvoke("DisableCompanion");
            playerDead = true;
        }
    }

    // Called from DeathManager
    public void ThisEnemyDead(Transform obje)
    {
        // Inactive and dead enemies skip the broadcast. The player's death makes survivors drop
        // all targets and wander.
        if (playerDead || dead || !gameObject.activeInHierarchy)
        {
            return;
        }
        
        if (obje.CompareTag("Player"))
        {
            playerDead = true;
            potentialTargets.Clear();
            StartWalk();
        }
        else
        {
            if (potentialTargets.Contains(obje))
            {
                potentialTargets.Remove(obje);
            }
            if (type != Types.Coward)
            {
                if (currentTarget == obje)
                {
                    attacking = false;
                    if (HasTargetToAttack())
                    {
                        FindNewTarget();
                        StartChase();
                    }
                    else
                    {
                        currentTarget = null;
                        StartWalk();
                    }
                }
            }
        }
    }

    void SetAttackToRepos()
    {
        // Integer Random.Range excludes its upper bound, so this yields 3 to 6.
        attackToReposition = Random.Range(3, 7);
    }

    // Called from SliderEnabler
    public void EnableSlider()
    {
        // Not for companion
        if (type != Types.Companion)
        {
            // Regular enemies take sliders from pool index 0, and companions use index 1.
            healthSlider = poolManager.GetPooledHealthSlider(0);
            healthSlider.SetFirstValue(transform, height, transform.name);
            healthSlider.SetSliderValue(currentHealth / maxHealth);
            healthSlider.gameObject.SetActive(true);
        }
    }

    // Called from SliderEnabler
    public void DisableSlider()
    {
        // Not for companion
        if (type != Types.Companion)
        {
            healthSlider.gameObject.SetActive(false);
            healthSlider = null;
        }
    }

    string compName;
    public void SetCompanionName(string s)
    {
        compName = s;
        // Needs healthSlider to exist, so it must come after SetFirstDetails or a respawn.
        healthSlider.ChangeName(s);
    }

    // Called from PlayerManager
    public void SetFirstDetails(PoolManager pooler, DeathManager deather)
    {
        poolManager = pooler;
        deathManager = deather;
        
        healthSlider = poolManager.GetPooledHealthSlider(1);

        healthSlider.SetFirstValue(transform, height, transform.name);
        healthSlider.SetSliderValue(currentHealth / maxHealth);
        healthSlider.gameObject.SetActive(true);
    }

    // Called from PlayerManager
    public void SetCompanionHealth(float f, bool first)
    {
        maxHealth = f;
        // Without first, only the maximum changes and current health is kept. For example, 80/100
        // raised to a max of 200 shows 40%.
        if (first) // Only first time spawn, after Start
        {
            currentHealth = maxHealth;
            regenAmount = maxHealth / 100;
            if (regenAmount < 1)
            {
                regenAmount = 1;
            }
        }
        if (healthSlider)
        {
            healthSlider.SetSliderValue(currentHealth / maxHealth);
        }
    }

    // Called from PlayerManager
    public void SetCompanionDamage(float f)
    {
        damage = f;
    }

    void OnDisable()
    {
        // Keeps Dead through disabling, so DeathManager can tell dead bodies from enemies that
        // merely went out of range.
        if (mood != Mood.Dead)
            mood = Mood.Passive;
    }

    public float GetRadius()
    {
        return agent.radius;
    }

    void PlaySoundWithPitch(AudioClip a)
    {
        sounder.pitch = Random.Range(.9f, 1.2f);
        sounder.PlayOneShot(a);
    }

    Vector3 targetDestination;
    void SetDestination(Vector3 pos)
    {
        agent.SetDestination(pos);
        // Caches the agent's resolved destination, which the arrival checks in Update compare
        // against.
        targetDestination = agent.destination;
    }
}
