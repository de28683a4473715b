/*
 * Controls the player character through the states Idle, Walk, Airborne, Land and Hurt. Update
 * sends "SuperUpdate" each frame, and the methods named after each state hold the per-state logic.
 * The state methods mostly set moveDirection and animator parameters. LateGlobalSuperUpdate then
 * moves the CharacterController by moveDirection times moveSpeed. Health is HUDEnergy.energy, and
 * TakeDamage switches to Hurt, which can end in a game-over scene change. The static trans lets
 * SceneHandler place the player, and the static darkness tints bodyMat.
 */
using UnityEngine;
using System.Collections;

public class Player : SuperStateMachine
{
    public static Transform trans;
    public Transform playerDir;
    public PlayerCamera playerCam;

    public AudioClip[] sfx, sfxFootstep;

    private Animator animator;
    private GameObject model;
    /// <summary>
    /// FlashDamage toggles these renderers, using rend[0] to decide the phase, so the array needs
    /// at least one entry before a knockdown finishes.
    /// </summary>
    public Renderer[] rend = new Renderer[0];
    private CharacterController charCtrl;
    public CapsuleCollider caneCollider;
    public PlayerCaneCollider playerCaneCollider;
    private InputController input;
    private AudioSource audioSource;
    private FacialExpression face;

    public Material bodyMat;
    /// <summary>
    /// Used as the HSV value of bodyMat's colour, and clamped by Update to between maxDarkness and
    /// 1.
    /// </summary>
    public static float darkness = 1.000f;
    private float maxDarkness = 0.4f;
    /// <summary>
    /// Starts at 0, so the first Update always writes the colour, because darkness is at least 0.4
    /// after clamping.
    /// </summary>
    private float lastDarkness;

    public GameObject pauseMenu;

    #region Move
    /// <summary>
    /// moveDirection is multiplied by this in LateGlobalSuperUpdate. A moveDirection of length 1
    /// moves 28 units per second.
    /// </summary>
    private float moveSpeed = 28.00f;
    /// <summary>
    /// Length of the walk vector while Etc(0) is held: 0.16 × 28 = 4.48 units per second.
    /// </summary>
    private float slowSpeed = 0.16f;
    /// <summary>
    /// jumpSpeed is the launch y for a jump press. jumpShort is both the y when leaving the ground
    /// without a jump and the cap once jump is released. Gravity removes 4 per second, down to
    /// maxFallSpeed.
    /// </summary>
    private float jumpSpeed = 1.8f,
                  jumpShort = 0.5f,
                  gravity = 4.00f,
                  maxFallSpeed = -4.00f,
                  airSpeed,
                  airSpeedMulti = 1.2f;

    public Vector3 MoveDirection { get { return moveDirection; } }
    private Vector3 moveDirection;

    /// <summary>
    /// FootstepSound reads this to set footstep volume.
    /// </summary>
    public float FootPressure { get; private set; }

    /// <summary>
    /// Makes the first MaintainingGround call report grounded, since isGrounded is only set by Move
    /// calls.
    /// </summary>
    private bool firstGrounded = false;

    private float landTime = 0.000f;

    /// <summary>
    /// While true, LateGlobalSuperUpdate forces moveDirection.y to -1, which keeps a steady
    /// downward push. Airborne and knockdowns clear it so vertical motion is free.
    /// </summary>
    private bool clamped = true;
    private float animDampMove = 0.030f,
                  animDamp;
    #endregion

    #region Attack
    /// <summary>
    /// Seconds without attacking before the idle animation plays. idleTime holds the Time.time
    /// deadline.
    /// </summary>
    private float idleWait = 10.0f,
                  idleTime = 0.000f;

    /// <summary>
    /// The current combo step: 0 means no swing, and 1 to 3 are the cane swings sent to the
    /// animator's "attack" integer.
    /// </summary>
    private int attack = 0;
    private bool canAttack = true;

    /// <summary>
    /// How long each combo step lasts. The next swing opens 0.3 s before the step ends. For
    /// example, swing 1 at t=10 allows swing 2 from 10.22 and resets at 10.52.
    /// </summary>
    private float[] attackWait = new float[3] { 0.520f, 0.670f, 0.920f };
    private float attackWaitCombo = 0.300f,
                  attackTimeTilFinish = 0.000f,
                  attackTimeTilCombo = 0.000f;

