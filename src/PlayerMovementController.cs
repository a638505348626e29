using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;


/// <summary>
/// Player controller that drives a CharacterController every physics step and switches to a ragdoll
/// or a stun while hit.
/// </summary>
public class PlayerMovementController : Character
{

    [SerializeField]
    private float movementSpeed;
    [SerializeField]
    private float turnSpeed;
    [SerializeField]
    private float turnSmoothTime;
    [SerializeField]
    private float jumpForce;
    [SerializeField]
    private float gravity;
    [SerializeField]
    private float gravityWhileJumping;

    //Chase
    [SerializeField]
    private float jumpFallingLimit = 2f;
    /// <summary>
    /// Cap on downward speed, so long falls never pass 20 units per second.
    /// </summary>
    private const float MAX_FALLING_SPEED = -20f;
    
    //Shooting
    private bool enableShooting = false;      
    [SerializeField]
    private float stunTime;               // Time in seconds the player will get stunned from a bullet
    [SerializeField]
    private GameObject spawner;
    [SerializeField]
    private GameObject projectile;
    [SerializeField]
    private float fireRate; // time between two successiv shots
    [SerializeField]
    private float shootingPower;
    private float lastShot; // last time a shot was made

    // Correct player orientation
    private Animator animator;
    private float turnSmoothVelocity;

    [SerializeField]
    private GameObject glassSpawner;
    [SerializeField]
    private GameObject glass;
    private GameObject tempGlass;

    // Input Data
    private Vector2 movementInput;
    private Vector3 movementInputDirection;
    private bool jumpInput;
    private bool isJumping;
    private bool isStunned; // If in action state the user cannot move or do any action (only jump)

    private float verticalSpeed;

    private bool wasGroundedAtBeginningOfFrame;

    // Ragdoll
    [SerializeField]
    private Transform modelPelvis;
    // Animation that plays when player gets up from ragdoll
    [SerializeField]
    private AnimationClip recoveryAnimation;
    // Ragdoll Components
    private bool ragdollEnabled;
    private float ragdollRemainingTime;
    private Rigidbody[] ragdollRigidbodies;
    private Collider[] ragdollColliders;
    private Vector3 modelPelvisLocalPosition;
    private PlayerKnockback playerKnockback;

    // Cambia la textura del player en la pesta;u con sus respectivos colores 
    public Material[] stickers;
    public Material[] caras;
    public Material[] beers;
    public MeshRenderer stickerRenderer;
    public MeshRenderer caraRenderer;
    public SkinnedMeshRenderer beer;

    private Material material;

    [SerializeField]
    private AudioClip jumpSound;
    [SerializeField]
    private AudioClip fillBeer;
    [SerializeField]
    private AudioClip crashGlass;
    [SerializeField]
    private AudioClip shoot;
    private AudioSource audioSource;


    /// <summary>
    /// The ragdoll arrays come from the Animator's children, so the model must sit under the
    /// Animator. The pelvis local position is cached to restore the model after a ragdoll.
    /// </summary>
    internal override void Awake()
    {
        base.Awake();

        animator = GetComponentInChildren<Animator>();
        playerKnockback = GetComponent<PlayerKnockback>();

        // Populate Ragdoll
        ragdollRigidbodies = animator.GetComponentsInChildren<Rigidbody>();
        ragdollColliders = animator.GetComponentsInChildren<Collider>();

        audioSource = GetComponent<AudioSource>();
        modelPelvisLocalPosition = modelPelvis.localPosition;
    }

    /// <summary>
    /// Ragdoll is turned off on setup, so every character starts kinematic with its controller
    /// enabled.
    /// </summary>
    public override void SetUp(PlayerManagement.PlayerInformation playerInformation)
    {
        base.SetUp(playerInformation);
        DisableRagdollPhysics();
    }

    /// <summary>
    /// Grounded state is sampled before movement, so the jump trigger below can tell that this step
    /// left the ground.
    /// </summary>
    private void FixedUpdate()     {         
        wasGroundedAtBeginningOfFrame = characterController.isGrounded;

        // Ragdoll
        UpdateRagdoll();

        SetGravity();

        // Movement implementation
        PlayerMovement();

        UpdatePlayerCharacterAnimations();
    }

    private void UpdateRagdoll()
    {
        if (ragdollEnabled)
        {
            // Counts in fixed steps because it runs from FixedUpdate.
            ragdollRemainingTime -= Time.fixedDeltaTime;
            if (ragdollRemainingTime <= 0)
            {
                DisableRagdollPhysics();
            }
        } 
    }

