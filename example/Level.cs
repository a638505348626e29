using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PlayerCharacter;
using PlayerManagement;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.InputSystem;

/// <summary>
/// The course, as a scene file would hold it. It is built under an inactive root, so that Awake
/// runs once every field is set, when the root is activated. Art is blank: materials and clips
/// have names only.
/// </summary>
public partial class Level
{
    private readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    private readonly InputAction joinAction = new InputAction();
    private GameObject[] streams;
    private Transform cameraTransform;

    /// <summary>
    /// Plugs in the keyboard, as a machine has one before the game starts, builds the course and
    /// runs its first frame.
    /// </summary>
    public static Level Load()
    {
        Engine.Unload();
        InputSystem.AddDevice("Keyboard");
        Level level = new Level();
        level.Build();
        Engine.Step();
        return level;
    }

    private void Build()
    {
        GameObject root = Make("Level", null);
        root.SetActive(false);

        // Managers
        Add<PlayerManager>(Make("PlayerManager", root), ("joinInputActionReference", InputActionReference.Create(joinAction)));
        GameObject audio = Make("AudioManager", root);
        Add<AudioManager>(audio, ("audioMixer", new AudioMixer(AudioManager.MASTER_MIXER_VOLUME)), ("musicSource", Add<AudioSource>(audio)));
        GameObject prefabs = Make("Prefabs", root);
        prefabs.SetActive(false);
        Add<GameManager>(Make("GameManager", root), ("characterPrefab", MakeCharacter(prefabs)), ("backgroundMusic", Clip("Music")), ("winnerBeer", -0.2f));
        GameObject cameraObject = Make("Camera", root, 0f, 8f, -10f);
        cameraObject.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
        Add<CameraManager>(cameraObject, ("offset", new Vector3(0f, 8f, -10f)));
        cameraTransform = cameraObject.transform;

        // Course
        GameObject start = Trigger("StartPoint", root, 0f);
        Add<CheckPoint>(start, ("isStartPoint", true), ("spawnTransforms", Spawns(start)));
        GameObject checkPoint = Trigger("CheckPoint", root, 30f);
        Add<CheckPoint>(checkPoint, ("spawnTransforms", Spawns(checkPoint)));
        GameObject death = Trigger("DeathTrigger", root, 0f, -10f);
        Add<AudioSource>(death);
        Add<DeathTrigger>(death);

        GameObject turrets = Make("Turrets", root, 8f, 1f, 15f);
        Projectile projectile = MakeProjectile(prefabs);
        Turret(turrets, "Turret1", 0.1f, projectile);
        Turret(turrets, "Turret2", 0.3f, projectile);
        Add<FinishGameplaySectionTrigger>(Trigger("TurretFinish", root, 20f), ("gameplaySection", Section<TurretGameplaySection>("Turret", root, 10f, ("turretHolder", turrets.transform))));

        SumoGameplaySection sumo = Section<SumoGameplaySection>("Sumo", root, 40f, ("gameplayObjective", "¡Echa a tu rival del ring!"));
        Add<FinishGameplaySectionTrigger>(Trigger("SumoRingOut", root, 40f, -1f), ("gameplaySection", sumo));

        GameObject taps = Make("RefillManager", root, 0f, 0f, 60f);
        streams = new GameObject[3];
        for (int i = 0; i < streams.Length; i++)
        {
            streams[i] = Trigger("stream" + i, taps, 0f, 1.2f, i - 1f);
            streams[i].tag = "Beer";
            streams[i].SetActive(false);
            Add<Renderer>(streams[i], ("sharedMaterial", new Material("Beer")));
            Add<BeerStream>(streams[i], ("scrollSpeed", 0.5f));
        }
        RefillManager refillManager = Add<RefillManager>(taps, ("beerStreams", streams), ("timeBetweenTaps", 3f));
        Section<RefillGameplaySection>("Refill", root, 55f, ("refillManager", refillManager), ("gameplayObjective", "¡Llena tu vaso antes que nadie!")).gameObject.tag = "RefillMinigame";

        Add<FinishTrigger>(Trigger("Finish", root, 80f));
        root.SetActive(true);
    }