    private bool invincible = false;
    private Vector3 blinkTime = new Vector3(1.000f, 6.000f, 0.075f); // min - max - duration
    /// <summary>
    /// hurtKnockLaunch is the upward y a knockdown gives, and also the threshold for detecting its
    /// landing. hurtStun is the stun length for a light hit. hurtStunKnock is the stun length after
    /// a knockdown lands.
    /// </summary>
    private float hurtKnockLaunch = 1.000f,
                  hurtTime = 0.000f,
                  hurtStun = 1.000f,
                  hurtStunKnock = 1.300f;
    /// <summary>
    /// hurtKnock collects knock values from hits until Hurt_EnterState compares it with
    /// hurtKnockLimit; with the limit at 0, any positive knock causes a knockdown. hurtMidCheck
    /// steps 0, 1, 2 through the phases of one hurt sequence.
    /// </summary>
    private int hurtKnock = 0,
                hurtKnockLimit = 0,
                hurtMidCheck = 0;

    private Vector3 hurtDir;

    private bool caneAttackMobile = false;

    /// <summary>
    /// Set by BackOff and cleared by the next LateGlobalSuperUpdate, which only pushes the
    /// character back while in Idle.
    /// </summary>
    private bool backOff = false;
    #endregion

    private enum PlayerStates
    {
        Idle,
        Walk,
        Airborne,
        Land,
        Hurt
    }

