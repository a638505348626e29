using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Base for every playable character. Holds the shared input and physics components and declares
/// what game managers and triggers may ask of a character.
/// </summary>
public abstract class Character : MonoBehaviour
{
    
    protected PlayerInput playerInput;
    protected CharacterController characterController;
    protected Rigidbody rigidbody;
    [SerializeField]
    private int playerNumber;
    [SerializeField]
    protected int skin;
    public abstract void SetUpAppearance(int skin);
    public abstract void FillBeer(float amount);
    public abstract Transform GetCameraTarget();
    public abstract void EnableRagdollPhysics(float ragdollTime, Vector3 knockback);
    public abstract void DisableRagdollPhysics();
    public abstract void ResetInertia();
    public abstract void EnableShooting(bool enabled);
    public abstract void BulletHitPlayer(Vector3 forward, float impactForce, float stunTime);
    public abstract void SpawnGlass();
    public abstract void DestroyGlass();

    /// <summary>
    /// Virtual so subclasses can add their own lookups, but overrides must call this first because
    /// the protected fields are read later.
    /// </summary>
    virtual internal void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        characterController = GetComponent<CharacterController>();
        rigidbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Overrides should call this before anything that depends on the skin, since SetUpAppearance
    /// runs here with the new value.
    /// </summary>
    virtual public void SetUp(PlayerManagement.PlayerInformation playerInformation)
    {
        // Set the player number and skin with the player information
        playerNumber = playerInformation.UserId;
        skin = playerInformation.SkinId;
        SetUpAppearance(skin);
    }

    // Can be used to temporally disable the character controller
    internal void SetCharacterControllerEnabled(bool value)
    {
        characterController.enabled = value;
    }

    // Used by the player manager to spawn the character on the respective spawn point
    internal void SetTransform(Transform transformToUse)
    {
        transform.position = transformToUse.position;
        transform.rotation = transformToUse.rotation;
    }

    // Used by the player manager to activate or deactivate the player input system
    internal void SetPlayerInputActive(bool isActive) {
        if (isActive) {
            playerInput.ActivateInput();
        }  else {
            playerInput.DeactivateInput();
        }
    }

    // Changes the input action map or player control scheme, used to change from the unity UI Acrtion Map to the default
    internal void SetCurrentInputActionMap(string newInputActionMapNameOrId){
        playerInput.SwitchCurrentActionMap(newInputActionMapNameOrId);
    }

    // Used by the multiplayer menu to mirror the input actions of a player, so other players can use their inputs. Prevents players from inputting on the waiting screen
    internal InputActionAsset GetInputActionAsset() {
        return playerInput.actions;
    }

    // Used by the Game Manager and Canvas to know which player activated something, and to give it the correct number to the UI
    internal int GetPlayerNumber() {
        return playerNumber;
    }

    /// <summary>
    /// Fires on started, performed and canceled, so the button check keeps a release from pausing a
    /// second time.
    /// </summary>
    public void OnStart(InputAction.CallbackContext context)
    {
        if (context.ReadValueAsButton())
        {
            // Pass this character to know which one pressed the button
            GameManager.OnPauseInputActionPressed(this);
        }
    }
}
