/*
 * Drives a player character: Update reads SimpleInput axes and buttons into a camera-relative move
 * direction, a jump flag and attack requests, then turns the character and feeds its speed to the
 * animator and the camera distance. FixedUpdate hands the desired velocity to CharacterMovement
 * and then runs the jump and the held-jump boost. An attack starts an animation, and an animation
 * event later enables a child BoxCollider for a tenth of a second to deal hits. Health is set
 * through SetStats and SetStartingHealth, lowered by GetDamage and restored once per second by
 * Regen unless a recent hit paused it. Reaching zero health marks the character dead, which stops
 * input handling.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BaseCharacterController : MonoBehaviour {
    [Header("Movement")]
    public float angularSpeed = 540f;
    public float acceleration = 30f;
    float groundFriction = 8f;
    /// <summary>
    /// Left at zero, so GroundFriction gives no friction while airborne.
    /// </summary>
    float airFriction;
    /// <summary>
    /// Fraction of acceleration kept while airborne; with the defaults, 30 * .2 gives 6.
    /// </summary>
    float airControl = .2f;

    [Header("Jump")]
    public float baseJumpHeight = 2.5f;
    /// <summary>
    /// While jump is held after takeoff, UpdateJumpTimer adds an upward acceleration that starts at
    /// extraJumpPower and falls linearly to zero over extraJumpTime seconds.
    /// </summary>
    float extraJumpTime = .5f;
    float extraJumpPower = 20f;
    bool _canJump = true;

    /// <summary>
    /// A press still counts if the button has been held for at most this many seconds when the
    /// character is grounded, so a jump pressed just before landing fires on landing.
    /// </summary>
    float jumpToleranceTime = .15f;

    [Header("Health")]
    public Text healthText;
    public Slider healthSlider;
    float maxHealth;
    float currentHealth;
    bool canRegen = true;
    BoxCollider damager;
    float damage;

    [Header("Sound")]
    public AudioClip[] attackSounds;
    public AudioClip[] deathSounds;
    public AudioClip collectSound;
    AudioSource sounder;


    CharacterMovement movement;
    Transform playerCamera;
    Animator animator;

    [Header("Edits")]
    public float moveSpeed = 12;

    Vector3 _moveDirection;
    bool _jump;
    bool _isJumping;
    bool _updateJumpTimer;
    float _jumpTimer;
    float _jumpButtonHeldDownTimer;
    bool attackstarted;
    bool dead = false;
    DeathManager deathManager;
    PoolManager poolManager;
    /// <summary>
    /// height is read from the CapsuleCollider in Start, and height plus offset is passed to the
    /// pool manager with each hit effect.
    /// </summary>
    float height, offset = 0.5f;
    CameraShake shaker;
    public GameObject damageEffect;
    RpgCamera cam;
    float regenAmount;
    [HideInInspector]
    public SliderEnabler sliderEnabler;

    float Acceleration() {
        if (!movement.isGrounded) return acceleration * airControl;
        return acceleration;
    }

    float GroundFriction() {
        if (!movement.isGrounded) return airFriction;
        return groundFriction;
    }

    /// <summary>
    /// Initial upward speed that reaches baseJumpHeight, from v = sqrt(2gh); with a height of 2.5
    /// and gravity of 9.81 this is about 7.0, and gravity must be positive or the root is NaN.
    /// </summary>
    public float jumpImpulse {
        get {
            return Mathf.Sqrt(2f * baseJumpHeight * movement.gravity);
        }
    }

    /// <summary>
    /// The setter runs every Update from the Jump button: a release re-arms _canJump and clears the
    /// held timer, and each frame the button is held adds Time.deltaTime to that timer.
    /// </summary>
    bool jump {
        get {
            return _jump;
        }
        set {
            if (_jump && !value) {
                _canJump = true;
                _jumpButtonHeldDownTimer = 0;
            }
            _jump = value;
            if (_jump) {
                _jumpButtonHeldDownTimer += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Reading this has a side effect: it clears the jumping state once movement reports ground, so
    /// it stays true only from takeoff until landing.
    /// </summary>
    bool isJumping {
        get {
            if (_isJumping) {
                _isJumping = !movement.isGrounded;
            }
            return _isJumping;
        }
    }

    Vector3 moveDirection {
        get {
            return _moveDirection;
        }
        set {
            // Clamped to length 1 so diagonal input never exceeds moveSpeed; (1,0,1) becomes about
            // (0.71,0,0.71).
            _moveDirection = Vector3.ClampMagnitude(value, 1);
        }
    }

    void RotateTowards(Vector3 direction) {
        movement.Rotate(direction, angularSpeed);
    }

    // These functions allows to isolate the actions
    void RotateTowardsMoveDirection() {
        RotateTowards(moveDirection);
    }

    void Jump() {
        if (isJumping) {
            // While jumping, ground is only looked for once vertical velocity is no longer
            // positive, so a rising character is not counted as grounded.
            movement.detectGround = (movement.velocity.y < 0.0001f);
        }

        // A jump needs four things: the button is held, it was released since the last jump, the
        // character is grounded, and the press is within jumpToleranceTime.
        if (!_jump || !_canJump || !movement.isGrounded || _jumpButtonHeldDownTimer > jumpToleranceTime) {
            return;
        }
        PlaySoundWithPitch(attackSounds[UnityEngine.Random.Range(0, attackSounds.Length)]);

        _canJump = false;
        _isJumping = true;
        _updateJumpTimer = true;
        movement.ApplyVerticalImpulse(jumpImpulse);
        // Ground detection stays off from takeoff until the check above turns it back on as the
        // character starts to fall.
        movement.detectGround = false;
    }

    /// <summary>
    /// With extraJumpPower 20 and extraJumpTime .5, holding for .25 s gives a factor of .5 and an
    /// extra upward acceleration of 10. Releasing jump or reaching .5 s resets the timer and ends
    /// the boost.
    /// </summary>
    void UpdateJumpTimer() {
        if (!_updateJumpTimer) return;
        if (_jump && _jumpTimer < extraJumpTime) {
            float factor = _jumpTimer / extraJumpTime;
            float jumpPower = Mathf.Lerp(extraJumpPower, 0, factor);

            movement.ApplyForce(Vector3.up * jumpPower, ForceMode.Acceleration);

            _jumpTimer = Mathf.Min(_jumpTimer + Time.deltaTime, extraJumpTime);
        }
        else {
            _jumpTimer = 0;
            _updateJumpTimer = false;
        }
    }

    Vector3 CalcDesiredVelocity() {
        return moveDirection * moveSpeed;
    }

    void Move() {
        Vector3 desiredVelocity = CalcDesiredVelocity();
        movement.Move(desiredVelocity, Acceleration(), GroundFriction());

        Jump();
        UpdateJumpTimer();
    }

    void Animate() {
        // Forward speed as a 0 to 1 fraction of moveSpeed; at full speed the camera's
        // distanceMultiplier becomes 1 + 1/3.
        float factor = Mathf.InverseLerp(0, moveSpeed, movement.forwardSpeed);
        cam.distanceMultiplier = factor / 3 + 1;
        animator.SetFloat("Forward", factor, 0.1f, Time.deltaTime); // "Forward" is binded to the BlendTree
        animator.SetBool("OnGround", movement.isGrounded);
    }

    void HandleInput() {
        // This combine input orientation and joystick info
        moveDirection = new Vector3 {
            x = SimpleInput.GetAxisRaw("Horizontal"),
            y = 0,
            z = SimpleInput.GetAxisRaw("Vertical")
        };

        jump = SimpleInput.GetButton("Jump");

        if (SimpleInput.GetButton("Attack")) {
            Attack();
        }

        // Rotated by the camera's flattened forward, so Vertical input moves away from the camera
        // along the ground.
        moveDirection = moveDirection.relativeTo(playerCamera);
    }

    /// <summary>
    /// Ignored while an Attack-tagged state plays or a swing is still pending; otherwise it
    /// crossfades at once to Attack0 or Attack1, since the int Random.Range excludes 2.
    /// </summary>
    public void Attack() {
        if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Attack") || attackstarted == true) {
            return;
        }

        attackstarted = true;
        int ran = UnityEngine.Random.Range(0, 2);
        animator.CrossFade("Attack" + ran, 0);
        PlaySoundWithPitch(attackSounds[UnityEngine.Random.Range(0, attackSounds.Length)]);
    }

    // This is an animation event function
    public void PerformDamage() {
        // DisableAttacking turns the box off 0.1 s later and allows the next attack.
        damager.enabled = true;
        Invoke("DisableAttacking", .1f);
    }

    void DisableAttacking() {
        damager.enabled = false;
        attackstarted = false;
    }

    #region IEnd

    void Start() {
        deathManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<DeathManager>();
        poolManager = deathManager.GetComponent<PoolManager>();
        cam = FindObjectOfType<RpgCamera>();
        movement = GetComponent<CharacterMovement>();
        animator = GetComponentInChildren<Animator>();
        // GetComponentInChildren checks this object before its children, so the damage box must be
        // the first BoxCollider found.
        damager = GetComponentInChildren<BoxCollider>();
        playerCamera = Camera.main.transform;
        shaker = playerCamera.GetComponent<CameraShake>();
        sounder = GetComponent<AudioSource>();
        height = GetComponent<CapsuleCollider>().height;

        movement.maxMoveSpeed = moveSpeed;
        // Regen runs every second, starting one second after Start.
        InvokeRepeating("Regen", 1, 1);
        // sliderEnabler is hidden from the inspector and must be assigned by other code before
        // Start runs.
        sliderEnabler.gameObject.SetActive(true);
    }

    void FixedUpdate() {
        Move();
    }

    void Update() {
        if (dead) return;

        HandleInput();

        RotateTowardsMoveDirection();

        Animate();
    }

    void SetHealthDetails() {
        healthText.text = currentHealth + " / " + maxHealth;
        healthSlider.value = currentHealth / maxHealth;
    }

    public void SetStats(float h, float d) {
        maxHealth = h;
        // One percent of maxHealth, truncated, with a floor of 1: 250 gives 2 and 80 gives 1.
        regenAmount = (int)(maxHealth / 100);
        if (regenAmount < 1) {
            regenAmount = 1;
        }
        damage = d;

        SetHealthDetails();
    }

    public int GetDamageamount() {
        // Scales damage by a random factor from .8 to 1.2 and truncates the result; a damage of 10
        // gives 8 up to 12.
        return (int)(damage * (UnityEngine.Random.Range(.8f, 1.2f)));
    }

    public void SetStartingHealth() {
        currentHealth = maxHealth;
        SetHealthDetails();
    }

    /// <summary>
    /// Ignored once dead. Each hit shows the effect, blocks regen, and either kills the character
    /// or restarts the wait before regen resumes.
    /// </summary>
    public void GetDamage(int amount) {
        if (dead) return;
        damageEffect.SetActive(true);
        poolManager.SendHitEffect(transform.position, height + offset, true , amount);
        currentHealth -= amount;

        if (currentHealth <= 0) {
            // Cancels every pending Invoke so no regen or attack reset runs after death; canRegen
            // stays false because EnableRegen is cancelled.
            deathManager.ThisDead(transform, false, 0);
            damager.enabled = false;
            currentHealth = 0;
            CancelInvoke("Regen");
            CancelInvoke("EnableRegen");
            CancelInvoke("DisableAttacking");
            dead = true;
            animator.SetTrigger("Dead");
            moveDirection = Vector3.zero;
            ShakeEffect(1);
            PlaySoundWithPitch(deathSounds[UnityEngine.Random.Range(0, deathSounds.Length)]);
        }
        else {
            ShakeEffect(.2f);
            // Cancelling and then invoking again restarts the 3-second delay, so regen resumes 3 s
            // after the last hit.
            CancelInvoke("EnableRegen");
            Invoke("EnableRegen", 3);

            // The hit reaction plays only in states tagged Can Hit, when no attack is pending and
            // the character is nearly standing still.
            if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Can Hit") && !attackstarted && movement.forwardSpeed < 1) {
                animator.CrossFadeInFixedTime("Hit", .1f);
            }
        }

        SetHealthDetails();
        canRegen = false;
    }

    void EnableRegen() {
        canRegen = true;
    }

    /// <summary>
    /// Adds regenAmount once per second while allowed, capped at maxHealth.
    /// </summary>
    void Regen() {
        if (canRegen) {
            currentHealth += regenAmount;

            if (currentHealth > maxHealth) {
                currentHealth = maxHealth;
            }

            SetHealthDetails();
        }
    }

    public void ShakeEffect(float f) {
        shaker.ShakeCameraNow(f);
    }

    void PlaySoundWithPitch(AudioClip a) {
        // Each clip played here gets a pitch from .9 to 1.2; collectSound skips this and keeps
        // whatever pitch was set last.
        sounder.pitch = UnityEngine.Random.Range(.9f, 1.2f);
        sounder.PlayOneShot(a);
    }

    void OnTriggerEnter(Collider other) {
        // Collectables are deactivated rather than destroyed, and their maxHealth goes to the
        // death manager's collect effect.
        if (other.CompareTag("Collect")) {
            other.gameObject.SetActive(false);
            deathManager.PlayCollectEffect(other.transform.position, other.GetComponent<Collectable>().maxHealth);
            sounder.PlayOneShot(collectSound);
        }
    }
    #endregion
}