    /// <summary>
    /// Caches components from this object and its "Model" child, starts in Idle and starts the
    /// self-repeating Blink loop.
    /// </summary>
    void Awake()
    {
        trans = transform;
        animator = transform.Find("Model").GetComponent<Animator>();
        model = transform.Find("Model").gameObject;
        charCtrl = GetComponent<CharacterController>();
        input = GetComponent<InputController>();
        audioSource = GetComponent<AudioSource>();
        face = GetComponent<FacialExpression>();

        currentState = PlayerStates.Idle;

        StartCoroutine(Blink());
    }
    void Update()
    {
        // DontRequireReceiver avoids an error when no component on this object defines
        // SuperUpdate.
        gameObject.SendMessage("SuperUpdate", SendMessageOptions.DontRequireReceiver);

        // Falling below y -200 puts the player back at the world origin.
        if (transform.position.y < -200.000f)
        {
            transform.position = Vector3.zero;
        }

        if (darkness < maxDarkness || darkness > 1.000f)
        {
            darkness = Mathf.Clamp(darkness, maxDarkness, 1.000f);
        }

        // The material is written only when darkness changes. For example, darkness 0.4 gives a
        // dark grey and 1 gives white.
        if (lastDarkness != darkness)
        {
            bodyMat.color = Color.HSVToRGB(0.000f, 0.000f, darkness);
            lastDarkness = darkness;
        }
    }
    private void OnApplicationQuit()
    {
        bodyMat.color = Color.HSVToRGB(0.000f, 0.000f, 1.000f);
    }
    #region Update Functions
    /// <summary>
    /// Always true on its first call. After that it returns charCtrl.isGrounded, which reflects the
    /// most recent Move.
    /// </summary>
    private bool MaintainingGround()
    {
        if (!firstGrounded)
        {
            return firstGrounded = true;
        }
        return charCtrl.isGrounded;
    }
    /// <summary>
    /// Ignored while invincible. Otherwise it lowers HUDEnergy.energy and enters Hurt. dir is
    /// flattened to the ground plane, and Hurt pushes the player opposite to it. A hit taken in the
    /// air or one that ends at zero energy forces a knockdown by pushing hurtKnock past the limit.
    /// </summary>
    public void TakeDamage(int damage, Vector3 dir, int knock = 0)
    {
        if (invincible)
        {
            return;
        }
        hurtKnock += knock;

        dir.y = 0.000f;
        hurtDir = dir.normalized;

        float last = HUDEnergy.energy;
        HUDEnergy.energy -= damage;

        // If the player wasn't dead already, but health is now zero or below, put them on the floor
        if (last > 1.00f && HUDEnergy.energy <= 0)
        {
            // A hit that would be lethal from above 1 leaves 1 energy instead. For example, 5
            // energy and 20 damage leaves 1, so only a hit taken at 1 or less reaches 0.
            HUDEnergy.energy = 1;
            hurtKnock = hurtKnockLimit + 1;
        }
        if (!MaintainingGround())
        {
            hurtKnock = hurtKnockLimit + 1;
        }

        // Zero energy marks the death hit. Hurt_SuperUpdate starts game over once the knockdown
        // lands.
        if (HUDEnergy.energy <= 0)
        {
            hurtKnock = hurtKnockLimit + 1;

            if (model.activeSelf)
                animator.SetBool("dead", true);
        }
        currentState = PlayerStates.Hurt;
    }
    /// <summary>
    /// Starts the next swing when attack is pressed, the combo window is open and attack is below
    /// condition. So Idle allows up to three swings, while Walk and Airborne allow only the first.
    /// Animator layers 1 and 2 must not be mid-transition.
    /// </summary>
    private void CaneAttack(int condition, int amount)
    {
        // Attack
        if (input.Attack(1) && canAttack && attack < condition &&
            !animator.IsInTransition(1) && !animator.IsInTransition(2))
        {
            canAttack = false;
            // Records whether the swing began while moving rather than standing.
            caneAttackMobile = !currentState.Equals(PlayerStates.Idle);
            if (model.activeSelf)
                animator.SetBool("caneAttackMobile", caneAttackMobile);

            idleTime = Time.time + idleWait;
            if (model.activeSelf)
                animator.SetInteger("idle", 0);

            // For example, the second swing (attack 1) at t=5 opens the third from 5.37 and ends
            // at 5.67.
            attackTimeTilCombo = Time.time + attackWait[attack] - attackWaitCombo;
            attackTimeTilFinish = Time.time + attackWait[attack];
            if (model.activeSelf)
                animator.SetInteger("attack", attack += 1);
        }
    }
    private void Pause()
    {
        if (input.Start(1))
        {
            // The menu does not open while Fader reports a fade.
            if (pauseMenu != null && !Fader.IsFading)
            {
                pauseMenu.SetActive(true);
            }
        }
    }
    #endregion
    #region Super State Methods
    protected override void EarlyGlobalSuperUpdate()
    {

    }
    /// <summary>
    /// With caneSwing, a back-off is flagged only while swing 1 to 3 is in progress. Without it, a
    /// back-off is always flagged.
    /// </summary>
    public void BackOff(bool caneSwing)
    {
        if(caneSwing)
        {
            if (attack > 0 && attack < 4)
                backOff = true;
        }
        else
        {
            backOff = true;
        }
    }
    /// <summary>
    /// Runs after the state's update. It applies the movement, reopens the combo window, ends
    /// finished attacks and checks pause, which is skipped once energy reaches zero.
    /// </summary>
    protected override void LateGlobalSuperUpdate()
    {
        // Move the character
        if (backOff && currentState.Equals(PlayerStates.Idle))
        {
            // Moves backward and down at full moveSpeed for this frame only, because backOff is
            // cleared below.
            Vector3 bDir = -transform.forward;
            bDir.y = -1.000f;
            charCtrl.Move(bDir * moveSpeed * Time.deltaTime);
        }
        else
        {
            // The constant downward push keeps the controller against the ground so isGrounded
            // stays set.
            if (clamped && moveDirection.y != -1.000f)
                moveDirection.y = -1.000f;
            // Movement is skipped while timeScale is 0.
            if (Time.timeScale > 0)
                charCtrl.Move(moveDirection * moveSpeed * Time.deltaTime);
        }
        backOff = false;

        // Attack combo
        if (!canAttack && attackTimeTilCombo < Time.time)
        {
            canAttack = true;
        }

        // Stops any attack state loop
        if (attack > 0 && attackTimeTilFinish < Time.time && model.activeSelf)
        {
            animator.SetInteger("attack", attack = 0);
        }

        // Open main pause menu
        if (HUDEnergy.energy > 0)
            Pause();
    }
    void Idle_EnterState()
    {
        clamped = true;

        idleTime = Time.time + idleWait;
    }
    void Idle_SuperUpdate()
    {
        if (!MaintainingGround())
        {
            currentState = PlayerStates.Airborne;
            return;
        }

        // Walking and jumping from Idle wait until no swing is active and animator layer 1 is back
        // in "New State", so a swing finishes before the player moves.
        if ((attack == 0 || attack > 3) && animator.GetCurrentAnimatorStateInfo(1).IsName("New State"))
        {
            // Run state
            if (input.Axis1() != Vector3.zero)
            {
                currentState = PlayerStates.Walk;
                return;
            }

            // Jump switch
            if (input.Jump(1))
            {
                currentState = PlayerStates.Airborne;
                return;
            }
        }

        // The clamp in LateGlobalSuperUpdate then adds the -1 y to this zero vector.
        moveDirection = Vector3.zero;
        if (model.activeSelf)
            animator.SetFloat("moveSpeed", moveDirection.magnitude, animDamp, Time.deltaTime);

        // Idle animation timer
        if (idleTime < Time.time && model.activeSelf)
        {
            animator.SetInteger("idle", 1);
        }

        // Attack
        CaneAttack(3, 1);

        // Read note
        if (input.Etc(1) && attack == 0)
        {
            // Casts 3 units forward from 2 units above the feet, hitting only the Interactable
            // layer. An object on that layer without IInteractable logs an error.
            Vector3 chest = transform.position + Vector3.up * 2.000f;
            Vector3 forward = transform.forward;

            RaycastHit hit = new RaycastHit();
            Ray interactRay = new Ray(chest, forward);
            if (Physics.Raycast(interactRay, out hit, 3.000f, 1 << LayerMask.NameToLayer("Interactable")))
            {
                IInteractable interactable = hit.transform.GetComponent<IInteractable>();
                if (interactable != null)
                {
                    interactable.Interact();
                }
                else
                {
                    Debug.LogError("No IInteractable attached to Interactable layer object?");
                }
            }
        }
    }
    void Idle_ExitState()
    {
        if (model.activeSelf)
        {
            animator.SetInteger("idle", 0);
        }
    }
    void Walk_EnterState()
    {
        clamped = true;

        animDamp = animDampMove;
    }
    void Walk_SuperUpdate()
    {
        if (!MaintainingGround())
        {
            currentState = PlayerStates.Airborne;
            return;
        }

        // Jump switch
        if (input.Jump(1))
        {
            currentState = PlayerStates.Airborne;
            return;
        }

        // Idle switch
        if (input.Axis1() == Vector3.zero)
        {
            currentState = PlayerStates.Idle;
            return;
        }

        // Assign to move direction
        moveDirection = Vector3.zero;
        // Turns stick input into world space through playerDir; the vector's length sets the
        // walking speed.
        moveDirection = playerDir.TransformDirection(input.Axis1());
        if (input.Etc(0))
        {
            // Keeps the direction but fixes the length at slowSpeed.
            moveDirection = moveDirection.normalized * slowSpeed;
        }

        if (model.activeSelf)
            animator.SetFloat("moveSpeed", moveDirection.magnitude, animDamp, Time.deltaTime);

        // Footstep volume later clamps this to between 0.3 and 1.
        FootPressure = moveDirection.magnitude;

        Vector3 eulerAngle = transform.eulerAngles;
        // Atan2(x, z) gives the yaw measured from +z. For example, moving along +x faces 90
        // degrees.
        eulerAngle.y = Mathf.Atan2(moveDirection.x, moveDirection.z) * Mathf.Rad2Deg;
        transform.eulerAngles = eulerAngle;

        // Attack
        CaneAttack(1, 4);
    }
    /// <summary>
    /// Entered both by walking off an edge and by jumping. Horizontal speed is scaled by 1.2 and y
    /// starts at jumpShort. Only a held jump raises y to jumpSpeed and plays the jump sound.
    /// </summary>
    void Airborne_EnterState()
    {
        clamped = false;

        // Use horizontal run speed before leaving ground
        airSpeed = moveDirection.sqrMagnitude * airSpeedMulti;
        moveDirection.x *= airSpeedMulti;
        moveDirection.y = jumpShort;
        moveDirection.z *= airSpeedMulti;

        if (input.Jump(1))
        {
            moveDirection.y = jumpSpeed;
            audioSource.clip = sfx[0];
            audioSource.Play();
        }

        if (model.activeSelf)
            animator.SetFloat("moveSpeed", new Vector3(moveDirection.x, 0.000f, moveDirection.z).magnitude);
        if (model.activeSelf)
            animator.SetBool("isGrounded", false);

        FootPressure = 1.000f;
    }
    void Airborne_SuperUpdate()
    {
        if (MaintainingGround())
        {
            currentState = PlayerStates.Land;
            return;
        }

        // Hold jump for higher jumps
        if (!input.Jump(0) && moveDirection.y > jumpShort && Time.timeScale > 0)
        {
            moveDirection.y = jumpShort;
        }

        // Mid jump control
        if (input.Axis1() != Vector3.zero)
        {
            Vector3 newMoveDir = new Vector3(playerDir.TransformDirection(input.Axis1()).x * airSpeedMulti,
                                            moveDirection.y,
                                            playerDir.TransformDirection(input.Axis1()).z * airSpeedMulti);
            // Steers toward the stick direction by at most airSpeed per second and keeps the
            // current vertical speed.
            moveDirection = Vector3.MoveTowards(moveDirection, newMoveDir, airSpeed * Time.deltaTime);
        }

        // Gravity
        ApplyGravity();

        if (model.activeSelf)
            animator.SetFloat("vertSpeed", moveDirection.y);
        
        // Attack
        CaneAttack(1, 5);
    }
    void Airborne_ExitState()
    {
        if (model.activeSelf)
            animator.SetBool("isGrounded", true);
    }
    /// <summary>
    /// Freezes the player for y²/30 seconds of landing speed, dropped entirely at 0.095 s or less.
    /// For example, landing at -4 freezes for 16/30 ≈ 0.53 s, while landing at -1.5 gives 0.075 s
    /// and no freeze.
    /// </summary>
    void Land_EnterState()
    {
        clamped = true;

        animDamp = 0.000f;
        landTime = Time.time + (Mathf.Abs(moveDirection.y) * Mathf.Abs(moveDirection.y) / 30.0f);
        if (landTime - Time.time <= 0.0950f)
        {
            landTime = 0.000f;
        }

        moveDirection.y = 0.000f;
    }
    void Land_SuperUpdate()
    {
        if (!MaintainingGround())
        {
            currentState = PlayerStates.Airborne;
            return;
        }

        if (Time.time < landTime) // Land time hard freeze
        {
            moveDirection = Vector3.zero;
            return;
        }

        if (model.activeSelf)
            animator.SetTrigger("landed");

        if (MaintainingGround())
        {
            currentState = PlayerStates.Idle;
            return;
        }
    }
    void Land_ExitState()
    {
        if (model.activeSelf)
            animator.SetBool("isGrounded", true);
    }
    /// <summary>
    /// Cancels movement, idle and attack animations, resets animator layers 1 to 3, stops the cane
    /// colliders and shows the hurt face. A knockdown (hurtKnock above the limit) launches the
    /// player upward, unclamps movement and grants invincibility. A light hit keeps the player on
    /// the ground.
    /// </summary>
    void Hurt_EnterState()
    {
        moveDirection = Vector3.zero;
        if (model.activeSelf)
            animator.SetFloat("moveSpeed", moveDirection.magnitude);
        if (model.activeSelf)
            animator.SetInteger("idle", 0);
        if (model.activeSelf)
            animator.SetInteger("attack", attack = 0);

        animator.Play("New State", 1);
        animator.Play("New State", 2);
        animator.Play("New State", 3);

        playerCaneCollider.StopAll();
        face.OffsetMouth(2);
        face.OffsetEyes(3);

        moveDirection = -hurtDir;

        hurtTime = Time.time + hurtStun;

        if (hurtKnock > hurtKnockLimit)
        {
            if (model.activeSelf)
                animator.SetTrigger("hurtKnock");
            if (model.activeSelf)
                animator.SetBool("isGrounded", false);

            moveDirection.y = hurtKnockLaunch;

            clamped = false;
            invincible = true;

            audioSource.clip = sfx[2];
            audioSource.Play();
        }
        else
        {
            if (model.activeSelf)
                animator.SetTrigger("hurt");
            moveDirection.y = -1.000f;

            audioSource.clip = sfx[1];
            audioSource.Play();
        }
        // Knock is used up by this hit, so the next hit starts counting from zero.
        hurtKnock = 0;
    }
    /// <summary>
    /// On a knockdown, landing happens once (hurtMidCheck 1) and starts the hurtStunKnock timer, or
    /// fades to game over at zero energy. Halfway through that timer (hurtMidCheck 2), the damage
    /// flash starts, which ends invincibility. A light hit can drop into Airborne, stops the push
    /// after 0.2 s and returns to Idle after hurtStun.
    /// </summary>
    void Hurt_SuperUpdate()
    {
        if (invincible)
        {
            // On the first update, y still equals the launch value, so landing is only checked
            // after gravity has acted.
            if (MaintainingGround() && moveDirection.y < hurtKnockLaunch && hurtMidCheck == 0)
            {
                hurtMidCheck = 1;

                clamped = true;
                if (model.activeSelf)
                    animator.SetBool("isGrounded", true);
                moveDirection = Vector3.zero;

                face.OffsetMouth(0);
                hurtTime = Time.time + hurtStunKnock;

                audioSource.clip = sfx[3];
                audioSource.Play();

                if (HUDEnergy.energy <= 0)
                {
                    // The 500 s timer keeps the player in Hurt while the game-over fade and scene
                    // change run.
                    hurtTime = Time.time + 500.000f;

                    Fader.Fade(3.000f, 1.000f, 0.000f, 0.000f, default(Color), true);

                    SceneHandler.ChangeScene("sceneGameOver");
                }
            }
            ApplyGravity();

            // clamped becomes true again only on landing, so a knockdown cannot end in mid-air.
            if (hurtTime < Time.time && clamped)
            {
                currentState = PlayerStates.Idle;
                return;
            }
            if (hurtTime - (hurtStunKnock * 0.5f) < Time.time && hurtMidCheck == 1)
            {
                hurtMidCheck = 2;
                
                StartCoroutine(FlashDamage());
                face.OffsetEyes(0);
            }
        }
        else
        {
            if (!MaintainingGround())
            {
                currentState = PlayerStates.Airborne;
                return;
            }

            if (hurtTime < Time.time)
            {
                currentState = PlayerStates.Idle;
                return;
            }

            if (hurtTime - (hurtStun * 0.8f) < Time.time && hurtMidCheck == 0)
            {
                hurtMidCheck = 1;
                moveDirection = Vector3.zero;

                face.OffsetMouth(0);
            }
        }
    }
    void Hurt_ExitState()
    {
        face.OffsetMouth(0);
        face.OffsetEyes(0);

        hurtMidCheck = 0;
    }
    #endregion