    private Character MakeCharacter(GameObject prefabs)
    {
        GameObject player = Make("Player", prefabs);
        Add<CharacterController>(player);
        Add<Rigidbody>(player, ("isKinematic", true));
        Add<PlayerInput>(player, ("defaultActionMap", PlayerInputActionMapNames.Gameplay));
        Add<AudioSource>(player);
        // Knockback is switched on with shooting
        Add<PlayerKnockback>(player, ("mass", 1f), ("impactForce", 10f), ("enabled", false));
        GameObject model = Make("Model", player);
        Add<Animator>(model);
        GameObject pelvis = Bone("Pelvis", model, 1f);
        Bone("Head", model, 2f);
        // FillUpGlass finds its Character five parents above the glass
        GameObject glassSpawner = Make("GlassSpawner", Make("Hand", Make("Arm", model, 0.5f, 1.5f)));

        GameObject glass = Make("Glass", prefabs);
        Add<FillUpGlass>(glass, ("renderer", Add<Renderer>(glass, ("sharedMaterial", new Material("Glass")))), ("fillSpeed", 10f));
        Add<AudioSource>(glass);
        Add<Collider>(glass);
        GameObject bullet = Make("Bullet", prefabs);
        Add<Rigidbody>(bullet);
        Add<Collider>(bullet);
        Add<Bullet>(bullet, ("destroyTime", 2f), ("stunTime", 0.5f), ("impactForce", 5f));

        return Add<PlayerMovementController>(player,
            ("movementSpeed", 5f), ("turnSmoothTime", 0.1f), ("jumpForce", 8f), ("gravity", 30f), ("gravityWhileJumping", 15f),
            ("spawner", Make("ShotSpawner", player, 0f, 1f, 1f)), ("projectile", bullet), ("fireRate", 0.5f), ("shootingPower", 20f),
            ("glassSpawner", glassSpawner), ("glass", glass), ("modelPelvis", pelvis.transform), ("recoveryAnimation", new AnimationClip { name = "Recovery" }),
            ("stickers", Materials("Sticker")), ("caras", Materials("Cara")), ("beers", Materials("Beer")),
            ("stickerRenderer", Add<MeshRenderer>(Make("Sticker", player))), ("caraRenderer", Add<MeshRenderer>(Make("Cara", player))),
            ("beer", Add<SkinnedMeshRenderer>(Make("Beer", player))),
            ("jumpSound", Clip("Jump")), ("fillBeer", Clip("Fill")), ("crashGlass", Clip("Crash")), ("shoot", Clip("Shoot")));
    }

    private Projectile MakeProjectile(GameObject prefabs)
    {
        GameObject projectile = Make("Projectile", prefabs);
        Add<Collider>(projectile);
        Add<TriggerRagdollPhysics>(projectile, ("ragdollTime", 1f), ("rigidbody", Add<Rigidbody>(projectile)));
        return Add<Projectile>(projectile);
    }

    // Turrets face the course, and an offset staggers their firing
    private void Turret(GameObject holder, string name, float offset, Projectile projectile)
    {
        GameObject turret = Make(name, holder, 0f, 0f, offset * 10f);
        turret.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        Add<Turret>(turret, ("projectilePrefab", projectile), ("spawnPoint", turret.transform), ("offset", offset), ("timeBetweenBullets", 0.5f));
    }

    // A section with its walls, lowered until it starts, its audio and its start trigger
    private T Section<T>(string name, GameObject root, float z, params (string, object)[] fields) where T : GameplaySection, new()
    {
        GameObject section = Make(name + "Section", root, 0f, 0f, z);
        GameObject walls = Make(name + "Walls", section);
        walls.SetActive(false);
        Add<AudioSource>(section);
        T gameplaySection = Add<T>(section, fields.Append(("securityWalls", walls)).ToArray());
        Add<StartGameplaySectionTrigger>(Trigger(name + "Start", root, z), ("gameplaySection", gameplaySection));
        return gameplaySection;
    }

    private Transform[] Spawns(GameObject checkPoint) =>
        Enumerable.Range(0, 4).Select(i => Make(checkPoint.name + i, checkPoint, i * 2f - 3f).transform).ToArray();

    private GameObject Trigger(string name, GameObject parent, float z, float y = 0f, float x = 0f)
    {
        GameObject trigger = Make(name, parent, x, y, z);
        Add<Collider>(trigger);
        return trigger;
    }

    private GameObject Bone(string name, GameObject model, float y)
    {
        GameObject bone = Make(name, model, 0f, y);
        Add<Rigidbody>(bone);
        Add<Collider>(bone);
        return bone;
    }

    private static Material[] Materials(string name) => Enumerable.Range(0, 4).Select(i => new Material(name + i)).ToArray();

    private static AudioClip Clip(string name) => new AudioClip { name = name };

    private GameObject Make(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent?.transform, false);
        gameObject.transform.localPosition = new Vector3(x, y, z);
        objects[name] = gameObject;
        return gameObject;
    }

    // Sets serialized fields, private ones too, as Unity's scene loader does
    private static T Add<T>(GameObject gameObject, params (string name, object value)[] fields) where T : Component, new()
    {
        T component = gameObject.AddComponent<T>();
        foreach ((string name, object value) in fields)
        {
            System.Type type = typeof(T);
            FieldInfo field;
            // A private field is found on the class that declares it
            while ((field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) == null) type = type.BaseType;
            field.SetValue(component, value);
        }
        return component;
    }
}