    // Gravity
    private void SetGravity()
    {
        if (!ragdollEnabled) // Just set gravity if not in ragdoll mode
        {
            if (isJumping) { // Applies less gravity when jumping
                // Jump gravity lasts only while the button is held and vertical speed stays at or
                // above jumpFallingLimit. After that the heavier falling gravity applies.
                if (!jumpInput || verticalSpeed < jumpFallingLimit) // If releases jump button or goes down, stop jumping
                {
                    isJumping = false;
                }
            }

            if (characterController.isGrounded) { // If grounded, dont fall
                if (jumpInput) // If grounded and has input jump, apply jump
                {
                    isJumping = true;
                    verticalSpeed = jumpForce;
                    audioSource.clip = jumpSound;
                    audioSource.volume = 0.3f;
                    audioSource.Play();
                }
            }
            else // In the air
            {
                if (isJumping) // Jumping physics
                {
                    verticalSpeed -= gravityWhileJumping * Time.fixedDeltaTime;
                }
                else // Different Gravity if falling
                {
                    verticalSpeed -= gravity * Time.fixedDeltaTime;
                }
                // With gravity 30 and a 0.02 s step, speed drops 0.6 per step and stops at -20.
                verticalSpeed = Mathf.Max(verticalSpeed, MAX_FALLING_SPEED);
            }
        }
    }

    public void OnJump(InputAction.CallbackContext value)
    {
        jumpInput = value.ReadValueAsButton();
        // Jump Action
    }

    private void PlayerMovement()
    {
        // Does nothing while stunned, so the stun coroutine has sole control of the controller.
        if (!ragdollEnabled && !isStunned && !ragdollEnabled) //If not in ragdoll or stunned
        {
            movementInputDirection = CameraManager.GetRightInputDirection() * movementInput.x + CameraManager.GetForwardInputDirection() * movementInput.y;
            // Clamped so diagonal stick input is no faster than straight input.
            movementInputDirection = Vector3.ClampMagnitude(movementInputDirection, 1);
            // Moving horizontal
            Vector3 horizontalMovement = movementInputDirection * movementSpeed;
            // Moving vertical
            Vector3 verticalMovement = Vector3.up * verticalSpeed;

            // Apply movement
            characterController.Move(horizontalMovement * Time.fixedDeltaTime);
            characterController.Move(verticalMovement * Time.fixedDeltaTime);
        }
    }