    /// <summary>
    /// Hitting a ceiling cancels upward speed. y then drops by 4 per second, down to a limit of -4.
    /// </summary>
    private void ApplyGravity()
    {
        if (((charCtrl.collisionFlags & CollisionFlags.Above) != 0) && moveDirection.y > 0.0f)
        {
            moveDirection.y = 0.0f;
        }
        moveDirection.y -= gravity * Time.deltaTime;
        if (moveDirection.y < maxFallSpeed)
        {
            moveDirection.y = maxFallSpeed;
        }
    }
    private void FlashRenderers(bool tf)
    {
        for (int i = 0; i < rend.Length; i++)
        {
            rend[i].enabled = tf;
        }
    }
    #region Co-routines
    /// <summary>
    /// Toggles the renderers every frame until about 2 seconds of deltaTime have passed. It then
    /// shows them and ends invincibility.
    /// </summary>
    private IEnumerator FlashDamage()
    {
        for (float i = 0.000f; i <= 2.000f; i += Time.deltaTime)
        {
            FlashRenderers(!rend[0].enabled);
            yield return null;
        }
        FlashRenderers(true);
        invincible = false;
        hurtKnock = 0;
    }
    /// <summary>
    /// After a random 1 to 6 s wait, shows the eye row 2 for blinkTime.z seconds, then restarts
    /// itself. While Hurt, it leaves the eyes alone so the hurt face stays.
    /// </summary>
    private IEnumerator Blink()
    {
        yield return new WaitForSeconds(Random.Range(blinkTime.x, blinkTime.y));
        if (!currentState.Equals(PlayerStates.Hurt))
        {
            face.OffsetEyes(2);
        }
        yield return new WaitForSeconds(blinkTime.z);
        if (!currentState.Equals(PlayerStates.Hurt))
        {
            face.OffsetEyes(0);
        }

        StartCoroutine(Blink());
    }
    #endregion
}