    private void UpdatePlayerCharacterAnimations()
    {
        if (!ragdollEnabled)
        {
            if (movementInput.magnitude > Mathf.Epsilon && !isStunned)
            {
                // Tranform the movement direction value into a speedy angle
                float targetAngle = Mathf.Atan2(movementInputDirection.x, movementInputDirection.z) * Mathf.Rad2Deg;
                // Smooth the turn
                float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, turnSmoothTime);
                // Turn the player
                transform.rotation = Quaternion.Euler(0f, angle, 0f);
            }

            animator.SetBool("isStunned", isStunned);
            // Driven by the camera-relative direction, which stays unchanged while ragdolled or
            // stunned.
            animator.SetBool("isWalking", movementInputDirection.magnitude > 0.01f);
            animator.SetFloat("Walk-Run", movementInputDirection.magnitude);

            animator.SetBool("isGrounded", characterController.isGrounded);
            // Trigger Jump when jump just started and was grounded in the frame before update
            if (isJumping && wasGroundedAtBeginningOfFrame)
            {
                animator.SetTrigger("isJumping");
            }
        }
    }

    public void OnMovement(InputAction.CallbackContext value)
    {
        movementInput = value.ReadValue<Vector2>();
    }


    public override void EnableRagdollPhysics(float time, Vector3 velocity)
    {
        // Enable the ragdoll components
        ragdollEnabled = true;
        // Max keeps a longer running ragdoll from being cut short by a shorter hit.
        ragdollRemainingTime = Mathf.Max(ragdollRemainingTime, time);

        // Disable player controls
        animator.enabled = false;
        SetCharacterControllerEnabled(false);

        // Enable ragdoll components
        foreach (Rigidbody rigidbody in ragdollRigidbodies)
        {
            rigidbody.isKinematic = false;
            // VelocityChange ignores the mass of each bone, so every limb gets the same velocity.
            rigidbody.AddForce(velocity, ForceMode.VelocityChange);
        }

        foreach (Collider collider in ragdollColliders)
        {
            collider.enabled = true;
        }
    }

    /// <summary>
    /// Order matters: bones go kinematic before ResetInertia moves the root to the pelvis, and the
    /// controller is enabled last.
    /// </summary>
    public override void DisableRagdollPhysics()
    {
        // Disable the ragdoll components
        ragdollEnabled = false;
        ragdollRemainingTime = 0;

        // Disable ragdoll
        foreach (Rigidbody rigidbody in ragdollRigidbodies)
        {
            rigidbody.isKinematic = true;
        }

        foreach (Collider collider in ragdollColliders)
        {
            collider.enabled = false;
        }

        // Reset additional components ( Inertia, position, animation, etc )
        ResetInertia();

        // Re-enable the player controller
        SetCharacterControllerEnabled(true);
    }

    public override void ResetInertia()
    {
        // Moves the root to where the ragdoll pelvis landed, then puts the pelvis back at its
        // cached local offset, so the body does not snap back.
        transform.position = modelPelvis.position;
        modelPelvis.localPosition = modelPelvisLocalPosition;

        // Reset the player character animations
        animator.enabled = true;
        animator.Play(recoveryAnimation.name);
             
        // Reset inertia movement
        movementInputDirection = Vector3.zero;
        verticalSpeed = 0;
        isJumping = false;
    }


    // For camera to follow character's body properly, we want to retrieve pelvis
    public override Transform GetCameraTarget()
    {
        return modelPelvis;
    }

    public override void BulletHitPlayer(Vector3 direction, float impactForce, float stunnedTime)
    {
        StartCoroutine(Stunned(direction, impactForce, stunnedTime));
    }

    /// <summary>
    /// The player is pushed along the bullet direction for stunnedTime seconds. Overlapping hits
    /// run side by side, and the first to end clears the stun.
    /// </summary>
    public IEnumerator Stunned(Vector3 direction, float impactForce, float stunnedTime)
    {
        isStunned = true;
        float timer = 0;
        audioSource.volume = 1f;
        audioSource.clip = crashGlass;
        audioSource.Play();
        // Keep stunned during time given
        while (timer < stunnedTime)
        {
            timer += Time.fixedDeltaTime;
            characterController.Move(direction * impactForce * Time.fixedDeltaTime);
            yield return new WaitForFixedUpdate();
        }

        isStunned = false;
    }

    public void ShootProjectile(InputAction.CallbackContext value)
    {
        if (!ragdollEnabled && enableShooting)
        {
            if (value.started)
            {
                // With fireRate 0.5, a shot at 3.0 s blocks further shots until after 3.5 s.
                if(Time.time > fireRate + lastShot)
                {
                    animator.SetTrigger("Shoot");
                    // spawn a new projectile at the spawner
                    GameObject go = Instantiate(projectile, spawner.transform.position, spawner.transform.rotation);

                    go.GetComponent<Rigidbody>().AddForce(spawner.transform.forward*shootingPower,ForceMode.Impulse);
                    audioSource.volume = 1f;
                    audioSource.clip = shoot;
                    audioSource.Play();
                    lastShot = Time.time;
                }
            }       
        }
    }

    /// <summary>
    /// The skin must be a valid index in stickers, caras and beers. The beer material is shared, so
    /// fill changes reach every renderer that uses it.
    /// </summary>
    public override void SetUpAppearance(int skin)
    {
        stickerRenderer.material = stickers[skin];
        caraRenderer.material = caras[skin];
        material = beers[skin];
        beer.sharedMaterial = material;
        material.SetFloat("_FillAmount", 0.6f);
    }

    public override void EnableShooting(bool enabled) {
        enableShooting = enabled;
        // Knockback from bullets only applies while shooting is enabled.
        playerKnockback.enabled = enabled;
    }

    public override void FillBeer(float amount) {
        StartCoroutine(FillWithBeer(amount));
    }

    private IEnumerator FillWithBeer(float amount) {
        float current = material.GetFloat("_FillAmount");
        float target = current + amount;
        audioSource.volume = 1f;
        audioSource.clip = fillBeer;
        audioSource.Play();
        // Keep filling until the target amount is reached
        while (current > target)
        {
            current -= 0.1f * Time.deltaTime;
            material.SetFloat("_FillAmount", current);
            yield return new WaitForEndOfFrame();
        }
    }

    public override void SpawnGlass()
    {
        tempGlass = Instantiate(glass, glassSpawner.transform);
    }
    public override void DestroyGlass()
    {
        Destroy(tempGlass.gameObject);
    }
}
